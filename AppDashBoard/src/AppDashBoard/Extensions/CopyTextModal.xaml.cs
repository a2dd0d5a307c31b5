/*
 * Code-behind for a XAML-compiled ContentView whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CopyTextModal : ContentView
    {
        public CopyTextModal()
        {
            InitializeComponent();
        }
    }
}
