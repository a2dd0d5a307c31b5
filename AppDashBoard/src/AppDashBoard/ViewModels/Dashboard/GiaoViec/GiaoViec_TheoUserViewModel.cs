/*
 * Shows the QuaHan and ConHan rows for one user and status passed in from the main dashboard, with
 * summed totals, and forwards a tapped count to GiaoViecListViewModel. OnNavigationAsync stores
 * the incoming "userID" and "tinhTrang" in userIDTK and tinhTrang before calling InitData. Both
 * values feed the cache key and the service call, so they must be set first. InitData and
 * CapNhatCommand follow the same cached-then-fetched and manual-refresh paths as the main
 * dashboard. GiaoViecOnService is the one place that computes totals, timestamp and sort order,
 * and IsBusy guards all three commands against overlapping taps.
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

    internal class GiaoViec_TheoUserViewModel : ViewModelBase
    {
        /// <summary>
        /// Totals of QuaHan and ConHan across the current rows. Both GiaoViecOnService and the
        /// InitData subscriber set them.
        /// </summary>
        private int _quaHanTong;

        private int _conHanTong;

        private List<App_ThongKe_CTNV_Tong_Result> _tKGiaoViec;

        private string _ngayCapNhat;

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

        /// <summary>
        /// These defaults are used when the parameters carry no "userID". The value "0" and an
        /// empty status still form a cache key and a service query.
        /// </summary>
        private string userIDTK = "0";
        private string tinhTrang = "";

        public GiaoViec_TheoUserViewModel(INavigationService navigationService)
            : base(navigationService)
        {

        }

        /// <summary>
        /// Sự kiện trước khi chuyển màn hình
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                // tinhTrang is read only when "userID" is present. The main view model's commands
                // always send both keys together.
                if (parameters.ContainsKey("userID"))
                {
                    userIDTK = parameters["userID"].ToString();
                    tinhTrang = parameters["tinhTrang"].ToString();
                }
                // This must come after the assignments above, because InitData reads userIDTK and
                // tinhTrang at once to build its key.
                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Declared as Command rather than ICommand. Like the other getters, it builds a new
        /// instance on every read.
        /// </summary>
        public Command GoDanhSach_CH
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
                    // A null row, or a ConHan of 0, opens nothing.
                    if (obj?.ConHan > 0)
                    {
                        NavigationParameters navigationParameters = new NavigationParameters();
                        // The next screen gets the status under "LoaiTK" and the row's ID under
                        // "userID"; the main view model sends the row's userID instead. IsDonVi
                        // and NguoiGiaoID are passed along unchanged.
                        navigationParameters.Add("LoaiTK", "ch");
                        navigationParameters.Add("userID", obj.ID);
                        navigationParameters.Add("isDonVi", obj.IsDonVi);
                        navigationParameters.Add("nguoiGiaoID", obj.NguoiGiaoID);
                        await NavigationService.NavigateToAsync(typeof(GiaoViecListViewModel), navigationParameters);
                    }

                    IsBusy = false;
                });
            }
        }

        public Command GoDanhSach_QH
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
                    // Same as GoDanhSach_CH, but tested on QuaHan and sending "qh".
                    if (obj?.QuaHan > 0)
                    {
                        NavigationParameters navigationParameters = new NavigationParameters();
                        navigationParameters.Add("LoaiTK", "qh");
                        navigationParameters.Add("userID", obj.ID);
                        navigationParameters.Add("isDonVi", obj.IsDonVi);
                        navigationParameters.Add("nguoiGiaoID", obj.NguoiGiaoID);
                        await NavigationService.NavigateToAsync(typeof(GiaoViecListViewModel), navigationParameters);
                    }

                    IsBusy = false;
                });
            }
        }

        public System.Windows.Input.ICommand CapNhatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;

                    IsBusy = true;
                    App._common.ShowLoading("Đang xử lý", MaskType.Black);

                    // With check 1 the sync toast is shown. The fetch uses the stored userIDTK and
                    // tinhTrang, and its result replaces the list only when it is non-empty.
                    var result = await GiaoViecOnService(1);
                    App._common.HideLoading();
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
                // The list is cleared before loading, so rows from an earlier user or status do
                // not stay visible while the new key is read.
                TKGiaoViec = null;

                // This key includes userIDTK and tinhTrang, so each leader and status keeps its
                // own cached list, and the fresh fetch then replaces it.
                BlobCache.LocalMachine.GetAndFetchLatest(App._appSetting.UserName + "_TDGV_User_" + userIDTK + "_" + tinhTrang,
                async () =>
                {
                    return await GiaoViecOnService();
                }, cacheValidationPredicate: fetched => fetched != null).Subscribe(cachedThenUpdatedThought =>
                {
                    // Only non-empty emissions update the screen. Totals are recomputed from each
                    // emitted list, whether cached or fetched.
                    if (cachedThenUpdatedThought?.Count > 0)
                    {
                        IsHaveData = true;
                        IsLoadingInit = false;
                        TKGiaoViec = cachedThenUpdatedThought;
                        QuaHanTong = cachedThenUpdatedThought.Sum(x => x.QuaHan);
                        ConHanTong = cachedThenUpdatedThought.Sum(x => x.ConHan);
                    }
                });
            }

            catch (Exception)
            {
                // On an exception both flags are reset so the screen leaves its loading state.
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
                // The query uses the selected user's ID and the status string, together with the
                // signed-in user's DonViID.
                List<App_ThongKe_CTNV_Tong_Result> result = await DashBoardMainDb.ThongKe_PCGiaoViec_TheoUser(userIDTK, App._appSetting.DonViID.ToString(), tinhTrang);
                if (result != null)
                {
                    int _quahan = 0;
                    int _conhan = 0;
                    // Example: rows with QuaHan 3 and 1 and ConHan 0 and 4 give QuaHanTong 4 and
                    // ConHanTong 4.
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
                    // Sorts by QuaHan descending, then ConHan ascending. For example, rows (1, 4),
                    // (3, 0), (1, 2) come out as (3, 0), (1, 2), (1, 4).
                    var _resultOrderBy = from x in result
                                         orderby x.QuaHan descending, x.ConHan
                                         select x;
                    return _resultOrderBy?.ToList();
                }
                else
                {
                    // A null result clears IsHaveData and returns null, which the cache predicate
                    // refuses to store.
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
