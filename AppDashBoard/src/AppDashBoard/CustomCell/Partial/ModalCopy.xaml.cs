/*
 * Code-behind for a content view whose layout comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Converters;

namespace AppDashBoard.CustomCell.Partial
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalCopy : ContentView
    {
        public ModalCopy()
        {
            // Builds the XAML-declared child elements; without this call the view renders empty.
            InitializeComponent();
        }

    }
}
