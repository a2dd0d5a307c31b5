/*
 * View model for a page that records the handling of one reported construction violation. On a new
 * navigation it reads the violation ID and type code from the navigation parameters and loads the
 * report details in the background for display. SubmitCommand checks that handling text was
 * entered, then OnSubmitCommand fills ParamService with the stored ID and type, the current time
 * and the signed-in user's details, and sends it through XuLyPhanAnhVPXDDb. The two private fields
 * set during navigation carry state to submission, so navigation must run first.
 */
using AppDashBoard.Commons;
using AppDashBoard.Interfaces;
using AppDashBoard.Services.Http;
using NugetNavigation;
using NugetNavigation.Mvvm;
using NugetNavigation.Services;
using Plugin.FirebasePushNotification;
using Plugin.Settings;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    class TinRacViewModel : MainViewModelBase
    {
        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IHttpService httpService;

        /// <summary>
        /// Keys read from the navigation parameters; MaLoaiViPham is read only when the ViPhamID
        /// key is present.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham";

        #region Property
        /// <summary>
        /// If submit runs before navigation sets these, the ID stays 0 and the type code stays
        /// null.
        /// </summary>
        private string _maLoaiViPham;
        private long _viPhamXayDungID;
        private PhanAnhVPXD_ChiTiet_Result _chiTietViPham;
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham
        {
            get => _chiTietViPham;
            set => SetProperty(ref _chiTietViPham, value);
        }

        public ICommand SubmitCommand { get; private set; }               // Ghi nhận

        /// <summary>
        /// Created once and reused for every submission; OnSubmitCommand overwrites its ID, type,
        /// time and user fields each time, while NoiDungXuLy keeps whatever was set before
        /// submitting.
        /// </summary>
        public XuLy_PhanAnhVPXD_TinRac_Param ParamService { set; get; }

        #endregion

        public TinRacViewModel(
            ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
            IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IHttpService httpService)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.httpService = httpService;
            ParamService = new XuLy_PhanAnhVPXD_TinRac_Param();
            // The IsBusy check ignores repeated taps while a submission is running. The finally
            // block hides the loading overlay and clears IsBusy even after failed validation or a
            // logged exception.
            SubmitCommand = new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                ConfigUtils.ShowLoading();
                try
                {
                    if (!InputValidation())
                        return;
                    await OnSubmitCommand();
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, nameof(TinRacViewModel), nameof(SubmitCommand));
                }
                finally
                {
                    ConfigUtils.HideLoading();
                    IsBusy = false;
                }
            });
        }

        #region NAV PAGE
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.NewNavigation)
            {
                if (parameters.ContainsKey(VIPHAMID_PARAM))
                {
                    _maLoaiViPham = parameters[MALOAIVIPHAM_PARAM].ToString();
                    // The stored value must be a boxed long for this cast to succeed.
                    _viPhamXayDungID = (long)parameters[VIPHAMID_PARAM];
                    // Not awaited, so navigation finishes while the details load; IsLoadingInit
                    // marks the loading period.
                    InitChiTietViPham(_viPhamXayDungID);
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        private async void InitChiTietViPham(long viPhamID)
        {
            IsLoadingInit = true;
            PhanAnhVPXD_ChiTiet_Result ChiTietViPham = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
            // On a null result the displayed details keep their previous value, and IsLoadingInit
            // is still cleared.
            if (ChiTietViPham != null)
            {
                // Splits the '@'-separated file string into a list, prefixing each entry with a
                // fixed base path.
                ChiTietViPham.ListURLFilePhanAnh = ConfigUtils.SplitStringToListFile(
                        ChiTietViPham.UrlFilePhanAnh,
                        new string[] { "@" },
                        "http://files.example/App/website/");
                // Assigns through the property so SetProperty raises change notification, unlike
                // the local variable of the same name.
                this.ChiTietViPham = ChiTietViPham;
            }
            IsLoadingInit = false;
        }

        private bool InputValidation()
        {
            // Whitespace-only input counts as missing.
            if (string.IsNullOrWhiteSpace(ParamService.NoiDungXuLy))
            {
                ConfigUtils.ToastScroll("Chưa nhập nội dung", 2000, 3, StyleToast.WARNING);
                return false;
            }
            return true;
        }

        private async Task OnSubmitCommand()
        {
            ParamService.ViPhamXayDungID = _viPhamXayDungID;
            ParamService.MaLoaiViPham = this._maLoaiViPham;
            ParamService.NgayXuLy = DateTime.Now;
            ParamService.CanBoXuLy = ConfigUtils.GetUserName(); //gán username
            ParamService.TenCanBoXuLy = ConfigUtils.GetFullName();
            ParamService.MaDonVi = ConfigUtils.GetMaDonVi();
            ParamService.DonViID = ConfigUtils.GetDonViID();
            ParamService.UserID = ConfigUtils.GetUserID();
            var result = await XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_TinRac(ParamService);
            // The nullable result must be exactly true; null and false both show the failure
            // toast.
            if(result != null && result == true)
            {
                ConfigUtils.ToastScroll("Lưu thành công", 2000, 3, StyleToast.SUCCESS);
                var parameters = new NavigationParameters();
                // Sends a refresh flag back to the previous page.
                parameters.Add("Refresh_Page", true);
                await NavigationService.NavigateBackAsync(parameters);
            }
            else
                ConfigUtils.ToastScroll("Lưu không thành công", 2000, 3, StyleToast.FAIL);
        }
    }
}
