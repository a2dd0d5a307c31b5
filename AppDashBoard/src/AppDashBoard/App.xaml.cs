/*
 * Sets up the app's services, picks the first screen, and sends chat messages and push
 * notifications to the right pages. The constructor runs BuildDependencies, then
 * InitResourceDictionary, then InitNavigation, in that order. The static fields _appSetting,
 * _httpService, _dependency and _common are filled at the end of BuildDependencies, and later
 * steps read them without null checks. Incoming chat payloads, whether raised through
 * OnReceiverMessage or parsed from a notification, go to Client_OnNewMessage. It updates a
 * per-user Realm history row and then forwards the message to the open chat page or shows a
 * snackbar. Tapped notifications go through OpenNoifi, which navigates by key through
 * OnNotificationByKey, opens a document, or builds a chat page stack with goPageChat.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using AppDashBoard.Commons;
using AppDashBoard.Commons.Interface;
using AppDashBoard.DataGetOnService;
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.DichVuCong;
using AppDashBoard.ViewModels.Member;
using AppDashBoard.ViewModels.MenuLeft;
using NugetNavigation;
using Plugin.Settings.Abstractions;
using QLXayDungModule.CallApi;
using ShareXayDung;
using ShareXayDung.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Interfaces;
using AppDashBoard.Styles;
using Realms;
using AppDashBoard.ViewModels.XuLyHoSo;
using PushNotifyLocal.Plugin;
using PushNotifyLocal.Plugin.Abstractions;
using Plugin.FirebasePushNotification;
using AppDashBoard.Models.Realm_data;
using AppDashBoard.ViewModels.XuLyViPham;
using AppDashBoard.ViewModels.XuLyViPham.TraCuuVP;
using AppDashBoard.ViewModels.XuLyViPham.PhanAnh;
using QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet;
using Autofac;
using QLXayDungModule.ContentPages;
using QLXayDungModule.Interfaces;
using QLXayDungModule;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using AppDashBoard.ViewModels.Dashboard;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using AppDashBoard.Services.UserDialog;
using AppDashBoard.Services.Http;
using Acr.UserDialogs;
using AppDashBoard.Services.Files;
using AppDashBoard.Services.Camera;
using AppDashBoard.Models;
using PanCardView;
using AppDashBoard.DatabaseOnService;
using AppDashBoard.Services;
using AppDashBoard.Services.Firebase;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.Models.Chats;
using Syncfusion.Licensing;

[assembly: ExportFont("fa-solid-900.ttf", Alias = "faSolid")]
[assembly: ExportFont("fa-regular-400.ttf", Alias = "faRegular")]
[assembly: ExportFont("fa-light-300.ttf", Alias = "faLight")]
[assembly: ExportFont("fa-brands-400.ttf", Alias = "faBrands")]
[assembly: ExportFont("OpenSans-Semibold.ttf", Alias = "OpenSans_Semibold")]
[assembly: ExportFont("OpenSans-Regular.ttf", Alias = "OpenSans_Regular")]
[assembly: ExportFont("OpenSans-Light.ttf", Alias = "OpenSans_Light")]
[assembly: ExportFont("ZALREVEL_Shared_Thai.otf", Alias = "ZALREVEL_Shared_Thai")]

namespace AppDashBoard
{
    public partial class App : Application
    {
        /// <summary>
        /// Static handler that InitModuleNotification assigns during OnStart. It expects the sender
        /// to be an IDictionary&lt;string, string&gt; payload, and it stays null until OnStart has
        /// run.
        /// </summary>
        public static EventHandler OnNotifyOpened;
        /// <summary>
        /// Static handler that InitModuleNotification assigns. The sender must be the payload
        /// dictionary: a non-empty "key" entry marks a notice, and any other payload is read as a
        /// chat message.
        /// </summary>
        public static EventHandler OnReceiverMessage;
        public static string AccessToken = string.Empty;
        public static bool IsDanhBa = false;
        public static int IsHistory = 0;

        /// <summary>
        /// Shared service handles that are resolved once from the service locator. Static callbacks
        /// such as the connectivity toast and the notification handlers use them directly.
        /// </summary>
        public static IAppSettings _appSetting;
        public static IHttpService _httpService;
        public static IDependency _dependency;
        public static ICommon _common;

        /// <summary>
        /// Created only by InitNavigation's background task, when a logged-in session continues on
        /// the same app version. OnResume restarts it only when it is not null.
        /// </summary>
        public static SignalRClient _client;
        public const string roleNameLCT_duyetlich = "LCT_Duyệt lịch";
        public const string roleNameLCT_DangKyLich = "LCT_Đăng ký lịch"; 

        /// <summary>
        /// Created in BuildDependencies, after the container is built.
        /// </summary>
        public static QuanLyVanBanDb QLVanBanDb;

        public static List<string> listSearches = new List<string>();
        public static List<string> listSearches_CV = new List<string>();

        public static int ScreenHeight { get; set; }

        private const string androidKey = "YOUR_ANDROID_APP_SECRET";
        private const string iosKey = "YOUR_IOS_APP_SECRET";






        /// <summary>
        /// The call order matters. InitNavigation reads _appSetting, and the connectivity handler
        /// uses _common, so both depend on BuildDependencies having run first.
        /// </summary>
        public App()
        {
            // Loads App.xaml first. Keys written later by InitResourceDictionary replace any
            // entries with the same name from the XAML.
            InitializeComponent();

            BuildDependencies();
            InitResourceDictionary();
            InitNavigation();

            // Subscribes once for the lifetime of the app and shows a 5-second toast on each
            // change. NetworkAccess.Local matches no case, so a switch to local-only access shows
            // nothing.
            Connectivity.ConnectivityChanged += (sender, args) =>
            {
                switch (args.NetworkAccess)
                {
                    case NetworkAccess.Internet:
                        _common.Toast("Đã kết nối", 5000, 3);
                        break;

                    case NetworkAccess.ConstrainedInternet:
                        _common.Toast("Kết nối không ổn định", 5000, 3);
                        break;

                    case NetworkAccess.Unknown:
                    case NetworkAccess.None:
                        _common.Toast("Không tìm thấy kết nối", 5000, 3);
                        break;
                }
            };

            // Tells Android to resize the page when the soft keyboard opens, rather than drawing
            // the keyboard over the bottom of the page.
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
        }

        /// <summary>
        /// Returns true only for None or Unknown. Local and ConstrainedInternet both count as
        /// connected here, unlike in the toast handler, which shows a separate warning for
        /// ConstrainedInternet.
        /// </summary>
        public static bool CheckIsNotConnect() => Connectivity.NetworkAccess == NetworkAccess.None || Connectivity.NetworkAccess == NetworkAccess.Unknown;
        

        /// <summary>
        /// Registers every service and view model, builds the container, sets up the local
        /// databases and navigation, and then resolves the shared static services.
        /// </summary>
        private void BuildDependencies()
        {
            // If the shared locator is already built, the method returns at once. Registration,
            // database setup and the static service fields from the earlier build are then left as
            // they are.
            if (ServiceLocator.Instance.Built) return;

            ServiceLocator.Instance.Register<ICommon, Common>();
            ServiceLocator.Instance.Register<IAppSettings, AppSettings>();
            ServiceLocator.Instance.Register<ICheckDataType, CheckDataType>();
            ServiceLocator.Instance.Register<IConvertType, ConvertType>();
            ServiceLocator.Instance.Register<IStringProblems, StringProblems>();
            ServiceLocator.Instance.Register<Commons.Interface.IDependency, Dependency>();

            ServiceLocator.Instance.Register<IHttpService, HttpService>();

            ServiceLocator.Instance.Register<IFirebaseService, FirebaseService>();
            ServiceLocator.Instance.Register<IFileServices, FileServices>();
            ServiceLocator.Instance.Register<ICamera_MediaServices, Camera_MediaServices>();
            ServiceLocator.Instance.Register<IUserDialogServices, UserDialogServices>();


            //Register Service
            ServiceLocator.Instance.Register<INavigationService, NavigationService>();

            // PhanAnhVPXDDb backs both the lookup and the processing interfaces.
            ServiceLocator.Instance.Register<ITraCuuPhanAnhVPXDDb, PhanAnhVPXDDb>();
            ServiceLocator.Instance.Register<IXuLyPhanAnhVPXDDb, PhanAnhVPXDDb>();
            ServiceLocator.Instance.Register<IGiayPhepXayDungDb, GiayPhepXayDungDb>();
            ServiceLocator.Instance.Register<IThongKeXayDungDb, ThongKeXayDungDb>();

            ServiceLocator.Instance.Register<IThongKe, ThongKeDb>();
            ServiceLocator.Instance.Register<ILichSuCongTrinhDb, LichSuCongTrinhDb>();
            ServiceLocator.Instance.Register<IMapXayDungAPI, MapXayDungAPI>();
            ServiceLocator.Instance.Register<IConfigUtils, ConfigSettings>();

            ServiceLocator.Instance.Register<IDanhMucDb, DanhMucDb>();
            // The platform implementation is fetched from DependencyService right now. It must
            // therefore be registered on the platform side before App is constructed; otherwise
            // whatever DependencyService.Get returns is what gets registered.
            ServiceLocator.Instance.RegisterInstance<ISettingPrompt, ISettingPrompt>(DependencyService.Get<ISettingPrompt>());




            // All registrations must come before Build, because the Resolve calls below depend on
            // the built container.
            ServiceLocator.Instance.RegisterViewModels();
            ServiceLocator.Instance.Build();
            // The license is registered here, before InitNavigation opens the first page, so it is
            // in place before any Syncfusion control is created.
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            // The local database helpers are set up after the container exists and before
            // navigation opens any page that could read them.
            QLVanBanDb = new QuanLyVanBanDb();
            ChatsDb.Init();
            ThongKeHoSoDaXuLyDb.Init();
            DashBoardMainDb.Init();
            MemberDb.Init();
            PhanAnhVPTTDb.Init();

            // Gives the built container and this assembly to the navigation service. This must
            // happen before the first NavigateToAsync call in InitNavigation.
            NavigationService.Init(ServiceLocator.Instance.Container, Assembly.GetExecutingAssembly());



            // These resolves fill the static fields that the constructor, the notification
            // handlers and the lifecycle overrides rely on.
            _appSetting = ServiceLocator.Instance.Resolve<IAppSettings>();
            _httpService = ServiceLocator.Instance.Resolve<IHttpService>();
            _dependency = ServiceLocator.Instance.Resolve<Commons.Interface.IDependency>();
            _common = ServiceLocator.Instance.Resolve<ICommon>();
        }

        /// <summary>
        /// Writes named colors into the application resources so that XAML can look them up by key.
        /// FromRgba with integers takes values from 0 to 255. For example, an alpha of 15 gives
        /// ColorTransparentWhite about 6% opacity, and 180 gives LoginPageWhiteTrans about 71%.
        /// </summary>
        private void InitResourceDictionary()
        {
            Application.Current.Resources["ColorBlue"] = Color.FromHex("#1976D2");
            Application.Current.Resources["ColorWhite"] = Color.FromRgba(255, 255, 255, 255);
            Application.Current.Resources["ColorOrange"] = Color.FromHex("#FA8231");
            Application.Current.Resources["ColorBlueBackground"] = Color.FromHex("#009CF2");
            Application.Current.Resources["ColorGreyBackground"] = Color.FromHex("#9E9E9E");
            Application.Current.Resources["ColorGreyBorder"] = Color.FromHex("#BFBFBF");
            Application.Current.Resources["ColorGreyText"] = Color.FromHex("#727472");
            Application.Current.Resources["ColorHanXuLy_ThongKe"] = Color.Red;
            Application.Current.Resources["ColorNgayNhan_ThongKe"] = Color.FromHex("#2196F3");
            Application.Current.Resources["ColorTitle_ThongKe"] = Color.FromHex("#0288D1");
            Application.Current.Resources["ColorTitleThongKeMain"] = Color.FromHex("#7E57C2");
            Application.Current.Resources["ColorTongCongBackground"] = Color.FromHex("#32C0DE");

            Application.Current.Resources["ColorTransparentWhite"] = Color.FromRgba(255, 255, 255, 15);
            Application.Current.Resources["LoginPageWhiteTrans"] = Color.FromRgba(255, 255, 255, 180);
            Application.Current.Resources["ColorTransparentGrayBg"] = Color.FromRgba(238, 238, 238, 100);
            Application.Current.Resources["ColorTransparentBlack"] = Color.FromRgba(33, 33, 33, 125);
            Application.Current.Resources["ColorTransparentGray"] = Color.FromRgba(97, 97, 97, 216);


        }

        /// <summary>
        /// Chooses the first screen. A saved login is trusted only when the stored version matches
        /// the installed one. For example, if the stored version is 1.2 and version 1.3 is
        /// installed, LogoutApp runs, isEnter becomes false, and the user goes to one of the login
        /// pages even if IsLogin was set.
        /// </summary>
        private async void InitNavigation()
        {
            var currentVersion = VersionTracking.CurrentVersion;
            bool isEnter = true;
            if (currentVersion != _appSetting.VersionCurrent)
            {
                MasterDetailPageViewModel.LogoutApp();
                isEnter = false;
            }

            if (_appSetting.IsLogin && isEnter)
            {
                // This call is not awaited, so the realtime connection starts in the background
                // while navigation continues. _client can still be null for a short time after the
                // main pages appear.
                Task.Run(() =>
                {
                    
                    _client = new SignalRClient("https://realtime.example/App/ServiceRealtime", _appSetting.UserID.ToString(), _appSetting.Token_New);
                    _client.Start();
                });


                // Passed with the navigation to the two-page stack below.
                NavigationParameters param = new NavigationParameters
                    {
                        { "IsLoadData", true }
                    };
                // Builds a stack of the master-detail page with the main tabbed page inside it,
                // rather than a single page.
                await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync(new List<Type>() {
                    typeof(MasterDetailPageViewModel), typeof(MainTabbedPageViewModel)
                    }, param);
            }
            else if (_appSetting.IsRemember)
                await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync(typeof(LoginWithRememberViewModel));
            else
                await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync(typeof(LoginViewModel));
        }



        /// <summary>
        /// Records one incoming chat message in the per-user Realm history and then routes it. If
        /// the open page is a chat view, the message goes to that view's MessagingCenter channel.
        /// Otherwise an unread-count message is sent, and then either the history list receives the
        /// item or a snackbar is shown that opens the chat when tapped.
        /// </summary>
        private void Client_OnNewMessage(AppDashBoard.Models.Chats.objdata item)
        {
            try
            {
                if(item != null)
                {
                    // All of this runs on the main thread. Realm instances are confined to the
                    // thread that opened them, and the page lookup and MessagingCenter sends
                    // target the UI.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        try
                        {
                        // One Realm file per user name. For example, the user name abc gives
                        // abc.db.
                        Realm _realm = Realm.GetInstance(_appSetting.UserName + ".db");
                        // The page name is the type name after its last dot. For example,
                        // AppDashBoard.Views.ChatLichSuView gives ChatLichSuView. With no dot,
                        // LastIndexOf returns -1, so Substring(0) keeps the whole string.
                        var page = PageUtilities.GetCurrentPage(Xamarin.Forms.Application.Current.MainPage).ToString();
                        string pageName = page.Substring(page.LastIndexOf(".") + 1);

                        // The preview text depends on imgFlag. When imgFlag is "0" and isReplay is
                        // "1", the text is split on '☹' and only the last part is kept, so
                        // "quoted☹answer" becomes "answer". Any other imgFlag replaces the text
                        // with the title from GetTitleByImgFlag.
                        string text_history = item.text;
                        if(item.imgFlag == "0")
                        {
                            if(item.isReplay == "1")
                            {
                                text_history = item.text.Split('☹').Last();
                            }
                        }
                        else
                        {
                            text_history = _common.GetTitleByImgFlag(item.imgFlag);
                           
                        }
                        //save realm
                        TinNhanLichSu resultQuery = _realm.Find<TinNhanLichSu>(long.Parse(item.groupId));
                        // The history row is keyed by groupId. A non-numeric groupId makes
                        // long.Parse throw, and the inner catch logs it before anything is
                        // written.
                        if (resultQuery != null)
                        {
                            // Bumps the existing unread count by one and replaces the preview, the
                            // timestamp and the last message id. All of this happens inside a
                            // single Realm write transaction.
                            int countRead = resultQuery.unReadCount;
                            _realm.Write(() =>
                            {
                                resultQuery.unReadCount = countRead+1;
                                resultQuery.createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                resultQuery.message = text_history;
                                resultQuery.messageid = long.Parse(item.messageId);
                            });
                        }
                        else
                        {
                            // No history row exists yet for this group. When groupCode is "6", the
                            // row uses the sender's full name and avatar. Any other code uses the
                            // group name and an icon from GetIconGroup. The row starts with
                            // unReadCount at 1.
                            TinNhanLichSu item_receiver = new TinNhanLichSu();
                            item_receiver.groupId = long.Parse(item.groupId);
                            item_receiver.FullName = item.fullName;
                            if(item.groupCode != "6")
                            {
                                item_receiver.Avatar = _common.GetIconGroup(item.groupCode, item_receiver.groupId);
                                item_receiver.FullName = item.groupName;
                            }
                            else
                                item_receiver.Avatar = item.avatar;
                            // Both branches stamp the local time with the same yyyy-MM-dd HH:mm:ss
                            // format.
                            item_receiver.createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            item_receiver.groupCode = item.groupCode;
                            item_receiver.groupName = item.groupName;
                            item_receiver.message = text_history;
                            item_receiver.senderid = long.Parse(item.userID);
                            // The parses of imgFlag, flagGroup, messageId and userID all run
                            // before the Write call. A missing or non-numeric value therefore
                            // throws, and the row is never added.
                            item_receiver.imgFlag = int.Parse(item.imgFlag);
                            item_receiver.FlagIDGroup = long.Parse(item.flagGroup);
                            item_receiver.messageid = long.Parse(item.messageId);
                            item_receiver.NotExist = 1;
                            item_receiver.unReadCount = 1;
                            _realm.Write(() =>
                            {
                                _realm.Add(item_receiver);
                            });
                        }

                        // Each chat view has its own channel. The comparison is on the exact type
                        // name, so a renamed view would fall through to the snackbar branch.
                        if (pageName == "ChatingPrivatedView")
                        {
                            MessagingCenter.Send<AppDashBoard.Models.Chats.objdata>(item, "sendMessage");
                        }
                        else if (pageName == "ChatNhomCaNhanView")
                        {
                            MessagingCenter.Send<AppDashBoard.Models.Chats.objdata>(item, "sendMessage_Room");
                        }
                        else if (pageName == "ChatCongViecView")
                        {
                            MessagingCenter.Send<AppDashBoard.Models.Chats.objdata>(item, "sendMessage_CV");
                        }
                        else
                        {
                            // The unread-count message is sent only when no chat view is open,
                            // because an open conversation receives the message directly.
                            MessagingCenter.Send<string>("countReadMessage", "countReadMessage");

                            if(pageName == "ChatLichSuView")
                            {
                                // Marks the item as received before the history page gets it. The
                                // history page is open, so no snackbar is shown.
                                item.receiver_sender = "receiver";
                                MessagingCenter.Send<AppDashBoard.Models.Chats.objdata>(item, "sendMessage_History");
                            }
                            else
                            {
                                CrossLocalNotifications.Current.PushSnackbar(item.fullName, text_history, null, (re) =>
                                {
                                    if (re != null && re.Action == NotificationAction.Tapped)
                                    {
                                        goPageChat(item);
                                    }
                                });
                            }
                        }
                        }
                        catch(Exception ex)
                        {
                            // This catch is needed because an exception inside the
                            // BeginInvokeOnMainThread callback never reaches the outer try.
                            WriteLogApp.ExceptionLog(ex, "App", "OpenNoifi");
                        }
                    });
                }
            }
            catch(Exception ex)
            {
                // Covers only the null check and the scheduling onto the main thread.
                WriteLogApp.ExceptionLog(ex, "App", "OpenNoifi");
            }
        }

        /// <summary>
        /// Handles the payload of a tapped notification. Logged-in users are routed by a "key"
        /// entry, by a "DownloadFile" entry, or as a chat message. Logged-out users are sent to a
        /// login page, and the payload is dropped. Because this method is async void, every
        /// exception is caught here.
        /// </summary>
        public async void OpenNoifi(IDictionary<string, string> data)
        {
            try
            {
                if(data != null)
                {
                    if (_appSetting.IsLogin)
                    {
                        // Created up front, but only filled and used in the chat branch below.
                        AppDashBoard.Models.Chats.objdata item = new AppDashBoard.Models.Chats.objdata();
                        if(data.ContainsKey("key"))
                        {
                            string keyNotifi = data["key"].ToString();
                            OnNotificationByKey(keyNotifi, data);
                        }
                        else
                        {
                            if (data.ContainsKey("DownloadFile"))
                            {
                                // If no document viewer is available, the notification is ignored.
                                var fileWrite = _dependency.DocumentViewer();
                                if (fileWrite == null)
                                    return;
                                fileWrite.ShowDocumentFile(data["DownloadFile"]);
                            }
                            else
                            {
                                // The IDictionary indexer throws KeyNotFoundException if any of
                                // these keys is missing, and the catch below logs it. goPageChat
                                // only reads the fields that are set here.
                                item.flagGroup = data["flagGroup"];
                                item.avatar = data["avatar"];
                                item.groupCode = data["groupCode"];
                                item.groupName = data["groupName"];
                                item.fullName = data["fullName"];
                                item.groupId = data["groupId"];
                                item.userID = data["userID"];
                                goPageChat(item);
                            }
                        }
                    }
                    else if (!_appSetting.IsLogin && _appSetting.IsRemember)
                        await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync(typeof(LoginWithRememberViewModel));
                    else
                        await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync(typeof(LoginViewModel));
                }
            }
            catch(Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "App", "Client_OnNewMessage");
            }
        }

        /// <summary>
        /// Builds a page stack that always starts with MasterDetailPageViewModel, plus parameters
        /// chosen by the notification key. It then navigates to the whole stack. A key that matches
        /// no case leaves only the master-detail page and empty parameters.
        /// </summary>
        private void OnNotificationByKey(string keyNotifi, IDictionary<string, string> data)
        {
            List<Type> types = new List<Type> { typeof(MasterDetailPageViewModel) };
            INavigationParameters param = new NavigationParameters();

            // Stays an empty string when the payload has no "ID", so the cases below still add it
            // as a parameter.
            var ID = "";
            if (data.ContainsKey("ID"))
            {
                ID = data["ID"];
            }

            var keyEnumType = keyNotifi.ParseEnum<KeyNotification>();
            switch (keyEnumType)
            {
                // Both keys open the same processing detail page, with IsXuLy set to true.
                case KeyNotification.XLHS:
                case KeyNotification.PAHS:
                   
                    param.Add("ViPhamID", ID);
                    param.Add("IsXuLy", true);
                    types.Add(typeof(MainTabbedPageViewModel));
                    types.Add(typeof(PAHSHomeViewModel));
                    types.Add(typeof(DanhSachXuLyPAHSViewModel));
                    types.Add(typeof(ChiTietPAHSViewModel));
                    break;
                // Both keys open the violation detail page through the lookup list, with fromPage
                // set to "BB".
                case KeyNotification.PADT:
                case KeyNotification.PAHT:                                       
                    param.Add("ViPhamID", ID);
                    param.Add("fromPage", "BB");
                    types.Add(typeof(MainTabbedPageViewModel));
                    types.Add(typeof(XuLyViPhamHomeViewModel));
                    types.Add(typeof(TraCuuViPhamViewModel));
                    types.Add(typeof(ChiTietViPhamViewModel));
                    break;
                // Here ID packs two values joined by '@'. For example, "123@4" gives ViPhamID
                // "123" and TinhTrangID "4", and the detail page is added to the stack. Without an
                // '@', Split returns one element, so the stack stops at the processing list and no
                // parameters are added.
                case KeyNotification.PASXL:
                    types.Add(typeof(MainTabbedPageViewModel));
                    types.Add(typeof(XuLyViPhamHomeViewModel));
                    types.Add(typeof(AppDashBoard.ViewModels.XuLyViPham.XuLy.DanhSachXuLyViewModel));

                    string[] datas = ID.Split('@');
                    if(datas.Length > 1)
                    {
                        string viPhamID = datas[0];
                        string tinhTrangID = datas[1];
                        param.Add("ViPhamID", viPhamID);
                        param.Add("TinhTrangID", tinhTrangID);
                        types.Add(typeof(ChiTietPhanAnhViewModel));
                    }                    
                    break;            
                // Opens only the list page, with no parameters.
                case KeyNotification.DVDV:
                    types.Add(typeof(MainTabbedPageViewModel));
                    types.Add(typeof(DanhSachDVTKViewModel));
                    break;
                // All five keys open the same detail page. The raw key string is passed as
                // NotificationType so the page can tell which event it was.
                case KeyNotification.PhanAnh_QLXD:
                case KeyNotification.LapBienBan_QLXD:
                case KeyNotification.ChuyenBienBan_QLXD:
                case KeyNotification.PhanHoi_QLXD:
                case KeyNotification.LapQuyetDinh_QLXD:
                    param.Add("ViPhamID", ID);
                    param.Add("NotificationType", keyNotifi);
                    types.Add(typeof(MainTabbedPageViewModel));
                    types.Add(typeof(XuLyViPhamMainViewModel));
                    types.Add(typeof(ChiTietPhanAnhVPXDViewModel));
                    break;
                // The list page is chosen by the stored RoleNameXayDung. Any role other than the
                // three listed stops the stack at Dashboard_MainViewModel, but "hanxuly" is still
                // passed.
                case KeyNotification.GV:
                    param.Add("hanxuly", "CH");
                    types.Add(typeof(MainTabbedPageViewModel));
                    types.Add(typeof(Dashboard_MainViewModel));
                    switch(_appSetting.RoleNameXayDung)
                    {
                        case "GiaoViec_LD":
                            types.Add(typeof(GiaoViec_TT_ListViewModel));
                            break;
                        case "GiaoViec_TP":
                            types.Add(typeof(GiaoViec_TP_ListViewModel));
                            break;
                        case "GiaoViec_CV":
                            types.Add(typeof(GiaoViec_CV_ListViewModel));
                            break;
                        default:
                            break;
                    }
                    break;
            }

            // Navigation is sent to the main thread because this method is called from snackbar
            // tap callbacks and notification handlers.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync(types, param);
            });
        }

        /// <summary>
        /// Opens a chat by building the stack master-detail, main tabs, chat history, and then a
        /// chat page chosen by groupCode. "6" opens the private chat and passes infoUser. "2" opens
        /// the group chat, and any other code opens the work chat; both pass infoGroup.
        /// Convert.ToInt64 throws FormatException on a non-numeric id, and the catch then stops in
        /// the debugger instead of navigating.
        /// </summary>
        public void goPageChat(AppDashBoard.Models.Chats.objdata item)
        {
            try
            {
                List<Type> types = new List<Type>
                {
                    typeof(MasterDetailPageViewModel),
                    typeof(MainTabbedPageViewModel)
                };
                var param = new NavigationParameters();

                AppDashBoard.Models.Chats.Lichsu.LichSuModel infoGroup = new AppDashBoard.Models.Chats.Lichsu.LichSuModel();
                // Only this branch copies the sender id and avatar. The group branches copy
                // groupCode and FlagIDGroup instead.
                if (item.groupCode == "6")
                {
                    infoGroup.senderid = Convert.ToInt64(item.userID);
                    infoGroup.Avatar = item.avatar;
                    infoGroup.FullName = item.fullName;
                    infoGroup.groupId = Convert.ToInt64(item.groupId);

                    param.Add("infoUser", infoGroup);
                    types.Add(typeof(ChatLichSuViewModel));
                    types.Add(typeof(ChatingPrivatedViewModel));

                }
                else if (item.groupCode == "2")
                {
                    infoGroup.groupCode = item.groupCode;
                    infoGroup.FullName = item.groupName;
                    infoGroup.groupId = Convert.ToInt64(item.groupId);
                    infoGroup.FlagIDGroup = Convert.ToInt64(item.flagGroup);

                    param.Add("infoGroup", infoGroup);
                    types.Add(typeof(ChatLichSuViewModel));
                    types.Add(typeof(ChatNhomCaNhanViewModel));
                }
                else
                {
                    infoGroup.groupCode = item.groupCode;
                    infoGroup.FullName = item.groupName;
                    infoGroup.groupId = Convert.ToInt64(item.groupId);
                    infoGroup.FlagIDGroup = Convert.ToInt64(item.flagGroup);

                    param.Add("infoGroup", infoGroup);
                    types.Add(typeof(ChatLichSuViewModel));
                    types.Add(typeof(ChatCongViecViewModel));
                }
                // Navigation is sent to the main thread because callers include Realm-driven
                // snackbar callbacks and push notification events.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ServiceLocator.Instance.Resolve<INavigationService>().NavigateToAsync(types, param);
                });
            }
            catch(Exception ex)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Wires the two static handlers and the Firebase opened-notification event, so that both
        /// sources reach the same routing code. OnStart calls it once.
        /// </summary>
        private void InitModuleNotification()
        {
            OnReceiverMessage = (data, e) =>
            {
                // A sender of any other type becomes null here. The first ContainsKey call then
                // throws into the catch below, which only writes to the console.
                IDictionary<string, string> valueItem = data as IDictionary<string, string>;
                try
                {
                    // A payload with a non-empty "key" is a notice to be routed by
                    // OnNotificationByKey. Any other payload is treated as a chat message.
                    if (valueItem.ContainsKey("key") && !string.IsNullOrEmpty(valueItem["key"]))
                    {
                        var keyNotifi = "";
                        if (valueItem.ContainsKey("key"))
                        {
                            keyNotifi = valueItem["key"];
                        }


                        if (!string.IsNullOrEmpty(keyNotifi))
                        {
                            // Shows a snackbar with a fixed title and text. Navigation happens
                            // only when the user taps it.
                            CrossLocalNotifications.Current.PushSnackbar("Thông báo", "Có 1 phản ánh từ người dân", valueItem, (re) =>
                            {
                                if (re != null && re.Action == NotificationAction.Tapped)
                                {
                                    OnNotificationByKey(keyNotifi, valueItem);

                                }
                            });
                        }
                    }
                    else
                    {
                        // Every key read here must be present, or the indexer throws into the
                        // catch. isReplay is never set, so for an imgFlag of "0"
                        // Client_OnNewMessage keeps the full text without splitting it.
                        AppDashBoard.Models.Chats.objdata item = new AppDashBoard.Models.Chats.objdata
                        {
                            avatar = valueItem["avatar"],
                            flagGroup = valueItem["flagGroup"],
                            text = valueItem["text"],
                            fullName = valueItem["fullName"],
                            groupCode = valueItem["groupCode"],
                            groupId = valueItem["groupId"],
                            groupName = valueItem["groupName"],
                            imgFlag = valueItem["imgFlag"],
                            messageId = valueItem["messageId"],
                            receiver_sender = "receiver",
                            userID = valueItem["userID"]
                        };
                        Client_OnNewMessage(item);
                    }

                }
                catch (Exception ex)
                {
                    Console.WriteLine("error pub: " + ex.ToString());
                }

            };

            // Routes the opened payload through OpenNoifi, then calls ChatsDb.GetAllMessage for
            // the current user and DonViID. The sender is expected to be the payload dictionary.
            OnNotifyOpened = (s, e) =>
            {
                IDictionary<string, string> item = s as IDictionary<string, string>;
                OpenNoifi(item);
                ChatsDb.GetAllMessage(_appSetting.UserID, _appSetting.DonViID);

            };

            // Firebase payload values are copied into a string dictionary, with null values stored
            // as empty strings. This way the Firebase path and the static handler share OpenNoifi.
            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
            {


                try
                {
                    Dictionary<string, string> item = new Dictionary<string, string>();
                    foreach (var data in p.Data)
                    {
                        item.Add(data.Key, data.Value == null ? "" : data.Value.ToString());
                    }
                    OpenNoifi(item);
                    ChatsDb.GetAllMessage(_appSetting.UserID, _appSetting.DonViID);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Click Notifi Error:" + ex.ToString());
                }
            };
        }



        /// <summary>
        /// Runs only while logged in. It refreshes chat data and restarts the realtime client if
        /// InitNavigation created one.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (_appSetting.IsLogin)
            {
                ChatsDb.GetAllMessage(_appSetting.UserID, _appSetting.DonViID);
                if(_client != null)
                {
                    _client.Start();
                }
            }
        }

        /// <summary>
        /// Starts AppCenter crash reporting and then hooks up the notification handlers. A
        /// notification raised before OnStart finds OnReceiverMessage and OnNotifyOpened still
        /// null.
        /// </summary>
        protected override void OnStart()
        {
           
            base.OnStart();
            AppCenter.Start("android=YOUR_ANDROID_APP_SECRET;ios=YOUR_IOS_APP_SECRET",
                  typeof(Crashes));

            InitModuleNotification();
        }
    }
}
