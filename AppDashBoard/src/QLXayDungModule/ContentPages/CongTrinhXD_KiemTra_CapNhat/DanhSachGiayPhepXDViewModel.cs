/*
 * Backs a paged list screen with two tabs: building permits, and construction sites that have no
 * permit. The screen also offers area pickers, search, tab switching and map routing. When the
 * page opens modally, it reads the screen type, title and inspection flag, builds the two request
 * parameter objects from the stored user config, and loads page one of the permit list. Both lists
 * load the same way: an Init method replaces the collection and resets the page counter, and a
 * GetData method appends the next page and then advances or ends that counter. Row commands open
 * detail, history or map view models, and the Google-map commands wait for location permission and
 * GPS before opening the device's map app with a route.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using AppDashBoard;
using AppDashBoard.Commons;
using AppDashBoard.Interfaces;
using NugetNavigation;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using QLXayDungModule.Models;
using ShareXayDung.Enums;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    /// <summary>
    /// Any list load, search or tab switch must come after InitControl has run, because
    /// ParamService and ParamService_KiemTraKhongPhep are created there and not in the constructor.
    /// </summary>
    class DanhSachGiayPhepXDViewModel : MainViewModelBase
    {
        /// <summary>
        /// Keys that OnNavigationAsync reads from the navigation parameters.
        /// ISKIEMTRACONGTRINH_PARAM is also passed to SetProperty as the change-notification name,
        /// and its text matches the IsKiemTraCongTrinh property name.
        /// </summary>
        public const String LOAISCREENGIAYPHEPXD_PARAM = "LoaiScreenGiayPhepXD";
        public const String TITLE_PARAM = "Title";
        public const String REFRESHPAGE_PARAM = "Refresh_Page";
        public const String ISKIEMTRACONGTRINH_PARAM = "IsKiemTraCongTrinh";
        //BL
        IGiayPhepXayDungDb giayPhepXayDungDb;
        IDanhMucDb danhMucDb;
        IThongKe thongKeDb;
        ILichSuCongTrinhDb lichSuCongTrinhDb;
        ISettingPrompt settingPrompt;

        /// <summary>
        /// Read once from ConfigUtils in the constructor and copied into every request parameter
        /// object, so they keep the values from when the view model was built.
        /// </summary>
        string maDonVi;
        int userID;
        int donViID;
        int quanHuyenID, phuongXaID;
        string roleName;
        /// <summary>
        /// Device position from the most recent lookup in OnGetLocationCurrent. OpenGoogleMapApp
        /// uses it as the route start.
        /// </summary>
        Location _locationCurrent;
        /// <summary>
        /// Holds the InitLocation arguments while GPS is off, so OnGpsSettingCallback can finish
        /// the route with them once the user enables GPS.
        /// </summary>
        string _pendingDiaChi;
        double? _pendingLat, _pendingLng;
        public LoaiScreenGiayPhepXD ScreenGiayPhepXD;

        /// <summary>
        /// Shared filter and paging state. InitControl creates it, GetData sets PageNum on it, and
        /// the search and tab commands change KeySearch and LoaiKiemTra on it before reloading.
        /// </summary>
        GiayPhepXayDungGetLst_Param ParamService;
        LichSuCongTrinh_GetLstCongTrinh_Param ParamService_KiemTraKhongPhep;

        ObservableCollection<GiayPhepXayDungGetLst_Result> _giayPhepXayDungGetLst_Results;
        public ObservableCollection<GiayPhepXayDungGetLst_Result> GiayPhepXayDungGetLst_Results
        {
            get { return _giayPhepXayDungGetLst_Results; }
            set
            {
                SetProperty(ref _giayPhepXayDungGetLst_Results, value);
            }
        }
        ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> _kiemTraKhongPhepLst;
        public ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> KiemTraKhongPhepLst
        {
            get { return _kiemTraKhongPhepLst; }
            set
            {
                SetProperty(ref _kiemTraKhongPhepLst, value);
            }
        }
        bool _isLoadingInitPhanAnh;
        public bool IsLoadingInitPhanAnh
        {
            get { return _isLoadingInitPhanAnh; }
            set
            {
                SetProperty(ref _isLoadingInitPhanAnh, value);
            }
        }

        /// <summary>
        /// Starts true, so the empty state of the no-permit tab is off until a first load reports
        /// otherwise.
        /// </summary>
        bool _isHaveDataKhongPhep = true;
        public bool IsHaveDataKhongPhep
        {
            get { return _isHaveDataKhongPhep; }
            set
            {
                SetProperty(ref _isHaveDataKhongPhep, value);
            }
        }
        bool _isLoadingQuanHuyen;
        public bool IsLoadingQuanHuyen
        {
            get { return _isLoadingQuanHuyen; }
            set
            {
                SetProperty(ref _isLoadingQuanHuyen, value);
            }
        }
        bool _isLoadingPhuongXa;
        public bool IsLoadingPhuongXa
        {
            get { return _isLoadingPhuongXa; }
            set
            {
                SetProperty(ref _isLoadingPhuongXa, value);
            }
        }
        List<DM_PhuongXa> _phuongXas;
        public List<DM_PhuongXa> PhuongXas
        {
            get { return _phuongXas; }
            set
            {
                SetProperty(ref _phuongXas, value);
            }
        }
        List<DM_QuanHuyen> _quanHuyens;
        public List<DM_QuanHuyen> QuanHuyens
        {
            get { return _quanHuyens; }
            set
            {
                SetProperty(ref _quanHuyens, value);
            }
        }
        DM_QuanHuyen _selectedQuanHuyen;
        public DM_QuanHuyen SelectedQuanHuyen
        {
            get { return _selectedQuanHuyen; }
            set
            {
                SetProperty(ref _selectedQuanHuyen, value);
                // Every district change, including a clear, reloads the ward list. A null district
                // passes -2 instead of a district id.
                if (_selectedQuanHuyen != null)
                {
                    InitDmPhuong(_selectedQuanHuyen.QuanHuyenID);
                }
                else
                {
                    InitDmPhuong(-2);
                }
            }
        }
        DM_PhuongXa _selectedPhuongXa;
        public DM_PhuongXa SelectedPhuongXa
        {
            get { return _selectedPhuongXa; }
            set
            {
                SetProperty(ref _selectedPhuongXa, value);
            }
        }
        /// <summary>
        /// Page number that the next GetData call requests. It starts at 1, goes up by one after
        /// each non-empty page, and becomes -1 once a page comes back empty or fails.
        /// </summary>
        int _itemThreshold = 1;
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set
            {
                SetProperty(ref _itemThreshold, value);
            }
        }
        int _itemThresholdKhongPhep = 1;
        public int ItemThresholdKhongPhep
        {
            get { return _itemThresholdKhongPhep; }
            set
            {
                SetProperty(ref _itemThresholdKhongPhep, value);
            }
        }

        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand ItemThreshold_KhongPhepReachedCommand { get; set; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand RefreshKhongPhepCommand { get; private set; }
        public ICommand XuLyCommand { get; private set; }
        public ICommand KiemTraXayDungKPCommand { get; private set; }
        public ICommand FilterCommand { get; private set; }
        public ICommand ClearFilterCommand { get; private set; }
        public ICommand XemListKiemTraCommand { get; private set; }
        public ICommand XemListPhanAnh_VPXDKPCommand { get; set; }
        public ICommand XemListKiemTra_VPXDKPCommand { get; set; }
        public ICommand TimKiemCommand { get; private set; }
        public ICommand TapActiveCommand { get; private set; }
        /// <summary>
        /// Each read of the getter builds a new command. Its parameter is a permit row, and only
        /// the row's SoGiayPhep is passed on to Get_LichSuKiemTra.
        /// </summary>
        public Command Show_ListLichSu
        {
            get
            {
                return new Command<GiayPhepXayDungGetLst_Result>((obj) => Get_LichSuKiemTra(obj.SoGiayPhep));
            }
        }

        ObservableCollection<DanhSachCacThongKe_Model> _dsThongTin;
        public ObservableCollection<DanhSachCacThongKe_Model> DSThongKe
        {
            get => _dsThongTin;
            set => SetProperty(ref _dsThongTin, value);
        }
        /// <summary>
        /// The IsBusy guard drops taps while a file viewer navigation is already running.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;

                    await OnNavigationFileViewerAlfresco(url);

                    IsBusy = false;
                });
            }
        }
        public ICommand GoMapXayDung { get; private set; }
        public ICommand GoMapXayDung_GG { get; private set; }
        public ICommand GoMapXayDungKP { get; private set; }

        public ICommand GoMapXayDungKP_GG { get; private set; }
        bool _isShowQuanHuyen;
        public bool IsShowQuanHuyen
        {
            get { return _isShowQuanHuyen; }
            set
            {
                SetProperty(ref _isShowQuanHuyen, value);
            }
        }
        bool _isShowPhuongXa;
        public bool IsShowPhuongXa
        {
            get { return _isShowPhuongXa; }
            set
            {
                SetProperty(ref _isShowPhuongXa, value);
            }
        }

        bool _isKiemTraCongTrinh;
        /// <summary>
        /// Must be set before InitControl runs, because InitControl copies its negation into
        /// ParamService.IsUpdateCongTrinh.
        /// </summary>
        public bool IsKiemTraCongTrinh
        {
            get { return _isKiemTraCongTrinh; }
            set
            {
                SetProperty(ref _isKiemTraCongTrinh, value, ISKIEMTRACONGTRINH_PARAM);
            }
        }

        //Filter
        DateTime _tuNgay;
        public DateTime TuNgay
        {
            get => _tuNgay;
            set
            {
                SetProperty(ref _tuNgay, value);
            }
        }
        DateTime _denNgay;
        public DateTime DenNgay
        {
            get => _denNgay;
            set
            {
                SetProperty(ref _denNgay, value);
            }
        }

        /// <summary>
        /// Only ever "1" (permit list) or "2" (no-permit list). Refresh and search use it to decide
        /// which list to reload.
        /// </summary>
        string _tapActive = "1";
        public string TapActive
        {
            get { return _tapActive; }
            set
            {
                SetProperty(ref _tapActive, value);
            }
        }
        /// <summary>
        /// Keeps the raw tab value from TapActiveCommand ("1" to "4"), whereas TapActive collapses
        /// tabs 1–3 into "1".
        /// </summary>
        string _tapActiveTemp = "1";
        public string TapActiveTemp
        {
            get { return _tapActiveTemp; }
            set
            {
                SetProperty(ref _tapActiveTemp, value);
            }
        }
        /// <summary>
        /// Stores the data services and reads user, unit, role and area ids from ConfigUtils. It
        /// then builds the commands, but the request parameters they use do not exist yet.
        /// </summary>
        public DanhSachGiayPhepXDViewModel(IGiayPhepXayDungDb giayPhepXayDungDb,IThongKe thongKe, ILichSuCongTrinhDb lichSuCongTrinhDb, IDanhMucDb danhMucDb, ISettingPrompt settingPrompt)
        {
            this.giayPhepXayDungDb = giayPhepXayDungDb;
            this.danhMucDb = danhMucDb;
            this.thongKeDb = thongKe;
            this.lichSuCongTrinhDb = lichSuCongTrinhDb;
            this.settingPrompt = settingPrompt;
            //GetData Config

            userID = ConfigUtils.GetUserID();
            donViID = ConfigUtils.GetDonViID();
            maDonVi = ConfigUtils.GetMaDonVi();
            quanHuyenID = ConfigUtils.GetQuanHuyenID();
            roleName = ConfigUtils.GetRoleNameXayDung();
            phuongXaID = ConfigUtils.GetPhuongXaID();

            //Init Command
            InitCommand();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Modal navigation is treated as the first opening of the page: it sets up everything
            // and loads the permit list, which is the default tab.
            if (navigationType == NavigationType.ModalNavigation)
            {
                if (parameters.ContainsKey(LOAISCREENGIAYPHEPXD_PARAM))
                {
                    ScreenGiayPhepXD = (LoaiScreenGiayPhepXD)parameters[LOAISCREENGIAYPHEPXD_PARAM];
                }
                if (parameters.ContainsKey(TITLE_PARAM))
                {
                    Title = parameters[TITLE_PARAM].ToString();
                }
                if (parameters.ContainsKey(ISKIEMTRACONGTRINH_PARAM))
                {
                    IsKiemTraCongTrinh = (bool)parameters[ISKIEMTRACONGTRINH_PARAM];
                }
                // Order matters here. IsKiemTraCongTrinh and ScreenGiayPhepXD must be set before
                // InitControl and InitData read them, and InitControl must create ParamService
                // before InitData uses it.
                InitControl();
                InitData();
            }
            else if (parameters.ContainsKey(REFRESHPAGE_PARAM))
            {
                if (TapActive.Equals("1"))
                {
                    InitData();
                }
                else
                {
                    InitData_KiemTraKhongPhep();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Async void, so callers continue before permission and GPS checks finish. It saves the
        /// route arguments, then subscribes the GPS callback exactly once by removing it before
        /// adding it.
        /// </summary>
        async void InitLocation(string diaChi, double? gps_lat = null, double? gps_lng = null)
        {
            await ConfigUtils.CheckAndRequestPermissionLocationAsync();

            _pendingDiaChi = diaChi;
            _pendingLat = gps_lat;
            _pendingLng = gps_lng;
            settingPrompt.GpsSettingCallback -= OnGpsSettingCallback;
            settingPrompt.GpsSettingCallback += OnGpsSettingCallback;
            //Kiểm tra GPS
            var isEnableGPS = await settingPrompt.CheckLocationServices();
            // If GPS is already on, the callback is detached and the route opens directly.
            // Otherwise the route waits for settingPrompt to report that GPS was enabled.
            if (isEnableGPS == true)
            {
                settingPrompt.GpsSettingCallback -= OnGpsSettingCallback;
                OnGetLocationCurrent(diaChi, gps_lat, gps_lng);
            }
        }

        /// <summary>
        /// Fires from the GPS settings prompt. It detaches itself when GPS is on, so a later prompt
        /// cannot open the map a second time, and reuses the arguments InitLocation saved.
        /// </summary>
        private void OnGpsSettingCallback(object sender, bool isEnable)
        {
            if (isEnable)
            {
                settingPrompt.GpsSettingCallback -= OnGpsSettingCallback;
                OnGetLocationCurrent(_pendingDiaChi, _pendingLat, _pendingLng);
            }
        }

        public async Task OnGetLocationCurrent(string diaChi, double? gps_lat = null, double? gps_lng = null)
        {
            // Tries the cached last known position first and asks for a fresh high-accuracy fix
            // only when there is none. The map opens only if one of the two yields a location.
            var location = await Geolocation.GetLastKnownLocationAsync();
            if (location == null)
            {
                var locationNew
                    = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.High));
                _locationCurrent = locationNew;
            }
            else
            {
                _locationCurrent = location;
            }
            if (_locationCurrent != null)
            {
                OpenGoogleMapApp(diaChi, gps_lat, gps_lng);
            }
        }
        /// <summary>
        /// Creates every command. Most navigation commands share the same pattern: return at once
        /// if IsBusy is set, set it, await navigation, then clear it.
        /// </summary>
        void InitCommand()
        {
            ItemThresholdReachedCommand = new Command(async () => await ItemsTresholdReached());
            ItemThreshold_KhongPhepReachedCommand = new Command(async () => await ItemsTresholdReached_KiemTraKhongPhep());
            KiemTraXayDungKPCommand = new Command(async () =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                var navParams = new NavigationParameters();
                navParams.Add("IsPhanAnhXDKP", true);
                await NavigationService.NavigateToAsync(typeof(KiemTraCongTrinhViewModel), navParams);
                IsBusy = false;
            });
            // Where the row goes depends on ScreenGiayPhepXD. Any screen type other than the two
            // handled cases only toggles IsBusy.
            XuLyCommand = new Command<GiayPhepXayDungGetLst_Result>(async (item) =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                var navParams = new NavigationParameters();
                switch (ScreenGiayPhepXD)
                {
                    case LoaiScreenGiayPhepXD.CapNhatCongTrinh:
                        navParams.Add("GiayPhepXayDungItem", item);
                        await NavigationService.NavigateToAsync(typeof(CapNhatCongTrinhViewModel), navParams);
                        break;
                    case LoaiScreenGiayPhepXD.KiemTra:
                        navParams.Add("GiayPhepXayDungItem", item);
                        navParams.Add("IsPhanAnhXDKP", false);
                        await NavigationService.NavigateToAsync(typeof(KiemTraCongTrinhViewModel), navParams);
                        break;
                    default:
                        break;
                }
                IsBusy = false;
            });
            RefreshCommand = new Command(() => InitData());
            RefreshKhongPhepCommand = new Command(() => InitData_KiemTraKhongPhep());
            // Sets the same search key on both parameter objects, so switching tabs later keeps
            // the key until TapActiveCommand clears it. Only the active tab's list is reloaded.
            TimKiemCommand = new Command<string>((key) =>
            {
                ParamService.KeySearch = key;
                ParamService_KiemTraKhongPhep.KeySearch = key;
                if (TapActive.Equals("1"))
                {
                    InitData();
                }
                else
                {
                    InitData_KiemTraKhongPhep();
                }
            });
            ClearFilterCommand = new Command(() =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;

                // Resets the date range to the last 90 days ending now and clears both area
                // pickers. Clearing the district also reloads the ward list through the
                // SelectedQuanHuyen setter. After that the permit list is reloaded.
                DateTime dtimeNow = DateTime.Now;
                TuNgay = dtimeNow.AddDays(-90);
                DenNgay = dtimeNow;
                SelectedQuanHuyen = null;
                SelectedPhuongXa = null;

                InitData();

                IsBusy = false;
            });
            XemListKiemTraCommand = new Command<long>(async (giayphepid) =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;

                var navParams = new NavigationParameters();
                navParams.Add("GiayPhepXayDungID", giayphepid);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), navParams);
                IsBusy = false;
            });
            // Each tab switch clears the search key on both lists. Tabs "1" to "3" stay on the
            // permit list and differ only in the LoaiKiemTra code sent; tab "4" switches to the
            // no-permit list and empties LoaiKiemTra.
            TapActiveCommand = new Command<string>(async (loai) => {
                ParamService.KeySearch = String.Empty;
                ParamService_KiemTraKhongPhep.KeySearch = String.Empty;
                TapActiveTemp = loai;
                switch (loai)
                {
                    case "1":
                        {
                            TapActive = "1";
                            ParamService.LoaiKiemTra = "CXD";
                            await InitData();
                            break;
                        }
                    case "2":
                        {
                            TapActive = "1";
                            ParamService.LoaiKiemTra = "DXD";
                            await InitData();
                            break;
                        }
                    case "3":
                        {
                            TapActive = "1";
                            ParamService.LoaiKiemTra = "HT";
                            await InitData();
                            break;
                        }

                    case "4":
                        {
                            TapActive = "2";
                            ParamService.LoaiKiemTra = "";
                            await InitData_KiemTraKhongPhep();
                            break;
                        }
                    // For an unknown tab value, the search keys are cleared and TapActiveTemp
                    // changes, but nothing reloads.
                    default:
                        break;
                }
            });
            XemListPhanAnh_VPXDKPCommand = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async (item) =>
            {
                // Rows with no reports do nothing. The check comes before the IsBusy guard, so
                // such taps never set the busy flag.
                if (item.SoLuotPhanAnh == 0)
                {
                    return;
                }

                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                var navParams = new NavigationParameters();
                navParams.Add("SoNha", item.SoNha);
                navParams.Add("DuongID", item.DuongID);
                navParams.Add("TenDuong", item.TenDuong);
                navParams.Add("MaPhuong", item.MaPhuongXa);
                navParams.Add("TenPhuong", item.TenPhuongXa);
                navParams.Add("MaQuan", item.MaQuanHuyen);
                navParams.Add("TenQuan", item.TenQuanHuyen);
                await NavigationService.NavigateToAsync(typeof(LichSuPhanAnhViewModel), navParams);
                IsBusy = false;
            });
            // Opens inspection history for a no-permit site, identified by its address parts
            // instead of a permit id.
            XemListKiemTra_VPXDKPCommand = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async(item) => {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                var navParams = new NavigationParameters();
                navParams.Add("SoNha", item.SoNha);
                navParams.Add("DuongID", item.DuongID);
                navParams.Add("TenDuong", item.TenDuong);
                navParams.Add("MaPhuong", item.MaPhuongXa);
                navParams.Add("TenPhuong", item.TenPhuongXa);
                navParams.Add("MaQuan", item.MaQuanHuyen);
                navParams.Add("TenQuan", item.TenQuanHuyen);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), navParams);
                IsBusy = false;
            });
            // Opens the in-app map with the permit's coordinates and address as the destination.
            // The no-permit variant below sends only the address.
            GoMapXayDung = new Command<GiayPhepXayDungGetLst_Result>(async (item) =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                var navParams = new NavigationParameters();
                navParams.Add("lat_to", item.GPS_Lat);
                navParams.Add("long_to", item.GPS_Lng);
                navParams.Add("address_to", item.DiaChi);
                await NavigationService.NavigateToAsync(typeof(QLXayDungModule.ContentPages.MapXayDung.MapXayDungViewModel), navParams);
                IsBusy = false;
            });
            GoMapXayDungKP = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async (item) =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                var navParams = new NavigationParameters();
                navParams.Add("address_to", item.DiaChi);
                await NavigationService.NavigateToAsync(typeof(QLXayDungModule.ContentPages.MapXayDung.MapXayDungViewModel), navParams);
                IsBusy = false;
            });
            // InitLocation is not awaited, so IsBusy is cleared as soon as it starts, before
            // permission, GPS and map launch have finished.
            GoMapXayDung_GG = new Command<GiayPhepXayDungGetLst_Result>((item) =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                // Joins the address parts with '+' and appends a fixed "TP.HCM" suffix.
                // OpenGoogleMapApp puts this text into the map query as the destination whenever
                // usable coordinates are missing.
                string diaChi = item.SoNha + "+" + item.TenDuong + "+" + item.TenPhuong + "+" + item.TenQuan + "+" + "TP.HCM";
                InitLocation(diaChi, item.GPS_Lat, item.GPS_Lng);
                IsBusy = false;
            });
            GoMapXayDungKP_GG = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>((item) =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                string diaChi = item.SoNha + "+" + item.TenDuong + "+" + item.TenPhuongXa + "+" + item.TenQuanHuyen + "+" + "TP.HCM";
                // No coordinates are passed, so the route always targets the address text.
                InitLocation(diaChi);
                IsBusy = false;
            });
        }
        /// <summary>
        /// Builds both request parameter objects with page size 10 and then narrows the permit
        /// request by role.
        /// </summary>
        void InitControl()
        {
            // LoaiKiemTra starts at "CXD", the same code TapActiveCommand sets for tab "1", so the
            // first load matches the default tab.
            ParamService = new GiayPhepXayDungGetLst_Param()
            {
                IsUpdateCongTrinh = !_isKiemTraCongTrinh,
                RoleNameXayDung = this.roleName,
                MaDonVi = this.maDonVi,
                UserID = userID,
                LoaiKiemTra = "CXD",
                DonViID = this.donViID,
                PageSize = 10
            };
            // The no-permit request always takes the district and ward ids from config, whatever
            // the role.
            ParamService_KiemTraKhongPhep = new LichSuCongTrinh_GetLstCongTrinh_Param()
            {
                MaDonVi = this.maDonVi,
                UserID = userID,
                DonViID = this.donViID,
                PhuongXaID = phuongXaID,
                QuanHuyenID = quanHuyenID,
                IsKiemTraView = true,
                PageSize = 10
            };

            // Admin and LanhDao roles see both pickers and load the district list. Their permit
            // request carries no area id.
            if (roleName.Equals(UserRole.Admin.ToString()) || roleName.Equals(UserRole.LanhDao.ToString()))
            {
                IsShowPhuongXa = true;
                IsShowQuanHuyen = true;
                InitDmQuan();
            }
            else if (roleName.Equals(UserRole.LanhDaoQuan.ToString()))
            {
                IsShowPhuongXa = true;
                ParamService.QuanHuyenID = quanHuyenID;
                InitDmPhuong(quanHuyenID);
            }
            else if (roleName.Equals(UserRole.CanBoXa.ToString()))
            {
                ParamService.PhuongXaID = phuongXaID;
            }
        }
        /// <summary>
        /// Async void, so the caller does not wait. PhuongXas is replaced with the result for the
        /// given district while IsLoadingPhuongXa drives the busy indicator.
        /// </summary>
        async void InitDmPhuong(long quanHuyenID)
        {
            IsLoadingPhuongXa = true;
            DM_PhuongXaParam param = new DM_PhuongXaParam()
            {
                MaDonVi = this.maDonVi,
                DonViID = this.donViID,
                QuanHuyenID = quanHuyenID,
                UserID = userID,
            };
            PhuongXas = await danhMucDb.GetListPhuongXa(param);
            IsLoadingPhuongXa = false;
        }
        /// <summary>
        /// Loads all districts for the unit into QuanHuyens. InitControl calls it only for the
        /// roles that see the district picker.
        /// </summary>
        async void InitDmQuan()
        {
            IsLoadingQuanHuyen = true;
            DM_QuanHuyenParam param = new DM_QuanHuyenParam()
            {
                MaDonVi = this.maDonVi,
                DonViID = this.donViID,
                UserID = userID,
            };
            QuanHuyens = await danhMucDb.GetListQuanHuyen(param);
            IsLoadingQuanHuyen = false;
        }
        /// <summary>
        /// Starts the permit list over. It replaces the collection, resets the page to 1 and loads
        /// the first page. IsHaveData is true only when that first page had rows.
        /// </summary>
        async Task InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, MaskType.None);

            try
            {
                // The collection is replaced before the request is sent. Any page request still
                // running from the old list then finds a different collection and drops its rows.
                GiayPhepXayDungGetLst_Results = new ObservableCollection<GiayPhepXayDungGetLst_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();

            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachGiayPhepXDViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }

        /// <summary>
        /// Loads the next page when the list nears its end. The IsLoading guard stops a second page
        /// request from starting while one is running.
        /// </summary>
        async Task ItemsTresholdReached()
        {
            if (IsLoading)
            {
                return;
            }

            IsLoading = true;
            await GetData();
            IsLoading = false;
        }
        /// <summary>
        /// Appends one page to the permit list and reports whether the list may continue. Example:
        /// after InitData, PageNum 1 returns 10 rows, which are added, and the threshold becomes 2;
        /// PageNum 2 returns 3 rows and it becomes 3; PageNum 3 returns none, so it becomes -1 and
        /// the method returns false.
        /// </summary>
        async Task<bool> GetData()
        {
            // Remembers which collection this request belongs to, so a reset during the await can
            // be detected.
            var results = GiayPhepXayDungGetLst_Results;
            try
            {
                ParamService.PageNum = ItemThreshold;
                List<GiayPhepXayDungGetLst_Result> lst = null;
                // The CapNhatCongTrinh screen uses the plain list service. Every other screen type
                // uses the variant that also returns inspection counts.
                if (ScreenGiayPhepXD == LoaiScreenGiayPhepXD.CapNhatCongTrinh)
                {
                    lst = await giayPhepXayDungDb.GiayPhepXayDungGetLst(ParamService);
                }
                else
                {
                    lst = await giayPhepXayDungDb.GiayPhepXayDung_GetLst_GetSoLuotKiemTra(ParamService);
                }
                // The list was replaced while this request was running, so these rows belong to an
                // old list. They are dropped without touching the new list's page counter.
                if (results != GiayPhepXayDungGetLst_Results) return true;
                if (lst?.Count > 0)
                {
                    foreach (var item in lst)
                    {
                        GiayPhepXayDungGetLst_Results.Add(item);
                    }
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachGiayPhepXDViewModel", "GetData");
            }
            // Reached on an empty page, a null result or an exception. Each of these ends paging
            // for the current list.
            ItemThreshold = -1;
            return false;
        }
        /// <summary>
        /// The permit number is sent in the LoaiKiemTra field and always as page 1 of 10. DSThongKe
        /// is replaced only when rows come back, so an empty or null result leaves the earlier
        /// history on screen.
        /// </summary>
        async void Get_LichSuKiemTra(string soGiayPhep)
        {
            Param_CongTrinh param = new Param_CongTrinh()
            {
                UserID = this.userID,
                DonViID = this.donViID.ToString(),
                RoleName = roleName,
                PageNum = 1,
                PageSize = 10,
                LoaiKiemTra = soGiayPhep,
            };

            List<DanhSachCacThongKe_Model> data = await thongKeDb.Get_LichSuKiemTra(param);
            if (data?.Count > 0)
            {
                DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>(data);
            }
        }
        /// <summary>
        /// Same reset-then-load sequence as InitData, applied to the no-permit list and its own
        /// page counter and data flag.
        /// </summary>
        async Task InitData_KiemTraKhongPhep()
        {
            IsLoadingInit = false;
            ConfigUtils.ShowLoading(null, MaskType.None);

            try
            {
                KiemTraKhongPhepLst = new ObservableCollection<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>();
                ItemThresholdKhongPhep = 1;
                IsHaveDataKhongPhep = await GetData_KiemTraKhongPhep();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuCongTrinhViewModel", "InitData_KiemTraKhongPhep");
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }
        /// <summary>
        /// Next-page handler for the no-permit tab. It shares the IsLoading guard with the permit
        /// tab.
        /// </summary>
        async Task ItemsTresholdReached_KiemTraKhongPhep()
        {
            if (IsLoading)
            {
                return;
            }

            IsLoading = true;
            await GetData_KiemTraKhongPhep();
            IsLoading = false;
        }
        /// <summary>
        /// Same paging contract as GetData: append and advance on a non-empty page, keep the
        /// counter when the list was replaced, and set -1 on an empty page or an error.
        /// </summary>
        async Task<bool> GetData_KiemTraKhongPhep()
        {
            var results = KiemTraKhongPhepLst;
            try
            {
                ParamService_KiemTraKhongPhep.PageNum = ItemThresholdKhongPhep;
                List<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result> lst = await lichSuCongTrinhDb.LichSuCongTrinh_GetLstCongTrinh_KhongPhep(ParamService_KiemTraKhongPhep);
                if (results != KiemTraKhongPhepLst) return true;
                if (lst?.Count > 0)
                {
                    foreach (var item in lst)
                    {
                        KiemTraKhongPhepLst.Add(item);
                    }
                    ItemThresholdKhongPhep++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuCongTrinhViewModel", "GetData_KiemTraKhongPhep");
            }
            ItemThresholdKhongPhep = -1;
            return false;
        }

        /// <summary>
        /// Uses _locationCurrent as the route start. Only iOS and Android open a map; on any other
        /// platform nothing happens.
        /// </summary>
        private async void OpenGoogleMapApp(string diaChi, double? gps_lat =null, double? gps_lng = null)
        {
            if (_locationCurrent == null)
            {
                ConfigUtils.Alert("Không tìm thấy vị trí", $"Vui lòng bật GPS!", "Đóng");
                return;
            }

            // double.ToString follows the current culture, so a comma decimal separator is turned
            // into a dot for the URL. Example: "10,762" becomes "10.762".
            string strLatitude = _locationCurrent.Latitude.ToString().Replace(',', '.');
            string strLongitude = _locationCurrent.Longitude.ToString().Replace(',', '.');

            // Coordinates are used as the destination only when both are present and above zero.
            // For example, lat 10.5 with lng 0 falls back to the address text.
            if(gps_lat!=null && gps_lat > 0 && gps_lng != null && gps_lng > 0)
            {
                string diaChil_lat = gps_lat.ToString().Replace(',', '.');
                string diaChil_long = gps_lng.ToString().Replace(',', '.');

                // iOS opens Apple Maps and Android opens Google Maps, each with start and
                // destination query values.
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {
                    await Launcher.OpenAsync("http://maps.apple.com/?saddr=" + strLatitude + "," + strLongitude + "&daddr=" + diaChil_lat + "," + diaChil_long);

                }
                else if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    await Launcher.OpenAsync("http://maps.google.com/?saddr=" + strLatitude + "," + strLongitude + "&daddr=" + diaChil_lat + "," + diaChil_long);
                }
            }
            else
            {
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {
                    await Launcher.OpenAsync("http://maps.apple.com/?saddr=" + strLatitude + "," + strLongitude + "&daddr=" + diaChi);
                }
                else if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    await Launcher.OpenAsync("http://maps.google.com/?saddr=" + strLatitude + "," + strLongitude + "&daddr=" + diaChi);
                }
            }

        }
        /// <summary>
        /// Hides any loading overlay still showing and detaches the GPS callback, so settingPrompt
        /// no longer calls into this view model after the page is gone.
        /// </summary>
        public override void Destroy()
        {
            ConfigUtils.HideLoading();
            settingPrompt.GpsSettingCallback -= OnGpsSettingCallback;
            base.Destroy();
        }
    }
}
