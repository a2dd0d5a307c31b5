/*
 * Code-behind for a page whose handler shows or hides the tknc element to match a switch's state.
 */
using System.Threading.Tasks;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.HSTH
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachXuLyHSView : ContentPage
    {
        public DanhSachXuLyHSView()
        {
            InitializeComponent();         
        }

        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            // The cast throws if this handler is attached to anything other than a Switch.
            Switch sw = (Switch)sender;
            Task.Delay(300);
            tknc.IsVisible = sw.IsToggled;
        }
    }
}
