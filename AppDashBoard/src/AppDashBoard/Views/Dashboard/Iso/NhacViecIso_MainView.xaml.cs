/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NhacViecIso_MainView : ContentPage
    {
        public NhacViecIso_MainView()
        {
            // Named XAML elements exist only after this call.
            InitializeComponent();
        }
    }
}
