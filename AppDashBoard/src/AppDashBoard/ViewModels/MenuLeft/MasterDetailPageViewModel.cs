/*
 * Builds the side-menu view model for the master-detail shell. It shows the signed-in user's name
 * and avatar from app settings, builds the menu entries once in the constructor, and sends each
 * tapped entry either to a navigation or to logout. The drawer's open state is driven through a
 * static event, so a call to SetIsPresented updates IsPresented on every instance that subscribed
 * in its constructor, until Destroy removes the handler. Initdata must run first because it opens
 * the Realm database that Logout later reads to decide which login screen to show.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.CaiDat;
using AppDashBoard.Models.Member;
using AppDashBoard.Models.Realm_data;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.ThongKe;
using AppDashBoard.ViewModels.XuLyViPham;
using Microsoft.AspNet.SignalR.Client;
using NugetNavigation;
using NugetNavigation.Constant;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Acr.UserDialogs;
using AppDashBoard.ViewModels.Modal;
using AppDashBoard.ViewModels.DichVuCong;
using AppDashBoard.ViewModels.CaiDat;
using AppDashBoard.ViewModels.XuLyHoSo;
using AppDashBoard.ViewModels.LichCongTac;
using AppDashBoard.ViewModels.LichCongTac.DuyetLich;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using AppDashBoard.ViewModels.Member;

namespace AppDashBoard.ViewModels.MenuLeft
{
    public class MasterDetailPageViewModel : ViewModelBase
    {
        private Commons.IAppSettings _appSetting;
        private Commons.ICommon _common;
        /// <summary>
        /// Opened in Initdata on a database file named after the app package; Logout uses it to
        /// find and remove saved LoginObject records.
        /// </summary>
        private Realm _realm;
        /// <summary>
        /// Filled once at the end of the constructor and never rebuilt, so later changes to the
        /// unit name or roles in settings do not change the entries of an existing instance.
        /// </summary>
        public List<MenuLeftModel> MenuLeftList { get; set; }

        string _avatarbase64;
        public string AvatarBase64
        {
            get => _avatarbase64;
            set => SetProperty(ref _avatarbase64, value);
        }
        string _hoTen;
        public string HoTen
        {
            get => _hoTen;
            set => SetProperty(ref _hoTen, value);
        }
        bool _isPresented;


        public bool IsPresented
        {
            get => _isPresented;
            set => SetProperty(ref _isPresented, value);
        }

        /// <summary>
        /// Shared by all instances; the bool to apply travels as the sender argument, not in the
        /// event args.
        /// </summary>
        public static EventHandler PresentedEventHandler;
        public static void SetIsPresented(bool isPresented)
        {
            // Boxes isPresented into sender, and OnPresentedEventHandler unboxes it with a cast,
            // so SetIsPresented(true) sets IsPresented to true on every subscribed instance.
            PresentedEventHandler.Invoke(isPresented, null);
        }
        private void OnPresentedEventHandler(object sender, EventArgs e)
        {
            IsPresented = (bool)sender;
        }

        public MasterDetailPageViewModel(INavigationService navigationService, Commons.IAppSettings appSettings, Commons.ICommon common)
          : base(navigationService)
        {
            // Paired with the removal in Destroy; while subscribed, the static event holds a
            // reference that keeps this instance reachable.
            PresentedEventHandler += OnPresentedEventHandler;
            _appSetting = appSettings;
            _common = common;

            Initdata();

            // Another screen can publish "sendInfoUser" after it updates settings; the handler
            // ignores the payload and re-reads both values from settings.
            MessagingCenter.Subscribe<string>(this, "sendInfoUser", (sender) =>
            {
                AvatarBase64 = _appSetting.Base64Avatar;
                HoTen = _appSetting.FullName;
            });

            // Entries are added in display order. Entries with an ID are matched by
            // ChonMenuCommand, while the two calendar entries get no ID and take the generic
            // navigation branch.
            List<MenuLeftModel> lst = new List<MenuLeftModel>();
            lst.Add(new MenuLeftModel() { ID = "TC", TenChucNang = "Trang chủ", Icon = "home", UrlPage = typeof(MainTabbedPageViewModel) });
            // Added only when the unit name equals "P.QLĐT" exactly; string == is an ordinal,
            // case-sensitive comparison.
            if (_appSetting.TenDonVi == "P.QLĐT") lst.Add(new MenuLeftModel()
            {
                ID = "DVDV",
                TenChucNang = "Danh sách đơn vị đo vẽ",
                Icon = "event",
                UrlPage = typeof(DanhSachDVTKViewModel)
            });
            lst.Add(new MenuLeftModel()
            {
                ID = "DSNV",
                TenChucNang = "Danh sách nhắc việc",
                Icon = "event",
                UrlPage = typeof(View_DSNhacViec_LCViewModel)
            });
            lst.Add(new MenuLeftModel()
            {
                ID = "DGV",
                TenChucNang = "Công việc đã giao",
                Icon = "chrome_reader_mode",
                UrlPage = typeof(GiaoViecDGViewModel)
            });
            lst.Add(new MenuLeftModel()
            {
                ID = "DBC",
                TenChucNang = "Công việc đã báo cáo",
                Icon = "assignment_turned_in",
                UrlPage = typeof(GiaoViecDBCViewModel)
            });
            lst.Add(new MenuLeftModel()
            {
                ID = "TK",
                TenChucNang = "Thống kê",
                Icon = "insert_chart",
                UrlPage = typeof(ThongKeViewModel)
            });

            lst.Add(new MenuLeftModel()
            {
                ID = "TKXD",
                TenChucNang = "Thống kê xây dựng",
                Icon = "insert_chart",
                UrlPage = typeof(QLXayDungModule.ContentPages.DashboardMainViewModel)
            });

            lst.Add(new MenuLeftModel()
            {
                ID = "VPTT",
                TenChucNang = "Xử lý phản ánh",
                Icon = "send",
                UrlPage = typeof(XuLyViPhamHomeViewModel)
            });
            lst.Add(new MenuLeftModel()
            {
                ID = "PAXD",
                TenChucNang = "Xử lý xây dựng",
                Icon = "send",
                UrlPage = typeof(QLXayDungModule.ContentPages.XuLyViPhamMainViewModel)
            });
            lst.Add(new MenuLeftModel()
            {
                ID = "PAHS",
                TenChucNang = "Xử lý phản ánh hồ sơ trễ hạn",
                Icon = "send",
                UrlPage = typeof(PAHSHomeViewModel)
            });
            lst.Add(new MenuLeftModel()
            {
                ID = "DSGY",
                TenChucNang = "Danh sách góp ý",
                Icon = "speaker_notes",
                UrlPage = typeof(DanhSachGopYViewModel)
            });
            // Reads the role text from the static App._appSetting, not the injected settings; the
            // entry appears when that text contains "LCT_Duyệt lịch" anywhere.
            if (App._appSetting.RoleNameLCT.Contains("LCT_Duyệt lịch"))
                lst.Add(new MenuLeftModel() { TenChucNang = "Duyệt lịch", Icon = "assignment_turned_in", UrlPage = typeof(DanhSachSachDuyetLichViewModel) });
            lst.Add(new MenuLeftModel() { TenChucNang = "Lịch cá nhân", Icon = "assignment_turned_in", UrlPage = typeof(DangKyLichCaNhanViewModel) });
            // Has no UrlPage; selecting it is caught by the "DX" check, which calls Logout instead
            // of navigating.
            lst.Add(new MenuLeftModel() { ID = "DX", TenChucNang = "Đăng xuất", Icon = "power_settings_new"});

            MenuLeftList = lst;
        }

        private void Initdata()
        {
            HoTen = _appSetting.FullName;
            AvatarBase64 = _appSetting.Base64Avatar;
            _realm = Realm.GetInstance(AppInfo.PackageName + ".db");
        }
        /// <summary>
        /// Each read of the property builds a new Command; the shared IsBusy flag keeps a second
        /// tap from starting another navigation while one is pending.
        /// </summary>
        public ICommand ThongTinCaNhanCM => new Command(async () =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            await NavigationService.NavigateToAsync(typeof(ThongTinCaNhanViewModel));
            IsBusy = false;
        });
        /// <summary>
        /// A null item is ignored.
        /// </summary>
        public ICommand ChonMenuCommand => new Command<MenuLeftModel>(async (MenuLeftModel item) =>
        {
            if (item != null)
            {
                if (item.ID == "DX")
                {
                    Logout();
                    return;
                }
                if (item.ID == "TC")
                {
                    // Home is reached by rebuilding the stack as this shell plus the tabbed page,
                    // with "IsLoadData" set to true for the target view model.
                    var @params = new NavigationParameters();
                    @params.Add("IsLoadData", true);
                    await NavigationService.NavigateToAsync(new List<Type> { typeof(MasterDetailPageViewModel), typeof(MainTabbedPageViewModel) }, @params);
                    return;
                }
                // Every other entry, including those whose ID is null, opens its UrlPage as the
                // detail inside this shell.
                await NavigationService.NavigateToAsync(new List<Type> { typeof(MasterDetailPageViewModel), item.UrlPage });
            }
        });

        private async void CheckUser()
        {
            try
            {
                if (_appSetting.IsLogin)
                {
                    CheckLoginObj info = await MemberDb.CheckLogin(_appSetting.UserName, _appSetting.Password);
                    if (info == null)
                        return;

                    if (info?.complete == false)
                    {
                        _appSetting.IsLogin = false;
                        if (_appSetting.IsRemember)
                        {
                            await NavigationService.NavigateToAsync(typeof(LoginWithRememberViewModel));
                        }
                        else
                        {
                            await NavigationService.NavigateToAsync(typeof(LoginViewModel));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Clears the login flag, online status, device token and App._client before showing any
        /// dialog. The user's answer only decides whether this account's saved record stays and
        /// which login screen follows.
        /// </summary>
        private async void Logout()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                App._appSetting.IsLogin = false;
                App.IsHistory = 0;
                ChatsDb.RemoveUserOnline(App._appSetting.UserID, App._appSetting.DonViID, App._appSetting.Token_Old);
                DependencyService.Get<ITextToPlatform>().DeleteToken("YOUR_FCM_SENDER_ID");
                App._client.Stop();

                //Thông báo có muốn nhớ ID đăng nhập hay không
                var result = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                {
                    Message = "Nhớ tài khoản cho lần đăng nhập sau?",
                    OkText = "Có",
                    CancelText = "Không"
                });
                if (result)
                {
                    // Answering yes keeps this account's saved LoginObject, so the remember-login
                    // screen can offer it.
                    App._appSetting.IsRemember = true;
                    await NavigationService.NavigateToAsync(typeof(LoginWithRememberViewModel), PageMode.NewPage);
                }
                else
                {
                    // Finds the record by App._appSetting.UserName as its key, then deletes it
                    // inside a write transaction, as Realm requires for changes.
                    var objCurrent = _realm.Find<LoginObject>(App._appSetting.UserName);
                    if (objCurrent != null)
                        _realm.Write(() => _realm.Remove(objCurrent));

                    // Other saved accounts still lead to the remember screen. For example, with
                    // two stored logins and the answer No, one is removed and one remains, so
                    // IsRemember becomes true again.
                    List<LoginObject> lstLogin = _realm.All<LoginObject>()?.ToList();
                    if (lstLogin != null && lstLogin.Count > 0)
                    {
                        App._appSetting.IsRemember = true;
                        await NavigationService.NavigateToAsync(typeof(LoginWithRememberViewModel), PageMode.NewPage);
                    }
                    else
                    {
                        App._appSetting.IsRemember = false;
                        await NavigationService.NavigateToAsync(typeof(LoginViewModel), PageMode.NewPage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure breaks into an attached debugger and then falls through, so IsBusy
                // is still reset below.
                System.Diagnostics.Debugger.Break();
            }
            IsBusy = false;
        }

        /// <summary>
        /// A static version of the first sign-out steps that needs no instance; it leaves
        /// App._client running, shows no dialog, does not navigate and discards any exception.
        /// </summary>
        public static void LogoutApp()
        {
            try
            {
                App._appSetting.IsLogin = false;
                App.IsHistory = 0;
                ChatsDb.RemoveUserOnline(App._appSetting.UserID, App._appSetting.DonViID, App._appSetting.Token_Old);
                DependencyService.Get<ITextToPlatform>().DeleteToken("YOUR_FCM_SENDER_ID");                
            }
            catch (Exception)
            {                
            }
        }

        /// <summary>
        /// Removes both subscriptions made in the constructor, so a discarded instance no longer
        /// gets drawer or user-info updates.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            PresentedEventHandler -= OnPresentedEventHandler;
            MessagingCenter.Unsubscribe<string>(this, "sendInfoUser");
        }
    }
}
