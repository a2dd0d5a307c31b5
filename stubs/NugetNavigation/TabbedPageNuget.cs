// Stand-in for the NugetNavigation package: a tabbed page whose XAML children get their view
// models by convention (XView -> XViewModel) when the page is navigated to.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace NugetNavigation
{
    public class TabbedPageNuget : TabbedPage
    {
        private bool _childrenBound;

        /// <summary>First call: gives each child its view model and hands it the tabbed page's
        /// parameters as an arrival. Later calls pass the navigation on to the selected tab.</summary>
        internal async Task OnNavigatedAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (!_childrenBound)
            {
                _childrenBound = true;
                var arrivals = new List<Task>();
                foreach (var child in Children)
                {
                    var viewModel = NavigationService.BindViewModelByConvention(child);
                    if (viewModel != null)
                    {
                        arrivals.Add(viewModel.OnNavigationAsync(parameters, NavigationType.New));
                    }
                }
                await Task.WhenAll(arrivals);
                return;
            }
            if (CurrentPage != null)
            {
                await NavigationService.NotifyAsync(CurrentPage, parameters, navigationType);
            }
        }
    }
}
