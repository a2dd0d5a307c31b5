/*
 * Both date pickers share one handler that broadcasts a DateChange message, so other code can
 * react when either date is picked.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TraCuuPAHSView : ContentPage
    {
        public TraCuuPAHSView()
        {
            InitializeComponent();
            tungay.DateSelected += Tungay_DateSelected;
            denngay.DateSelected += Tungay_DateSelected;
        }

        private void Tungay_DateSelected(object sender, DateChangedEventArgs e)
        {
            // The message carries no date, only an empty-string sender, so subscribers must
            // register for string senders to receive it.
            MessagingCenter.Send<string>("", "DateChange");
        }
    }
}
