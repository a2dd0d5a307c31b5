/*
 * Code-behind for a content page with compiled XAML; the constructor only loads that markup.
 */
using AppDashBoard.ViewModels.Dashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.DuongDayNong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DDNong_MainView : ContentPage
    {
        public DDNong_MainView()
        {
            InitializeComponent();
        }
    }
}
