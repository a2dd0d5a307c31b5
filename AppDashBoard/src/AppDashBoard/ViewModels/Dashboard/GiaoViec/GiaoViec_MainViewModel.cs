/*
 * Loads per-row QuaHan and ConHan counts for the signed-in user's unit and shows them as a sorted
 * list with summed totals. A tapped count opens a per-user screen. On forward navigation InitData
 * subscribes to an Akavache GetAndFetchLatest stream, which first yields any list cached under the
 * user's key and then the result of GiaoViecOnService. Each non-empty result replaces the list and
 * recomputes both totals. CapNhatCommand calls the same fetch directly with check set to 1, and
 * the shared IsBusy flag drops taps that arrive while any of the three commands is still running.
 */
namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    using Acr.UserDialogs;
    using Akavache;
    using AppDashBoard.DataGetOnService;
    using AppDashBoard.Models.Main;
    using NugetNavigation;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;

    internal class GiaoViec_MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Totals of QuaHan and ConHan across the current rows. Both GiaoViecOnService and the
        /// InitData subscriber set them.
        /// </summary>
        private int _quaHanTong;

        private int _conHanTong;

        private List<App_ThongKe_CTNV_Tong_Result> _tKGiaoViec;

        /// <summary>
        /// Time of the last fetch that returned a list, formatted as hours:minutes day/month/year.
        /// It stays unset until such a fetch happens.
        /// </summary>
        private string _ngayCapNhat;

        public GiaoViec_MainViewModel(INavigationService navigationService)
            : base(navigationService)
        {

        }

        /// <summary>
        /// Sự kiện trước khi chuyển màn hình
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only forward navigation reloads. Any other navigation type keeps the list already
            // shown.
            if (navigationType == NavigationType.Forward)
            {
                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        public int QuaHanTong
        {
            get
            {
                return _quaHanTong;
            }

            set
            {
                SetProperty(ref _quaHanTong, value);
            }
        }

        public int ConHanTong
        {
            get
            {
                return _conHanTong;
            }

            set
            {
                SetProperty(ref _conHanTong, value);
            }
        }

        public List<App_ThongKe_CTNV_Tong_Result> TKGiaoViec
        {
            get
            {
                return _tKGiaoViec;
            }

            set
            {
                SetProperty(ref _tKGiaoViec, value);
            }
        }

        public string NgayCapNhat
        {
            get
            {
                return _ngayCapNhat;
            }

            set
            {
                SetProperty(ref _ngayCapNhat, value);
            }
        }

        public ICommand GoDanhSach_CH
        {
            get
            {
                // The getter builds a new Command on every read. Repeat taps are blocked by the
                // shared IsBusy flag, not by the instance.
                return new Command<App_ThongKe_CTNV_Tong_Result>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    // For a null row the lifted comparison is false, so nothing happens. A row
                    // whose ConHan is 0 opens nothing either.
                    if (obj?.ConHan > 0)
                    {
                        NavigationParameters navigationParameters = new NavigationParameters();
                        // GiaoViec_TheoUserViewModel reads these two keys and uses both in its
                        // cache key and service call.
                        navigationParameters.Add("tinhTrang", "ch");
                        navigationParameters.Add("userID", obj.userID);
                        await NavigationService.NavigateToAsync(typeof(GiaoViec_TheoUserViewModel), navigationParameters);
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand GoDanhSach_QH
        {
            get
            {
                return new Command<App_ThongKe_CTNV_Tong_Result>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    // Same guard as GoDanhSach_CH, but tested on QuaHan and sending "qh".
                    if (obj?.QuaHan > 0)
                    {
                        NavigationParameters navigationParameters = new NavigationParameters();
                        navigationParameters.Add("tinhTrang", "qh");
                        navigationParameters.Add("userID", obj.userID);
                        await NavigationService.NavigateToAsync(typeof(GiaoViec_TheoUserViewModel), navigationParameters);
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand CapNhatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    App._common.ShowLoading("Đang xử lý", MaskType.Black);

                    // With check 1, GiaoViecOnService also shows the sync toast. It updates the
                    // totals and timestamp itself, while the list is replaced here.
                    var result = await GiaoViecOnService(1);
                    App._common.HideLoading();
                    // A null or empty result leaves the current list in place. This path never
                    // writes to the cache, so the cached copy is not refreshed.
                    if (result?.Count > 0)
                    {
                        TKGiaoViec = new List<App_ThongKe_CTNV_Tong_Result>(result);
                    }

                    IsBusy = false;
                });
            }
        }

        private void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;

                // The subscriber can run twice: once with the list cached under UserName +
                // "_TDGV", and again with the fetched one. The predicate keeps a null fetch from
                // being stored.
                BlobCache.LocalMachine.GetAndFetchLatest(App._appSetting.UserName + "_TDGV",
                async () =>
                {
                    return await GiaoViecOnService();
                }, cacheValidationPredicate: fetched => fetched != null).Subscribe(cachedThenUpdatedThought =>
                {
                    // Empty or null emissions are ignored. So if the fetch fails after a cached
                    // emission, the cached rows and totals stay on screen.
                    if (cachedThenUpdatedThought?.Count > 0)
                    {
                        IsHaveData = true;
                        IsLoadingInit = false;
                        TKGiaoViec = cachedThenUpdatedThought;
                        // Totals are recomputed from the emitted list, so a cached list emitted
                        // without a service call still gets matching sums.
                        QuaHanTong = cachedThenUpdatedThought.Sum(x => x.QuaHan);
                        ConHanTong = cachedThenUpdatedThought.Sum(x => x.ConHan);
                    }
                });
            }

            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        private async Task<List<App_ThongKe_CTNV_Tong_Result>> GiaoViecOnService(int check = 0)
        {
            // With no connection it shows a toast and returns null. It clears IsLoadingInit but
            // leaves IsHaveData and the loading mask unchanged; CapNhatCommand hides the mask
            // after the call.
            if (App.CheckIsNotConnect())
            {
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                IsLoadingInit = false;
                return null;
            }

            try
            {
                List<App_ThongKe_CTNV_Tong_Result> result = await DashBoardMainDb.ThongKe_PCGiaoViec_TheoLD(App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                if (result != null)
                {
                    int _quahan = 0;
                    int _conhan = 0;
                    // Example: rows with QuaHan 2 and 0 and ConHan 1 and 9 give QuaHanTong 2 and
                    // ConHanTong 10.
                    foreach (var item in result)
                    {
                        _conhan += item.ConHan;
                        _quahan += item.QuaHan;
                    }

                    QuaHanTong = _quahan;
                    ConHanTong = _conhan;

                    string sDate = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                    NgayCapNhat = sDate;
                    App._common.HideLoading();
                    if (check == 1)
                    {
                        App._common.HideLoading();
                        App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                    }

                    IsLoadingInit = false;
                    IsHaveData = true;
                    // Sorts by QuaHan descending, then ConHan ascending. For example, rows (2, 5),
                    // (2, 1), (0, 9) come out as (2, 1), (2, 5), (0, 9).
                    var _resultOrderBy = from x in result
                    orderby x.QuaHan descending, x.ConHan
                                         select x;
                    return _resultOrderBy?.ToList();
                }
                else
                {
                    // A null service result clears IsHaveData and returns null, which the cache
                    // predicate refuses to store.
                    IsLoadingInit = false;
                    IsHaveData = false;
                }

                return null;
            }

            catch (Exception)
            {
                // On an exception this resets IsBusy and the loading mask, so CapNhatCommand is
                // not left blocked, and returns null.
                IsBusy = false;
                App._common.HideLoading();
                Debugger.Break();
                IsLoadingInit = false;
                IsHaveData = false;
                return null;
            }
        }
    }
}
