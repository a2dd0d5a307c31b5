/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalTacVu : ContentView
    {
        public ModalTacVu()
        {
            // Builds the XAML-declared controls; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
