/*
 * Backs a form for replying to a reported construction violation. Opening the page with a
 * violation ID starts loading that report's details for display. Submitting checks that reply text
 * was entered, adds the stored violation ID and type code, the current time and the signed-in
 * user's details, and sends the reply. On success the page returns to the previous one with a
 * refresh flag. The ID and type code saved when the page opens are the state that the later submit
 * relies on.
 */
using AppDashBoard.Commons;
using AppDashBoard.Interfaces;
using AppDashBoard.Models;
using AppDashBoard.Services.Http;
using NugetNavigation;
using NugetNavigation.Mvvm;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using QLXayDungModule.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    internal class PhanHoiViewModel : MainViewModelBase
    {
        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IHttpService httpService;

        /// <summary>
        /// Callers must supply both keys: finding ViPhamID is taken to mean MaLoaiViPham is also
        /// present.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham";

        private string _maLoaiViPham;
        private long _viPhamXayDungID;
        private ObservableCollection<CameraQLXDModel> _danhSachMedia;
        private PhanAnhVPXD_ChiTiet_Result _chiTietViPham;

        public ICommand SubmitCommand { get; private set; }

        public ObservableCollection<CameraQLXDModel> DanhSachMedia
        {
            get => _danhSachMedia;
            set => SetProperty(ref _danhSachMedia, value);
        }

        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham
        {
            get => _chiTietViPham;
            set => SetProperty(ref _chiTietViPham, value);
        }

        public XuLy_PhanAnhVPXD_PhanHoi_Param ParamService { get; set; }

        public PhanHoiViewModel(ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb, IHttpService httpService)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.httpService = httpService;

            ParamService = new XuLy_PhanAnhVPXD_PhanHoi_Param();
            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();

            // The IsBusy check ignores repeated taps while a submit is running. Because of the
            // finally block, the loading overlay is hidden and IsBusy is cleared on every path,
            // including a failed validation and a caught exception.
            SubmitCommand = new Command(async () =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                ConfigUtils.ShowLoading();

                try
                {
                    var isOk = InputValidation();

                    if (isOk == false)
                    {
                        return;
                    }

                    await OnSubmitCommand();
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, this.GetType().Name, nameof(SubmitCommand));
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
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey(VIPHAMID_PARAM))
                {
                    _maLoaiViPham = parameters[MALOAIVIPHAM_PARAM].ToString();
                    // The unboxing cast needs the value to be a boxed long; a boxed int would
                    // throw InvalidCastException.
                    _viPhamXayDungID = (long)parameters[VIPHAMID_PARAM];

                    // This is not awaited, so navigation finishes before the details arrive;
                    // IsLoadingInit covers the gap.
                    InitChiTietViPham(_viPhamXayDungID);
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Runs as async void, so callers cannot await it or observe its completion.
        /// </summary>
        private async void InitChiTietViPham(long viPhamID)
        {
            IsLoadingInit = true;

            var chiTietViPham = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
            if (chiTietViPham != null)
            {
                // UrlFilePhanAnh holds file paths joined by "@". They are expanded into
                // ListURLFilePhanAnh against a fixed base address before the object is published.
                chiTietViPham.ListURLFilePhanAnh = ConfigUtils.SplitStringToListFile
                    (chiTietViPham.UrlFilePhanAnh, new string[] { "@" }, "http://portal.example/App.Portal/website/");

                // The object is assigned only once it is fully built, so bindings see the file
                // list in a single change notification. A null result leaves the previous value in
                // place.
                ChiTietViPham = chiTietViPham;
            }

            IsLoadingInit = false;
        }

        private bool InputValidation()
        {
            // Only the reply text is required; text made only of whitespace counts as missing.
            if (string.IsNullOrWhiteSpace(ParamService.NoiDungXuLy))
            {
                ConfigUtils.ToastScroll("Chưa nhập nội dung", 2000, 3, StyleToast.WARNING);
                return false;
            }

            return true;
        }

        async Task OnSubmitCommand()
        {
            // These fields are filled at submit time, so NgayXuLy records the moment of
            // submission. Any values set earlier on ParamService are overwritten.
            ParamService.ViPhamXayDungID = _viPhamXayDungID;
            ParamService.MaLoaiViPham = _maLoaiViPham;
            ParamService.NgayXuLy = DateTime.Now;
            ParamService.CanBoXuLy = ConfigUtils.GetUserName();
            ParamService.TenCanBoXuLy = ConfigUtils.GetFullName();

            ParamService.MaDonVi = ConfigUtils.GetMaDonVi();
            ParamService.DonViID = ConfigUtils.GetDonViID();
            ParamService.UserID = ConfigUtils.GetUserID();

            var response = await XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_PhanHoi(ParamService);

            // The result is a nullable bool: both null and false are reported as a failed save.
            if (response.HasValue && response.Value == true)
            {
                ConfigUtils.ToastScroll("Lưu thành công", 2000, 3, StyleToast.SUCCESS);

                var navigationParameters = new NavigationParameters();
                // Refresh_Page tells the previous page to reload after a successful reply.
                navigationParameters.Add("Refresh_Page", true);
                await NavigationService.NavigateBackAsync(navigationParameters);
            }
            else
            {
                ConfigUtils.ToastScroll("Lưu không thành công", 2000, 3, StyleToast.FAIL);
            }
        }
    }
}
