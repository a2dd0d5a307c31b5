/*
 * Backs a two-tab page of construction works. One tab pages through licensed works and the other
 * through works without a permit, each with its own query object, result collection and page
 * counter. On first navigation both query objects are filled from ConfigUtils and both lists load
 * their first page. After that, scroll-threshold commands fetch further pages, while refresh and
 * search commands rebuild a list from page 1. Row commands open the complaint or inspection
 * history page, passing either a permit ID or the row's address fields, and a separate command
 * loads an inspection statistics list by permit number.
 */
using NugetNavigation;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using AppDashBoard.Commons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    class LichSuCongTrinhViewModel : MainViewModelBase
    {
        public const string REFRESHPAGE_PARAM = "Refresh_Page";

        public readonly IGiayPhepXayDungDb giayPhepXayDungDb;
        public readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        public readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        public readonly ILichSuCongTrinhDb lichSuCongTrinhDb;
        private readonly IThongKe thongKeDb;

        /// <summary>
        /// Query for the licensed-works tab; search and paging rewrite its KeySearch and PageNum in
        /// place, so the current keyword carries over to later pages.
        /// </summary>
        LichSuCongTrinh_GetLstCongTrinh_Param ParamService;
        /// <summary>
        /// Query for the unpermitted-works tab; it is only assigned in InitControl, which runs on a
        /// fresh navigation.
        /// </summary>
        LichSuCongTrinh_GetLstCongTrinh_Param ParamService_PhanAnh;

        private List<PhanAnhVPXD_TraCuu_Result> _detailPhanAnhSelected;
        public List<PhanAnhVPXD_TraCuu_Result> DetailPhanAnhSelected
        {
            get => _detailPhanAnhSelected;
            set => SetProperty(ref _detailPhanAnhSelected, value);
        }

        private PhanAnhVPXD_ChiTiet_Result _detailPhanAnhFirstItem;
        public PhanAnhVPXD_ChiTiet_Result DetailPhanAnhFirstItem
        {
            get => _detailPhanAnhFirstItem;
            set => SetProperty(ref _detailPhanAnhFirstItem, value);
        }

        private ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result> _giayPhepXayDungGetLst_Results;
        public ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result> GiayPhepXayDungGetLst_Results
        {
            get => _giayPhepXayDungGetLst_Results;
            set => SetProperty(ref _giayPhepXayDungGetLst_Results, value);
        }

        /// <summary>
        /// Starts true and is overwritten by InitData_PhanAnh with whether the first page of
        /// unpermitted works had rows.
        /// </summary>
        bool _isHaveDataPhanAnh = true;
        public bool IsHaveDataPhanAnh
        {
            get => _isHaveDataPhanAnh;
            set => SetProperty(ref _isHaveDataPhanAnh, value);
        }

        private bool _isLoadingInitPhanAnh;
        public bool IsLoadingInitPhanAnh
        {
            get => _isLoadingInitPhanAnh;
            set => SetProperty(ref _isLoadingInitPhanAnh, value);
        }

        /// <summary>
        /// Next page number to request for the licensed list: 1 after a reset, incremented after
        /// each non-empty page, and set to -1 once a page comes back empty or a fetch fails.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }

        /// <summary>
        /// Same paging counter for the unpermitted list, advanced and reset by GetData_PhanAnh and
        /// InitData_PhanAnh.
        /// </summary>
        private int _itemThreshold_PhanAnh = 1;
        public int ItemThreshold_PhanAnh
        {
            get => _itemThreshold_PhanAnh;
            set => SetProperty(ref _itemThreshold_PhanAnh, value);
        }

        /// <summary>
        /// Selects which list TimKiemCommand searches: "1" targets the licensed list, any other
        /// value targets the unpermitted list.
        /// </summary>
        private string _tapActive = "1";
        public string TapActive
        {
            get => _tapActive;
            set => SetProperty(ref _tapActive, value);
        }

        private ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> _phanAnhVPXD_TraCuu_Results;
        public ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> PhanAnhVPXD_TraCuu_Results
        {
            get => _phanAnhVPXD_TraCuu_Results;
            set => SetProperty(ref _phanAnhVPXD_TraCuu_Results, value);
        }
        private bool _loadingDetailPhanAnh;
        public bool LoadingDetailPhanAnh
        {
            get => _loadingDetailPhanAnh;
            set => SetProperty(ref _loadingDetailPhanAnh, value);
        }

        private bool _isNotHaveDetailPhanAnh = false;
        public bool IsNotHaveDetailPhanAnh
        {
            get => _isNotHaveDetailPhanAnh;
            set => SetProperty(ref _isNotHaveDetailPhanAnh, value);
        }
        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand RefreshPhanAnhCommand { get; private set; }
        public ICommand ItemThresholdReached_PhanAnhCommand { get; set; }
        public ICommand XemListKiemTraCommand { get; set; }
        public ICommand XemListPhanAnhCommand { get; set; }
        public ICommand XemListPhanAnh_VPXDKPCommand { get; set; }
        public ICommand XemListKiemTra_VPXDKPCommand { get; set; }
        public ICommand TimKiemCommand { get; set; }
        public ICommand FilterCommand { get; private set; }
        public ICommand ClearFilterCommand { get; private set; }
        /// <summary>
        /// Every read of this property builds a new command object; IsBusy stops a second tap from
        /// opening a viewer while one navigation is still awaited.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get
            {
                return new Xamarin.Forms.Command<string>(async (url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    await OnNavigationFileViewer(url);

                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Same IsBusy-guarded pattern as XemTapTinCommand, but the url goes to
        /// OnNavigationFileViewerAlfresco.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Xamarin.Forms.Command<string>(async (url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    await OnNavigationFileViewerAlfresco(url);

                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// ParamService only gets an empty object here; InitControl replaces both query objects
        /// with filled ones on a fresh navigation.
        /// </summary>
        public LichSuCongTrinhViewModel(INavigationService navigationService, ICommon common, IGiayPhepXayDungDb giayPhepXayDungDb, IThongKe thongKeDb, ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb, ILichSuCongTrinhDb lichSuCongTrinhDb)
        {
            this.giayPhepXayDungDb = giayPhepXayDungDb;
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.thongKeDb = thongKeDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.lichSuCongTrinhDb = lichSuCongTrinhDb;
            ParamService = new LichSuCongTrinh_GetLstCongTrinh_Param();
            InitCommand();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a fresh navigation loads data, so returning to this page keeps the lists
            // already loaded. Both loads are started without awaiting, so the two tabs fetch at
            // the same time and this method returns before either finishes.
            if (navigationType == NavigationType.New)
            {
                InitControl();
                InitData();
                InitData_PhanAnh();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Init data
        private void InitCommand()
        {
            // Infinite-scroll handlers; each delegates to a method that checks the IsLoading flag
            // both tabs share.
            ItemThresholdReachedCommand = new Xamarin.Forms.Command(async () =>
            {
                await ItemsTresholdReached();
            });
            ItemThresholdReached_PhanAnhCommand = new Xamarin.Forms.Command(async () =>
            {
                await ItemsTresholdReached_PhanAnh();
            });

            // IsBusy is one flag shared by every guarded command in this view model, so a refresh
            // is skipped while any of them is still running.
            RefreshCommand = new Xamarin.Forms.Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;

                await InitData();

                IsBusy = false;
            });

            RefreshPhanAnhCommand = new Xamarin.Forms.Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;

                await InitData_PhanAnh();

                IsBusy = false;
            });

            // The permit ID goes out under the key GiayPhepXayDungID, which the target view model
            // has to read under that exact name.
            XemListPhanAnhCommand = new Xamarin.Forms.Command<long>(async (giayphepid) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters Parameters = new NavigationParameters();
                Parameters.Add("GiayPhepXayDungID", giayphepid);

                await NavigationService.NavigateToAsync(typeof(LichSuPhanAnhViewModel), Parameters);

                IsBusy = false;
            });
            XemListKiemTraCommand = new Xamarin.Forms.Command<long>(async (giayphepid) =>
            {
                if (IsBusy) return;
                IsBusy = true;

                NavigationParameters Parameters = new NavigationParameters();
                Parameters.Add("GiayPhepXayDungID", giayphepid);

                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), Parameters);

                IsBusy = false;
            });

            XemListPhanAnh_VPXDKPCommand = new Xamarin.Forms.Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async (item) =>
            {
                // Rows with zero complaints do nothing; this check comes before the IsBusy guard,
                // so such a tap never sets the flag.
                if (item.SoLuotPhanAnh == 0) return;
                if (IsBusy) return;

                IsBusy = true;
                // Address fields go out under the keys SoNha, DuongID, TenDuong, MaPhuong,
                // TenPhuong, MaQuan and TenQuan; the ward and district codes are renamed from
                // MaPhuongXa and MaQuanHuyen, so the receiver must use these key names.
                NavigationParameters Parameters = new NavigationParameters();
                Parameters.Add("SoNha", item.SoNha);
                Parameters.Add("DuongID", item.DuongID);
                Parameters.Add("TenDuong", item.TenDuong);
                Parameters.Add("MaPhuong", item.MaPhuongXa);
                Parameters.Add("TenPhuong", item.TenPhuongXa);
                Parameters.Add("MaQuan", item.MaQuanHuyen);
                Parameters.Add("TenQuan", item.TenQuanHuyen);

                await NavigationService.NavigateToAsync(typeof(LichSuPhanAnhViewModel), Parameters);

                IsBusy = false;
            });
            XemListKiemTra_VPXDKPCommand = new Xamarin.Forms.Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async (item) =>
            {
                // Unlike the complaint command, this one opens the inspection history even when
                // the row has no complaints.
                if (IsBusy) return;

                IsBusy = true;
                NavigationParameters Parameters = new NavigationParameters();
                Parameters.Add("SoNha", item.SoNha);
                Parameters.Add("DuongID", item.DuongID);
                Parameters.Add("TenDuong", item.TenDuong);
                Parameters.Add("MaPhuong", item.MaPhuongXa);
                Parameters.Add("TenPhuong", item.TenPhuongXa);
                Parameters.Add("MaQuan", item.MaQuanHuyen);
                Parameters.Add("TenQuan", item.TenQuanHuyen);

                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), Parameters);

                IsBusy = false;
            });

            // The keyword is stored in the active tab's query object and stays there for later
            // pages; the reload is started without awaiting and without the IsBusy guard.
            TimKiemCommand = new Command<string>((value) =>
            {
                if (_tapActive.Equals("1"))
                {
                    ParamService.KeySearch = value;
                    InitData();
                }
                else
                {
                    ParamService_PhanAnh.KeySearch = value;
                    InitData_PhanAnh();
                }
            });

        }

        /// <summary>
        /// Sets both first-load flags and rebuilds both query objects from ConfigUtils with page
        /// size 10, which also drops any earlier search keyword.
        /// </summary>
        private void InitControl()
        {
            IsLoadingInit = true;
            IsLoadingInitPhanAnh = true;
            ParamService = new LichSuCongTrinh_GetLstCongTrinh_Param
            {
                MaDonVi = ConfigUtils.GetMaDonVi(),
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID(),
                PhuongXaID = ConfigUtils.GetPhuongXaID(),
                QuanHuyenID = ConfigUtils.GetQuanHuyenID(),
                PageSize = 10
            };

            ParamService_PhanAnh = new LichSuCongTrinh_GetLstCongTrinh_Param
            {
                MaDonVi = ConfigUtils.GetMaDonVi(),
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID(),
                PhuongXaID = ConfigUtils.GetPhuongXaID(),
                QuanHuyenID = ConfigUtils.GetQuanHuyenID(),
                PageSize = 10
            };
        }
        /// <summary>
        /// Rebuilds the licensed list from page 1. The new collection is installed before the
        /// fetch, which is what lets a GetData call already in flight recognise that its result is
        /// stale.
        /// </summary>
        private async Task InitData()
        {
            // IsLoadingInit is true only from InitControl until this point.
            IsLoadingInit = false;
            ConfigUtils.ShowLoading();

            try
            {
                GiayPhepXayDungGetLst_Results = new ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuCongTrinhViewModel", "InitData");
            }
            finally
            {

                // Runs even when the fetch throws, so the overlay opened above is closed in every
                // case.
                ConfigUtils.HideLoading();
            }
        }
        private async Task ItemsTresholdReached()
        {
            // IsLoading is shared with ItemsTresholdReached_PhanAnh, so while one tab is loading a
            // page, a threshold event on the other tab returns without fetching.
            if (IsLoading)
            {
                return;
            }
            IsLoading = true;

            await GetData();

            IsLoading = false;
        }
        /// <summary>
        /// Fetches page ItemThreshold into the current collection and returns true when rows were
        /// added; a null or empty result, or an exception, sets ItemThreshold to -1 and returns
        /// false.
        /// </summary>
        private async Task<bool> GetData()
        {
            try
            {
                ParamService.PageNum = ItemThreshold;
                // Remembers which collection this request belongs to. Example: page 3 is pending
                // when the user searches, and InitData installs a new collection and resets
                // ItemThreshold to 1. When the old page 3 arrives the references differ, so its
                // rows are dropped instead of being mixed into the new results.
                var target = GiayPhepXayDungGetLst_Results;

                var rs = await lichSuCongTrinhDb.LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung(ParamService);
                // A stale result neither appends rows nor changes ItemThreshold; the return value
                // reflects the newer collection.
                if (target != GiayPhepXayDungGetLst_Results) return GiayPhepXayDungGetLst_Results.Count > 0;

                if (rs?.Count > 0)
                {
                    foreach (var item in rs)
                    {
                        GiayPhepXayDungGetLst_Results.Add(item);
                    }

                    // Example: after page 1 arrives, ItemThreshold goes from 1 to 2, so the next
                    // threshold event asks for page 2.
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuCongTrinhViewModel", "GetData");
            }

            // Reached on a null or empty page or after a logged exception; only InitData sets the
            // counter back to 1.
            ItemThreshold = -1;
            return false;
        }

        /// <summary>
        /// The permit number is sent in the query's LoaiKiemTra field; every read of this property
        /// builds a new command.
        /// </summary>
        public ICommand Show_ListLichSu => new Command<GiayPhepXayDungGetLst_Result>(obj =>
        {
            Get_LichSuKiemTra(obj.SoGiayPhep);
        });

        private ObservableCollection<DanhSachCacThongKe_Model> _dsThongTin;
        public ObservableCollection<DanhSachCacThongKe_Model> DSThongKe
        {
            get => _dsThongTin;
            set => SetProperty(ref _dsThongTin, value);
        }

        /// <summary>
        /// async void: the caller does not wait for this; exceptions from thongKeDb are logged
        /// here.
        /// </summary>
        private async void Get_LichSuKiemTra(string soGiayPhep)
        {
            // Asks only for the first 10 rows of the history.
            var _param = new Param_CongTrinh
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PageNum = 1,
                PageSize = 10,
                LoaiKiemTra = soGiayPhep
            };

            try
            {
                var obj = await thongKeDb.Get_LichSuKiemTra(_param);
                // A null or empty answer leaves DSThongKe unchanged, so the statistics shown
                // before stay visible.
                if (obj?.Count > 0)
                {
                    DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>(obj);
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuCongTrinhViewModel", "Get_LichSuKiemTra");
            }
        }
        #endregion

        #region Xử lý vi phạm
        /// <summary>
        /// Mirror of InitData for the unpermitted-works tab, with its own collection, counter and
        /// IsHaveDataPhanAnh flag.
        /// </summary>
        private async Task InitData_PhanAnh()
        {
            IsLoadingInitPhanAnh = false;
            ConfigUtils.ShowLoading();

            try
            {
                PhanAnhVPXD_TraCuu_Results = new ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>();
                ItemThreshold_PhanAnh = 1;
                IsHaveDataPhanAnh = await GetData_PhanAnh();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuCongTrinhViewModel", "InitData_PhanAnh");
            }
            finally
            {
                ConfigUtils.HideLoading();
            }
        }
        private async Task ItemsTresholdReached_PhanAnh()
        {
            if (IsLoading)
            {
                return;
            }
            IsLoading = true;

            await GetData_PhanAnh();

            IsLoading = false;
        }
        private async Task<bool> GetData_PhanAnh()
        {
            try
            {
                ParamService_PhanAnh.PageNum = ItemThreshold_PhanAnh;
                // Same stale-response check as GetData, keyed on PhanAnhVPXD_TraCuu_Results being
                // replaced during the await.
                var target = PhanAnhVPXD_TraCuu_Results;

                var rs = await lichSuCongTrinhDb.LichSuCongTrinh_GetLstCongTrinh_KhongPhep(ParamService_PhanAnh);
                if (target != PhanAnhVPXD_TraCuu_Results) return PhanAnhVPXD_TraCuu_Results.Count > 0;

                if (rs?.Count > 0)
                {
                    foreach (var item in rs)
                    {
                        PhanAnhVPXD_TraCuu_Results.Add(item);
                    }

                    ItemThreshold_PhanAnh++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuCongTrinhViewModel", "GetData_PhanAnh");
            }

            // Reached on a null or empty page or after a logged exception; only InitData_PhanAnh
            // resets the counter to 1.
            ItemThreshold_PhanAnh = -1;
            return false;
        }
        #endregion

        /// <summary>
        /// Closes the shared loading overlay in case a load started by this page is still showing
        /// it when the page is torn down.
        /// </summary>
        public override void Destroy()
        {
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
