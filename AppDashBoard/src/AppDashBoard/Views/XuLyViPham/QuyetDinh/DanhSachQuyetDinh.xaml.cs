/*
 * Code-behind for a Xamarin.Forms page that shows or hides two elements declared in XAML: tknc
 * follows a switch's on/off state, and two tap handlers open and close modal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachQuyetDinhView : ContentPage
    {
        public DanhSachQuyetDinhView()
        {
            InitializeComponent();
        }

        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            // If the sender is not a Switch, the cast gives null and tknc keeps its current
            // visibility.
            var s = sender as Switch;
            if(s != null)
            {
                tknc.IsVisible = s.IsToggled;
            }
        }

        private void OpenModal_Tapped(object sender, EventArgs e)
        {
            modal.IsVisible = true;
        }

        private void CloseModal_Tapped(object sender, EventArgs e)
        {
            modal.IsVisible = false;
        }
    }
}
