/*
 * A content page whose XAML is compiled at build time and loaded on construction, with no logic of
 * its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PanCardView.Extensions;

using AppDashBoard.Converters;

using ProgressBarCustom.Control;
using AppDashBoard.CustomCell.Partial;

namespace AppDashBoard.Views.Dashboard.TkeIso {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeIso_ListView : ContentPage {
        public ThongKeIso_ListView() {
            // Builds the controls declared in the page's XAML; without this call the page stays
            // empty.
            InitializeComponent();
        }
    }
}
