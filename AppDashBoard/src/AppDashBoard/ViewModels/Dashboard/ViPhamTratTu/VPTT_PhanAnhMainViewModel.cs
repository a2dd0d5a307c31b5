/*
 * Shows violation report counts per unit, split into in-time and overdue, with overall totals. The
 * list first comes from an Akavache cache and is then replaced by a fresh one from the service.
 * The constructor reads the user and unit ids, and a new navigation starts InitData. InitData
 * subscribes to GetAndFetchLatest, and every list it emits replaces the rows and the totals.
 * CapNhatCommand forces a fetch through VPTTOnService(1), which also manages the loading dialog
 * and the toasts. Tapping a unit's in-time or overdue count opens VPTT_PhanAnhListViewModel with
 * "CH" or "QH" and that unit's id.
 */
using AppDashBoard.Commons;
using AppDashBoard.Controls;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Akavache;
using System.Reactive.Linq;

namespace AppDashBoard.ViewModels.Dashboard.ViPhamTratTu
{
    public class VPTT_PhanAnhMainViewModel : ViewModelBase
    {
        #region "DECLARE VARIABLE"
        Commons.ICommon _common;

        private string _maPhuong, _donViID, _userID;

        #endregion

        #region "PROPERTY BINDING"
        private long _quaHanTong_PhanAnh;
        public long QuaHanTong_PhanAnh
        {
            get { return _quaHanTong_PhanAnh; }
            set { SetProperty(ref _quaHanTong_PhanAnh, value); }
        }


        private long _conHanTong_PhanAnh;
        public long ConHanTong_PhanAnh
        {
            get { return _conHanTong_PhanAnh; }
            set { SetProperty(ref _conHanTong_PhanAnh, value); }
        }

        private ObservableCollection<LstphanAnhVPByDonVi> _thongKeVPTT_PhanAnh;
        public ObservableCollection<LstphanAnhVPByDonVi> ThongKeVPTT_PhanAnh
        {
            get { return _thongKeVPTT_PhanAnh; }
            set { SetProperty(ref _thongKeVPTT_PhanAnh, value); }
        }

        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }
        #endregion

        public VPTT_PhanAnhMainViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            _common = common;

            // Stays true until the first cached or fetched list reaches InitData's subscriber, or
            // until an error clears it.
            IsLoadingInit = true;
            _userID = App._appSetting.UserID.ToString();
            _donViID = App._appSetting.DonViID.ToString();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                string par = (string)parameters["param"];
                // Takes the user's unit id when a non-empty "param" was passed; otherwise it is
                // empty.
                _maPhuong = !(string.IsNullOrEmpty(par)) ? _donViID : "";
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #region "COMMAND"
        public Command GolistPhanAnh_DV_CH => new Command<LstphanAnhVPByDonVi>(async (item) =>
        {
            if (IsBusy) return;

            IsBusy = true;
            // A null item or a zero count does nothing; IsBusy is still cleared afterwards.
            if (item?.conHan > 0)
            {
                INavigationParameters nav = new NavigationParameters();
                nav.Add("TrangThai", "CH");
                nav.Add("donViID", item.id);
                await NavigationService.NavigateToAsync<VPTT_PhanAnhListViewModel>(nav);
            }
            IsBusy = false;
        });

        public Command GolistPhanAnh_DV_QH => new Command<LstphanAnhVPByDonVi>(async (item) =>
        {
            if (IsBusy) return;

            IsBusy = true;
            // Same as the in-time command, but keyed on quaHan and sending "QH".
            if (item?.quaHan > 0)
            {
                INavigationParameters nav = new NavigationParameters();
                nav.Add("TrangThai", "QH");
                nav.Add("donViID", item.id);
                await NavigationService.NavigateToAsync<VPTT_PhanAnhListViewModel>(nav);
            }
            IsBusy = false;
        });

