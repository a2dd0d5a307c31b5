/*
 * Code-behind for a Xamarin.Forms page whose layout comes from build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_GiamSat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiamSatTheoDonViView : ContentPage
    {

        public GiamSatTheoDonViView()
        {
            // Builds the XAML-declared controls; they are unavailable before this call.
            InitializeComponent();
        }
    }
}
