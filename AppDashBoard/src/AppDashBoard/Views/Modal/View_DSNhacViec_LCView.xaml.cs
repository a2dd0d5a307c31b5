/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View_DSNhacViec_LCView : ContentPage
    {
        public View_DSNhacViec_LCView()
        {
            // Builds the page's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
