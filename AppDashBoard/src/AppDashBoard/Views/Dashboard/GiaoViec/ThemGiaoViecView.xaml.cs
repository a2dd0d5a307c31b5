/*
 * Code-behind for a Xamarin.Forms page whose two click handlers set whether mdl_taptin is visible:
 * one toggles it, the other always hides it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThemGiaoViecView : ContentPage
    {
        public ThemGiaoViecView()
        {
            InitializeComponent();
        }
        private void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }
        private void click_Chonfile(object sender,EventArgs e)
        {
            // A second click hides what the first one showed.
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }
    }
}
