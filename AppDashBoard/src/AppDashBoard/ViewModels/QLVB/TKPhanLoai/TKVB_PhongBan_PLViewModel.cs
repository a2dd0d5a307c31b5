/*
 * Shows, per department, how many incoming documents of one classification code were handled on
 * time or late. On a new navigation, InitData asks Akavache for a list cached per user and code,
 * then refetches through ChiDaoOnService(0); each non-empty emission replaces TKVanBanDen.
 * ChiDaoOnService keeps departments with handled documents, sums their on-time and late counts
 * into ConHanTong and QuaHanTong, stamps NgayCapNhat and returns sorted rows. CapNhatCommand
 * reruns it with check 1 to show a sync toast, and the two list commands open
 * DSTKVB_PhongBan_PLViewModel with type "DH" or "TH".
 */
using AppDashBoard.Models;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Reactive.Linq;
using Acr.UserDialogs;
using Akavache;

namespace AppDashBoard.ViewModels.QLVB.TKPhanLoai
{
    class TKVB_PhongBan_PLViewModel : ViewModelBase
    {
        #region[Data]
        private string _maPhanLoai;
        #endregion
        #region [Contructor]
        public TKVB_PhongBan_PLViewModel(INavigationService navigationService)
           : base(navigationService)
        {

        }
        #endregion
        #region[Navigation]
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                _maPhanLoai = parameters["MaPhanLoai"].ToString();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion
        #region [Get Data]
        /// <summary>
        /// Sum of DaXuLyTreHan over the departments kept by ChiDaoOnService.
        /// </summary>
        private long _quaHanTong;
        public long QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }

        /// <summary>
        /// Sum of DaXuLyDungHan over the same departments.
        /// </summary>
        private long _conHanTong;
        public long ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        private ObservableCollection<DS_PhongBan_VBD> _tkVanBanDen;
        public ObservableCollection<DS_PhongBan_VBD> TKVanBanDen
        {
            get { return _tkVanBanDen; }
            set { SetProperty(ref _tkVanBanDen, value); }
        }

        /// <summary>
        /// Local time of the last service fetch, written as "HH:mm dd/MM/yyyy".
        /// </summary>
        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }
        #endregion

        #region Command

        public Command GoDanhSach_CH
        {
            get
            {
                return new Command<DS_PhongBan_VBD>(async obj =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Only a department with a positive on-time count opens the list; a null or
                    // zero row just clears IsBusy.
                    if (obj?.DaXuLyDungHan > 0)
                    {
                        var param = new NavigationParameters();
                        param.Add("type", "DH");
                        // PhongBanId is passed as it is; the list page unboxes it as a long.
                        param.Add("phongBanID", obj.PhongBanId);
                        param.Add("MaPhanLoai", _maPhanLoai);
                        await NavigationService.NavigateToAsync<DSTKVB_PhongBan_PLViewModel>(param);
                    }
                    IsBusy = false;
                });
            }
        }

        public Command GoDanhSach_QH
        {
            get
            {
                return new Command<DS_PhongBan_VBD>(async obj =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (obj?.DaXuLyTreHan > 0)
                    {
                        var param = new NavigationParameters();
                        param.Add("type", "TH");
                        param.Add("phongBanID", obj.PhongBanId);
                        param.Add("MaPhanLoai", _maPhanLoai);
                        await NavigationService.NavigateToAsync<DSTKVB_PhongBan_PLViewModel>(param);
                    }
                    IsBusy = false;
                });
            }
        }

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
                    // Returns null when offline or on error, and an empty result keeps the current
                    // list.
                    var data = await ChiDaoOnService(1);
                    if (data?.Count > 0)
                    {
                        TKVanBanDen = new ObservableCollection<DS_PhongBan_VBD>(data);
                    }
                    // The loading overlay is hidden inside ChiDaoOnService on each of its return
                    // paths.
                    IsBusy = false;
                });
            }
        }
        #endregion

        #region [ Get Data ]
        void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;
                // GetAndFetchLatest can emit twice, first the cached list and then the fresh one;
                // the predicate keeps a null fetch result from being stored.
                Akavache.BlobCache.LocalMachine.GetAndFetchLatest(App._appSetting.UserName + "_TKVanBanDen_PhanLoai_"+ _maPhanLoai, async () =>
                {
                    return await ChiDaoOnService(0);
                }, cacheValidationPredicate: x => x != null).Subscribe(cachedThenUpdatedThought =>
                {
                    // An empty or null emission does not replace the cached list.
                    IsLoadingInit = false;
                    // Each emission with rows replaces the list, so fresh data overwrites the
                    // cached list when it arrives.
                    if (cachedThenUpdatedThought?.Count > 0)
                    {
                        IsHaveData = true;
                        IsLoadingInit = false;
                        TKVanBanDen = new ObservableCollection<DS_PhongBan_VBD>(cachedThenUpdatedThought);
                    }
                });
            }
            catch (Exception e)
            {
                // This catch only covers exceptions thrown while setting up the subscription.
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// Also updates the totals, IsHaveData and NgayCapNhat as side effects, even when called
        /// from the cache refresh.
        /// </summary>
        async Task<List<DS_PhongBan_VBD>> ChiDaoOnService(int check = 0)
        {
            if (App.CheckIsNotConnect())
            {
                App._common.HideLoading();
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return null;
            }
            try
            {
                List<DS_PhongBan_VBD> data = new List<DS_PhongBan_VBD>();
                var d = await App.QLVanBanDb.VanBan_TheoPhongBan_PhanLoai(_maPhanLoai);
                // A null service result sets IsHaveData to false and returns an empty list, not
                // null.
                if(d != null)
                {
                    long quahan = 0;
                    long conhan = 0;
                    foreach(var item in d)
                    {
                        // Departments with no handled documents are skipped; for example, kept
                        // rows with on-time 3 and 5 and late 1 and 0 give ConHanTong 8 and
                        // QuaHanTong 1.
                        if(item.TongDaXuLy > 0)
                        {
                            conhan += item.DaXuLyDungHan;
                            quahan += item.DaXuLyTreHan;
                            data.Add(item);
                        }    
                    }
                    QuaHanTong = quahan;
                    ConHanTong = conhan;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }    
               
                // Stamped even when the service returned null.
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy");
                App._common.HideLoading();
                if (check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.");
                }
                // Rows with the most DangXuLyQuaHan come first, with ties ordered by ascending
                // DangXuLyTrongHan.
                return data.OrderByDescending(x => x.DangXuLyQuaHan).ThenBy(x => x.DangXuLyTrongHan).ToList();
            }
            catch (Exception e)
            {
                // Returns null, so InitData keeps its cached list and CapNhatCommand keeps the
                // current one.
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
