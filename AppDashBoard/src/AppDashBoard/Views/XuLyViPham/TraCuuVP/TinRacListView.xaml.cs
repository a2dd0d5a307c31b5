/*
 * Code-behind for a Xamarin.Forms page that broadcasts a "DateChange" message when a date is
 * picked and shows or hides the tknc element to match a switch.
 */
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.TraCuuVP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TinRacListView : ContentPage
    {
        public TinRacListView()
        {
            InitializeComponent();
        }

        private void Tungay_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Subscribers must register for string-typed "DateChange" messages to receive this.
            MessagingCenter.Send<string>("", "DateChange");
        }

        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            var tgl = sender as Switch;
            // Expects the sender to be a Switch.
            tknc.IsVisible = tgl.IsToggled;
        }
    }
}
