/*
 * Shows and edits the signed-in user's profile and avatar. Navigation loads the profile from
 * MemberDb by the stored UserID. ClickShowAction lets the user take or pick a photo, which is
 * previewed through ImgShow and kept in ImgFile. CapNhatCommand uploads that photo, if there is
 * one, saves the profile fields and refreshes the stored name and avatar. Success is announced to
 * subscribers through MessagingCenter with the "sendInfoUser" message.
 */
using System;
using System.Threading.Tasks;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Member;
using AppDashBoard.Models.Realm_data;
using AppDashBoard.Services.Files;
using AppDashBoard.ViewModels.Dashboard;
using NugetNavigation;
using NugetNavigation.Mvvm.Commands;
using NugetNavigation.Mvvm;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Member
{
    public class ThongTinCaNhanViewModel : ViewModelBase
    {
        private readonly IFileServices fileServices;
        private string _matKhau;
        public string MatKhau
        {
            get { return _matKhau; }
            set { SetProperty(ref _matKhau, value); }
        }
        private string _matKhauMoi;
        public string MatKhauMoi
        {
            get { return _matKhauMoi; }
            set { SetProperty(ref _matKhauMoi, value); }
        }
        private string _nhapLaiMatKhauMoi;
        public string NhapLaiMatKhauMoi
        {
            get { return _nhapLaiMatKhauMoi; }
            set { SetProperty(ref _nhapLaiMatKhauMoi, value); }
        }
        private string _messageDoiMK;
        public string MessageDoiMK
        {
            get { return _messageDoiMK; }
            set { SetProperty(ref _messageDoiMK, value); }
        }

        ICommon _common;
        public Command CapNhatCommand => new Command(async () =>
        {
            _common.ShowLoading("Đang xử lý");
            try
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    string a = "";
                    // Without a new photo, a stays empty, so urlAvatar is empty and the stored
                    // avatar settings are left unchanged after the save.
                    if (ImgFile != null)
                    {
                        a = await fileServices.UploadFile(ImgFile.Path, "UserImg_", false);
                    }
                    // urlAvatar joins the portal address to the ReplaceImg form of the uploaded
                    // path, or is empty when nothing was uploaded.
                    string urlAvatar = (!string.IsNullOrEmpty(a) && a != "") ? ("http://portal.example/App.Portal/website/" + _common.ReplaceImg(a)) : "";
                    // The profile fields come from UserInfo, which the bound page edits. The image
                    // argument is ReplaceImg of the upload result and is passed even when empty.
                    if (await MemberDb.ChangeThongTinUser(App._appSetting.UserID.ToString(), this.UserInfo.FullName, this.UserInfo.Email, this.UserInfo.Address, this.UserInfo.Phone, _common.ReplaceImg(a), this.UserInfo.ChucVuID))
                    {
                        App._appSetting.FullName = this.UserInfo.FullName;
                        if (urlAvatar != "")
                        {
                            // The constructor shows Base64Avatar the next time this page opens.
                            // Both it and URLAvatar change only after a new upload.
                            App._appSetting.Base64Avatar = _common.ConvertURLToBase64(urlAvatar);

                            App._appSetting.URLAvatar = urlAvatar;
                        }

                        LoginObject o = new LoginObject
                        {
                            UseName = App._appSetting.UserName,
                            AvataBase64 = App._appSetting.Base64Avatar,
                        };

                        // Subscribers to "sendInfoUser" are notified after FullName and the avatar
                        // settings are updated, so they read the new values.
                        MessagingCenter.Send<string>("sendInfoUser", "sendInfoUser");

                        _common.Alert("Thông báo", "Cập nhật thành công.", "Chấp nhận");
                    }
                    else
                    {
                        _common.Alert("Thông báo", "Cập nhật không thành công.", "Chấp nhận");
                    }
                    // Edit mode ends after either result. An exception skips this line and goes to
                    // the catch, leaving IsEdit as it was.
                    IsEdit = false;
                    _common.HideLoading();
                    IsBusy = false;
                }
            }
            catch (Exception x)
            {
                _common.HideLoading();
                IsBusy = false;
                Console.WriteLine(x);
            }
        });
        private bool _isEdit;
        public bool IsEdit
        {
            get { return _isEdit; }
            set { SetProperty(ref _isEdit, value); }
        }

        private App_GetThongTinUser _userInfo;
        public App_GetThongTinUser UserInfo
        {
            get { return _userInfo; }
            set { SetProperty(ref _userInfo, value); }
        }
        private async void InitData(IAppSettings appSetting)
        {
            try
            {
                var info = await MemberDb.GetThongTinUser(appSetting.UserID.ToString());
                if (info != null)
                {
                    UserInfo = info;
                    if (UserInfo != null)
                    {
                        // A missing birth date defaults to today's date, so the bound date field
                        // has a value.
                        if (UserInfo.NgaySinh == null)
                        {
                            UserInfo.NgaySinh = DateTime.Now.Date;
                        }
                        UserInfo.Avatar = this.UserInfo.Avatar;
                        // ImgShow switches from the cached Base64 avatar to the server image
                        // address once the profile arrives.
                        ImgShow = "http://portal.example/App.Portal/website/" + App._common.ReplaceImg(UserInfo.Avatar);
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x);
            }
        }
        public DelegateCommand ClickShowAction { get; private set; }
        public ThongTinCaNhanViewModel(INavigationService navigationService, ICommon common, IFileServices fileServices) : base(navigationService)
        {
            // Until InitData finishes, the preview shows the cached Base64Avatar, and UserInfo is
            // an empty object so bindings have something to read.
            ImgShow = App._appSetting.Base64Avatar;
            _common = common;
            this.fileServices = fileServices;
            this.UserInfo = new App_GetThongTinUser();
            ClickShowAction = new DelegateCommand(ShowActionSheet);
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // InitData is async void and not awaited. The page appears first and fills in when the
            // profile arrives; any failure is only written to the console.
            InitData(App._appSetting);
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private string _imgShow;
        public string ImgShow
        {
            get { return _imgShow; }
            set
            {
                SetProperty(ref _imgShow, value);
            }
        }
        private async void ShowActionSheet()
        {
            string[] choices = new string[] { "Chụp hình", "Album" };
            var option = await _common.ActionSheet("Chọn chức năng", "Hủy", null, choices);
            // The text of the chosen button decides the action; cancelling, or any other result,
            // does nothing.
            switch (option)
            {
                case "Chụp hình":
                    TakePhoto();
                    break;
                case "Album":
                    PhotoAlbum();
                    break;
                case "Hủy":
                    break;
            }
        }
        /// <summary>
        /// Holds the photo from the last camera or album choice; CapNhatCommand uploads it by its
        /// Path.
        /// </summary>
        private MediaFile ImgFile;
        private async void TakePhoto()
        {
            // ImgFile takes the result either way, but ImgShow changes only when a file comes
            // back.
            ImgFile = await _common.TakePhoto();
            if (ImgFile != null)
            {
                ImgShow = ImgFile.Path;
            }
        }
        private async void PhotoAlbum()
        {
            ImgFile = await _common.PickPhoto();
            if (ImgFile != null)
            {
                ImgShow = ImgFile.Path;
            }
        }
    }
}
