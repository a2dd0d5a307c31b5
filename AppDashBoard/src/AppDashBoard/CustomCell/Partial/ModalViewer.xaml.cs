/*
 * Content view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.CustomCell.Partial
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalViewer : ContentView
    {
        public ModalViewer()
        {
            // Builds the XAML-defined children; without this the view stays empty.
            InitializeComponent();
        }
    }
}
