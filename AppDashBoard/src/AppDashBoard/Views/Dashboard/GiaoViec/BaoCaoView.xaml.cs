/*
 * Tap and click handlers for a report page, which only toggle whether a file list and a file modal
 * are visible.
 */
using Plugin.Clipboard;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Views.Dashboard.GiaoViec;
using AppDashBoard.Views.Modal;
namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaoCaoView : ContentPage
    {

        #region sự kiện ấn
        private void ShowListGV_Tapped(object sender, EventArgs e)
        {
            // Each tap flips the list between shown and hidden.
            lstFileGV.IsVisible = !lstFileGV.IsVisible;
        }

        private void click_HideModalFile(object sender, EventArgs e)
        {
            // Always hides the modal, whereas click_Chonfile toggles it.
            mdl_taptin.IsVisible = false;
        }

        private void click_Chonfile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }
        #endregion
    }
}
