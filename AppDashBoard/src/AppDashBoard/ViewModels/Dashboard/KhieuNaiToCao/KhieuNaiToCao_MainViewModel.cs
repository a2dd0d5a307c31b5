/*
 * Shows TK_KNTC_Tong rows from QuanLyVanBanDb.ThongKeKhieuNaiToCao_DonVi, with overall counts in
 * CHTong and QHTong and the time of the last fetch in NgayCapNhat. On each Reappearing navigation
 * InitData reads the rows through an Akavache cache keyed by user name: the cached copy comes
 * first, then the fresh result of KNTCOnService. CapNhatCommand fetches directly, bypassing the
 * cache. A row tap opens KhieuNaiToCao_ListViewModel with key "3" for chuaXuLyDungHan or "4" for
 * chuaXuLyTreHan, plus the row's phongBanId.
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
    class KhieuNaiToCao_MainViewModel : ViewModelBase
    {
        #region Property
        private QuanLyVanBanDb quanLyVanBanDb;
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

        private ObservableCollection<TK_KNTC_Tong> _TK_KNTC_Tong;
        public ObservableCollection<TK_KNTC_Tong> TK_KNTC_Tong
        {
            get { return _TK_KNTC_Tong; }
            set { SetProperty(ref _TK_KNTC_Tong, value); }
        }
        #endregion

        #region InitData
        public KhieuNaiToCao_MainViewModel(INavigationService navigationService, ICommon _common) : base(navigationService)
        {
            // Starts with no data and in the loading state, so the view shows a loader until the
            // first cached or fetched list arrives.
            IsHaveData = false;
            IsLoadingInit = true;
           
            quanLyVanBanDb = new QuanLyVanBanDb();
            this._common = _common;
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
        public ICommand GoDanhSach_CH => new Command<TK_KNTC_Tong>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // A null row or a zero count does nothing, so the list page is never opened for an
            // empty bucket from here.
            if (obj?.chuaXuLyDungHan > 0)
            {
                var param = new NavigationParameters();
                param.Add("key", "3");
                param.Add("phongBanId", obj.phongBanId);
                await NavigationService.NavigateToAsync(typeof(KhieuNaiToCao_ListViewModel), param);
            }

            IsBusy = false;

        });

        public ICommand GoDanhSach_QH => new Command<TK_KNTC_Tong>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            if (obj?.chuaXuLyTreHan > 0)
            {
                var param = new NavigationParameters();
                param.Add("key", "4");
                param.Add("phongBanId", obj.phongBanId);
                await NavigationService.NavigateToAsync(typeof(KhieuNaiToCao_ListViewModel), param);
            }

            IsBusy = false;
        });
        public ICommand CapNhatCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            var data = await KNTCOnService();
            // An empty or failed fetch keeps the current collection; only a non-empty list
            // replaces it. KNTCOnService has already updated the totals.
            if (data?.Count > 0)
            {
                TK_KNTC_Tong = new System.Collections.ObjectModel.ObservableCollection<TK_KNTC_Tong>(data); ;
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
                // The cache key includes the user name, so each user keeps a separate cached list
                // on the device.
                var backingStore = App._appSetting.UserName + "_KNTC";
                // GetAndFetchLatest can emit twice: the cached value if one exists, then the
                // fetched one. The predicate keeps a null fetch result out of the cache.
                var d = BlobCache.LocalMachine.GetAndFetchLatest(backingStore,
                 async () => await KNTCOnService(), cacheValidationPredicate: items => items != null);


                // Each non-empty emission replaces the collection and recomputes both totals from
                // its rows, so cached data also shows matching totals. An empty emission leaves
                // IsLoadingInit unchanged.
                var cachedThenUpdatedThought = d.Subscribe(items =>
                {
                    if (items?.Count > 0)
                    {
                        IsHaveData = true;
                        IsLoadingInit = false;
                        TK_KNTC_Tong = new ObservableCollection<TK_KNTC_Tong>(items);
                        CHTong = items.Sum(x => x.chuaXuLyDungHan);
                        QHTong = items.Sum(x => x.chuaXuLyTreHan);
                    }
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
        /// Fetches the rows and sums both counts into the totals; for example, chuaXuLyDungHan 2
        /// and 5 with chuaXuLyTreHan 1 and 0 give CHTong 7 and QHTong 1. It also stamps NgayCapNhat
        /// in HH:mm dd/MM/yyyy using the invariant culture, and hides the loading indicator on
        /// every path.
        /// </summary>
        private async Task<List<TK_KNTC_Tong>> KNTCOnService()
        {
            try
            {
                var list = await quanLyVanBanDb.ThongKeKhieuNaiToCao_DonVi();

                if (list?.Count > 0)
                {
                    int quaHan = 0;
                    int conHan = 0;
                    foreach (var item in list)
                    {
                        conHan += item.chuaXuLyDungHan;
                        quaHan += item.chuaXuLyTreHan;
                    }
                    QHTong = quaHan;
                    CHTong = conHan;
                    IsHaveData = true;
                    NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                _common.HideLoading();

                // Rows with the most chuaXuLyTreHan come first. The ThenBy uses the same key, so
                // ties keep their source order because LINQ ordering is stable.
                return list?.OrderByDescending(x => x.chuaXuLyTreHan).ThenBy(x => x.chuaXuLyTreHan).ToList();
            }
            catch (Exception)
            {
                // Clears the busy and loading flags and returns null; the cache predicate rejects
                // null, so the stored list is kept.
                IsHaveData = false;
                IsBusy = false;
                IsLoadingInit = false;
                _common.HideLoading();
                System.Diagnostics.Debugger.Break();
                return null;
            }
          
     
        }
        #endregion


    }
}