        public Command CapNhatCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            var kq = await VPTTOnService(1);
            // The rows are replaced only when the fetch returns items, so the old list stays on
            // null or empty. The totals are set inside VPTTOnService, and this result is not
            // written to the cache key.
            if (kq?.Count > 0)
            {
                ThongKeVPTT_PhanAnh = new ObservableCollection<LstphanAnhVPByDonVi>(kq);
            }
         
            IsBusy = false;
        });
        #endregion

        #region "METHOD EXTENSION"
        private void InitData()
        {
            try
            {
                // The cache key is built per user name. The last argument keeps null fetch results
                // (offline or error) from being stored over the cached list, and the errors flag
                // leaves the cache in place on failure.
                var phanAnhByDonVi = BlobCache.LocalMachine.GetAndFetchLatest($"{App._appSetting.UserName}_PhanAnh", async () => await VPTTOnService(),
                    null, null, false, x => x != null);
                // Can run twice: once with the cached list, if one exists, and once with the fresh
                // list. Each run replaces the rows and the totals.
                phanAnhByDonVi.Subscribe((cachedThenUpdatedThought) =>
                {
                    IsLoadingInit = false;
                    if (cachedThenUpdatedThought != null)
                    {
                        IsHaveData = true;
                        ThongKeVPTT_PhanAnh = new ObservableCollection<LstphanAnhVPByDonVi>(cachedThenUpdatedThought);
                        // For example, units with quaHan 2 and 3 give a total of 5.
                        QuaHanTong_PhanAnh = cachedThenUpdatedThought.Sum(x => x.quaHan);
                        ConHanTong_PhanAnh = cachedThenUpdatedThought.Sum(x => x.conHan);

                    }
                });

            }
            catch (Exception ex)
            {
                // Reached only for errors thrown while setting up the subscription, not for errors
                // raised later by the observable.
                IsHaveData = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }

        }

        /// <summary>
        /// Also recomputes the overall totals as a side effect for the manual refresh; InitData
        /// sets them again from each cached or fetched list it shows.
        /// </summary>
        private async Task<List<LstphanAnhVPByDonVi>> VPTTOnService(int check = 0)
        {
            // When offline it shows a toast and returns null, so InitData keeps the cached list.
            if (App.CheckIsNotConnect())
            {
                _common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                // Offline returns null and hides the loading dialog shown by a manual
                // refresh.
                if (check == 1)
                {
                    _common.HideLoading();
                }
                return null;
            }
            else
            {
                try
                {
                    var kq = await DashBoardMainDb.ThongKePhanAnhVP_TongHop(App._appSetting.DonViID.ToString(), App._appSetting.UserID.ToString());

                    if (kq?.lstphanAnhVPByDonVi.Count > 0)
                    {
                        // For example, units with conHan 4 and 1 give ConHanTong 5.
                        long chanTong = 0, quaHanTong = 0;
                        foreach (var item in kq.lstphanAnhVPByDonVi)
                        {
                            chanTong += item.conHan;
                            quaHanTong += item.quaHan;
                        }
                        QuaHanTong_PhanAnh = quaHanTong;
                        ConHanTong_PhanAnh = chanTong;
                        IsHaveData = true;
                    }
                    else
                    {
                        // An empty list clears IsHaveData but leaves the previous totals
                        // unchanged.
                        IsHaveData = false;
                    }

                    // Time in 24-hour form, followed by day/month/year; refreshed on every fetch
                    // that gets this far, even an empty one.
                    NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);

                    // Only the manual refresh (check 1) hides the dialog and confirms with a
                    // toast; InitData's call stays silent.
                    if (check == 1)
                    {
                        _common.HideLoading();
                        _common.Toast("Đã đồng bộ dữ liệu.");
                    }

                    return kq.lstphanAnhVPByDonVi;
                }
                catch (Exception ex)
                {
                    // A null result, or a null list, throws at the return above and ends up here.
                    // The loading dialog is hidden either way, and null is returned so the cached
                    // list is kept.
                    IsBusy = false;
                    IsHaveData = false;
                    IsLoadingInit = false;
                    _common.HideLoading();
                    return null;
                }
            }
        }
        #endregion
    }
}
