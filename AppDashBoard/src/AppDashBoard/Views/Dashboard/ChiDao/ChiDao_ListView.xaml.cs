/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiDao_ListView : ContentPage
    {
        public ChiDao_ListView()
        {
            // Builds the XAML-defined layout; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
