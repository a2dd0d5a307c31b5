/*
 * Xamarin.Forms page whose code-behind only builds the layout declared in its compiled XAML.
 */
using AppDashBoard.Extensions;
using AppDashBoard.ViewModels.Dashboard.TkeIso;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.TkeIso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeIso_LinhVucView : ContentPage
    {
        public ThongKeIso_LinhVucView()
        {
            // Loads the XAML and creates its named elements, so they can't be used before this
            // call.
            InitializeComponent();
        }
    }
}
