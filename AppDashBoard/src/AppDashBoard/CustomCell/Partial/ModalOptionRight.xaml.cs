/*
 * Code-behind for a Xamarin.Forms ContentView whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.CustomCell.Partial
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalOptionRight : ContentView
    {
        public ModalOptionRight()
        {
            // Builds the view's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
