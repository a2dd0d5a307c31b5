/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.NhiemVu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NhiemVuListByDonViView : ContentPage
    {
        public NhiemVuListByDonViView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
