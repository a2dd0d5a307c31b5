/*
 * Edits and saves one closing text for a process id. On navigation, the "QuaTrinhID" string is
 * stored and the existing text is loaded into `NoiDung`. `ClickSave` sends that id and the current
 * text. A result above -1 returns to the previous page; otherwise a toast asks the user to retry
 * and the page stays open.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.ButPhe;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.VanBan
{
    public class XuLyVanBanViewModel : ViewModelBase
    {
        #region khai báo
        QuanLyVanBanDb quanLyVanBanDb;
        private ICommon _common;
        /// <summary>
        /// Set only from the "QuaTrinhID" parameter by a direct string cast; the list page converts
        /// the id with `ToString` so this cast works.
        /// </summary>
        private string _QuaTrinhID;

        private string _noidung;
        public string NoiDung { get => _noidung; set => SetProperty(ref _noidung, value); }
        #endregion

        #region Command
        /// <summary>
        /// Command save xử lý văn bản đến
        /// </summary>
        public Command ClickSave => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            this._common.ShowLoading("Đang lưu...");

            var result = await quanLyVanBanDb.goSaveKetThucVanBan(_QuaTrinhID, NoiDung);
            // Any result from 0 up counts as success; -1 or lower shows the retry toast.
            if (result > -1)
            {
                await this.NavigationService.NavigateBackAsync();
            }
            else
            {
                this._common.Toast("Lưu không thành công vui lòng thử lại....", 3000, 3, "style", "background");
            }
            // The loading dialog is hidden after the back navigation on success, and after the
            // toast on failure.
            this._common.HideLoading();
            IsBusy = false;
        });
        #endregion

        #region construction
        public XuLyVanBanViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            this._common = common;
	        quanLyVanBanDb = new QuanLyVanBanDb();
        }

        /// <summary>
        /// The existing text is loaded and awaited before the base call. The base task is then
        /// discarded without being awaited.
        /// </summary>
        public async override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
	        if(parameters.ContainsKey("QuaTrinhID"))
	        {
                _QuaTrinhID = (string)parameters["QuaTrinhID"];

                var data = await quanLyVanBanDb.loadDoiDung(_QuaTrinhID);

                // A null response leaves the editor empty rather than failing.
                NoiDung = data?.noiDungXuLy;

            }
            _ = base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion
    }
}
