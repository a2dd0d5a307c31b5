/*
 * Page code-behind whose handlers show or hide elements declared in XAML: tknc follows a switch's
 * state, while modal is opened and closed by two separate tap handlers.
 */
using AppDashBoard.Converters;
using AppDashBoard.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachXuLyView : ContentPage
    {
        public DanhSachXuLyView()
        {
            InitializeComponent();
        }
        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            var sw = (Switch)sender;
            Task.Delay(300);
            // Uses the sender's IsToggled value, so turning the switch off hides tknc again.
            tknc.IsVisible = sw.IsToggled;
        }
        void OpenModal_Tapped(System.Object sender, System.EventArgs e)
        {
            modal.IsVisible = true;
        }

        void CloseModal_Tapped(System.Object sender, System.EventArgs e)
        {
            modal.IsVisible = false;
        }
    }
}
