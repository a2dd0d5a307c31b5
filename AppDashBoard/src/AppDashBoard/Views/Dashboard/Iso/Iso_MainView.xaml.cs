/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Converters;
using AppDashBoard.Extensions;

namespace AppDashBoard.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_MainView : ContentPage
    {
        public Iso_MainView()
        {
            // Builds the XAML-defined controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
