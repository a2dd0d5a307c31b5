/*
 * Lets the user enter processing text for one document and save it. `OnNavigationAsync` stores the
 * ids passed by the list page, but only when both "VanBanID" and "VanBanDenID" are present.
 * `ClickSave` sends `_vanbanid` and `NoiDung` to `goSaveXuLyVanBan` behind `IsBusy` and a loading
 * dialog. A result above -1 goes back; a lower result shows a retry toast and keeps the page open.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.VanBan
{
    public class nhapNoiDungXuLyViewModel : ViewModelBase
    {
        #region khai báo
        ICommon _common;
        QuanLyVanBanDb quanLyVanBanDb;
        private string _vanbanid;
        private string _vanbandenid;

        private string _noidung;
        public string NoiDung { get => _noidung; set => SetProperty(ref _noidung, value); }

        private string _NoiDungXL_Old;
        public string NoiDungXL_Old { get => _NoiDungXL_Old; set => SetProperty(ref _NoiDungXL_Old, value); }
        #endregion

        /// <summary>
        /// Command save nội dung xử lý văn bản
        /// </summary>
        public Command ClickSave => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            this._common.ShowLoading("Đang lưu...");
	        // Only the document id and the typed text are sent; the incoming id is not part of the
	        // request.
	        var result = await quanLyVanBanDb.goSaveXuLyVanBan(_vanbanid, NoiDung);
            // A result of 0 or more is success; -1 or lower shows the retry toast.
            if (result > -1)
            {
                await this.NavigationService.NavigateBackAsync();
            }
	        else
	        {
                this._common.Toast("Lưu không thành công vui lòng thử lại....", 3000, 3, "style", "background");
            }
            this._common.HideLoading();

	        IsBusy = false;
        });

        #region contruction
        public nhapNoiDungXuLyViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            this._common = common;
	        quanLyVanBanDb = new QuanLyVanBanDb();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
	        //Truyền param
            if(parameters.ContainsKey("VanBanID") && parameters.ContainsKey("VanBanDenID"))
            {
                _vanbandenid = parameters["VanBanDenID"].ToString();
                _vanbanid = parameters["VanBanID"].ToString();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion
    }
}
