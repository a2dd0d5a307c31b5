/*
 * Shows, for one document category code, the departments that still have documents being handled,
 * with totals of in-time and overdue counts. Forward navigation stores the code and starts
 * InitData, which reads through Akavache and refreshes from ChiDaoOnService. CapNhatCommand calls
 * the same service directly with a flag that adds a sync toast. ChiDaoOnService keeps only
 * departments with open work, sums both counts into the totals, stamps the update time and returns
 * the rows sorted; the two list commands open DSTKVB_PhongBan_PLViewModel for one department with
 * type "CH" or "QH".
 */
using Acr.UserDialogs;
using Akavache;
using AppDashBoard.Models;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.QLVB.TKPhanLoai
{
    class TKVB_PhongBan_PL_THViewModel : ViewModelBase
    {
        private string _maPhanLoai;
        private long _quaHanTong;
        private long _conHanTong;
        private ObservableCollection<DS_PhongBan_VBD> _tkVanBanDen;
        private string _ngayCapNhat;
        public TKVB_PhongBan_PL_THViewModel(INavigationService navigationService) : base(navigationService)
        {

        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only forward navigation loads data, so returning to this page keeps the list already
            // shown.
            if (navigationType == NavigationType.Forward)
            {
                // A "MaPhanLoai" parameter is expected on forward navigation; it drives both the
                // cache key and the service query.
                _maPhanLoai = parameters["MaPhanLoai"].ToString();
                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        public long QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }

        public long ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        public ObservableCollection<DS_PhongBan_VBD> TKVanBanDen
        {
            get => _tkVanBanDen;
            set => SetProperty(ref _tkVanBanDen, value);
        }

        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }

        /// <summary>
        /// Opens the in-time list for the tapped department only when its in-time count is above
        /// zero; a zero or null row just toggles IsBusy.
        /// </summary>
        public Command GoDanhSach_CH
        {
            get
            {
                return new Command<DS_PhongBan_VBD>(
                            async (obj) =>
                            {
                                if (this.IsBusy == true) return;

                                this.IsBusy = true;
                                if (obj?.DangXuLyTrongHan > 0)
                                {
                                    var par = new NavigationParameters();
                                    par.Add("type", "CH");
                                    par.Add("phongBanID", obj.PhongBanId);
                                    par.Add("MaPhanLoai", _maPhanLoai);
                                    await NavigationService.NavigateToAsync(typeof(DSTKVB_PhongBan_PLViewModel), par);
                                }
                                this.IsBusy = false;
                            });
            }
        }
        /// <summary>
        /// Same as GoDanhSach_CH but checks the overdue count and passes type "QH".
        /// </summary>
        public Command GoDanhSach_QH
        {
            get
            {
                return new Command<DS_PhongBan_VBD>(
                            async (obj) =>
                            {
                                if (this.IsBusy == true) return;

                                this.IsBusy = true;
                                if (obj?.DangXuLyQuaHan > 0)
                                {
                                    var par = new NavigationParameters();
                                    par.Add("type", "QH");
                                    par.Add("phongBanID", obj.PhongBanId);
                                    par.Add("MaPhanLoai", _maPhanLoai);
                                    await NavigationService.NavigateToAsync(typeof(DSTKVB_PhongBan_PLViewModel), par);
                                }
                                this.IsBusy = false;
                            }
                );
            }
        }

        /// <summary>
        /// Manual refresh: calls the service with check 1 and bypasses the cache, so nothing is
        /// written to it. The list is replaced only when rows come back.
        /// </summary>
        public Command CapNhatCommand
        {
            get
            {
                return new Command(
                                async () =>
                                {
                                    if (this.IsBusy == true) return;
                                    this.IsBusy = true;
                                    // The mask is hidden inside ChiDaoOnService on every path,
                                    // including the offline one.
                                    App._common.ShowLoading("Đang xử lý", MaskType.Black);
                                    var result = await ChiDaoOnService(1);
                                    if (result?.Count > 0)
                                    {
                                        TKVanBanDen = new ObservableCollection<DS_PhongBan_VBD>(result);
                                    }
                                    this.IsBusy = false;
                                }
                            );
            }
        }
        #region Methods
        private void InitData()
        {
            try
            {
                // Loading state on and "has data" off until the first emission arrives.
                IsLoadingInit = true;
                IsHaveData = false;
                // The cache key joins the user name, "_TH" and the category code, so each user and
                // category has a separate entry, apart from the handled list that
                // TKVB_PhongBan_PLViewModel keeps. GetAndFetchLatest can emit twice, first the
                // cached list and then the fresh one, and each non-empty emission replaces the
                // collection.
                Akavache.BlobCache.LocalMachine.GetAndFetchLatest(App._appSetting.UserName + "_TKVanBanDen_PhanLoai_TH_" + _maPhanLoai,
                    async () =>
                    {
                        var x = await ChiDaoOnService();
                        return x;

                    }, cacheValidationPredicate: x => x != null).Subscribe(cachedThenUpdatedThought =>
                    {
                        // A null or empty emission keeps the list, so a failed fetch does not
                        // wipe a cached list that was already shown.
                        IsLoadingInit = false;
                        if (cachedThenUpdatedThought?.Count > 0)
                        {
                            IsHaveData = true;
                            IsLoadingInit = false;
                            TKVanBanDen = new ObservableCollection<DS_PhongBan_VBD>(cachedThenUpdatedThought);
                        }
                    });
            }
            catch (Exception)
            {
                // Only failures that occur while setting up the subscription end here; errors
                // inside the fetch are handled in ChiDaoOnService.
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// Returns null when offline or on error, and otherwise the filtered, sorted rows. A check
        /// of 1 adds a "synced" toast. Totals, NgayCapNhat and IsHaveData are set here as side
        /// effects, even when called from the cache fetch.
        /// </summary>
        private async Task<List<DS_PhongBan_VBD>> ChiDaoOnService(int check = 0)
        {
            // Offline: a toast is shown and null is returned, which leaves the current list in
            // place for both callers.
            if (App.CheckIsNotConnect())
            {
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                App._common.HideLoading();
                return null;
            }
            try
            {
                var data = new List<DS_PhongBan_VBD>();
                var x = await App.QLVanBanDb.VanBan_TheoPhongBan_PhanLoai(_maPhanLoai);
                if (x != null)
                {
                    long totalQH = 0;
                    long totalCH = 0;
                    foreach (var item in x)
                    {
                        // Rows where both counts are zero are dropped and not counted. For
                        // example, rows (overdue 2, in-time 1), (0, 0) and (0, 3) keep two rows
                        // and give QuaHanTong 2 and ConHanTong 4.
                        if (item.DangXuLyQuaHan > 0 || item.DangXuLyTrongHan > 0)
                        {
                            totalCH += item.DangXuLyTrongHan;
                            totalQH += item.DangXuLyQuaHan;
                            data.Add(item);
                        }
                    }
                    QuaHanTong = totalQH;
                    ConHanTong = totalCH;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }

                // The update time is local "HH:mm dd/MM/yyyy" and is set even when the query
                // returned null.
                string ngayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy");
                NgayCapNhat = ngayCapNhat;

                App._common.HideLoading();

                if (check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.");
                }

                // Sorts by overdue count descending, then by in-time count ascending: (2, 5), (2,
                // 1), (0, 3) becomes (2, 1), (2, 5), (0, 3).
                return data.OrderByDescending(p => p.DangXuLyQuaHan).ThenBy(p => p.DangXuLyTrongHan).ToList();
            }
            catch (Exception)
            {
                // On error every busy and loading flag is cleared and null is returned, so callers
                // keep their current list.
                IsBusy = false;
                IsHaveData = false;
                IsLoadingInit = false;
                App._common.HideLoading();
                return null;
            }
        }
        #endregion
    }
}
