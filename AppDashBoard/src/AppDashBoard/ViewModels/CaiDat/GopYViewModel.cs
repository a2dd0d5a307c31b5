/*
 * Sends the text typed on the feedback page to the server with the signed-in user's name and full
 * name. Before any call it stops on three cases: a send already running, a blank text, or no
 * network. On success it clears the text and navigates back with IsReload set to true. A false or
 * null result only shows the failure alert and keeps the text for another try.
 */
using System;
using System.Windows.Input;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using NugetNavigation;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.CaiDat
{
    /// <summary>
    /// View model for sending a feedback text (GopYView). An empty text is refused; a sent text
    /// returns to the feedback list, which reloads.
    /// </summary>
    public class GopYViewModel : ViewModelBase
    {
        private readonly ICommon _common;
        private readonly IAppSettings _appSetting;
        private string _noiDung;
        public string NoiDung
        {
            get { return _noiDung; }
            set { SetProperty(ref _noiDung, value); }
        }

        public GopYViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            _common = common;
            _appSetting = appSettings;
            Title = "Góp ý";
        }

        /// <summary>
        /// A new Command is built on every read of this property. Repeated taps are held off by the
        /// IsBusy check, because IsBusy is set before the call and cleared in finally; the command
        /// has no CanExecute.
        /// </summary>
        public ICommand GoSave => new Command(async () =>
        {
            if (IsBusy)
                return;
            if (string.IsNullOrWhiteSpace(NoiDung))
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng nhập nội dung góp ý.", "Đóng");
                return;
            }
            if (App.CheckIsNotConnect())
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Vui lòng kiểm tra đường truyền mạng.", "Đóng");
                return;
            }
            IsBusy = true;
            try
            {
                _common.ShowLoading("Đang gửi góp ý");
                // The text is trimmed before sending, so "  abc " goes out as "abc". Because the
                // test below is result == true, a null result is treated as a failure, the same as
                // false.
                bool? result = await DashBoardMainDb.GuiGopY(_appSetting.UserName, _appSetting.FullName, NoiDung.Trim());
                _common.HideLoading();
                if (result == true)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Gửi góp ý thành công.", "Đóng");
                    NoiDung = "";
                    await NavigationService.NavigateBackAsync(new NavigationParameters { { "IsReload", true } });
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Gửi góp ý không thành công.", "Đóng");
                }
            }
            catch (Exception ex)
            {
                // The spinner must be hidden here too, since an exception from the call skips the
                // HideLoading above. In this case the user gets no alert, only the log entry.
                _common.HideLoading();
                WriteLogApp.ExceptionLog(ex, nameof(GopYViewModel), nameof(GoSave));
            }
            finally
            {
                IsBusy = false;
            }
        });
    }
}
