/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.DatDai {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatDaiMainView : ContentPage {
        public DatDaiMainView() {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
