/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time; it adds no
 * logic of its own.
 */
using AppDashBoard.Extensions;
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.Dashboard.PhanAnhHoSo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.PhanAnhHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanAnhHS_MainView : ContentPage
    {
        public PhanAnhHS_MainView()
        {
            // Builds the controls declared in the paired XAML, so named elements stay null until
            // this call returns.
            InitializeComponent();
        }
    }
}
