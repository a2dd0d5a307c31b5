// Stand-in for the NugetNavigation package: finds the page the user sees.
using Xamarin.Forms;

namespace NugetNavigation
{
    public static class PageUtilities
    {
        /// <summary>The page on top: the top modal if any, then through a flyout's Detail, a
        /// navigation page's CurrentPage and a tabbed page's CurrentPage.</summary>
        public static Page GetCurrentPage(Page mainPage)
        {
            if (mainPage == null)
            {
                return null;
            }
            Page page = mainPage;
            var modals = mainPage.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                page = modals[modals.Count - 1];
            }
            while (true)
            {
                Page inner = page switch
                {
                    FlyoutPage flyout => flyout.Detail,
                    NavigationPage navigation => navigation.CurrentPage,
                    TabbedPage tabbed => tabbed.CurrentPage,
                    _ => null,
                };
                if (inner == null)
                {
                    return page;
                }
                page = inner;
            }
        }
    }
}
