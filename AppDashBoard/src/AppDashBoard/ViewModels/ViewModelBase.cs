using NugetNavigation;

namespace AppDashBoard.ViewModels
{
    /// <summary>
    /// Base of the app's view models, made by the container with the navigation service: the
    /// construction module's MainViewModelBase, whose loading flags the pages bind to and whose
    /// file viewers they open.
    /// </summary>
    public class ViewModelBase : QLXayDungModule.MainViewModelBase
    {
        public ViewModelBase(INavigationService navigationService)
        {
        }
    }
}
