/*
 * Code-behind for a Xamarin.Forms page whose content is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiTieu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListChiTieuTheoDonViView : ContentPage
    {
        public ListChiTieuTheoDonViView()
        {
            // Builds the controls declared in XAML; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
