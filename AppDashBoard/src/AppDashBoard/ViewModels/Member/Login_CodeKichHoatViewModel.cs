/*
 * Handles the verification-code step of a first sign-in. OnNavigationAsync takes the account
 * result passed as "info" and shows its phone. GoKichHoat asks the server again, through
 * Insert_UserLogin_First, to send a code. LoginCommand checks the entered code and, when the
 * server accepts it, copies the account into the app settings and opens WaitingPageViewModel. Item
 * must be set by navigation before either command runs, since both read it without a null check.
 * GoBackCommand returns to LoginViewModel.
 */
using System;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Member;
using AppDashBoard.ViewModels.Dashboard;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Member
{
    public class Login_CodeKichHoatViewModel : ViewModelBase
    {
        private string _phone;
        private string _code;
        private string _title;
        private ICommon _common;
        private readonly IAppSettings _appSetting;
        public string Phone
        {
            get { return _phone; }
            set { SetProperty(ref _phone, value); }
        }
        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }
        public string TitleMessage
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        /// <summary>
        /// The account result from the previous page; its Phone and UserName feed both the code
        /// check and the resend.
        /// </summary>
        AppDashBoard.Models.Member.App_CheckUserNameIsFirst_Result Item { get; set; }

        public Login_CodeKichHoatViewModel(INavigationService navigationService, ICommon common, IAppSettings appSetting) : base(navigationService)
        {
            _common = common;
            _appSetting = appSetting;
            
        }
        public override System.Threading.Tasks.Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Without an "info" key, Item stays null and Phone and TitleMessage keep their
            // previous values.
            if (parameters.ContainsKey("info"))
            {
                Item = (AppDashBoard.Models.Member.App_CheckUserNameIsFirst_Result)parameters["info"];
                Phone = Item.Phone;
                TitleMessage = "Vui lòng nhập mã xác thực. Mã xác thực đã được gửi tới số điện thoại mà bạn đã đăng ký.";
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command GoBackCommand => new Command(async () =>
        {
            await NavigationService.NavigateToAsync(typeof(LoginViewModel));
        });
        public Command LoginCommand => new Command(async () =>
        {
            try
            {
                if (App.CheckIsNotConnect())
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng kiểm tra đường truyền mạng.", "Đóng");
                    return;
                }
                // Checks run in order: network, then empty code, then length. Lengths 1 to 3 are
                // rejected, so a 4-character code such as "1234" passes and goes to the server.
                if (string.IsNullOrEmpty(Code))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng nhập mã kích hoạt.", "Đóng");
                    return;
                }
                if (Code?.Length <= 3)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Mã kích hoạt bao gồm 6 ký tự.", "Đóng");
                    return;
                }
                // checkLoginbyUserName is async void and handles its own errors; the catch here
                // only sees exceptions thrown before its first await.
                checkLoginbyUserName();
            }
            catch (Exception)
            {
                _common.HideLoading();
                System.Diagnostics.Debugger.Break();
            }
        });
        public Command GoKichHoat => new Command(async () =>
        {
            if (App.CheckIsNotConnect())
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng kiểm tra đường truyền mạng.", "Đóng");
                return;
            }
            // The network check comes before the IsBusy guard, so it runs on every tap.
            if (IsBusy)
                return;
            IsBusy = true;
            _common.ShowLoading("Đang xử lý");
            UserLogin_Result checkInsert = null;
            try
            {
                // An exception here leaves checkInsert null, which leads to the generic error
                // alert below instead of ending the command.
                checkInsert = await MemberDb.Insert_UserLogin_First(Item.UserName, Item.Email, Item.Phone);
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
            if (checkInsert != null)
            {
                // On success only the prompt text changes, and the user stays on this page to type
                // the new code. A failure shows the server's own message.
                if (checkInsert.Success)
                {
                    TitleMessage = "Mã xác thực đã được gửi tới số điện thoại mà bạn đăng ký.";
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
            // The overlay and IsBusy are released on every path past the guard, since none of
            // those paths returns early.
            _common.HideLoading();
            IsBusy = false;
        });
        private async void checkLoginbyUserName()
        {
            try
            {
                _common.ShowLoading("Đang xử lý");
                // Phone comes from Item, so the code is checked against the number the previous
                // page passed in, not one typed here.
                var check = await MemberDb.CheckCodeByUser_Login(Phone, Code);
                if (check == true)
                {
                    var param = new NavigationParameters();
                    DangKyUser userInfo = new DangKyUser();
                    // DonViID and User_PortalID are read with .Value, so a null value on the
                    // server result throws and ends in the catch below.
                    userInfo.DonViID = Item.DonViID.Value;
                    userInfo.FullName = Item.FullName;
                    userInfo.TenDonVi = Item.MaDonVi;
                    userInfo.ThongBao = Item.ThongBao;
                    userInfo.UrlImage = Item.UrlImage;
                    userInfo.UserID = Item.UserID;
                    userInfo.User_PortalID = Item.User_PortalID.Value;
                    userInfo.RoleName = Item.RoleName;
                    // VersionCurrent goes to App._appSetting, while the account fields below go to
                    // the injected _appSetting.
                    App._appSetting.VersionCurrent = VersionTracking.CurrentVersion;
                    _appSetting.UserID = Item.UserID;
                    _appSetting.UserName = Item.UserName;
                    _appSetting.DonViID = Item.DonViID.Value;
                    _appSetting.FullName = Item.FullName;
                    // IsLogin is set together with the user, unit and role fields. These writes
                    // stay in place even if a later step throws.
                    _appSetting.IsLogin = true;
                    _appSetting.TenDonVi = Item.MaDonVi;
                    _appSetting.TenChucVu = Item.TenChucVu;
                    _appSetting.PortalID = Item.User_PortalID.Value;
                    _appSetting.RoleName = Item.RoleName;
                    _appSetting.PhuongXaID = Item.PhuongXaID;
                    _appSetting.QuanHuyenID = Item.QuanHuyenID;
                    _appSetting.MaPhuongXa = Item.MaPhuongXa;
                    _appSetting.RoleNameXayDung = Item.RoleNameXayDung;
                    // MaDonVi fills both TenDonVi and MaDonViQLXD, as it also fills
                    // userInfo.TenDonVi above.
                    _appSetting.MaDonViQLXD = Item.MaDonVi;
                    _appSetting.MasterID = Item.User_MasterID;
                    // PhongBanID is optional: null becomes 0, and a present value is cast to int.
                    _appSetting.PhongBanID = Item.PhongBanID.HasValue ? (int)Item.PhongBanID.Value : 0;
                    param.Add("UserInfo", userInfo);
                    // Same token step as in LoginViewModel: the result is kept in Token_Old only
                    // when non-empty.
                    string Token = await DependencyService.Get<AppDashBoard.Interfaces.ITextToPlatform>().Speak("YOUR_FCM_SENDER_ID");
                    if (!string.IsNullOrEmpty(Token))
                    {
                        App._appSetting.Token_Old = Token;
                    }
                    // The overlay is hidden before navigating so it does not stay over the next
                    // page, which receives userInfo under "UserInfo".
                    _common.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(WaitingPageViewModel), param);
                }
                else
                {
                    _common.HideLoading();
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Mã kích hoạt không đúng. Vui lòng nhập lại.", "Đóng");
                }
            }
            catch (Exception)
            {
                // The catch hides the loading overlay and tells the user something went wrong.
                _common.HideLoading();
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Có lỗi xảy ra. Vui lòng thử lại.", "Đóng");
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
