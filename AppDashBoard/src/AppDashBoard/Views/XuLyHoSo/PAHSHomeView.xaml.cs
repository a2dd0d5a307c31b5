/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PAHSHomeView : ContentPage
    {
        public PAHSHomeView()
        {
            // Builds the XAML-declared controls; they are unavailable before this call.
            InitializeComponent();
        }
    }
}
