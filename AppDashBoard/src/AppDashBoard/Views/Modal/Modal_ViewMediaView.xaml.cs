/*
 * Backs a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Modal_ViewMediaView : ContentPage
    {
        public Modal_ViewMediaView()
        {
            // Builds the XAML-declared elements, so code using them must follow this call.
            InitializeComponent();
        }
    }
}
