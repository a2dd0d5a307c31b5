/*
 * Backs a page where the user sends a violation report on to a chosen receiving unit. On a new
 * navigation it reads the violation id and type code, then starts loading the unit list and the
 * violation detail. The unit command writes the chosen unit's id into ParamService. Submit checks
 * that a unit and some content are present, adds the violation and current-user fields, calls the
 * processing service, and on success returns to the previous page with a refresh flag.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.Interfaces;
using AppDashBoard.Services.Http;
using NugetNavigation;
using NugetNavigation.Mvvm;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;


namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    class ChuyenBienBanViewModel: MainViewModelBase
    {
        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IDanhMucDb danhMucDb;
        private readonly IHttpService httpService;
        #region Params
        /// <summary>
        /// Keys read by OnNavigationAsync; callers must supply both, with the id boxed as a long.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham";
        #endregion
        public ICommand SubmitCommand { get; private set; }

        private string _maLoaiViPham;
        private long _viPhamXayDungID;

        private List<DM_DonVi> _dm_DonVis;
        public List<DM_DonVi> DM_DonVis
        {
            get { return _dm_DonVis; }
            set { SetProperty(ref _dm_DonVis, value); }
        }

        PhanAnhVPXD_ChiTiet_Result _chiTietViPham;
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham
        {
            get { return _chiTietViPham; }
            set { SetProperty(ref _chiTietViPham, value); }
        }
        /// <summary>
        /// Holds the request being built; NoiDungXuLy is never assigned in this class, so it must
        /// be filled in from outside before submitting.
        /// </summary>
        public XuLy_PhanAnhVPXD_ChuyenBienBan_Param ParamService { get; set; }
        public ICommand SelectedDonViCommand { get; set; }
        public ChuyenBienBanViewModel(
            ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
            IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IHttpService httpService,
            IDanhMucDb danhMucDb)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.danhMucDb = danhMucDb;
            this.httpService = httpService;
            ParamService = new XuLy_PhanAnhVPXD_ChuyenBienBan_Param();
            // A null selection is ignored, so the previously chosen unit id stays in place.
            SelectedDonViCommand = new Command<DM_DonVi>((item) =>
            {
                if (item == null)
                    return;
                ParamService.DonViXuLyID = item.DonViID;
            });
            SubmitCommand = new Command(async () =>
            {
                // IsBusy blocks a second tap while a submission runs; the finally block clears it
                // on every path, including a failed validation.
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
                    // Exceptions are logged and swallowed, so the user gets no failure toast in
                    // that case.
                    WriteLogApp.ExceptionLog(ex, nameof(ChuyenBienBanViewModel), nameof(SubmitCommand));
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
                // Only the id key is checked; the type-code key is read without a check, and the
                // unboxing cast throws if the id was passed as an int rather than a long.
                if (parameters.ContainsKey(VIPHAMID_PARAM))
                {
                    _maLoaiViPham = parameters[MALOAIVIPHAM_PARAM].ToString();
                    _viPhamXayDungID = (long)parameters[VIPHAMID_PARAM];
                    // Both loaders are async void and are not awaited, so they run at the same
                    // time and this method returns before either finishes.
                    InitDonVi();
                    InitChiTietViPham(_viPhamXayDungID);

                }

            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private async void InitChiTietViPham(long viPhamID)
        {
            IsLoadingInit = true;
            var itemPhanAnhVPXD = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
            // A null result leaves any earlier ChiTietViPham unchanged; IsLoadingInit is still
            // reset afterwards.
            if (itemPhanAnhVPXD != null)
            {
                // Splits the stored file string on "@" into a list, with a base address passed as
                // the prefix.
                itemPhanAnhVPXD.ListURLFilePhanAnh = ConfigUtils
                    .SplitStringToListFile(itemPhanAnhVPXD.UrlFilePhanAnh,
                    new string[] { "@" }, "http://portal.example/App/website/");
                ChiTietViPham = itemPhanAnhVPXD;
            }

            IsLoadingInit = false;
        }
        private bool InputValidation()
        {
            var paramService = ParamService;
            // DonViXuLyID stays 0 until a unit is picked, so submitting before any selection fails
            // here.
            if(paramService.DonViXuLyID<=0)
            {
                ConfigUtils.ToastScroll("Chưa chọn đơn vị nhận", 2000, 3, StyleToast.WARNING, "#00C853");
                return false;
            }
            if(string.IsNullOrWhiteSpace(paramService.NoiDungXuLy))
            {
                ConfigUtils.ToastScroll("Chưa nhập nội dung", 2000, 3, StyleToast.WARNING, "#00C853");
                return false;
            }
            return true;
        }
        private async Task OnSubmitCommand()
        {
            // These fields are filled at submit time, so NgayXuLy records the moment of sending
            // rather than when the page opened.
            ParamService.ViPhamXayDungID = _viPhamXayDungID;
            ParamService.MaLoaiViPham = _maLoaiViPham;

            ParamService.NgayXuLy = DateTime.Now;
            ParamService.CanBoXuLy = ConfigUtils.GetUserName();
            ParamService.TenCanBoXuLy = ConfigUtils.GetFullName();

            ParamService.MaDonVi = ConfigUtils.GetMaDonVi();
            ParamService.DonViID = ConfigUtils.GetDonViID();
            ParamService.UserID = ConfigUtils.GetUserID();

            var result = await XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_ChuyenBienBan(ParamService);
            // The result is nullable; only true counts as success, and both null and false show
            // the failure toast.
            if (result != null && result == true)
            {
                ConfigUtils.ToastScroll("Lưu thành công", 2000, 3, StyleToast.SUCCESS, "#00C853");
                INavigationParameters param = new NavigationParameters();
                // Tells the previous page to reload its data after a successful send.
                param.Add("Refresh_Page", true);
                await NavigationService.NavigateBackAsync(param);
            }
            else ConfigUtils.ToastScroll("Lưu không thành công", 2000, 3, StyleToast.FAIL, "#00C853");

        }
        private async void InitDonVi()
        {
            // Uses the same user and unit identity that OnSubmitCommand later writes into the
            // request.
            var param = new DanhMucParam() { UserID = ConfigUtils.GetUserID(), MaDonVi = ConfigUtils.GetMaDonVi(), DonViID = ConfigUtils.GetDonViID() };
            DM_DonVis = await this.danhMucDb.GetListDonVi(param);

        }
    }
}
