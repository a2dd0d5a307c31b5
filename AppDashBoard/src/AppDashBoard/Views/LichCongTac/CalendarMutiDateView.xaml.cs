using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.LichCongTac
{
    /// <summary>
    /// The date-range picker of CalendarMutiDateViewModel (its own layout was never in the tree):
    /// a start and an end date, then "Chọn" hands both back to the page that opened it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarMutiDateView : ContentPage
    {
        public CalendarMutiDateView()
        {
            InitializeComponent();
        }
    }
}
