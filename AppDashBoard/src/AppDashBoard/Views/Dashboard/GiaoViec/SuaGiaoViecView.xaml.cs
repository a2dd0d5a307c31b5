/*
 * Code-behind for a XAML page whose two click handlers show, hide or toggle the mdl_taptin
 * element.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuaGiaoViecView : ContentPage
    {
        public SuaGiaoViecView()
        {
            // This call builds the XAML elements, so mdl_taptin is set before either handler can
            // use it.
            InitializeComponent();
        }

        private void click_HideModalFile(object sender, EventArgs e)
        {
            // This always hides the element, even if it is already hidden.
            mdl_taptin.IsVisible = false;
        }

        private void click_Chonfile(object sender, EventArgs e)
        {
            // Flips the element's visibility, so a second click hides what the first one showed.
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }
    }
}
