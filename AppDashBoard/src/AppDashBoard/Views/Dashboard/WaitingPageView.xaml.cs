/*
 * Shows a waiting page, built from its markup, that the back button cannot close.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaitingPageView : ContentPage
    {
        public WaitingPageView()
        {
            InitializeComponent();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the page is not popped.
            return true;
        }
    }
}
