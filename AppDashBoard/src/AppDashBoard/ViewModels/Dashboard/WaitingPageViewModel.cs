/*
 * Drives the loading screen shown after login. When the screen is navigated to forward with a
 * "UserInfo" parameter, it starts the realtime client and stores a login record in the local Realm
 * database. It then downloads contact, task and dashboard data and caches each in Akavache's
 * LocalMachine cache under a key prefixed with the user name. After starting message loading it
 * navigates to the main master-detail and tabbed pages. Progress moves through fixed values (0,
 * 20, 40, 50, 90, 100) for the view to show. If the cached token check returns zero or less, or
 * any awaited step throws, it navigates back and shows an error dialog instead.
 */
using Akavache;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.Models;
using AppDashBoard.Models.Main;
using AppDashBoard.Models.Member;
using AppDashBoard.Models.Realm_data;
using AppDashBoard.Services.Firebase;
using AppDashBoard.ViewModels.Modal;
using AppDashBoard.Views.Modal;
using NugetNavigation;
using Plugin.Calendars.Abstractions;
using Realms;
using Syncfusion.SfProgressBar.XForms;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Xamarin.Forms.PancakeView;

namespace AppDashBoard.ViewModels.Dashboard
{
    public class WaitingPageViewModel : ViewModelBase
    {
        readonly IFirebaseService _firebaseService;
        public WaitingPageViewModel(INavigationService navigationService,
            IFirebaseService firebaseService)
            : base(navigationService)
        {
            _firebaseService = firebaseService;
            // The Realm file is named after the app package and is opened once here, then reused
            // for the login write in AfterLogin.
            _realm = Realm.GetInstance(AppInfo.PackageName + ".db");
        }

        Realms.Realm _realm;

        /// <summary>
        /// Progress holds a percentage as a string and starts at "0".
        /// </summary>
        private string _progress = "0";
        public string Progress
        {
            get { return _progress; }
            set { SetProperty(ref _progress, value); }
        }

