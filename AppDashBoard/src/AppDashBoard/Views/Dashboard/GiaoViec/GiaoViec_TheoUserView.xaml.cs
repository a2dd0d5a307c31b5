/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML and compiled at build
 * time.
 */
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiaoViec_TheoUserView : ContentPage
    {
        public GiaoViec_TheoUserView()
        {
            // Builds the XAML-declared controls, so named elements stay null until this call.
            InitializeComponent();
        }
    }
}
