/*
 * Code-behind for a XAML page whose tap and click handlers show or hide a file list and a file
 * modal by flipping their IsVisible flags.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanCongView : ContentPage
    {
        public PhanCongView()
        {
            InitializeComponent();
        }
        private void ShowListGV_Tapped(object sender, EventArgs e)
        {
            // Each tap flips the list, so a second tap hides it again.
            lstFileGV.IsVisible = !lstFileGV.IsVisible;
        }
        private void click_HideModalFile(object sender, EventArgs e)
        {
            // Sets false rather than toggling, so repeated close clicks leave the modal hidden.
            mdl_taptin.IsVisible = false;
        }

        private void click_Chonfile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }
    }
}
