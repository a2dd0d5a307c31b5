/*
 * Xamarin.Forms page whose content comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiTieu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTieuListView : ContentPage
    {
        public ChiTieuListView()
        {
            // Builds the XAML layout; named controls are null until this runs.
            InitializeComponent();
        }
    }
}
