/*
 * Xamarin.Forms page code-behind whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.QLVB.VBDToanDV {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VanBanDenToanDVView : ContentPage {
        public VanBanDenToanDVView() {
            // Builds the controls declared in the page's XAML.
            this.InitializeComponent();
        }
    }
}