        /// <summary>
        /// Being async void, it cannot be awaited by OnNavigationAsync, which returns before
        /// loading finishes. Failures are handled by the catch block here rather than reaching the
        /// caller.
        /// </summary>
        async void AfterLogin(DangKyUser userInfo)
        {
            try
            {
                if (Device.RuntimePlatform == "Android")
                    App._dependency.OpenPermission().TryToGetPermissions();

                var chacheToken = await ChatsDb.GetTokenAuthentication();
                // Only a positive result lets the load go on; zero or a negative value takes the
                // else branch.
                if (chacheToken > 0)
                {
                    var username = App._appSetting.UserName;

                    var url = "http://vptt.example/App/ServiceRealtime";
                    App._client = new SignalRClient(url, App._appSetting.UserID.ToString(), App._appSetting.Token_Old);
                    App._client.Start();
                    Progress = "0";
                    // img stays null when the user has no image URL, so both URLAvatar and the
                    // value passed to ConvertURLToBase64 are null.
                    string img = null;
                    if (!string.IsNullOrEmpty(userInfo.UrlImage))
                        img = "http://vptt.example/App/website/" + App._common.ReplaceImg(userInfo.UrlImage);
                    App._appSetting.URLAvatar = img;
                    var imgBase64 = App._common.ConvertURLToBase64(img);
                    App._appSetting.Base64Avatar = imgBase64;

                    var loginobj = new LoginObject()
                    {
                        FullName = userInfo.FullName,
                        UseName = username,
                        PassWord = App._appSetting.Password,
                        AvataBase64 = imgBase64
                    };
                    Progress = "20";

                    // Not awaited, so token registration runs alongside the remaining download
                    // steps.
                    InsertTokenAsync(userInfo.UserID, userInfo.DonViID);

                    // Realm requires a write transaction for Add; passing true lets an existing
                    // matching object be overwritten instead of added as a duplicate.
                    _realm.Write(() =>
                    {
                        _realm.Add(loginobj, true);
                    });

                    var lstDanhBaObj = await DashBoardMainDb.DownLoadDanhBa();
                    if (lstDanhBaObj?.Count > 0)
                    {
                        foreach (var item in lstDanhBaObj)
                        {
                            if (!string.IsNullOrEmpty(item.FullName))
                            {
                                // Only one leading space is removed: "  An" becomes " An".
                                if (item.FullName.IndexOf(" ") == 0)
                                    item.FullName = item.FullName.Remove(0, 1);

                                // Any "~" is stripped and the path is appended to the site base; a
                                // null UrlImage leaves just the base.
                                item.UrlImage = "http://vptt.example/App/website/" + item.UrlImage?.Replace("~", "");
                                item.isVisible = false;
                            }
                        }
                        App.IsDanhBa = true;
                        // If the download is null or empty, nothing is cached and IsDanhBa keeps
                        // its prior value.
                        await Akavache.BlobCache.LocalMachine.InsertObject($"{ App._appSetting.UserName}_DanhBa", lstDanhBaObj);
                    }
                    
                    Progress = "40";

                    if (!string.IsNullOrEmpty(App._appSetting.RoleName))
                    {
                        // Skipped when RoleName is empty, which leaves any earlier "_GiaoViec"
                        // cache entry unchanged.
                        var ThongKeCTNV_Tong = await DashBoardMainDb.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.RoleName);
                        if (ThongKeCTNV_Tong != null)
                            await Akavache.BlobCache.LocalMachine.InsertObject($"{ App._appSetting.UserName}_GiaoViec", ThongKeCTNV_Tong);
                    }

                    Progress = "50";

                    var chacheDashBoard = await DashBoardMainDb.ThongKeTong_DashBoard(App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString(), "", App._appSetting.UserName);
                    if (chacheDashBoard?.Count > 0)
                    {
                        await Akavache.BlobCache.LocalMachine.InsertObject($"{ App._appSetting.UserName}_Dashboard", chacheDashBoard);
                    }

                    Progress = "90";

                    ChatsDb.GetAllMessage(App._appSetting.UserID, App._appSetting.DonViID);

                    
                    // Runs on a thread-pool thread and is not awaited, so navigation goes ahead
                    // without it; it loads details for today's date in yyyy-MM-dd form.
                    Task.Run(() =>
                    {
                        ChatsDb.GetAllMessage_details(DateTime.Now.ToString("yyyy-MM-dd"));
                    });
                    


                    App.IsHistory = 1;

                    Progress = "100";
                    var navParams = new NavigationParameters();
                    navParams.Add("IsDongBo", false);
                    // The tabbed page is nested inside the master-detail page, and IsDongBo is
                    // passed as false.
                    await NavigationService.NavigateToAsync(new List<Type>()
                        {
                            typeof(MenuLeft.MasterDetailPageViewModel),
                            typeof(MainTabbedPageViewModel)
                        }, navParams);

                    // Sent once navigation has completed, so the pages just created can receive
                    // it.
                    MessagingCenter.Send<string>("sendInfoUser", "sendInfoUser");
                }
                else
                {
                    await NavigationService.NavigateBackAsync();
                    await App._common.ConfirmYes("Thông báo", "Có lỗi xảy ra. Vui lòng thử lại.", "Đồng ý");
                }
            }
            catch (Exception ex)
            {
                await NavigationService.NavigateBackAsync();
                await App._common.ConfirmYes("Thông báo", "Có lỗi xảy ra. Vui lòng thử lại.", "Đồng ý");
                System.Diagnostics.Debugger.Break();
            }
        }

        private async void InsertTokenAsync(long userID, long donViID)
        {
            // The platform service's result is used as the push token. An empty or null result
            // keeps the stored Token_Old, which is then sent to the Firebase service either way.
            var token = await Xamarin.Forms.DependencyService.Get<ITextToPlatform>().Speak("YOUR_FCM_SENDER_ID");
            if (!string.IsNullOrEmpty(token))
            {
                App._appSetting.Token_Old = token;
            }
            await _firebaseService.InsertToken(userID, donViID, App._appSetting.Token_Old);
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only forward navigation starts the load, so coming back to this page does not rerun
            // it.
            if (navigationType == NavigationType.Forward)
            {
                if (parameters.ContainsKey("UserInfo"))
                {
                    var userInfo = (DangKyUser)parameters["UserInfo"];

                    AfterLogin(userInfo);
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
    }
}
