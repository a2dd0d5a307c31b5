/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.DuongDayNong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TinNong_ListView : ContentPage
    {
        public TinNong_ListView()
        {
            // Creates the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
