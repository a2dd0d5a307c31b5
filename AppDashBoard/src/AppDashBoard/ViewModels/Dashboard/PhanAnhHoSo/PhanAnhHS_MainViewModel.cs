/*
 * Shows counts of PhanAnhHS grouped by LoaiVP with two totals, and lets the user open the list
 * behind one group. On first display, InitData asks Akavache for the cached list under a per-user
 * key and also fetches a fresh one through PhanAnhHSOnService, so the subscriber can run twice:
 * once with cached rows and once with new ones. CapNhatCommand calls PhanAnhHSOnService with check
 * 1, which adds the loading and toast feedback. _maPhuong comes from the navigation parameter; it
 * filters the service query and decides whether the user's unit is passed on to
 * PhanAnhHS_ListViewModel.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using NugetNavigation;
using Akavache;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.PhanAnhHoSo

{
    class PhanAnhHS_MainViewModel : ViewModelBase
    {
        private ICommon _common;
        private string _ngayCapNhat;
        private long _quaHanTong;
        private long _conHanTong;
        ObservableCollection<ThongKePhanAnhHoSo_LoaiVP> _thongKePhanAnhHoSo;
        /// <summary>
        /// ICommon is injected here, and the user and unit IDs are read once from the app settings
        /// when the view model is built.
        /// </summary>
        public PhanAnhHS_MainViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            _common = common;
            IsLoadingInit = true;
            IsHaveData = false;
            _userID = App._appSetting.UserID.ToString();
            _donViID =  App._appSetting.DonViID.ToString();
        }
        string _maPhuong;
        string _userID;
        string _donViID;
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // _maPhuong is read only on New navigation, and the "param" key may hold null.
                _maPhuong = parameters["param"]?.ToString();
            }
            // Data loads only while the collection is null or empty, so a later navigation back to
            // the page reuses what is already shown.
            if (ThongKePhanAnhHoSo == null || ThongKePhanAnhHoSo.Count ==0)
            {
               
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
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
        public long QuaHanTong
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
        public long ConHanTong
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

        public ObservableCollection<ThongKePhanAnhHoSo_LoaiVP> ThongKePhanAnhHoSo
        {
            get
            {
                return _thongKePhanAnhHoSo;
            }

            set
            {
                SetProperty(ref _thongKePhanAnhHoSo, value);
            }
        }
        public ICommand CapNhatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    _common.ShowLoading("Đang xử lý");

                    List<ThongKePhanAnhHoSo_LoaiVP> dsThongKe = await PhanAnhHSOnService(1);
                    // The list is replaced only when rows came back. PhanAnhHSOnService has
                    // already updated the totals and NgayCapNhat.
                    if (dsThongKe?.Count > 0)
                        ThongKePhanAnhHoSo = new ObservableCollection<ThongKePhanAnhHoSo_LoaiVP>(dsThongKe);

                  
                   

                    IsBusy = false;
                });
            }
        }

        public ICommand GoDanhSach_CH
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_LoaiVP>(async (item) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    if (item?.ConhanBB > 0)
                    {
                        NavigationParameters param = new NavigationParameters();
                        param.Add("trangThai", "CH");
                        param.Add("tinhTrang", "User");
                        // The unit filter is sent only when _maPhuong is set. For example,
                        // _maPhuong "01" sends the user's DonViID, while a null or empty _maPhuong
                        // sends an empty string.
                        param.Add("donViID", (!string.IsNullOrEmpty(_maPhuong)? _donViID:""));
                        param.Add("userName", "");
                        param.Add("loaiViPhamID", item.LoaiViPhamID.ToString());

                        await NavigationService.NavigateToAsync<PhanAnhHS_ListViewModel>(param);
                    }
                 

                    IsBusy = false;
                });
            }
        }

        public ICommand GoDanhSach_QH
        {
            get
            {

                return new Command<ThongKePhanAnhHoSo_LoaiVP>(async (item) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                   
                    // Mirrors GoDanhSach_CH, but checks QuaHanBB and sends trangThai "QH".
                    if (item?.QuaHanBB > 0)
                    {
                        NavigationParameters param = new NavigationParameters();
                        param.Add("trangThai", "QH");
                        param.Add("tinhTrang", "User");
                        param.Add("donViID", (!string.IsNullOrEmpty(_maPhuong)? _donViID:""));
                        param.Add("userName", "");
                        param.Add("loaiViPhamID", item.LoaiViPhamID.ToString());

                        await NavigationService.NavigateToAsync<PhanAnhHS_ListViewModel>(param);
                    }
                  
                    IsBusy = false;
                });

            }
        }
               void InitData()
        {
            try
            {
                // GetAndFetchLatest first emits the cached value for the key, if there is one, and
                // then the fetched value. The predicate stops a null fetch result from overwriting
                // the cache; the service returns null when offline or on error.
                Akavache.BlobCache.LocalMachine.GetAndFetchLatest(App._appSetting.UserName + "_PAHS", async () =>
                {
                    return await PhanAnhHSOnService();
                }, cacheValidationPredicate: x => x != null).Subscribe((cachedThenUpdatedThought) =>
               {
                   // Runs once for each emission, so the list and totals may be set from the cache
                   // and then set again from the fresh fetch.
                   IsLoadingInit = false;
                   if (cachedThenUpdatedThought != null)
                   {
                       IsHaveData = true;
                       ThongKePhanAnhHoSo = new ObservableCollection<ThongKePhanAnhHoSo_LoaiVP>(cachedThenUpdatedThought);
                       // The totals are recomputed here because cached rows never pass through the
                       // summing inside PhanAnhHSOnService.
                       ConHanTong = cachedThenUpdatedThought.Sum(x => x.ConhanBB);
                       QuaHanTong = cachedThenUpdatedThought.Sum(x => x.QuaHanBB);
                   }
               });
            }
            catch (Exception)
            {
                // Only exceptions thrown while setting up the subscription reach this block;
                // errors in the fetch are handled inside PhanAnhHSOnService.
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
                      }
        /// <summary>
        /// check is 1 only when called from CapNhatCommand, which shows the loading indicator; this
        /// method then hides it and confirms with a toast. InitData uses the default of 0.
        /// </summary>
        async Task<List<ThongKePhanAnhHoSo_LoaiVP>> PhanAnhHSOnService(int check=0)
        {
            // When offline, the method returns null without calling the service, and the toast
            // shows for both callers.
            if (App.CheckIsNotConnect())
            {
                if (check == 1)
                    _common.HideLoading();
                _common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return null;
            }
            try
            {
                var dsThongKe = await DashBoardMainDb.ThongKePhanAnhHoSoTheoLoaiVP(_maPhuong);
                if (dsThongKe?.Count > 0)
                {
                    // The sums use int here and widen into the long properties. For example,
                    // ConhanBB 3 and 4 give ConHanTong 7.
                    int conHan =0;
                    int quaHan = 0;
                    foreach (var item in dsThongKe)
                    {
                        conHan +=item.ConhanBB;
                        quaHan += item.QuaHanBB;
                    }
                    QuaHanTong = quaHan;
                    ConHanTong = conHan;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // The time stamp is set even when no rows came back.
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
              
                // Rows sort by QuaHanBB descending, then ConhanBB ascending. For example,
                // (QuaHanBB 2, ConhanBB 5), (2, 1) and (4, 0) become (4, 0), (2, 1), (2, 5).
                return dsThongKe.OrderByDescending(x => x.QuaHanBB).ThenBy(x => x.ConhanBB).ToList();
            }
            catch (Exception)
            {
                // Resets every busy and loading flag so the page can retry, and returns null so
                // InitData's predicate keeps the cached data.
                IsBusy = false;
                IsHaveData = false;
                IsLoadingInit = false;
                _common.HideLoading();
                Debugger.Break();
                return null;
            }
          
        }
    }
}
