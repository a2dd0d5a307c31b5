/*
 * Loads the grouped list of statistic types when the page is first opened and shows them as
 * expandable groups, with at most one group open at a time. Selecting a type opens its URL in the
 * web-view statistics page, with the type's name as the title.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.WebView;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.ThongKe
{
    public class ThongKeViewModel : ViewModelBase
    {
        #region Properties
        private ObservableCollection<ListGroupLoai> _listGroup;
        public ObservableCollection<ListGroupLoai> ListGroup
        {
            get { return _listGroup; }
            set { SetProperty(ref _listGroup, value); }
        }
        #endregion Properties

        #region Command
        /// <summary>
        /// Tapping a group flips its own visibility and closes every other group. Tapping the group
        /// that is already open therefore leaves all groups closed.
        /// </summary>
        public Command SelectedGroup => new Command<ListGroupLoai>((ListGroupLoai obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            foreach (ListGroupLoai group in ListGroup)
            {
                // Matching is by id, so two groups sharing an id would toggle together.
                if (group.id == obj.id)
                {
                    group.IsVisible = !group.IsVisible;
                }
                else
                {
                    group.IsVisible = false;
                }
            }
            IsBusy = false;
        });

        /// <summary>
        /// Passes the item's url and tenLoaiTK under the same UrlWeb and Title keys that the other
        /// web-view navigations here use.
        /// </summary>
        public Command SelectedLoai => new Command<ListLoai>(async (ListLoai obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            NavigationParameters parameters = new NavigationParameters
            {
                { "UrlWeb", obj.url},
                { "Title", obj.tenLoaiTK}
            };
            await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);
            IsBusy = false;
        });
        #endregion Command

        #region CTor
        public ThongKeViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
        #endregion CTor

        #region Override Methods
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Loads only on a new navigation, so coming back to this page keeps the current list
            // without fetching it again.
            if (navigationType == NavigationType.New)
            {
                GetListLoaiTK();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion Override Methods

        #region Asenble Methods
        private async void GetListLoaiTK()
        {
            List<ListGroupLoai> listGroupB = await DashBoardMainDb.ListLoaiThongKe();
            // A null result leaves any existing ListGroup unchanged rather than clearing it.
            if (listGroupB != null)
            {
                ListGroup = new ObservableCollection<ListGroupLoai>(listGroupB);
            }
        }
        #endregion Asenble Methods
    }
}
