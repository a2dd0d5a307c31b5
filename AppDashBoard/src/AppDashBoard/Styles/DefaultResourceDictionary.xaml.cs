/*
 * Code-behind for a XAML resource dictionary; its constructor loads the compiled XAML resources
 * through InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultResourceDictionary : ResourceDictionary
    {
        public DefaultResourceDictionary()
        {
            InitializeComponent();
        }
    }
}
