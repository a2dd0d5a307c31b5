/*
 * Code-behind for a Xamarin.Forms page compiled from its XAML; it only loads that markup.
 */
using AppDashBoard.ViewModels.Dashboard;
using AppDashBoard.ViewModels.Dashboard.NhiemVu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.NhiemVu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NhiemVuListView : ContentPage
    {
        public NhiemVuListView()
        {
            // Builds the XAML-declared controls; named elements stay null until this returns.
            InitializeComponent();
        }


    }
}
