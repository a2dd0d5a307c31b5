/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its compiled XAML; it adds no
 * logic.
 */
using AppDashBoard.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ButPhe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachButPheView : ContentPage
    {
        public DanhSachButPheView()
        {
            // Builds the controls declared in the XAML, so it must run before anything touches
            // them.
            InitializeComponent();
        }
    }
}
