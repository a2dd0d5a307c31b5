/*
 * Code-behind for a view whose layout comes from compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CopyTextModal : ContentView
    {
        public CopyTextModal()
        {
            // Builds the XAML-declared elements; named children stay null until this runs.
            InitializeComponent();
        }
    }
}
