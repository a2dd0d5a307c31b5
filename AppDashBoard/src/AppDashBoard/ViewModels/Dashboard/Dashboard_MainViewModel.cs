/*
 * Drives the main dashboard screen. It fills bindable totals, charts and reminder lists from the
 * Akavache cache, using keys that start with the user name. When a sync is asked for, or when
 * certain cache keys are missing, it fetches fresh figures from the data services and writes them
 * back under the same keys. The constructor loads the cache, starts a realtime client whose reload
 * notices refresh the task-assignment figures, and registers the push token in the background.
 * OnNavigationAsync and GoDongBo re-run the same loaders. The commands build navigation parameters
 * and open detail screens, and each one is guarded by IsBusy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Akavache;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.Models;
using AppDashBoard.Models.ChiDao;
using AppDashBoard.Models.Main;
using AppDashBoard.Models.MucDoHaiLong;
using AppDashBoard.Models.ThongKeHSDaXuLy;
using AppDashBoard.Services.Firebase;
using AppDashBoard.Views.ThongKe;
using AppDashBoard.ViewModels.TimKiem;
using AppDashBoard.ViewModels.ThongKe;
using PanCardView.Extensions;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using AppDashBoard.ViewModels.Dashboard.ChiDao;
using AppDashBoard.ViewModels.Dashboard.ChiDao.ChiDaoNguon;
using AppDashBoard.ViewModels.Dashboard.ViPhamTratTu;
using AppDashBoard.ViewModels.Dashboard.Iso;
using AppDashBoard.ViewModels.Dashboard.KhieuNaiToCao;
using AppDashBoard.ViewModels.Dashboard.HoSoDaXuLy;
using AppDashBoard.ViewModels.Dashboard.DatDai;
using AppDashBoard.ViewModels.Dashboard.PhanAnhHoSo;
using AppDashBoard.ViewModels.Dashboard.ButPhe;
using AppDashBoard.ViewModels.Dashboard.VanBan;
using AppDashBoard.Views.Dashboard.ChiDao;
using AppDashBoard.ViewModels.Modal;
using AppDashBoard.ViewModels.QLVB;
using AppDashBoard.ViewModels.QLVB.TKPhanLoai;
using AppDashBoard.ViewModels.WebView;
using AppDashBoard.ViewModels.Dashboard.NhiemVu;
using AppDashBoard.Views.Modal;
using AppDashBoard.ViewModels.Dashboard.TkeIso;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using AppDashBoard.ViewModels.Dashboard.ChiTieu;
using NugetNavigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppDashBoard.ViewModels.Dashboard.DuongDayNong;

namespace AppDashBoard.ViewModels.Dashboard
{
    /// <summary>
    /// Most settings and services are read through static App members (App._appSetting,
    /// App._client, App.QLVanBanDb, App._common) rather than the injected objects, so those statics
    /// must be set before this view model is built. Many loaders are async void or started with
    /// Task.Run, so they can overlap, and the last one to finish sets the shared properties.
    /// </summary>
    public class Dashboard_MainViewModel : ViewModelBase
    {
        #region View

        /// <summary>
        /// Local store read in GetDataLocal for the complaint totals and the ISO totals by level;
        /// it is created in the constructor before that first call.
        /// </summary>
        private QuanLyVanBanDb quanLyVanBanDb;

        private VBDen_TheoUser Data_VBDen_TheoUser;

        /// <summary>
        /// Sent as the "param" navigation value by GoPAVP; it starts as an empty string.
        /// </summary>
        private string malv_VPTT = "";

        /// <summary>
        /// Sent as the "param" navigation value by GoPhanAnhHS; it starts as an empty string.
        /// </summary>
        private string malv_PAHS = "";

        /// <summary>
        /// Holds the year as text, taken once when the view model is created, so the value does not
        /// change if the app stays open over New Year.
        /// </summary>
        private string _year = DateTime.Now.Year.ToString();

        public string Year
        {
            get => _year;
            set => SetProperty(ref _year, value);
        }

        private string _textXemThem = "Xem Thêm";

        public string TextXemThem
        {
            get => _textXemThem;
            set => SetProperty(ref _textXemThem, value);
        }

        /// <summary>
        /// Set once in the constructor from GetQuarter, using the date at creation time.
        /// </summary>
        private string _quy;

        public string Quy
        {
            get => _quy;
            set => SetProperty(ref _quy, value);
        }

        /// <summary>
        /// True only when the role name is "GiaoViec_LD" or "GiaoViec_TP", as decided in the
        /// constructor; it is not recalculated later.
        /// </summary>
        public bool _isThemViec = false;

        public bool IsThemViec
        {
            get => _isThemViec;
            set => SetProperty(ref _isThemViec, value);
        }

        /// <summary>
        /// Rebuilt by NhacViecOnService from today's work schedule. It stays null until a non-empty
        /// schedule arrives, because nothing else assigns it.
        /// </summary>
        ObservableCollection<ThongKeNhacViec> _danhSachNhacViec;

        public ObservableCollection<ThongKeNhacViec> DanhSachNhacViec
        {
            get => _danhSachNhacViec;
            set => SetProperty(ref _danhSachNhacViec, value);
        }

        /// <summary>
        /// Today's events from the device calendar named after the user ID; starts as an empty
        /// collection so the view can bind before any calendar read.
        /// </summary>
        ObservableCollection<CalendarEvent> _dsNhacViec_Local =
            new ObservableCollection<CalendarEvent>();

        public ObservableCollection<CalendarEvent> DSNhacViec_Local
        {
            get => _dsNhacViec_Local;
            set => SetProperty(ref _dsNhacViec_Local, value);
        }

        /// <summary>
        /// Reminder statistics, taken first from the cache and then replaced by InitNhacViec, which
        /// also writes them back to the cache.
        /// </summary>
        private ThongKeNhacViec_Model _tongNhacViec;

        public ThongKeNhacViec_Model TongNhacViec
        {
            get => _tongNhacViec;
            set => SetProperty(ref _tongNhacViec, value);
        }

        /// <summary>
        /// Incoming-document statistics. InitNhacViec removes units with no pending items from
        /// lstDonVi before assigning this property.
        /// </summary>
        private VanBanDen_Model _vBDen_ToanDV;

        public VanBanDen_Model VBDen_ToanDV
        {
            get => _vBDen_ToanDV;
            set => SetProperty(ref _vBDen_ToanDV, value);
        }

        /// <summary>
        /// Outgoing-document totals, summed over all entries returned by the service in
        /// InitNhacViec.
        /// </summary>
        private ThongKeVanBanDi _vBDi_ToanDV;

        public ThongKeVanBanDi VBDi_ToanDV
        {
            get => _vBDi_ToanDV;
            set => SetProperty(ref _vBDi_ToanDV, value);
        }

        /// <summary>
        /// Processed-file totals. Their percentage strings are rewritten in GetDataBieuDo_HS before
        /// this property is set, so the view sees the comma form.
        /// </summary>
        private ThongKeHoSo_Tong _thongKeHoSo_Tong;

        public ThongKeHoSo_Tong ThongKeHoSo_Tong
        {
            get => _thongKeHoSo_Tong;
            set => SetProperty(ref _thongKeHoSo_Tong, value);
        }

        /// <summary>
        /// Two-slice chart for the on-time percentage, built in GetDataBieuDo_HS; it stays null
        /// until a non-empty percentage arrives.
        /// </summary>
        private List<ChartDataModel> _chart_DungHan;

        public List<ChartDataModel> Chart_DungHan
        {
            get => _chart_DungHan;
            set => SetProperty(ref _chart_DungHan, value);
        }

        /// <summary>
        /// Backing field for Chart_TreHan, the two-slice overdue chart built in GetDataBieuDo_HS.
        /// </summary>
        private List<ChartDataModel> _chart_TreHanHan;

        public List<ChartDataModel> Chart_TreHan
        {
            get => _chart_TreHanHan;
            set => SetProperty(ref _chart_TreHanHan, value);
        }

        /// <summary>
        /// Return-side satisfaction chart: a placeholder from the constructor, then replaced by
        /// addViewMDHL when a second rating entry exists.
        /// </summary>
        private List<ChartDataModel> _chart_TrahoSo;

        public List<ChartDataModel> Chart_TrahoSo
        {
            get => _chart_TrahoSo;
            set => SetProperty(ref _chart_TrahoSo, value);
        }

        /// <summary>
        /// Submission-side satisfaction chart: a placeholder from the constructor, then replaced by
        /// addViewMDHL from the first rating entry.
        /// </summary>
        private List<ChartDataModel> _chart_NophoSo;

        public List<ChartDataModel> Chart_NophoSo
        {
            get => _chart_NophoSo;
            set => SetProperty(ref _chart_NophoSo, value);
        }
        
        /// <summary>
        /// First satisfaction entry (index 0) from the ratings list, shown alongside Chart_NophoSo.
        /// </summary>
        private MucDoHaiLong _NophoSo;

        public MucDoHaiLong NophoSo
        {
            get => _NophoSo;
            set => SetProperty(ref _NophoSo, value);
        }

        /// <summary>
        /// Second satisfaction entry (index 1). It is left unset when the ratings list has only one
        /// item.
        /// </summary>
        private MucDoHaiLong _TrahoSo;

        public MucDoHaiLong TrahoSo
        {
            get => _TrahoSo;
            set => SetProperty(ref _TrahoSo, value);
        }

        /// <summary>
        /// The dashboard module fields below are filled by addViewDashboard, which matches each
        /// item's keyModule; each field keeps its last value until an item with the same key
        /// arrives.
        /// </summary>
        private DashBoardModel _TTDT;

        public DashBoardModel TTDT
        {
            get => _TTDT;
            set => SetProperty(ref _TTDT, value);
        }

        private DashBoardModel _HSTH;

        public DashBoardModel HSTH
        {
            get => _HSTH;
            set => SetProperty(ref _HSTH, value);
        }

        private DashBoardModel _ANTT;

        public DashBoardModel ANTT
        {
            get => _ANTT;
            set => SetProperty(ref _ANTT, value);
        }

        private DashBoardModel _HTDT;

        public DashBoardModel HTDT
        {
            get => _HTDT;
            set => SetProperty(ref _HTDT, value);
        }

        private DashBoardModel _HSHC;

        public DashBoardModel HSHC
        {
            get => _HSHC;
            set => SetProperty(ref _HSHC, value);
        }

        private DashBoardModel _HSDD;

        public DashBoardModel HSDD
        {
            get => _HSDD;
            set => SetProperty(ref _HSDD, value);
        }

        /// <summary>
        /// Created empty in the constructor because InitNhacViec writes its dxl, qh and ch fields
        /// in place; a cached copy read in GetCacheData replaces the object.
        /// </summary>
        private DashBoardModel _TDCD;

        public DashBoardModel TDCD
        {
            get => _TDCD;
            set => SetProperty(ref _TDCD, value);
        }

        private DashBoardModel _PCNV;

        public DashBoardModel PCNV
        {
            get => _PCNV;
            set => SetProperty(ref _PCNV, value);
        }

        /// <summary>
        /// Built by addViewGiaoViec from the _TT fields of the task-assignment totals, not taken
        /// from the dashboard list.
        /// </summary>
        private DashBoardModel _PCGV;

        public DashBoardModel PCGV
        {
            get => _PCGV;
            set => SetProperty(ref _PCGV, value);
        }

        /// <summary>
        /// Items whose keyModule is "Huyen" or "Xa", in the order they were received;
        /// addViewDashboard replaces the whole list on each call.
        /// </summary>
        private List<DashBoardModel> _ChiTieuHuyenXa;

        public List<DashBoardModel> ChiTieuHuyenXa
        {
            get => _ChiTieuHuyenXa;
            set => SetProperty(ref _ChiTieuHuyenXa, value);
        }

        /// <summary>
        /// The four task-assignment counters are strings that start at "0" and are overwritten by
        /// addViewGiaoViec.
        /// </summary>
        private string _gv_tong = "0";

        public string GiaoViecTong
        {
            get => _gv_tong;
            set => SetProperty(ref _gv_tong, value);
        }

        private string _gv_cH = "0";

        public string GiaoViecCH
        {
            get => _gv_cH;
            set => SetProperty(ref _gv_cH, value);
        }

        private string _gv_qH = "0";

        public string GiaoViecQH
        {
            get => _gv_qH;
            set => SetProperty(ref _gv_qH, value);
        }

        private string _gv_sdH = "0";

        public string GiaoViecSDH
        {
            get => _gv_sdH;
            set => SetProperty(ref _gv_sdH, value);
        }

        /// <summary>
        /// Complaint totals from the local store. GetDataLocal uses a zero-count object when the
        /// store returns nothing, so bindings never see null there.
        /// </summary>
        private TK_KNTC_Tong _kntc;

        public TK_KNTC_Tong KNTC
        {
            get => _kntc;
            set => SetProperty(ref _kntc, value);
        }

        /// <summary>
        /// Filled from the dashboard item whose keyModule is "DDN".
        /// </summary>
        private DashBoardModel _ddn;

        public DashBoardModel DDNong
        {
            get => _ddn;
            set => SetProperty(ref _ddn, value);
        }
        /// <summary>
        /// ISO totals by level. GetDataLocal sets display names for the county and commune levels
        /// before assigning a copy here.
        /// </summary>
        List<ThongKeIsoTong> _listIsoTheoCap;
        public List<ThongKeIsoTong> ListIsoTheoCap
        {
            get { return _listIsoTheoCap; }
            set => SetProperty(ref _listIsoTheoCap, value);
        }
        /// <summary>
        /// Date-range text for last week, set once in the constructor by
        /// getKhoangThoiGianTuanTruoc.
        /// </summary>
        string _hsDaXuLy_ThoiGianStr;
        public string HSDaXuLy_ThoiGianStr
        {
            get { return _hsDaXuLy_ThoiGianStr; }
            set => SetProperty(ref _hsDaXuLy_ThoiGianStr, value);
        }

        /// <summary>
        /// Incoming documents grouped by source. It is set from the cache in GetCacheData and from
        /// the service in InitNhacViec, and both read and write the "_TK_VBD_TheoLoai" key.
        /// </summary>
        ObservableCollection<ThongKeVanBanTheoNguonDenResult> _vanBanTheoNguonDenResults;
        public ObservableCollection<ThongKeVanBanTheoNguonDenResult> VanBanTheoNguonDenResults
        {
            get => _vanBanTheoNguonDenResults;
            set => SetProperty(ref _vanBanTheoNguonDenResults, value);
        }
        #endregion

        ICommon _common;
        /// <summary>
        /// Stored from the constructor, but the methods below read settings through App._appSetting
        /// instead; only the token call uses the injected settings, for the user and unit IDs.
        /// </summary>
        private IAppSettings _appSetting;
        private IFirebaseService firebaseService;
        /// <summary>
        /// The order of steps matters. Defaults are created before GetDataLocal runs, so bound
        /// objects such as TDCD exist when the cache loaders and InitNhacViec start writing to
        /// them. The realtime hub and token registration then start on background tasks.
        /// </summary>
        public Dashboard_MainViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings, IFirebaseService firebaseService)
            : base(navigationService)
        {
            this.firebaseService = firebaseService;
            TongNhacViec = new ThongKeNhacViec_Model();
            quanLyVanBanDb = new QuanLyVanBanDb();

            _appSetting = appSettings;
            _common = common;
            // Empty document-statistics objects give the view non-null targets to bind to until
            // cached or downloaded values replace them.
            VBDi_ToanDV = new ThongKeVanBanDi();
            VBDen_ToanDV = new VanBanDen_Model();
            TDCD = new DashBoardModel();
            // Placeholder charts show 0 against 100 until cached or downloaded ratings replace
            // them.
            Chart_NophoSo = new List<ChartDataModel>(){
                new ChartDataModel("Tổng", 0),
                new ChartDataModel("Nộp hồ sơ", 100),
            };
            Chart_TrahoSo = new List<ChartDataModel>(){
                new ChartDataModel("Tổng", 0),
                new ChartDataModel("Trả hồ sơ", 100),
            };
            // Cache-only load (false). If the dashboard key or another key outside the inner try
            // blocks of GetCacheData is missing, that method still starts a server fetch.
            GetDataLocal(false);
            Quy = GetQuarter(DateTime.Now);

            InitHub();
            // A missing role name leaves IsThemViec false, so the add-task entry stays hidden.
            if (!string.IsNullOrEmpty(App._appSetting.RoleName))
            {
                if (App._appSetting.RoleName == "GiaoViec_LD" || App._appSetting.RoleName == "GiaoViec_TP")
                {
                    IsThemViec = true;
                }
            }
            // Runs on a background task without awaiting it, so construction does not wait for the
            // token lookup or the server call.
            Task.Run(() => {
                InsertTokenAsync(appSettings.UserID, appSettings.DonViID);
            });
            // Also sets startDayOfLastWeek and endDayOfLastWeek as a side effect.
            HSDaXuLy_ThoiGianStr = getKhoangThoiGianTuanTruoc();
        }
        /// <summary>
        /// Monday and Sunday of the previous week at midnight, written by
        /// getKhoangThoiGianTuanTruoc each time it runs.
        /// </summary>
        DateTime startDayOfLastWeek;
        DateTime endDayOfLastWeek;
        /// <summary>
        /// Builds the display text for last week's range, Monday to Sunday. As a side effect it
        /// sets startDayOfLastWeek and endDayOfLastWeek.
        /// </summary>
        string getKhoangThoiGianTuanTruoc()
        {
            DateTime today = DateTime.Now;
            // Maps DayOfWeek so Monday gives 0 and Sunday gives 6, making Monday the first day of
            // the week. The + 7 keeps the value non-negative before the modulo: for Sunday (0) it
            // is (0 - 1 + 7) % 7 = 6.
            int diff = ((int)today.DayOfWeek - 1 + 7) % 7;
            // .Date drops the time part, so the range boundaries fall on midnight. For example, on
            // Wednesday 10/01 diff is 2 and the week starts on Monday 08/01.
            DateTime startDayOfWeek = today.AddDays(-1 * diff).Date;
            // The previous week runs from the Monday seven days before the current week's Monday
            // up to the Sunday just before it. Both boundaries are kept in fields.
            startDayOfLastWeek = startDayOfWeek.AddDays(-7);
            endDayOfLastWeek = startDayOfWeek.AddDays(-1);

            // The year is written once when both ends fall in the same year, for example "01/01 -
            // 07/01/2024". When the week crosses New Year, each end carries its own year.
            if (startDayOfLastWeek.Year == endDayOfLastWeek.Year)
            {
                return startDayOfLastWeek.ToString("dd/MM") + " - " + endDayOfLastWeek.ToString("dd/MM") + "/" + endDayOfLastWeek.Year;
            }
            else return startDayOfLastWeek.ToString("dd/MM/yyyy") + " - " + endDayOfLastWeek.ToString("dd/MM/yyyy");
        }
        /// <summary>
        /// Forward navigation that carries IsLoadData reloads the dashboard, with a server sync
        /// when the value is true. Back navigation refreshes the reminders, the cached task figures
        /// and the other cached figures, so changes made on a detail screen appear without a full
        /// sync.
        /// </summary>
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            await base.OnNavigationAsync(parameters, navigationType);
            // The inner ContainsKey check repeats the outer one, so IsLoadData always comes from
            // the parameter. bool.Parse throws if the value is not "True" or "False".
            if (parameters.ContainsKey("IsLoadData"))
            {
                var IsLoadData = true;
                if (parameters.ContainsKey("IsLoadData"))
                {
                    IsLoadData = bool.Parse(parameters["IsLoadData"]?.ToString());
                }
                // With IsLoadData "True" this runs the cache load plus the server sync; with
                // "False" it loads from the cache only.
                LoadData(IsLoadData);
            }

            if (navigationType == NavigationType.Back)
            { //load công việc.
                // Not awaited: NhacViecOnService is async void, so the cache reads below start at
                // once.
                NhacViecOnService();
                // Akavache's GetObject raises KeyNotFoundException when the key is absent, not
                // null: a user whose task figures were never cached skips them.
                try
                {
                    var GiaoViec_Local = await BlobCache.LocalMachine.GetObject<App_ThongKe_CTNV_Tong_Result>($"{App._appSetting.UserName}_GiaoViec");
                    if (GiaoViec_Local != null)
                    {
                        addViewGiaoViec(GiaoViec_Local);
                    }
                }
                catch (KeyNotFoundException)
                {
                    //nothing.
                }
                // Back navigation reloads only from the cache (false), so no server sync is
                // started.
                GetCacheData(false);

            }
        }

        /// <summary>
        /// Shared by OnNavigationAsync. The cache and optional sync run through GetDataLocal, while
        /// the device calendar and today's schedule are read on a separate background task.
        /// </summary>
        void LoadData(bool isDongBo = true)
        {
            GetDataLocal(isDongBo);
            
#pragma warning disable CS4014 // Vì lệnh gọi này không được đợi, quá trình thực thi phương thức hiện tại sẽ tiếp tục trước khi lệnh gọi hoàn thành
            Task.Run(() => {
                NhacViecOnService();
            });
#pragma warning restore CS4014 // Vì lệnh gọi này không được đợi, quá trình thực thi phương thức hiện tại sẽ tiếp tục trước khi lệnh gọi hoàn thành
        }
        /// <summary>
        /// async void, so callers cannot await it or observe its errors. It compares the current
        /// push token with App._appSetting.Token_Old to decide whether to register it with
        /// firebaseService.
        /// </summary>
        async void InsertTokenAsync(long userID, long donViID)
        {
            // The token is the value returned by the platform's ITextToPlatform.Speak call for the
            // given string argument; an empty or null result skips registration.
            var currToken = await DependencyService.Get<ITextToPlatform>().Speak("YOUR_FIREBASE_SENDER_ID");
            // The first token seen is stored as Token_Old and registered. Later, a token that
            // differs from the stored one is registered again, but Token_Old is not updated.
            if (!string.IsNullOrEmpty(currToken) && string.IsNullOrEmpty(App._appSetting.Token_Old))
            {
                App._appSetting.Token_Old = currToken;
                await firebaseService.InsertToken(userID, donViID, currToken);
            }
            else
            if(!string.IsNullOrEmpty(currToken) && currToken!= App._appSetting.Token_Old)
            { 
                await firebaseService.InsertToken(userID, donViID, currToken);
            }
            
        }
        
        /// <summary>
        /// Handler for the realtime client's OnReLoadData event. The message text, group and user
        /// arguments are ignored, and only the task-assignment figures are fetched and cached
        /// again.
        /// </summary>
        async void _client_OnReLoadData(string text, long groupId, long userId)
        {
              await  GetDataService_GiaoViec();
        }
        /// <summary>
        /// Picks the quarter label from the month. For example, month 5 fails the first test,
        /// passes 4 &lt;= 5 &lt;= 6 and returns "Quý II"; months 10 to 12 fall through to "Quý IV".
        /// </summary>
        public string GetQuarter(DateTime date)
        {
            if (date.Month > 0 && date.Month <= 3)
                return "Quý I";
            else if (date.Month >= 4 && date.Month <= 6)
                return "Quý II";
            else if (date.Month >= 7 && date.Month <= 9)
                return "Quý III";
            else
                return "Quý IV";
        }
        /// <summary>
        /// Started on a background task so that connecting does not hold up the constructor. The
        /// client uses the user ID and the stored Token_Old, so a token that is still empty at this
        /// point is passed as it is.
        /// </summary>
        private void InitHub()
        {
            Task.Run(() =>
            {
                // The client is created on a background thread and stored in the static
                // App._client. Destroy unsubscribes from App._client, which assumes this task has
                // already run.
                App._client = new SignalRClient($"http://dashboard.example/App.Dashboard/ServiceRealtime", App._appSetting.UserID.ToString(), App._appSetting.Token_Old);

                App._client.Start();
                // Server reload notices refresh only the task-assignment figures.
                App._client.OnReLoadData += _client_OnReLoadData;
            });
        }

        /// <summary>
        /// Reads two sources: today's events from the device calendar go into DSNhacViec_Local, and
        /// today's work schedule from the data service is mapped into DanhSachNhacViec. An
        /// exception in either part stops the rest and is written to the console.
        /// </summary>
        async void NhacViecOnService()
        {
            try
            {
                // Reading calendars needs calendar permission on the device; a failure here skips
                // the schedule read too, because both parts share one try block.
                var calendars = await CrossCalendars.Current.GetCalendarsAsync();
                // Reminders are read from a per-user calendar named after the user ID. If that
                // calendar does not exist, the local list keeps its previous contents.
                var calendar = calendars.Where(ca => ca.Name == $"Dashboard_NB_{App._appSetting.UserID}").FirstOrDefault();
                if (calendar != null)
                {
                    // The range covers today from 00:00 up to one tick before the next midnight.
                    var events = await CrossCalendars.Current.GetEventsAsync(calendar, DateTime.Now.Date, DateTime.Now.Date.AddDays(1).AddTicks(-1));
                    DSNhacViec_Local = new ObservableCollection<CalendarEvent>(events);
                }
                var DateTimeCheck = DateTime.Now.Add(TimeSpan.FromMinutes(-60));
                string UserName_DonVi_CongTac = $"{App._appSetting.UserName}";
                var DonViID = App._appSetting.DonViID.ToString();
                var dateTimeNow = DateTime.Now;
                var dateTimeNowConvert = dateTimeNow.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);
                // The same yyyy-MM-dd date is passed as both the start and the end, so only
                // today's schedule is requested.
                var ngay = DateTime.Now.ToString(@"yyyy-MM-dd");
                var lichCongTac = await DashBoardMainDb.InitLichCongTac(ngay, ngay, "", App._appSetting.UserName);
                // With an empty or null schedule, the earlier DanhSachNhacViec is left unchanged.
                if (lichCongTac?.Count > 0)
                {
                    ObservableCollection<ThongKeNhacViec> newVBDi_Model = new ObservableCollection<ThongKeNhacViec>();
                    foreach (var item in lichCongTac)
                    {
                        // Each schedule entry becomes one reminder. NgayNhacNhoStr joins the
                        // meeting time and date with a space, and TieuDe holds just the time.
                        ThongKeNhacViec newModel = new ThongKeNhacViec();
                        newModel.NoiDung = item.noidung;
                        newModel.NgayNhacNhoStr = item.giohop + " " + item.ngayhop;
                        newModel.TieuDe = item.giohop;                        
                        newVBDi_Model.Add(newModel);
                    }
                    DanhSachNhacViec = new ObservableCollection<ThongKeNhacViec>(newVBDi_Model);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("InitIso" + ex.ToString());
            }

        }

        /// <summary>
        /// First-stage loader. Cached dashboard data is shown at once, the charts load on a
        /// background task, the message history loads once per app run, and then the complaint and
        /// ISO totals are read from the local store. Errors in this method leave whatever values
        /// were already shown.
        /// </summary>
        async void GetDataLocal(bool isDongBo)
        {
            try
            {
                // The cache loads first, so figures appear at once. Chart data is loaded on a
                // background task, and server refresh happens only when isDongBo is true.
                GetCacheData(isDongBo);
                
                // The two chart loaders are started inside one Task.Run, and both are async void,
                // so neither is awaited here.
                Task.Run(() => {
                    GetDataBieuDo(isDongBo);
                    GetDataBieuDo_HS();
                });
                // App.IsHistory makes the message history load only once per app run. Syncing
                // loads it again with its last argument set to true.
                if (App.IsHistory == 0)
                {
                    ChatsDb.GetAllMessage(App._appSetting.UserID, App._appSetting.DonViID, false);
                    App.IsHistory = 1;
                }
                // Read from the local store, not the cache, so this runs on every call whatever
                // the value of isDongBo.
                var KNTC_Cache = await quanLyVanBanDb.ThongKeKhieuNaiToCaoTong();

                if (KNTC_Cache != null)
                {
                    KNTC = KNTC_Cache;
                }
                else
                {
                    // Without cached complaint figures, zero counts are shown rather than null.
                    KNTC = new TK_KNTC_Tong { chuaXuLyDungHan = 0, chuaXuLyTreHan = 0 };
                }


                // The empty string is passed as the filter argument to ThongKeIsoTong; an empty or
                // null result leaves ListIsoTheoCap unchanged.
                List<ThongKeIsoTong> ListIsoTongs = await quanLyVanBanDb.ThongKeIsoTong("");
                if (ListIsoTongs?.Count > 0)
                {
                    foreach (var item in ListIsoTongs)
                    {
                        // Only "capHuyen" and "capXa" get a display name. Other levels keep
                        // whatever tenCap they already had.
                        if (item.cap == "capHuyen")
                        {
                            item.tenCap = "Hồ sơ cấp huyện";
                        }
                        else if (item.cap == "capXa")
                        {
                            item.tenCap = "Hồ sơ cấp xã";
                        }
                    }
                    // A new list is assigned so that SetProperty sees a changed reference and
                    // notifies the view.
                    ListIsoTheoCap = new List<ThongKeIsoTong>(ListIsoTongs);
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Shows the cached satisfaction ratings, then downloads fresh ones only when isDongBo is
        /// true. A missing cache key raises KeyNotFoundException, and the catch block downloads the
        /// ratings anyway, so a first run still gets data.
        /// </summary>
        private async void GetDataBieuDo(bool isDongBo)
        {
            try
            {
                // The key combines the user name and a fixed suffix; BieuDo_MucDoHaiLong writes to
                // the same key.
                var cacheMDHL = await BlobCache.LocalMachine.GetObject<List<MucDoHaiLong>>($"{App._appSetting.UserName}_BieuDo_MucDoHaiLong");
                if (cacheMDHL?.Count > 0)
                {
                    addViewMDHL(cacheMDHL);
                }
                if (isDongBo)
                {
                    Task.Run(async () => {
                        await BieuDo_MucDoHaiLong();
                    });
                }
            }
            catch (KeyNotFoundException keyEx)
            {
                // Started without awaiting, so this method returns before the download finishes.
                Task.Run(async () => {
                    await BieuDo_MucDoHaiLong();
                });
            }

        }
        /// <summary>
        /// Fetches the satisfaction ratings, updates both charts and caches the list. GoDongBo
        /// awaits it, while GetDataBieuDo only starts it.
        /// </summary>
        private async Task BieuDo_MucDoHaiLong()
        {
            var tenapp = "alteza";
            // The literal application name is passed to GetDataMDHL as it stands.
            var MDHL_DanhGia = await DashBoardMainDb.GetDataMDHL(tenapp);
            if (MDHL_DanhGia?.Count > 0)
            {
                addViewMDHL(MDHL_DanhGia);
                // The cache is written only after a non-empty result, so an empty server reply
                // keeps the old ratings.
                await Akavache.BlobCache.LocalMachine.InsertObject<List<MucDoHaiLong>>($"{App._appSetting.UserName}_BieuDo_MucDoHaiLong", MDHL_DanhGia);
            }
        }
        void addViewMDHL(List<MucDoHaiLong> cacheMDHL)
        {
            // Expects at least one entry. Index 0 feeds the submission chart and index 1, when
            // present, feeds the return chart. The chart shows HaiLong against 100 - HaiLong, so
            // HaiLong is treated as a percentage; for example, 80 gives slices of 80 and 20.
            NophoSo = cacheMDHL[0];
            Chart_NophoSo = new List<ChartDataModel>(){
                new ChartDataModel("Tổng", NophoSo.HaiLong),
                new ChartDataModel("Nộp hồ sơ", 100-NophoSo.HaiLong),
            };
            if (cacheMDHL.Count > 1)
            {
                TrahoSo = cacheMDHL[1];
                Chart_TrahoSo = new List<ChartDataModel>(){
                    new ChartDataModel("Tổng", TrahoSo.HaiLong),
                    new ChartDataModel("Trả hồ sơ", 100-TrahoSo.HaiLong),
                };
            }
        }

        /// <summary>
        /// Builds the on-time and overdue charts from the processed-file totals. A null DungHan or
        /// TreHan, or an empty percentage, leaves that chart as it was. The percentage strings are
        /// reformatted in place before the object is shown.
        /// </summary>
        private async void GetDataBieuDo_HS()
        {
            // Called without await from both GetDataLocal and GoDongBo, and it has no try block,
            // so a failure here is not caught by this method.
            var thongKe = await DashBoardMainDb.ThongKeHoSoDaXuLy_tong();
            if (thongKe != null)
            {
                if (thongKe.DungHan != null)
                {
                    if (!string.IsNullOrEmpty(thongKe.DungHan.phantramDungHan))
                    {
                        thongKe.DungHan.phantramDungHan = thongKe.DungHan.phantramDungHan.Replace(".", ",");
                        // The '.' is swapped for ',' before parsing, and only the text before '%'
                        // is parsed, with ',' as the decimal separator. If parsing fails, dh stays
                        // 0 and the chart shows 0 against 100.
                        var sr_DungHan = thongKe.DungHan.phantramDungHan.Split('%')[0];
                        double dh = 0;
                        double.TryParse(sr_DungHan, NumberStyles.Float, CultureInfo.GetCultureInfo("vi-VN"), out dh);
                        // The two slices add up to 100. For example, "87,5%" gives dh = 87.5 and a
                        // remainder slice of 12.5.
                        Chart_DungHan = new List<ChartDataModel>(){
                            new ChartDataModel("Tổng", dh),
                            new ChartDataModel("Đúng hạn", 100-dh),
                        };
                        List<string> ls = thongKe.DungHan.phantramDungHan?.Split(',').ToList();
                        if (ls?.Count > 0)
                        {
                            // Trims an all-zero decimal for display: "95,00%" splits into "95" and
                            // "00%" and becomes "95%". Any other value keeps its comma form.
                            thongKe.DungHan.phantramDungHan = ls.LastOrDefault() == "00%" ? ls.FirstOrDefault() + "%" : thongKe.DungHan.phantramDungHan;
                        }
                    }
                    
                }
                // Overdue percentage, handled like the on-time one. For example, "12.5%" becomes
                // "12,5%", parses to 12.5 and gives slices of 12.5 and 87.5.
                if (thongKe.TreHan != null && !string.IsNullOrEmpty(thongKe.TreHan.phantramQuaHan))
                {
                    thongKe.TreHan.phantramQuaHan = thongKe.TreHan.phantramQuaHan.Replace(".", ",");
                    var sr_TreHan = thongKe.TreHan.phantramQuaHan.Split('%')[0];
                    double th = 0;
                    double.TryParse(sr_TreHan, NumberStyles.Float, CultureInfo.GetCultureInfo("vi-VN"), out th);
                    Chart_TreHan = new List<ChartDataModel>(){
                        new ChartDataModel("Tổng", th),
                        new ChartDataModel("Trễ hạn", 100-th),
                    };
                    List<string> ls = thongKe.TreHan.phantramQuaHan?.Split(',').ToList();
                    if (ls?.Count > 0)
                    {
                        // Same trimming as for the on-time percentage: "12,00%" becomes "12%".
                        thongKe.TreHan.phantramQuaHan = ls.LastOrDefault() == "00%" ? ls.FirstOrDefault() + "%" : thongKe.TreHan.phantramQuaHan;
                    }
                    
                }
                // Assigned after both strings are reformatted, so bindings show the trimmed comma
                // forms such as "95%" or "87,5%".
                ThongKeHoSo_Tong = thongKe;
            }
        }
        async void GetCacheData(bool isDongBo)
        {
            try
            {
                // Each GetObject below throws KeyNotFoundException when its key is missing. A
                // missing dashboard or task key skips the remaining reads and goes straight to the
                // server fetch in the catch block. The three inner try blocks let those particular
                // keys be absent without that jump.
                var items = await BlobCache.LocalMachine.GetObject<List<DashBoardModel>>(App._appSetting.UserName + "_Dashboard");
                // addViewDashboard runs only for a non-empty list, so an empty cached list keeps
                // the module fields already shown.
                if (items?.Count > 0)
                {
                    addViewDashboard(items);
                }
                //Get Giao Viec.
                var GiaoViec_Local = await BlobCache.LocalMachine.GetObject<App_ThongKe_CTNV_Tong_Result>($"{App._appSetting.UserName}_GiaoViec");
                if (GiaoViec_Local != null)
                {
                    addViewGiaoViec(GiaoViec_Local);
                }
                //Thống kê nhắc việc
                var TK_NhacViec = await BlobCache.LocalMachine.GetObject<ThongKeNhacViec_Model>(App._appSetting.UserName + "_TK_NhacViec_TheoUser");
                if (TK_NhacViec != null)
                {
                    TongNhacViec = TK_NhacViec;
                }
                //Thống kê văn bản đến top model
                try
                {
                    var TK_VBD_ToanDV = await BlobCache.LocalMachine.GetObject<VanBanDen_Model>(App._appSetting.UserName + "_TK_VBD_ToanDV");
                    if (TK_VBD_ToanDV != null)
                    {
                        VBDen_ToanDV = TK_VBD_ToanDV;
                    }
                }
                catch (Exception)
                {
                    //nothing.
                }
                try
                {
                    var TK_VBDi_ToanDV = await BlobCache.LocalMachine.GetObject<ThongKeVanBanDi>(App._appSetting.UserName + "_TK_VBDi_ToanDV");
                    if (TK_VBDi_ToanDV != null)
                    {
                        VBDi_ToanDV = TK_VBDi_ToanDV;
                    }
                }
                catch (Exception)
                {
                    //nothing.
                }
                try
                {
                    var TK_TDCD_ToanDV = await BlobCache.LocalMachine.GetObject<DashBoardModel>(App._appSetting.UserName + "_TK_TDCD_ToanDV");
                    if (TK_TDCD_ToanDV != null)
                    {
                        TDCD = TK_TDCD_ToanDV;
                    }
                }
                catch (Exception)
                {
                    //nothing.
                }
                //TK văn bản theo nguồn đến.
                var vbd_theoLoaiCache = await BlobCache.LocalMachine.GetObject<ObservableCollection<ThongKeVanBanTheoNguonDenResult>>($"{App._appSetting.UserName}_TK_VBD_TheoLoai");
                if (vbd_theoLoaiCache != null)
                {
                    VanBanTheoNguonDenResults = vbd_theoLoaiCache;
                }

                // Only a sync request refreshes from the server when every key was found. The
                // catch block below does the same refresh without checking isDongBo.
                if (isDongBo)
                {
#pragma warning disable CS4014 // Vì lệnh gọi này không được đợi, quá trình thực thi phương thức hiện tại sẽ tiếp tục trước khi lệnh gọi hoàn thành
                    // Order matters: the dashboard totals are fetched before the task-assignment
                    // figures, and then the reminder statistics are loaded without being awaited.
                    Task.Run(async () => {
                        await GetDataService();
                        await GetDataService_GiaoViec();
                        InitNhacViec();
                    });
                }
            }
            catch (KeyNotFoundException keyEx)
            {
                // This runs for any missing key, even on back navigation, where GetCacheData is
                // called with false, so a first run after installation still downloads data.
                Task.Run(async () =>
                {
                    await GetDataService();
                    await GetDataService_GiaoViec();
                    InitNhacViec();
                });
            }
        }

        /// <summary>
        /// Items are routed by keyModule. Unknown keys are ignored, and a later item with the same
        /// key replaces an earlier one. "Huyen" and "Xa" items are kept in list order for the
        /// indicator list.
        /// </summary>
        void addViewDashboard(List<DashBoardModel> items)
        {
            // Collects the county-level and commune-level items; the list is replaced as a whole,
            // so indicators absent from the new data disappear.
            var dataNguonDi = new List<DashBoardModel>();
            foreach (var item in items)
            {
                if (item.keyModule == "TTDT")
                {
                    TTDT = item;
                }
                else if (item.keyModule == "HTDT")
                {
                    HTDT = item;
                }
                else if (item.keyModule == "ANTT")
                {
                    ANTT = item;
                }
                else if (item.keyModule == "HSTH")
                {
                    HSTH = item;
                }
                else if (item.keyModule == "HSDD")
                {
                    HSDD = item;
                }
                else if (item.keyModule == "PCNV")
                {
                    PCNV = item;
                }
                else if (item.keyModule == "DDN")
                {
                    DDNong = item;
                }
                else if (item.keyModule == "Huyen" || item.keyModule == "Xa")
                {
                    dataNguonDi.Add(item);
                }
            }
            // Always assigned, so a list without "Huyen" or "Xa" items leaves the indicator list
            // empty rather than keeping the old one.
            ChiTieuHuyenXa = new List<DashBoardModel>(dataNguonDi);

        }
        /// <summary>
        /// Maps task-assignment totals onto the counters and the PCGV card. For example, ConHan 3
        /// and QuaHan 2 give GiaoViecTong "5", GiaoViecCH "3" and GiaoViecQH "2", while SapDenHan
        /// is copied as it is.
        /// </summary>
        void addViewGiaoViec(App_ThongKe_CTNV_Tong_Result item)
        {
            var newItem = new App_ThongKe_CTNV_Tong_Result();
            // The total counts only the in-time and overdue tasks. The due-soon count is shown
            // separately and is not added in.
            var TongCH = item.ConHan + item.QuaHan;
            GiaoViecTong = TongCH.ToString();
            GiaoViecCH = item.ConHan.ToString();
            GiaoViecQH = item.QuaHan.ToString();
            GiaoViecSDH = item.SapDenHan;
            // The card uses the _TT counts, which are separate from the counters above; only its
            // tong field is converted to a string here.
            PCGV = new DashBoardModel
            {
                keyModule = "PCGV",
                name = "Phân công giao việc",
                ch = item.ConHan_TT,
                qh = item.QuaHan_TT,
                tong = item.Tong_TT.ToString(),
            };
        }
        /// <summary>
        /// Fetches the dashboard module totals for the current user and unit, caches them under
        /// "_Dashboard" and updates the module fields. Errors are caught here, so the awaiting
        /// callers carry on with the next step.
        /// </summary>
        async Task GetDataService()
        {
            try
            {
                // The unit and user IDs are passed as strings, and the third argument is an empty
                // string.
                var items = await DashBoardMainDb.ThongKeTong_DashBoard($"{App._appSetting?.UserID}", $"{App._appSetting?.DonViID}", "", App._appSetting.UserName);
                if (items != null)
                {
                    // The list is cached even when it is empty. The view is refreshed only when
                    // the list has at least one item.
                    if (await BlobCache.LocalMachine.InsertObject(App._appSetting.UserName + "_Dashboard", items) != null)
                    {
                        //nothing.
                    }
                }
                if (items?.Count > 0)
                {
                    addViewDashboard(items);
                }
            }
            catch (Exception ex)
            {

            }
            return;
        }
        /// <summary>
        /// Fetches the task-assignment totals for the portal, unit and role, caches them under
        /// "_GiaoViec" and refreshes the counters. It is awaited both in the sync chain and by the
        /// realtime reload handler.
        /// </summary>
        async Task GetDataService_GiaoViec()
        {
            try
            {
                // Users without a role name get no task-assignment figures, and nothing is cached
                // for them.
                if (!string.IsNullOrEmpty(App._appSetting.RoleName))
                {
                    var giaoVieObj = await DashBoardMainDb.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.RoleName);
                    if (giaoVieObj != null)
                    {
                        if (
                            await BlobCache.LocalMachine.InsertObject($"{App._appSetting.UserName}_GiaoViec", giaoVieObj) != null
                            )
                        {
                            //nothing
                        }
                        // The view is updated after the cache write, so the counters and the cache
                        // hold the same values.
                        addViewGiaoViec(giaoVieObj);
                    }
                }
            }

            catch (Exception ex)
            {

            }
            return;
        }

        #region command

        /// <summary>
        /// Each command getter builds a new Command every time it is read. The shared IsBusy flag
        /// ignores taps while another navigation started here is still running.
        /// </summary>
        public Command goVanBanDiList_CPH
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Opens the outgoing-document list with status "CPH", department and handler
                    // "0" and processing ID 0.
                    await GoSend_DanhSachVanBanView("0", "0", "CPH", "VanBanDi", 0);
                    IsBusy = false;
                });
            }
        }
        public Command goVanBanDiList_DPH
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Same list as goVanBanDiList_CPH, but with status "DPH".
                    await GoSend_DanhSachVanBanView("0", "0", "DPH", "VanBanDi", 0);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Set by goThongKeChiDao_Nguon just before navigation and sent as "LoaiTKChiDao" by
        /// GoSend_ThongkeChiDaoListDonViView.
        /// </summary>
        string _loaiTKChiDao;
        public Command goThongKeChiDao_Nguon
        {
            get
            {
                return new Command<string>(async (value) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Must be stored before the call below, because that method reads the field
                    // and does not take it as an argument.
                    _loaiTKChiDao = value;
                    // The method is async void and is not awaited, so IsBusy is reset before the
                    // navigation completes and the guard covers only the synchronous part.
                    GoSend_ThongkeChiDaoListDonViView("0", App._appSetting.DonViID.ToString(), "0", null, false, "P");
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Packs all arguments, including null ones, into navigation parameters under fixed keys
        /// for ThongKeChiDaoListDonViViewModel, and adds the stored _loaiTKChiDao.
        /// </summary>
        public async void GoSend_ThongkeChiDaoListDonViView(string userID, string donViID, string boSoID, string loaiChiDao, bool capDoThongKe, string loaiThongKe, string quyen = null, string isPhongXuLy_CapDoPhong = null)
        {
            NavigationParameters navParam = new NavigationParameters();
            navParam.Add("userID", userID);
            navParam.Add("donViID", donViID);
            navParam.Add("boSoID", boSoID);
            navParam.Add("loaiChiDao", loaiChiDao);
            navParam.Add("capDoThongKe", capDoThongKe);
            navParam.Add("loaiThongKe", loaiThongKe);
            navParam.Add("quyen", quyen);
            navParam.Add("isPhongXuLy_CapDoPhong", isPhongXuLy_CapDoPhong);
            navParam.Add("LoaiTKChiDao", _loaiTKChiDao);
            await NavigationService.NavigateToAsync(typeof(ThongKeChiDaoListDonViViewModel), navParam);
        }
        public Command goVanBanDenList
        {
            get
            {
                return new Command<string>(async (value) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navParam = new NavigationParameters();
                    // For the "QH" role the list is opened with department "0"; every other role
                    // opens it for the user's own PhongBanID. The tapped value is passed as the
                    // status.
                    if (App._appSetting.RoleNameXayDung == "QH")
                    {
                        await GoSend_DanhSachVanBanView("0", "0", value, "VanBanDen");
                    }
                    else
                    {
                        await GoSend_DanhSachVanBanView(App._appSetting.PhongBanID.ToString(), "0", value, "VanBanDen");
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Shared by the document-list commands. Every argument is added as a navigation parameter,
        /// with xuLyID 0 and isCheckClickTong false when they are left out.
        /// </summary>
        public async Task GoSend_DanhSachVanBanView(string PhongBanID, string nguoiXuLyID, string trangThai, string LoaiVanBan, int xuLyID = 0, bool isCheckClickTong = false)
        {
            NavigationParameters dic = new NavigationParameters();
            dic.Add("PhongBanID", PhongBanID);
            dic.Add("nguoiXuLyID", nguoiXuLyID);
            dic.Add("trangThai", trangThai);
            dic.Add("LoaiVanBan", LoaiVanBan);
            dic.Add("XuLyID", xuLyID);
            dic.Add("isCheckClickTong", isCheckClickTong);
            await NavigationService.NavigateToAsync(typeof(DanhSachVanBanViewModel), dic);
        }


        /// <summary>
        /// Full manual sync. It checks connectivity, shows a loading overlay, refreshes from the
        /// services, then hides the overlay and shows a success toast.
        /// </summary>
        public Command GoDongBo
        {

            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    // A missing or unknown network connection stops the sync before the loading
                    // overlay is shown.
                    if (
                    Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.None
                           || Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Unknown)
                    {
                        // The toast is shown for 5000 ms; the remaining arguments are passed
                        // through to App._common.Toast.
                        App._common.Toast("Không có đường truyền mạng.", 5000, 3, "style", "background");
                        IsBusy = false;
                        return;
                    }
                    else
                    {
                        App._common.ShowLoading("Đang xử lý");
                    }
                    // Ratings, dashboard totals and task figures are awaited in that order. The
                    // document-processing charts, messages and reminders start without being
                    // awaited, so the success toast can appear before they finish.
                    await this.BieuDo_MucDoHaiLong();
                    await this.GetDataService();
                    await this.GetDataService_GiaoViec();
                    GetDataBieuDo_HS();
                    // Passing true here reloads the message history during a sync, whereas
                    // GetDataLocal loads it with false only once per app run.
                    ChatsDb.GetAllMessage(App._appSetting.UserID, App._appSetting.DonViID, true);
                    NhacViecOnService();
                    InitNhacViec();
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                    IsBusy = false;
                });
            }
        }
        public Command GoChiDao
        {
            get
            {
                return new Command(async () =>
                {

                });
            }
        }
        /// <summary>
        /// The ThongKeIso_Tong argument is not used; every tap opens the same ISO main screen.
        /// </summary>
        public Command GoIso
        {
            get
            {
                return new Command<ThongKeIso_Tong>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(Iso_MainViewModel));
                    IsBusy = false;
                });
            }
        }
        public Command GoVPTT
        {
            get
            {
                return new Command<string>(async (loai) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navParam = new NavigationParameters();
                    // Expects a comma-separated string with at least three parts: parameter,
                    // statistic type and type name. Fewer parts throw IndexOutOfRangeException.
                    string[] param = loai.Split(',');
                    // For example, "a,b,c" sends param "a", LoaiTK "b" and TenLoai "c"; any parts
                    // after the third are ignored.
                    navParam.Add("param", param[0]);
                    navParam.Add("LoaiTK", param[1]);
                    navParam.Add("TenLoai", param[2]);
                    await NavigationService.NavigateToAsync(typeof(VPTT_MainViewModel), navParam);
                    IsBusy = false;
                });
            }
        }
        public Command GoPAVP
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navParam = new NavigationParameters();
                    navParam.Add("param", malv_VPTT);
                    await NavigationService.NavigateToAsync(typeof(VPTT_PhanAnhMainViewModel), navParam);
                    IsBusy = false;
                });
            }
        }
        public Command GoPhanAnhHS
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navParam = new NavigationParameters();
                    navParam.Add("param", malv_PAHS);
                    await NavigationService.NavigateToAsync(typeof(PhanAnhHS_MainViewModel), navParam);
                    IsBusy = false;
                });
            }
        }
        public Command GoTkDatDai
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(DatDaiMainViewModel));
                    IsBusy = false;
                });
            }
        }
        public Command GoKNTC
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(KhieuNaiToCao_MainViewModel));
                    IsBusy = false;
                });
            }
        }
        public Command goHSDaXuLy
        {
            get
            {
                return new Command<string>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navParam = new NavigationParameters();

                    // Only "DH" and "TH" navigate anywhere. A null item throws here.
                    if (item.Equals("DH"))
                    {
                        // "DH" opens the per-level statistics through the overload that names both
                        // the view and the view model; "TH" sends the string itself as
                        // LoaiThongKe.
                        navParam.Add("LoaiThongKe", LoaiThongKeHoSoDaXuLy.ThongKeTheoCap);
                        await NavigationService.NavigateToAsync<ThongKeHoSoDaXuLyTheoCapView, ThongKeHoSoDaXuLyViewModel>(navParam);
                    }
                    else if (item.Equals("TH"))
                    {
                        navParam.Add("LoaiThongKe", item);
                        await NavigationService.NavigateToAsync(typeof(HoSoDaXuLy_DanhSachViewModel), navParam);
                    }
                    // Any other value skips navigation, and IsBusy is still reset.
                    IsBusy = false;
                });
            }
        }
        public Command GoBieuDo_MDHL
        {
            get
            {
                return new Command<string>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // There are four keys. The "_DD" variants and the plain ones each open one of
                    // two satisfaction report pages in the web-view screen, with a title that
                    // matches the page. Any other value does nothing.
                    if (item == "traketqua_DD")
                    {
                        var navParam = new NavigationParameters();
                        navParam.Add("UrlWeb", "https://danhgiahailong.hochiminhcity.gov.vn/Admin/ThongKeDashboard/TyLeHaiLongTKQ?UserName=vpdk.alteza");
                        navParam.Add("Title", "Tỷ lệ đánh giá hài lòng trả kết quả");
                        await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), navParam);
                    }
                    else if (item == "nophoso_DD")
                    {
                        var navParam = new NavigationParameters();
                        navParam.Add("UrlWeb", "https://danhgiahailong.hochiminhcity.gov.vn/Admin/ThongKeDashboard/TyLeHaiLongNHS?UserName=vpdk.alteza");
                        navParam.Add("Title", "Tỷ lệ đánh giá hài lòng nộp hồ sơ");
                        await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), navParam);
                    }
                    else if (item == "traketqua")
                    {
                        var navParam = new NavigationParameters();
                        navParam.Add("UrlWeb", "https://danhgiahailong.hochiminhcity.gov.vn/Admin/ThongKeDashboard/TyLeHaiLongTKQ?UserName=alteza");
                        navParam.Add("Title", "Tỷ lệ đánh giá hài lòng trả kết quả");
                        await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), navParam);
                    }
                    else if (item == "nophoso")
                    {
                        var navParam = new NavigationParameters();
                        navParam.Add("UrlWeb", "https://danhgiahailong.hochiminhcity.gov.vn/Admin/ThongKeDashboard/TyLeHaiLongNHS?UserName=alteza");
                        navParam.Add("Title", "Tỷ lệ đánh giá hài lòng nộp hồ sơ");
                        await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), navParam);
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Opens the add-reminder modal. The new reminder appears when the user navigates back and
        /// the device calendar is read again.
        /// </summary>
        public Command ThemNhacViecCommand
        {
            get { return new Command(async () => {
                if (IsBusy)
                    return;
                IsBusy = true;
                await NavigationService.NavigateToAsync(typeof(Modal_ThemNhacViecViewModel));
                IsBusy = false;
            }
            ); }
        }
        public Command XemThemCommand_Local
        {
            // Converts a device calendar event into a ThongKeNhacViec so the detail page receives
            // the same type as XemThemCommand_NhacViec.
            get { return new Command<CalendarEvent>(
                async (CalendarEvent obj) => {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    ThongKeNhacViec reminder = new ThongKeNhacViec();
                reminder.NoiDung = obj.Description;
                reminder.TieuDe = obj.Name;
                // Formatted as hour:minute followed by day/month/year with the invariant culture,
                // so the text does not depend on device settings.
                reminder.NgayNhacNhoStr = obj.Start.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                var navParam = new NavigationParameters();
                navParam.Add("NhacViecObj", reminder);
                await NavigationService.NavigateToAsync(typeof(Model_CTNhacViecViewModel), navParam);
                    IsBusy = false;
                }); }
        }
        /// <summary>
        /// The schedule item is passed on as it stands, under the same "NhacViecObj" key that
        /// XemThemCommand_Local uses.
        /// </summary>
        public Command XemThemCommand_NhacViec
        {
            get { return new Command<ThongKeNhacViec>(
                async (ThongKeNhacViec obj) => {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navParam = new NavigationParameters();
                navParam.Add("NhacViecObj", obj);
                await NavigationService.NavigateToAsync(typeof(Model_CTNhacViecViewModel), navParam);
                    IsBusy = false;
                }); }
        }
        public Command GoNhiemVu
        {
            get
            {
                return new Command<string>(
                   async (item) => {
                       if (IsBusy)
                           return;
                       IsBusy = true;
                // An empty or null parameter skips navigation. For example, "12,abc" sends DonViID
                // "12".
                if (!string.IsNullOrEmpty(item))
                {
                    var item_filter = item?.Split(',');
                    var navParam = new NavigationParameters();
                    // Only the first comma-separated part is passed on as the unit ID.
                    navParam.Add("DonViID", item_filter[0]);                    
                    await NavigationService.NavigateToAsync(typeof(NhiemVuListByDonViViewModel), navParam);
                    }
                       IsBusy = false;
                   });
            }
        }
        public Command GoPCGiaoViec
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navParam = new NavigationParameters();
                    // Always opens the task screen filtered to overdue items ("qh"), with user ID
                    // 0.
                    navParam.Add("tinhTrang", "qh");
                    navParam.Add("userID", 0);
                    await NavigationService.NavigateToAsync(typeof(GiaoViec_MainViewModel), navParam);
                    IsBusy = false;
                });
            }
        }
        public Command GoDDNong
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(DDNong_MainViewModel));
                    IsBusy = false;
                });
            }
        }
        
        public Command GoChiTieuByDonVi
        {
            get
            {
                return new Command<string>(async (donviID) => {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters navParam = new NavigationParameters();
                    // The command parameter is sent under the key "CapDonVi", whatever its
                    // content.
                    navParam.Add("CapDonVi", donviID);
                    await NavigationService.NavigateToAsync(typeof(ListChiTieuTheoDonViViewModel), navParam);
                    IsBusy = false;
                });
            }
        }
        public Command GoGiaoViec
        {
            get
            {
                return new Command<string>(async (item) => {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navParam = new NavigationParameters();
                    // The tapped deadline filter is passed as "hanxuly" to whichever list screen
                    // the role selects.
                    navParam.Add("hanxuly", item);
                    // Roles other than the leader and department-head roles open the staff list.
                    switch (App._appSetting.RoleName)
                    {
                        case "GiaoViec_LD":
                            await NavigationService.NavigateToAsync(typeof(GiaoViec_TT_ListViewModel), navParam);
                            break;
                        case "GiaoViec_TP":
                            await NavigationService.NavigateToAsync(typeof(GiaoViec_TP_ListViewModel), navParam);
                            break;
                        case "GiaoViec_CV":
                            await NavigationService.NavigateToAsync(typeof(GiaoViec_CV_ListViewModel), navParam);
                            break;
                        default:
                            await NavigationService.NavigateToAsync(typeof(GiaoViec_CV_ListViewModel), navParam);
                            break;
                    }
                    IsBusy = false;
                });
            }
        }
        public Command GoThemGiaoViec
        {
            get { return new Command(
                async () => {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.NavigateToAsync(typeof(ThemGiaoViecViewModel));
                    IsBusy = false;
                    }); }
        }
        public Command GoNhacViec_HS_KNTC_CD
        {
            get
            {
                return new Command<string>(async (item) => {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Codes "HS", "KN", "CD", "VB" and "TM" each open their own list screen; any
                    // other code does nothing except reset IsBusy.
                    switch (item)
                    {
                        case "HS":
                            await NavigationService.NavigateToAsync(typeof(NhacViecIso_MainViewModel));
                            break;
                        case "KN":
                            await NavigationService.NavigateToAsync(typeof(NhacViecKNTC_MainViewModel));
                            break;
                        case "CD":
                            await NavigationService.NavigateToAsync(typeof(ThongKeChiDaoListViewModel));
                            break;
                        case "VB":
                            await NavigationService.NavigateToAsync(typeof(DanhSachVanBanViewModel));
                            break;
                        case "TM":
                            await NavigationService.NavigateToAsync(typeof(DanhSachButPheViewModel));
                            break;
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Declared as ICommand rather than Command; the level string is sent as "cap" to either
        /// target screen.
        /// </summary>
        public System.Windows.Input.ICommand GoCapIso
        {
            get
            {
                return new Command<string>(async (param) => {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navParam = new NavigationParameters();
                    navParam.Add("cap", param);
                    // "capXa" opens the per-level statistics. Every other level opens the
                    // per-field view with an empty department ID.
                    if (param == "capXa")
                    {
                        await NavigationService.NavigateToAsync(typeof(ThongKeTheoCapViewModel), navParam);
                    }
                    else
                    {
                        navParam.Add("phongBanId", "");
                        await NavigationService.NavigateToAsync(typeof(ThongKeIso_LinhVucViewModel), navParam);
                    }
                    IsBusy = false;
                });
            }
        }
        public System.Windows.Input.ICommand GoVBDen
        {
            get
            {
                return new Command(async () => {
                });
            }
        }

        /// <summary>
        /// Second-stage loader, run after the dashboard and task figures in the sync chains. It
        /// refreshes reminder statistics, direct-instruction counts, incoming and outgoing document
        /// totals and documents by source, and caches each one. The steps run in order and share
        /// one try block, so an exception stops every later step.
        /// </summary>
        async void InitNhacViec()
        {
            try
            {
                //Get nhắc việc
                var NhacViecObj = await App.QLVanBanDb.TK_NhacViec_TheoUser();
                if (NhacViecObj != null)
                {
                    TongNhacViec = NhacViecObj;
                    var insertTongNhacViec = await BlobCache.LocalMachine.InsertObject($"{App._appSetting.UserName}_TK_NhacViec_TheoUser", TongNhacViec);
                }
                //Thống kê chỉ đạo trực tiếp              
                var obbChiDao = await App.QLVanBanDb.getThongKeChiDaoNguon(App._appSetting.DonViID);
                if (obbChiDao != null)
                {
                    // The total is recomputed locally as in-time plus overdue plus no-deadline items.
                    // TDCD is changed in place and then cached.
                    obbChiDao.Tong = obbChiDao.ConHan + obbChiDao.QuaHan + obbChiDao.KhongHan;
                    TDCD.dxl = obbChiDao.Tong;
                    TDCD.qh = obbChiDao.QuaHan;
                    TDCD.ch = obbChiDao.ConHan;
                    // TDCD is cached after the in-place update, so GetCacheData later restores
                    // these same counts.
                    var insertVBD_TDCD = await BlobCache.LocalMachine.InsertObject($"{App._appSetting.UserName}_TK_TDCD_ToanDV", TDCD);
                }
                //Thống kê văn bản đến top model
                var VBDenObj = await App.QLVanBanDb.getThongKeVanBanDen();
                if (VBDenObj != null)
                {
                    if (VBDenObj != null)
                    {
                        var newItem = VBDenObj;
                        // For example, a unit with chuaXuLyConHan "0" and chuaXuLyQuaHan "0" is
                        // removed, while one with "0" and "2" stays.
                        if (newItem.lstDonVi?.Count() > 0)
                        {
                            // Iterates over a copy so that removing items is allowed. Units with no
                            // pending documents, either in time or overdue, are dropped. int.Parse
                            // throws on a non-numeric count.
                            foreach (var la in newItem.lstDonVi.ToList())
                            {
                                if (int.Parse(la.chuaXuLyConHan) <= 0 && int.Parse(la.chuaXuLyQuaHan) <= 0)
                                {
                                    newItem.lstDonVi.Remove(la);
                                }
                            }
                        }
                        VBDenObj = newItem;
                    }
                    // The object is cached after filtering, so the cache never holds the units
                    // that were dropped.
                    VBDen_ToanDV = VBDenObj;
                    var insertVBD_ToanDV = await BlobCache.LocalMachine.InsertObject($"{App._appSetting.UserName}_TK_VBD_ToanDV", VBDen_ToanDV);
                }
                //Thống kê văn bản đi top model
                var VBDiObj = await App.QLVanBanDb.getThongKeVanBanDi();
                if (VBDiObj != null)
                {
                    if (VBDiObj.Count >= 1)
                    {
                        var newVBDi = new ThongKeVanBanDi();
                        foreach (var item in VBDiObj)
                        {
                            // Issued and pending counts are summed over all entries into one total. An
                            // empty list leaves the previous VBDi_ToanDV in place, but it is still
                            // cached.
                            newVBDi.DaPhatHanh += item.DaPhatHanh;
                            newVBDi.ChoPhatHanh += item.ChoPhatHanh;
                        }
                        // For example, entries with DaPhatHanh/ChoPhatHanh of 3/1 and 2/4 give 5
                        // issued, 5 pending and a TongCong of 10.
                        newVBDi.TongCong = newVBDi.DaPhatHanh + newVBDi.ChoPhatHanh;
                        VBDi_ToanDV = newVBDi;
                    }
                    var insertVBD_VBDi_ToanDV = await BlobCache.LocalMachine.InsertObject($"{App._appSetting.UserName}_TK_VBDi_ToanDV", VBDi_ToanDV);
                }
                //TK văn bản theo nguồn đến.
                var vbd_theoLoai = await App.QLVanBanDb.ThongKeVanBanTheoNguonDen();
                if (vbd_theoLoai?.Count > 0)
                {
                    // An empty or null result keeps the previous list and cache. A copy is
                    // assigned and that copy is what gets cached.
                    VanBanTheoNguonDenResults = new ObservableCollection<ThongKeVanBanTheoNguonDenResult>(vbd_theoLoai);
                    var insert_vbd_theoLoai = await BlobCache.LocalMachine.InsertObject($"{App._appSetting.UserName}_TK_VBD_TheoLoai", VanBanTheoNguonDenResults);
                }
            }
            catch (Exception ex)
            {

            }
        }

        public Command GoTimKiemCommand
        {
            get => new Command(async () =>
            {

                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                await NavigationService.NavigateToAsync(typeof(TimKiemViewModel));
                IsBusy = false;
            });
        }
        public Command GoDSVanBanLoai
        {
            get => new Command<VBTheoLoai_Model>(async (obj) =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                var navParam = new NavigationParameters();
                // Sends only MaPhanLoai from the tapped item, so the command expects a non-null
                // VBTheoLoai_Model.
                navParam.Add("MaPhanLoai", obj.MaPhanLoai);
                await NavigationService.NavigateToAsync(typeof(DsVanBan_TheoLoaiViewModel), navParam);
                IsBusy = false;
            });
        }
        public Command GoThongKeVBTheoNguonDen_CH
        {
            get => new Command<ThongKeVanBanTheoNguonDenResult>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                // Navigation happens only when there is at least one in-time pending document, so
                // taps on zero counts do nothing.
                if(obj?.chuaXuLyConHan > 0)
                {
                    // Sends status "CH" with the source's xuLyID, so the list shows only in-time
                    // pending documents from that source.
                    await GoSend_DanhSachVanBanView("0", "0", "CH", "VanBanDen", obj.xuLyID);
                }                
                IsBusy = false;
            });
        }
        public Command GoThongKeVBTheoNguonDen_QH
        {
            get => new Command<ThongKeVanBanTheoNguonDenResult>(async (obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                // The overdue version of the command above: it navigates only when the overdue
                // count is above zero and sends status "QH" with the source's xuLyID.
                if (obj?.chuaXuLyQuaHan > 0)
                {
                    await GoSend_DanhSachVanBanView("0", "0", "QH", "VanBanDen", obj.xuLyID);
                }
                IsBusy = false;
            });
        }
        #endregion

        #region Destroy
        /// <summary>
        /// Tears down the view model. Its reload handler stays attached to the static client until
        /// this runs.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            // Unsubscribes so the closed view model no longer receives reload notices from the
            // shared static client.
            App._client.OnReLoadData -= _client_OnReLoadData;
        }
        #endregion
    }
}
