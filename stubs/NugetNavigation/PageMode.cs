// Stand-in for the NugetNavigation package: how a navigation places or removes its page.
namespace NugetNavigation
{
    public enum PageMode
    {
        /// <summary>The page becomes the new root: MainPage = new CustomNavigationPage(page).</summary>
        NewPage,
        /// <summary>The page is pushed or popped modally.</summary>
        Modal,
        /// <summary>The page is opened modally, to be removed again by a modal back (a picker that
        /// hands its result back to the page under it).</summary>
        Remove,
    }
}
