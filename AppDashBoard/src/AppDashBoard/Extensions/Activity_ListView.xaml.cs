/*
 * Code-behind for a Xamarin.Forms content view whose layout is defined in XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Activity_ListView : ContentView
    {
        public Activity_ListView()
        {
            // Builds the XAML-defined children; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
