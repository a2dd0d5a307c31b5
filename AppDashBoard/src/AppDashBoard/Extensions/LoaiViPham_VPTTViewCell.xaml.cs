/*
 * Code-behind for a XAML-compiled content view that adds no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoaiViPham_VPTTView : ContentView
    {
        public LoaiViPham_VPTTView()
        {
            // Builds the view tree declared in the XAML.
            InitializeComponent();
        }

    }
}
