/*
 * Xamarin.Forms page with no logic of its own; its content comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.PhanAnhHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanAnhHS_DetailView : ContentPage
    {
        public PhanAnhHS_DetailView()
        {
            // Builds the XAML controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
