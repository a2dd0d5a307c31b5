/*
 * Loads and shows the detail of one record whose ID arrives in the "ViPhamID" navigation
 * parameter, and offers a few actions on it. On first navigation InItData fetches the record in
 * the background, adds the portal website prefix to each non-empty attachment path (URL1 to URL3)
 * and publishes it through ChiTiet_PhanAnhHoSo. The commands work on that record: QuanTamCommnand
 * sends the stored ID with the current user and unit and reads back IsQuanTam, and XemMediaCommand
 * passes the attachment links to the media modal. Each command checks and sets IsBusy, so a second
 * tap while one is running is ignored.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.ViewModels.Modal;
using NugetNavigation;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.PhanAnhHoSo
{
    class PhanAnhHS_DetailViewModel : ViewModelBase
    {
        string hosoID;

        Models.ViPhamDetail _chitiet_PhanAnhHoSo;

        bool _isQuanTam;

        public PhanAnhHS_DetailViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public bool IsQuanTam
        {
            get { return _isQuanTam; }
            set { SetProperty(ref _isQuanTam, value); }
        }
        public Models.ViPhamDetail ChiTiet_PhanAnhHoSo
        {
            get { return _chitiet_PhanAnhHoSo; }
            set { SetProperty(ref _chitiet_PhanAnhHoSo, value); }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // The ID is kept in a field because QuanTamCommnand needs it later, long after the
                // navigation parameters are gone.
                hosoID = parameters["ViPhamID"].ToString();
                // InItData is async void and not awaited, so navigation finishes at once and the
                // view follows progress through IsLoadingInit and IsHaveData.
                InItData(hosoID);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// quan tam
        /// </summary>
        public Command QuanTamCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var _thamgiagiaoviec = await PhanAnhVPTTDb.HoSoQuanTam(hosoID, App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                    // The null-conditional covers both a null result and an empty list; in those
                    // cases IsQuanTam keeps its previous value, and only the first row is ever
                    // read.
                    if (_thamgiagiaoviec?.FirstOrDefault() != null)
                    {
                        IsQuanTam = _thamgiagiaoviec.FirstOrDefault().IsQuanTam;
                    }
                    IsBusy = false;
                });
            }
        }
        async void InItData(string viPhamID)
        {
            try
            {
                IsLoadingInit = true;
                // IsHaveData is set to true for the length of the load so the view shows no empty
                // state too early; its real value is worked out once the call returns.
                IsHaveData = true;

                Models.ViPhamDetail data = await DashBoardMainDb.ThongKePhanAnhHoSo_ChiTiet(viPhamID);
                if (data != null)
                {
                    // Only non-empty paths get the prefix, so an empty slot stays empty and
                    // XemMediaCommand leaves it out.
                    if (!string.IsNullOrEmpty(data.URL1)) { data.URL1 = "http://portal.example/App.Portal/website/" + data.URL1; }
                    if (!string.IsNullOrEmpty(data.URL2)) { data.URL2 = "http://portal.example/App.Portal/website/" + data.URL2; }
                    if (!string.IsNullOrEmpty(data.URL3)) { data.URL3 = "http://portal.example/App.Portal/website/" + data.URL3; }
                    ChiTiet_PhanAnhHoSo = data;
                }
                // A null result does not clear a record that was loaded earlier, so IsHaveData is
                // false only when nothing has ever been loaded.
                IsHaveData = ChiTiet_PhanAnhHoSo != null ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // The failure path works out IsHaveData the same way, so an earlier record stays
                // visible after a failed reload.
                IsHaveData = ChiTiet_PhanAnhHoSo != null ? true : false;
                IsLoadingInit = false;
            }
        }
        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }

        public ICommand XemMediaCommand
        {
            get
            {
                return new Command<object>(async (item) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    // The tapped item's "Vitri" value becomes the "Pos" parameter for the modal,
                    // and a missing value gives null.
                    int? Pos = (int?)App._common.GetValObjDy(item, "Vitri");
                    string UrlVideo = (string)App._common.GetValObjDy(item, "Url");


                    // The list keeps the order URL1, URL2, URL3 and drops empty entries. For
                    // example, if URL1 is empty, URL2 becomes element 0 and URL3 element 1.
                    System.Collections.Generic.List<string> imgUrlList = new System.Collections.Generic.List<string>();

                    if (!string.IsNullOrEmpty(ChiTiet_PhanAnhHoSo?.URL1)) { imgUrlList.Add(ChiTiet_PhanAnhHoSo?.URL1); }

                    if (!string.IsNullOrEmpty(ChiTiet_PhanAnhHoSo?.URL2)) { imgUrlList.Add(ChiTiet_PhanAnhHoSo?.URL2); }

                    if (!string.IsNullOrEmpty(ChiTiet_PhanAnhHoSo?.URL3)) { imgUrlList.Add(ChiTiet_PhanAnhHoSo?.URL3); }


                    param.Add("ImgURL", imgUrlList);
                    param.Add("Loai", "Link");
                    param.Add("Pos", Pos);
                    await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), param);
                    IsBusy = false;
                });
            }
        }
    }
}
