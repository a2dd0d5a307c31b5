/*
 * A Xamarin.Forms content view whose layout is built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhongCoKetQuaView : ContentView
    {
        public KhongCoKetQuaView()
        {
            // Creates the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
