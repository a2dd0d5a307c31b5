/*
 * Adds nothing to ViewModelBase; the constructor only hands the navigation service to the base
 * class.
 */
using NugetNavigation;

namespace AppDashBoard.ViewModels
{
    public class MainTabbedPageViewModel : ViewModelBase
    {
        public MainTabbedPageViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
    }
}
