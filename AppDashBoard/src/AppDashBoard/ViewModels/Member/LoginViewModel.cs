/*
 * Starts sign-in from a user name alone. LoginCommand checks connectivity and hands UserName to
 * checkLoginbyUserName, which asks MemberDb for the account and routes on its ISFIRST flag. A true
 * flag leads to Login_EmailPhoneViewModel and a false one to Login_CodeKichHoatViewModel, each
 * receiving the server result under the "info" key. A missing result or a null flag shows an alert
 * instead. Along the way it rebuilds App._appSetting.RoleNameLCT from the user's roles and stores
 * a platform token. LoginWithRememberViewModel also creates this class to run the same check for a
 * saved account.
 */
using System;
using System.Windows.Input;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Essentials;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Member;
using AppDashBoard.Interfaces;

namespace AppDashBoard.ViewModels.Member
{
    public class LoginViewModel : ViewModelBase
    {
        private string _userName;
        private string _password;
        private bool _isQuayLai;
        private bool _isChecked = true;
        private readonly ICommon _common;
        private readonly IAppSettings _appSetting;
        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }
        public Boolean IsChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }
        /// <summary>
        /// The line under the user name (LoginView binds it); hidden while empty.
        /// </summary>
        private string _message;
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }
        public bool IsQuayLai {
            get { return _isQuayLai; }
            set { SetProperty(ref _isQuayLai, value); }
        }
        public LoginViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            _common = common;
            _appSetting = appSettings;
            // IsQuayLai is seeded once from the stored IsRemember setting; later changes to that
            // setting do not reach an existing instance.
            this.IsQuayLai = _appSetting.IsRemember;
        }
        /// <summary>
        /// A new Command is built each time the property is read; the binding keeps whichever
        /// instance it read.
        /// </summary>
        public Command LoginCommand => new Command(async () =>
        {
            if (App.CheckIsNotConnect())
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng kiểm tra đường truyền mạng.", "Đóng");
                return;
            }
            try
            {
                // checkLoginbyUserName is async void and is not awaited, so this call returns at
                // its first await and the catch only sees exceptions raised before that point.
                checkLoginbyUserName(this.UserName);
            }
            catch (Exception)
            {
                _common.HideLoading();
                IsBusy = false;
                Debugger.Break();
            }
        });
        /// <summary>
        /// Public so other view models can run the same check. The loading overlay shown first is
        /// hidden at the end on every path that does not throw, including both wrong-account
        /// alerts.
        /// </summary>
        public async void checkLoginbyUserName(string userName)
        {
            _common.ShowLoading("Đang xử lý");
            var userInfo = await MemberDb.CheckLoginByUserName(userName, "", "", false);
            if (userInfo != null)
            {
                // A null ISFIRST is handled like a missing account: the else branch below shows
                // the wrong-account alert.
                if (userInfo.ISFIRST.HasValue)
                {
                    var lstRoles = await MemberDb.UserRoles_GetRolesByUserName(userName);
                    if (lstRoles != null)
                    {
                        // RoleNameLCT is cleared first so roles from an earlier login do not carry
                        // over; it is left untouched when the role lookup returns null.
                        App._appSetting.RoleNameLCT = "";
                        foreach (var item in lstRoles)
                        {
                            if ("LCT_Đăng ký lịch" == item.roleName || "LCT_Duyệt lịch" == item.roleName)
                            {
                                // Each matching role is appended with a trailing ☻ separator, e.g.
                                // both roles give "LCT_Đăng ký lịch☻LCT_Duyệt lịch☻"; other roles
                                // are skipped.
                                App._appSetting.RoleNameLCT += item.roleName + "☻";
                            }
                        }
                    }

                    // The string returned by ITextToPlatform.Speak is kept in Token_Old only when
                    // non-empty, so an empty result leaves the previous value in place.
                    string Token = await DependencyService.Get<ITextToPlatform>().Speak("YOUR_FCM_SENDER_ID");
                    if (!string.IsNullOrEmpty(Token))
                    {
                        App._appSetting.Token_Old = Token;
                    }

                    // ISFIRST true sends the user to enter an email and phone; false goes straight
                    // to code entry. Both pages read the same "info" parameter.
                    if (userInfo.ISFIRST.Value == true)
                    {
                        var param = new NavigationParameters();
                        param.Add("info", userInfo);
                        await NavigationService.NavigateToAsync(typeof(Login_EmailPhoneViewModel), param);
                    }
                    else
                    {
                        var param = new NavigationParameters();
                        param.Add("info", userInfo);
                        await NavigationService.NavigateToAsync(typeof(Login_CodeKichHoatViewModel), param);
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Tài khoản không đúng.", "Đóng");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Tài khoản không đúng.", "Đóng");
            }
            _common.HideLoading();
        }
       
        /// <summary>
        /// IsBusy blocks repeated taps while navigation to the saved-accounts list runs.
        /// </summary>
        public ICommand GoBackLoginRemember => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await NavigationService.NavigateToAsync(typeof(LoginWithRememberViewModel));
            IsBusy = false;
        });
    }
}
