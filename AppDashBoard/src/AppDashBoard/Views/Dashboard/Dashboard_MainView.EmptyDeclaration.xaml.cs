using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard
{
    public partial class Dashboard_MainView : ContentPage
    {
    }
}
