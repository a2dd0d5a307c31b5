/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its XAML markup.
 */
using AppDashBoard.ViewModels.ThongKe;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKe_MainView : ContentPage
    {
        public ThongKe_MainView()
        {
            // Builds the XAML-declared controls, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
