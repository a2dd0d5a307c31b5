/*
 * Xamarin.Forms page loaded from compiled XAML that ignores the hardware back button.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Member
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongTinCaNhanView : ContentPage
    {
        public ThongTinCaNhanView()
        {
            InitializeComponent();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the page isn't popped.
            return true;
        }
    }
}
