/*
 * Shows per-procedure counts of in-time and overdue records for one field, with their totals and
 * the time of the last refresh. On forward navigation the field id is stored, and InitData
 * subscribes to an Akavache entry keyed by the user name. That entry first delivers any cached
 * list and then a fresh one fetched through IsoThuTucOnService. That method also recomputes
 * QuaHanTong, ConHanTong, NgayCapNhat and the loading flags, so the cached path and the manual
 * refresh in CapNhatCommand both go through it. Tapping a nonzero count opens Iso_ListViewModel
 * filtered to that procedure and status.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using AppDashBoard.Views.Dashboard;
using Akavache;
using Xamarin.Essentials;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.Iso
{
    class Iso_ListByLinhVucViewModel : ViewModelBase
    {
        ObservableCollection<ThongKeIso_ThuTuc> _tkIso_DonVi;
        public ObservableCollection<ThongKeIso_ThuTuc> TKIso_DonVi
        {
            get => _tkIso_DonVi;
            set => SetProperty(ref _tkIso_DonVi, value);
        }
        string _ngayCapNhat;
        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }

        int _quaHanTong;
        public int QuaHanTong
        {
            get => _quaHanTong;
            set => SetProperty(ref _quaHanTong, value);
        }
        int _conHanTong;
        public int ConHanTong
        {
            get => _conHanTong;
            set => SetProperty(ref _conHanTong, value);
        }

        #region Method
        /// <summary>
        /// Manual refresh calls the service directly, bypassing the cache, and passes 1 so the
        /// loader shown here is hidden and a toast appears. The collection is replaced only when at
        /// least one row comes back, so an empty or failed refresh keeps the previous rows.
        /// </summary>
        public Command CapNhatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    App._common.ShowLoading("Đang xử lý");
                    var rs = await IsoThuTucOnService(1);
                    if (rs?.Count > 0)
                    {
                        TKIso_DonVi = new ObservableCollection<ThongKeIso_ThuTuc>(rs);

                    }
                    IsBusy = false;
                });
            }
        }
        public Command GoDanhSach_CH
        {
            get
            {
                // Opens the list only when the tapped row has in-time records. The procedure id
                // goes as "thuTucHanhChinhID" with type "CH", and no field id is passed.
                return new Command<ThongKeIso_ThuTuc>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (obj?.conHan > 0)
                    {
                        var data = new NavigationParameters();
                        data.Add("thuTucHanhChinhID", obj.loaiHoSoId);
                        data.Add("type", "CH");
                        await NavigationService.NavigateToAsync(typeof(Iso_ListViewModel), data);
                    }

                    IsBusy = false;
                });

            }
        }
        public Command GoDanhSach_QH
        {
            get
            {
                // Same as GoDanhSach_CH for overdue records: it needs quaHan above zero and sends
                // type "QH".
                return new Command<ThongKeIso_ThuTuc>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (obj?.quaHan > 0)
                    {
                        var data = new NavigationParameters();
                        data.Add("thuTucHanhChinhID", obj.loaiHoSoId);
                        data.Add("type", "QH");
                        await NavigationService.NavigateToAsync(typeof(Iso_ListViewModel), data);
                    }

                    IsBusy = false;
                });
            }
        }
        #endregion
        /// <summary>
        /// Starts in the loading state with no data until the first result from InitData arrives.
        /// </summary>
        public Iso_ListByLinhVucViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                phongBanID = parameters["phongBanID"]?.ToString();
                linhVucID = parameters["linhVucID"]?.ToString();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        string phongBanID;
        string linhVucID;
        private void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;
                // GetAndFetchLatest can emit twice, first the cached list for this key and then
                // the fetched one. The validation predicate keeps a null fetch result out of the
                // cache, and the subscriber ignores null, so a failed fetch leaves the cached rows
                // on screen. This catch only sees errors raised while setting up the subscription.
                Akavache.BlobCache.LocalMachine.GetAndFetchLatest(App._appSetting.UserName + "_HSHC_ThuTuc", async () => await IsoThuTucOnService(), cacheValidationPredicate: x => x != null).Subscribe(cachedThenUpdatedThought =>
                {
                    if (cachedThenUpdatedThought != null)
                        TKIso_DonVi = new ObservableCollection<ThongKeIso_ThuTuc>(cachedThenUpdatedThought);

                });
            }
            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }
        /// <summary>
        /// check is 1 only from CapNhatCommand. The cache fetch uses 0 and shows no loader of its
        /// own, so there is nothing to hide.
        /// </summary>
        private async Task<List<ThongKeIso_ThuTuc>> IsoThuTucOnService(int check = 0)
        {
            try
            {
                var rs = await DashBoardMainDb.ThongKeDSThuTuc_ISO(linhVucID);
                if (rs != null)
                {
                    var quaHanTong = 0;
                    var conHanTong = 0;
                    // Totals are summed over the rows as the service returns them. For example,
                    // rows with quaHan/conHan of 2/5, 2/1 and 0/9 give QuaHanTong 4 and ConHanTong
                    // 15.
                    foreach (var item in rs)
                    {
                        conHanTong += item.conHan;
                        quaHanTong += item.quaHan;
                    }
                    QuaHanTong = quaHanTong;
                    ConHanTong = conHanTong;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // Stamped from the device clock as 24-hour time followed by day/month/year,
                // whether or not data came back.
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                IsLoadingInit = false;
                if (check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
                // Most overdue first, with ties ordered by fewer in-time records. The example rows
                // come back as 2/1, 2/5, 0/9.
                return rs.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();

            }
            catch (Exception)
            {
                // Returning null makes both the subscriber and CapNhatCommand leave the current
                // rows unchanged. The loader is hidden in case CapNhatCommand showed it.
                IsBusy = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
                App._common.HideLoading();
                return null;
            }
        }
    }
}
