// Stand-in for the NugetNavigation package: the navigation page that the service wraps pages in.
using Xamarin.Forms;

namespace NugetNavigation
{
    public class CustomNavigationPage : NavigationPage
    {
        /// <summary>Set while the navigation service pops, which does its own view model calls.</summary>
        internal bool PoppingByService;

        public CustomNavigationPage()
        {
            Popped += OnPopped;
        }

        public CustomNavigationPage(Page root) : base(root)
        {
            Popped += OnPopped;
        }

        // A pop the service did not make (the back button): close the popped page's view model
        // and tell the revealed one that it is shown again.
        private void OnPopped(object sender, NavigationEventArgs e)
        {
            if (!PoppingByService)
            {
                NavigationService.OnPoppedOutside(e.Page, CurrentPage);
            }
        }
    }
}
