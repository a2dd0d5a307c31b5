/*
 * Collects an email and phone for an account signing in for the first time. OnNavigationAsync
 * pre-fills both from the "info" result. LoginCommand checks the network and runs
 * checkLoginbyUserName, which validates the phone and registers the pair through
 * Insert_UserLogin_First. On success it forwards the updated result to
 * Login_CodeKichHoatViewModel. Item is filled only by navigation, so the page expects to be
 * reached from LoginViewModel.
 */
using System;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Member;
using AppDashBoard.ViewModels.Dashboard;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Xamarin.Forms;
using System.Diagnostics;

namespace AppDashBoard.ViewModels.Member
{
    public class Login_EmailPhoneViewModel : ViewModelBase
    {
        private string _email;
        private string _phone;
        private  ICommon _common;
        private readonly IAppSettings _appSetting;
        public string Email
        {
            get { return _email; }
            set { SetProperty(ref _email, value); }
        }
        public string Phone
        {
            get { return _phone; }
            set { SetProperty(ref _phone, value); }
        }

        public Login_EmailPhoneViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            _common = common;
            _appSetting = appSettings;
        }
        public Command GoBackCommand => new Command(async () =>
        {
            await NavigationService.NavigateToAsync(typeof(LoginViewModel));
        });
        public Command LoginCommand => new Command(async () =>
        {
            if (App.CheckIsNotConnect())
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng kiểm tra đường truyền mạng.", "Đóng");
                return;
            }
            try
            {
                // checkLoginbyUserName is not awaited; it resets IsBusy and the overlay itself,
                // and this catch only covers exceptions thrown before its first await.
                checkLoginbyUserName();
            }
            catch (Exception)
            {
                _common.HideLoading();
                IsBusy = false;
                Debugger.Break();
            }
        });
        public override System.Threading.Tasks.Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (parameters.ContainsKey("info"))
                {
                    // A value that is not an App_CheckUserNameIsFirst_Result makes the cast throw;
                    // the catch lets navigation continue with Item unset.
                    Item = (App_CheckUserNameIsFirst_Result)parameters["info"];
                    Email = Item.Email;
                    Phone = Item.Phone;
                }
            }
            catch (Exception)
            {

                Debugger.Break();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private async void checkLoginbyUserName()
        {
            // IsBusy guards against a second tap, and each early return below clears it again.
            if (IsBusy)
                return;
            IsBusy = true;
            if (string.IsNullOrEmpty(Phone))
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Số điện thoại không được để trống.", "Đóng");
                IsBusy = false;
                return;
            }
            // The phone must be exactly 10 characters, e.g. "0912345678"; "091234567" (9
            // characters) is rejected. Only the length is checked, not which characters are used.
            if (Phone.Length != 10)
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Số điện thoại không đúng.", "Đóng");
                IsBusy = false;
                return;
            }
            _common.ShowLoading("Đang xử lý");
            UserLogin_Result checkInsert = null;
            try
            {
                // The call sends Item.UserName with the edited Email and Phone. An exception
                // leaves checkInsert null and ends in the generic error alert.
                checkInsert = await MemberDb.Insert_UserLogin_First(Item.UserName, Email, Phone);
            }
            catch (Exception)
            {
                Debugger.Break();
            }
            if (checkInsert != null)
            {
                if (checkInsert.Success)
                {
                    var param = new NavigationParameters();
                    // The edits are written back into Item because the code page takes its Phone
                    // from the passed result and checks the code against that number.
                    Item.Email = Email;
                    Item.Phone = Phone;
                    param.Add("info", Item);
                    await NavigationService.NavigateToAsync(typeof(Login_CodeKichHoatViewModel), param);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", checkInsert.Message, "Đóng");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Có lỗi xảy ra. Vui lòng thử lại.", "Đóng");
            }
            _common.HideLoading();
            IsBusy = false;
        }
        /// <summary>
        /// Set only in OnNavigationAsync; checkLoginbyUserName reads UserName from it.
        /// </summary>
        public App_CheckUserNameIsFirst_Result Item { get; private set; }
    }
}
