// Stand-in for the NugetNavigation package: how a page was reached, as handed to
// AbstractViewModel.OnNavigationAsync. The app's callers use many names for two meanings
// (first arrival and return from a child page); the names are aliases, so == works across them.
namespace NugetNavigation
{
    public enum NavigationType
    {
        /// <summary>The page was just created and shown (push, new root, modal, tab set up).</summary>
        New = 0,
        Forward = New,
        NewPage = New,
        NewNavigation = New,
        NewForward = New,
        Init = New,
        Initialize = New,
        Initializing = New,
        Add = New,
        PushAsync = New,
        Normal = New,
        ModalNavigation = New,
        TriggeredBySource = New,
        Reappearing = New,

        /// <summary>The page is shown again because the page above it was closed.</summary>
        Back = 1,
        Return = Back,
        ComeBack = Back,
        Backward = Back,
        Relative = Back,
    }
}
