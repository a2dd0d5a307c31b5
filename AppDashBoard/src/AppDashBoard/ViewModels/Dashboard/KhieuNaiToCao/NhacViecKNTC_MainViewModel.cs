/*
 * Shows NhacViec_KNTC_Tong rows for the logged-in user from
 * DashBoardMainDb.ThongKeLoaiDon_TheoUserLogin, with CHTong summing CGQ_TrongHan and QHTong
 * summing CGQ_TreHan. A Reappearing navigation reads an Akavache cache under a per-user key,
 * emitting the cached rows and then the fresh result of KNTCOnService. CapNhatCommand fetches
 * directly. A row tap opens KhieuNaiToCao_ListViewModel with key CGQ_TrongHan or CGQ_TreHan, the
 * row's loaiDonID as LoaiDonID, and type "ApiNew".
 */
using Akavache;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using Newtonsoft.Json;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.KhieuNaiToCao
{
    class NhacViecKNTC_MainViewModel : ViewModelBase
    {
        #region Property
        private ICommon _common;

        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }
     
        private int _QHTong;
        public int QHTong
        {
            get { return _QHTong; } 
            set { SetProperty(ref _QHTong, value); }
        }

        private int _CHTong;
        public int CHTong
        {
            get { return _CHTong; }
            set { SetProperty(ref _CHTong, value); }
        }

        private ObservableCollection<NhacViec_KNTC_Tong> _NhacViec_KNTC_Tong;
        public ObservableCollection<NhacViec_KNTC_Tong> NhacViec_KNTC_Tong
        {
            get { return _NhacViec_KNTC_Tong; }
            set { SetProperty(ref _NhacViec_KNTC_Tong, value); }
        }
        #endregion

        #region InitData
        public NhacViecKNTC_MainViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;
            // ICommon is taken from App._common, because the constructor receives only the
            // navigation service.
            _common = App._common;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Reappearing)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region Command
        public ICommand GoDanhSach_CH => new Command<NhacViec_KNTC_Tong>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // Only a positive CGQ_TrongHan count navigates; a null row or a zero count just
            // releases IsBusy.
            if (obj?.CGQ_TrongHan > 0)
            {
                var param = new NavigationParameters();
                param.Add("key", "CGQ_TrongHan");
                param.Add("LoaiDonID", obj.loaiDonID);
                param.Add("type", "ApiNew");
                await NavigationService.NavigateToAsync(typeof(KhieuNaiToCao_ListViewModel), param);
            }

            IsBusy = false;

        });

        public ICommand GoDanhSach_QH => new Command<NhacViec_KNTC_Tong>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // Same as above, but for CGQ_TreHan, sending key CGQ_TreHan.
            if (obj?.CGQ_TreHan > 0)
            {
                var param = new NavigationParameters();
                param.Add("key", "CGQ_TreHan");
                param.Add("LoaiDonID", obj.loaiDonID);
                param.Add("type", "ApiNew");
                await NavigationService.NavigateToAsync(typeof(KhieuNaiToCao_ListViewModel), param);
            }

            IsBusy = false;
        });
        public ICommand CapNhatCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            // The refreshed list replaces the collection along with the totals and the update time.
            var items = await KNTCOnService();
            // A null result from a failed fetch keeps the old collection, while an empty list does
            // replace it.
            if (items != null)
            {
                NhacViec_KNTC_Tong = new ObservableCollection<NhacViec_KNTC_Tong>(items);
            }
            _common.HideLoading();
            IsBusy = false;
        });
        #endregion

        #region Function
        private void InitData()
        {
            try
            {
                // The _KNTC_NhacViec suffix keeps this cache apart from the _KNTC entry that
                // KhieuNaiToCao_MainViewModel stores for the same user.
                var backingStore = App._appSetting.UserName + "_KNTC_NhacViec";
                var d = BlobCache.LocalMachine.GetAndFetchLatest(backingStore,
                 async () => await KNTCOnService(),
                 cacheValidationPredicate: items => items != null);


                // The loading state ends on every emission, even an empty one, but the collection
                // is replaced only when items exist. Totals are not recomputed here, so while only
                // cached rows are shown, CHTong and QHTong keep their earlier values until
                // KNTCOnService finishes.
                var cachedThenUpdatedThought = d.Subscribe(items =>
                {
                    if (items?.Count > 0)
                    {
                        NhacViec_KNTC_Tong = new ObservableCollection<NhacViec_KNTC_Tong>(items);
                    }
                    IsHaveData = true;
                    IsLoadingInit = false;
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
        /// Sums the two counts; for example, rows with (CGQ_TrongHan, CGQ_TreHan) of (3, 1) and (4,
        /// 2) give CHTong 7 and QHTong 3. It also stamps NgayCapNhat in HH:mm dd/MM/yyyy using the
        /// invariant culture.
        /// </summary>
        private async Task<List<NhacViec_KNTC_Tong>> KNTCOnService()
        {
            try
            {
                var list = await DashBoardMainDb.ThongKeLoaiDon_TheoUserLogin(App._appSetting.UserName);

                if (list != null)
                {
                    int quaHan = 0;
                    int conHan = 0;
                    foreach (var item in list)
                    {
                        conHan += item.CGQ_TrongHan;
                        quaHan += item.CGQ_TreHan;
                    }
                    QHTong = quaHan;
                    CHTong = conHan;
                    IsHaveData = true;
                    NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                // Runs on every successful call, including the cache path where this page never
                // showed an indicator.
                _common.HideLoading();

                // Orders by CGQ_TreHan descending, then CGQ_TrongHan ascending for ties, so
                // (TreHan 2, TrongHan 5) comes before (2, 8).
                return list.OrderByDescending(x => x.CGQ_TreHan).ThenBy(x => x.CGQ_TrongHan).ToList();
            }
            catch (Exception)
            {
                // Clears the loading and busy flags and returns null; the cache predicate rejects
                // null, so the stored list is kept.
                IsHaveData = false;
                IsLoadingInit = false;
                IsBusy = false;
                _common.HideLoading();
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }
        #endregion

    }
}
