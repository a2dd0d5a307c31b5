/*
 * Loads the feedback list a page at a time: LoadData fetches page 1 for the current keyword and
 * replaces the collection, and the collection's OnLoadMore fetches each next page as the list
 * scrolls. IsPhanTrang records whether a full page of 10 came back and gates further loading.
 * Navigation runs LoadData on arrival, and on a back navigation only when the parameters carry
 * IsReload; the search command stores the trimmed keyword and reloads from page 1.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.CaiDat;
using NugetNavigation;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.CaiDat
{
    /// <summary>
    /// View model for the feedback list (DanhSachGopYView): pages of 10 from GopY_Lst, searched by
    /// a keyword; the toolbar opens GopYView, and a return from it reloads the list.
    /// </summary>
    public class DanhSachGopYViewModel : ViewModelBase
    {
        /// <summary>
        /// Page number of the last request; LoadData resets it to 1 and OnLoadMore pre-increments
        /// it.
        /// </summary>
        private int _pageIndex = 1;
        private string _keySearch = "";
        private InfiniteScrollCollection<GopY_Lst_Result> _gopY_Lsts;
        public InfiniteScrollCollection<GopY_Lst_Result> GopY_Lsts
        {
            get { return _gopY_Lsts; }
            set { SetProperty(ref _gopY_Lsts, value); }
        }

        public DanhSachGopYViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "Danh sách góp ý NBTT";
            GopY_Lsts = new InfiniteScrollCollection<GopY_Lst_Result>
            {
                OnLoadMore = async () =>
                {
                    IsLoading = true;
                    // Pre-increment: after page 1, the first scroll load asks for page 2.
                    var items = await DashBoardMainDb.ListGopY(_keySearch, ++_pageIndex);
                    // A full page of 10 means more may follow; 7 rows, or a null result, stops
                    // further loading.
                    IsPhanTrang = items?.Count >= 10;
                    IsLoading = false;
                    // A null result becomes an empty list, so nothing is appended.
                    return items ?? new List<GopY_Lst_Result>();
                },
                OnCanLoadMore = () => IsPhanTrang
            };
        }

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            await base.OnNavigationAsync(parameters, navigationType);
            // A plain back navigation keeps the loaded list and its scroll position; only IsReload
            // forces a reload.
            if (navigationType == NavigationType.Back && !parameters.ContainsKey("IsReload"))
                return;
            await LoadData();
        }

        private async Task LoadData()
        {
            try
            {
                IsLoadingInit = true;
                _pageIndex = 1;
                var items = await DashBoardMainDb.ListGopY(_keySearch, _pageIndex);
                // Cleared before adding, so a null result leaves an empty list rather than stale
                // rows.
                GopY_Lsts.Clear();
                GopY_Lsts.AddRange(items);
                IsPhanTrang = items?.Count >= 10;
                // Taken from the collection, so it reflects rows actually added.
                IsHaveData = GopY_Lsts.Count > 0;
            }
            catch (Exception ex)
            {
                IsHaveData = false;
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachGopYViewModel), nameof(LoadData));
            }
            finally
            {
                IsLoadingInit = false;
            }
        }

        public ICommand TimKiemCommand => new Command<string>(async (keySearch) =>
        {
            // A null keyword becomes an empty string, and "  abc " becomes "abc".
            _keySearch = keySearch?.Trim() ?? "";
            await LoadData();
        });

        public ICommand GoGopY => new Command(async () =>
        {
            // IsBusy guards against a double tap opening GopYView twice.
            if (IsBusy)
                return;
            IsBusy = true;
            await NavigationService.NavigateToAsync(typeof(GopYViewModel));
            IsBusy = false;
        });
    }
}
