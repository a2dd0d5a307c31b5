/*
 * Code-behind for a Xamarin.Forms page whose content is defined in compiled XAML.
 */
using AppDashBoard.Extensions;
using AppDashBoard.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.TkeIso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeTheoCapView : ContentPage
    {
        public ThongKeTheoCapView()
        {
            // Loads the XAML-declared content; named elements stay null before this call.
            InitializeComponent();
        }
    }
}
