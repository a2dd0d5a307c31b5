/*
 * Code-behind for a Xamarin.Forms page where a switch shows or hides the tknc element, matching
 * the switch's current state.
 */
using AppDashBoard.Extensions;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.XuLyHoSo;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachXuLyPAHSView : ContentPage
    {
        public DanhSachXuLyPAHSView()
        {
            InitializeComponent();
            
        }
        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            // The cast assumes this handler is only attached to a Switch; any other sender throws
            // InvalidCastException.
            var toggle = (Switch)sender;
            Task.Delay(300);
            tknc.IsVisible = toggle.IsToggled;
        }

      
    }
}
