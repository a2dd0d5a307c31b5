/*
 * Code-behind for a Xamarin.Forms page whose content comes from XAML compiled at build time.
 */
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.QLVB.TkVanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TKTheoUserView : ContentPage
    {
        public TKTheoUserView()
        {
            // Builds the XAML content; named elements are unavailable until this runs.
            InitializeComponent();
        }
    }
}
