/*
 * Lets the user edit the start and completion dates of one construction permit and save them.
 * Navigation supplies the permit item, whose two dates fill the bindable properties. The submit
 * command checks input and blocks re-entry, then runs the save under a loading mask. Saving fills
 * one parameter object, sends it to the database interface and, on success, navigates back.
 */
using Acr.UserDialogs;
using NugetNavigation;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    // Cập nhật ngày khởi công - ngày hoàn thành
    class CapNhatCongTrinhViewModel : MainViewModelBase
    {
        /// <summary>
        /// OnSubmitCommand reads the item's ID, so the calling page must pass the item under this
        /// key.
        /// </summary>
        public const string GIAYPHEPXDITEM_PARAM = "GiayPhepXayDungItem";
        GiayPhepXayDungGetLst_Result GiayPhepXayDungItem { get; set; }
        private readonly IGiayPhepXayDungDb giayPhepXayDungDb;

        private DateTime? _ngayHoanThanh = null;
        public DateTime? NgayHoanThanh
        {
            get { return _ngayHoanThanh; }
            set { SetProperty(ref _ngayHoanThanh, value); }
        }
        private DateTime? _ngayKhoiCong = null;
        public DateTime? NgayKhoiCong
        {
            get { return _ngayKhoiCong; }
            set { SetProperty(ref _ngayKhoiCong, value); }
        }
        public GiayPhepXayDungGetUpd_Param ParamService { get; set; } = null;
        public ICommand SubmitCommand { get; private set; }
        public CapNhatCongTrinhViewModel(IGiayPhepXayDungDb giayPhepXayDungDb)
        {
            this.giayPhepXayDungDb = giayPhepXayDungDb;
            // Created once and reused, and each submit overwrites all six fields before the call.
            ParamService = new GiayPhepXayDungGetUpd_Param();
            SubmitCommand = new Xamarin.Forms.Command(async () =>
            {
                #region UserControl
                // Rejected only when both dates are empty, so a single chosen date is enough and
                // the other is sent as null.
                if (NgayKhoiCong == null && NgayHoanThanh == null)
                {
                    ConfigUtils.ToastScroll(alertContent: "Chưa chọn ngày", duration: 2000, textSize: 3, style: AppDashBoard.Interfaces.StyleToast.WARNING, colorHex: "#00C853");
                    return;
                }
                #endregion
                // Checked after validation so a second tap during a save returns without sending
                // again.
                if (IsBusy)
                    return;
                try
                {
                    IsBusy = true;
                    ConfigUtils.ShowLoading(maskType: MaskType.Black);
                    await OnSubmitCommand();
                }
                catch (Exception ex)
                {
                    // Errors from saving or navigating back are logged but not shown, and finally
                    // still hides the mask and clears IsBusy.
                    AppDashBoard.Commons.WriteLogApp.ExceptionLog(ex, "CapNhatCongTrinhViewModel", "SubmitCommand");
                }
                finally
                {
                    ConfigUtils.HideLoading();
                    IsBusy = false;
                }                
            });
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey(GIAYPHEPXDITEM_PARAM))
            {
                // The cast needs a GiayPhepXayDungGetLst_Result, and the edited dates start from
                // the item's stored values.
                GiayPhepXayDungItem = (GiayPhepXayDungGetLst_Result)parameters[GIAYPHEPXDITEM_PARAM];
                NgayHoanThanh = GiayPhepXayDungItem.NgayHoanThanh;
                NgayKhoiCong = GiayPhepXayDungItem.NgayKhoiCong;
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private async Task OnSubmitCommand()
        {
            ParamService.GiayPhepXayDungID = GiayPhepXayDungItem.ID;
            ParamService.NgayHoanThanh = NgayHoanThanh;
            ParamService.NgayKhoiCong = NgayKhoiCong;
            ParamService.MaDonVi = ConfigUtils.GetMaDonVi();
            ParamService.DonViID = ConfigUtils.GetDonViID();
            ParamService.UserID = ConfigUtils.GetUserID();
            bool? result = await giayPhepXayDungDb.GiayPhepXayDung_UpdNgayHoanThanh_NgayKhoiCong(ParamService);            
            // A null or false result counts as failure, so the page stays open with a failure
            // toast.
            if (result != null && result == true)
            {
                ConfigUtils.ToastScroll(alertContent: "Lưu thành công", duration: 2000, textSize: 3, style: AppDashBoard.Interfaces.StyleToast.SUCCESS, colorHex: "#00C853");
                NavigationParameters navigationParameters = new NavigationParameters();
                // Asks the previous page to reload so it shows the new dates.
                navigationParameters.Add("Refresh_Page", true);
                await NavigationService.NavigateBackAsync(navigationParameters);
                return;
            }
            ConfigUtils.ToastScroll(alertContent: "Lưu không thành công", duration: 2000, textSize: 3, style: AppDashBoard.Interfaces.StyleToast.FAIL, colorHex: "#00C853");
        }
    }
}
