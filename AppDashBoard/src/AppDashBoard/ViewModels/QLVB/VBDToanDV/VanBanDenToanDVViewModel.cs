/*
 * Shows DS_PhongBan_VBD rows with their DangXuLyTrongHan and DangXuLyQuaHan counts, plus the
 * totals across all rows and the time of the last update. InitData reads a per-user Akavache entry
 * through GetAndFetchLatest, so a cached list can show first and is then replaced by the fresh
 * result of ChiDaoOnService. CapNhatCommand calls ChiDaoOnService(1) directly to refresh on demand
 * and show a confirmation toast. ChiDaoOnService drops rows where both counts are zero, sums the
 * totals, stamps NgayCapNhat and sorts the rows. The two GoDanhSach commands open the list for one
 * row with type "CH" or "QH", but only when the matching count is positive.
 */
using AppDashBoard.Models;
using AppDashBoard.Services.Files;
using Microsoft.AppCenter.Crashes;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using Akavache;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.QLVB.VBDToanDV
{
    class VanBanDenToanDVViewModel : ViewModelBase
    {

        public VanBanDenToanDVViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Add)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private long _quaHanTong;
        private long _conHanTong;
        private ObservableCollection<DS_PhongBan_VBD> _tkVanBanDen;
        private string _ngayCapNhat;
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
            get { return _tkVanBanDen; }
            set { SetProperty(ref _tkVanBanDen, value); }
        }
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        public Xamarin.Forms.Command GoDanhSach_CH
        {
            get
            {
                return new Command<DS_PhongBan_VBD>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    // The lifted comparison is false for a null row or a zero count, so such a tap
                    // does nothing except set and clear IsBusy.
                    if (obj?.DangXuLyTrongHan > 0)
                    {
                        var param = new NavigationParameters();
                        param.Add("type", "CH");
                        param.Add("phongBanID", obj.PhongBanId);
                        await NavigationService.NavigateToAsync<TKDSVBD_ToanDVViewModel>(param);
                    }
                    IsBusy = false;
                });
            }
        }

        public Xamarin.Forms.Command GoDanhSach_QH
        {
            get
            {
                return new Command<DS_PhongBan_VBD>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    if (obj?.DangXuLyQuaHan > 0)
                    {
                        var param = new NavigationParameters();
                        param.Add("type", "QH");
                        param.Add("phongBanID", obj.PhongBanId);
                        await NavigationService.NavigateToAsync<TKDSVBD_ToanDVViewModel>(param);
                    }
                    IsBusy = false;
                });
            }
        }

        public Xamarin.Forms.Command CapNhatCommand
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // ChiDaoOnService hides this mask on every path, including the offline path.
                    App._common.ShowLoading("Đang xử lý", Acr.UserDialogs.MaskType.None);
                    var data = await ChiDaoOnService(1);
                    // A null or empty result keeps the list that is currently shown.
                    if (data?.Count > 0)
                    {
                        TKVanBanDen = new ObservableCollection<DS_PhongBan_VBD>(data);
                    }
                    IsBusy = false;
                });
            }
        }
        void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;
                // A cached value, if present, is emitted first, followed by the fetch result, so
                // the subscriber can run twice. The fetch predicate always returns true, so the
                // data is refetched no matter how old the cache is. The validation predicate keeps
                // a null fetch result out of the cache.
                Akavache.BlobCache.LocalMachine.GetAndFetchLatest(App._appSetting.UserName + "_TKVanBanDen",
                async () =>
                {
                    return await ChiDaoOnService();
                },
                offset =>
                {
                    return true;
                }, cacheValidationPredicate: x => x != null).Subscribe(cachedThenUpdatedThought =>
                {
                    IsLoadingInit = false;
                    // A null or empty emission clears only the loading flag and leaves the shown
                    // list as it was.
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
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        async Task<List<DS_PhongBan_VBD>> ChiDaoOnService(int check = 0)
        {
            // When offline, the method returns null before the try block, so the totals and
            // NgayCapNhat stay unchanged.
            if (App.CheckIsNotConnect())
            {
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                App._common.HideLoading();
                return null;
            }
            try
            {

                var allData = new List<DS_PhongBan_VBD>();
                var thongKeTH = await App.QLVanBanDb.VanBan_TheoPhongBan();
                if (thongKeTH != null)
                {
                    long tong_qh = 0;
                    long tong_ch = 0;
                    foreach (var i in thongKeTH)
                    {
                        // Rows where both counts are zero are dropped. The totals are the same
                        // either way, because zeros add nothing.
                        if (i.DangXuLyQuaHan > 0 || i.DangXuLyTrongHan > 0)
                        {
                            tong_ch += i.DangXuLyTrongHan;
                            tong_qh += i.DangXuLyQuaHan;
                            allData.Add(i);
                        }
                    }
                    QuaHanTong = tong_qh;
                    ConHanTong = tong_ch;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // The timestamp is set even when VanBan_TheoPhongBan returns null.
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy");
                App._common.HideLoading();
                // Only CapNhatCommand passes 1, which adds the "synced" toast after the mask is
                // hidden.
                if (check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
                // Rows are sorted by overdue count descending, with ties broken by in-term count
                // ascending. For example, (QH 2, CH 5), (QH 0, CH 9) and (QH 2, CH 1) come out as
                // (2,1), (2,5), (0,9). A null source gives an empty list, not null.
                return allData.OrderByDescending(x => x.DangXuLyQuaHan).ThenBy(x => x.DangXuLyTrongHan).ToList();
            }
            catch (Exception)
            {
                // IsBusy is cleared here as well because CapNhatCommand awaits this call, and a
                // failure still has to re-enable its guard.
                IsBusy = false;
                IsHaveData = false;
                IsLoadingInit = false;
                App._common.HideLoading();
                return null;
            }
        }
    }
}
