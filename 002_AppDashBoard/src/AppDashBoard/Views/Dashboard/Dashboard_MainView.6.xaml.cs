using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard_MainView : ContentPage
    {
    }
}
