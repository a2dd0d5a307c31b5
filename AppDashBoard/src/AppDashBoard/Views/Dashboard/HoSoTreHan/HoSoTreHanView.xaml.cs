/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.HoSoTreHan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HoSoTreHanView : ContentPage
    {
        public HoSoTreHanView()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
