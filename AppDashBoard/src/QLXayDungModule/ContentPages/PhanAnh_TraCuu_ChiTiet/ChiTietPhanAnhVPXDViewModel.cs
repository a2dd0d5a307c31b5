/*
 * Shows the details of one reported construction violation and sends the user on to the screens
 * that process it. When the page is opened going forward, the navigation parameters decide whether
 * processing actions are offered (IsXuLyPhanAnh, ScreenXuLy) and which violation ID to load.
 * InitChiTietViPham fetches that record through TraCuuPhanAnhVPXDDb, expands its joined file field
 * into a list, and publishes the result through ChiTietViPham and IsHaveData. Each command checks
 * and sets IsBusy, so a tap that arrives while another command is running is ignored.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using QLXayDungModule.Models;
using ShareXayDung.Enums;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    class ChiTietPhanAnhVPXDViewModel : MainViewModelBase
    {
        /// <summary>
        /// VIPHAMID_PARAM is both read from the incoming parameters and passed on to every
        /// processing page that XuLyCommand opens.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string NOTIFICATIONTYPE_PARAM = "NotificationType";

        public readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        public readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;

        /// <summary>
        /// Set only in OnNavigationAsync and read by InitChiTietViPham, so RefreshCommand reloads
        /// the same record that was opened.
        /// </summary>
        long viPhamID;

        PhanAnhVPXD_ChiTiet_Result _chiTietViPham;
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham
        {
            get => _chiTietViPham;
            set => SetProperty(ref _chiTietViPham, value);
        }

        bool _isXuLyPhanAnh;
        /// <summary>
        /// True only for the notification types that call for an action; the other types, and a
        /// missing type after it has been set, leave the previous value.
        /// </summary>
        public bool IsXuLyPhanAnh
        {
            get => _isXuLyPhanAnh;
            set => SetProperty(ref _isXuLyPhanAnh, value);
        }

        /// <summary>
        /// This is a plain field, so changing it does not notify bindings; it is assigned only for
        /// the processing notification types and otherwise keeps its current value.
        /// </summary>
        public LoaiScreenXuLy ScreenXuLy;

        public ICommand RefreshCommand { get; set; }

        public ICommand XuLyCommand { get; private set; }

        /// <summary>
        /// Each read of the property builds a new Command; the bound string is passed unchanged to
        /// OnNavigationFileViewer.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get
            {
                return new Command<string>(async url =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await OnNavigationFileViewer(url);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Follows the same IsBusy pattern as XemTapTinCommand, but routes the bound string to
        /// OnNavigationFileViewerAlfresco.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async url =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Both commands are built here, once per view model; the services must be set first
        /// because the commands and InitChiTietViPham use them.
        /// </summary>
        public ChiTietPhanAnhVPXDViewModel(
            ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
            IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb )
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            //Init
            RefreshCommand = new Command(async () =>
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                // ConfigureAwait(true) keeps the continuation on the UI context so IsBusy is reset
                // on the UI thread, also when the load throws.
                try
                {
                    await InitChiTietViPham().ConfigureAwait(true);
                }
                finally
                {
                    IsBusy = false;
                }
                return;
            });

            // Every case adds the same two parameters, the violation ID under VIPHAMID_PARAM and
            // MaLoaiViPham under its property name, and differs only in the target page. For
            // example, LoaiXL = TinRac with ID 42 opens TinRacViewModel with ViPhamID = 42. A
            // LoaiXL value that has no case adds nothing, opens nothing, and only clears IsBusy.
            XuLyCommand = new Command<XuLyParam>(async (item) =>
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;

                NugetNavigation.NavigationParameters param = new NugetNavigation.NavigationParameters();
                switch (item.LoaiXL)
                {
                    case LoaiXuLy.LapBienBan:
                        param.Add(VIPHAMID_PARAM, item.ID);
                        param.Add(nameof(QLXayDungModule.Models.XuLyParam.MaLoaiViPham), item.MaLoaiViPham);
                        await this.NavigationService.NavigateToAsyncWithPage(typeof(ContentPages.PhanAnh_LapBienBan_XuLy.LapBienBanViewModel), param, 1);
                        break;

                    case LoaiXuLy.ChuyenBienBan:
                        param.Add(VIPHAMID_PARAM, item.ID);
                        param.Add(nameof(QLXayDungModule.Models.XuLyParam.MaLoaiViPham), item.MaLoaiViPham);
                        await this.NavigationService.NavigateToAsyncWithPage(typeof(ContentPages.PhanAnh_LapBienBan_XuLy.ChuyenBienBanViewModel), param, 1);
                        break;

                    case LoaiXuLy.PhanHoi:
                        param.Add(VIPHAMID_PARAM, item.ID);
                        param.Add(nameof(QLXayDungModule.Models.XuLyParam.MaLoaiViPham), item.MaLoaiViPham);
                        await this.NavigationService.NavigateToAsyncWithPage(typeof(ContentPages.PhanAnh_LapBienBan_XuLy.PhanHoiViewModel), param, 1);
                        break;

                    case LoaiXuLy.TinRac:
                        param.Add(VIPHAMID_PARAM, item.ID);
                        param.Add(nameof(QLXayDungModule.Models.XuLyParam.MaLoaiViPham), item.MaLoaiViPham);
                        await this.NavigationService.NavigateToAsyncWithPage(typeof(ContentPages.PhanAnh_LapBienBan_XuLy.TinRacViewModel), param, 1);
                        break;

                    case LoaiXuLy.XuLyTaiCho:
                        param.Add(VIPHAMID_PARAM, item.ID);
                        param.Add(nameof(QLXayDungModule.Models.XuLyParam.MaLoaiViPham), item.MaLoaiViPham);
                        await this.NavigationService.NavigateToAsyncWithPage(typeof(ContentPages.PhanAnh_LapBienBan_XuLy.XuLyTaiChoViewModel), param, 1);
                        break;

                    case LoaiXuLy.LapQuyetDinh:
                        param.Add(VIPHAMID_PARAM, item.ID);
                        param.Add(nameof(QLXayDungModule.Models.XuLyParam.MaLoaiViPham), item.MaLoaiViPham);
                        await this.NavigationService.NavigateToAsyncWithPage(typeof(ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD.LapQuyetDinhViewModel), param, 1);
                        break;
                }

                // Cleared only after the awaited navigation returns, so a second tap during the
                // transition is ignored.
                IsBusy = false;
                return;
            });
        }

        /// <summary>
        /// Runs only for Forward navigation; returning to this page keeps the loaded record and the
        /// flags without reloading.
        /// </summary>
        public override Task OnNavigationAsync(NugetNavigation.INavigationParameters parameters, NugetNavigation.NavigationType navigationType)
        {
            if (navigationType == NugetNavigation.NavigationType.Forward)
            {
                //Lấy trạng thái của screen
                if (parameters.ContainsKey(NOTIFICATIONTYPE_PARAM))
                {
                    // The parameter is converted to a string and parsed into NotificationType. The
                    // three Screen0101xx/0102xx/0103xx cases map to XuLy, Screen010401 maps to
                    // LapQuyetDinh, and Screen010501 or any other value hides the actions.
                    switch (AppDashBoard.Commons.ExtensionMethods.ParseEnum<NotificationType>(parameters[NOTIFICATIONTYPE_PARAM].ToString()))
                    {
                        case NotificationType.Screen010101:
                        case NotificationType.Screen010201:
                        case NotificationType.Screen010301:
                            ScreenXuLy = LoaiScreenXuLy.XuLy;
                            IsXuLyPhanAnh = true;
                            break;

                        case NotificationType.Screen010401:
                            ScreenXuLy = LoaiScreenXuLy.LapQuyetDinh;
                            IsXuLyPhanAnh = true;
                            break;

                        case NotificationType.Screen010501:
                        default:
                            IsXuLyPhanAnh = false;
                            break;
                    }
                }

                if (parameters.ContainsKey(VIPHAMID_PARAM))
                {
                    // The value must be a decimal integer in int range or int.Parse throws; the
                    // result is widened into the long field.
                    viPhamID = int.Parse(parameters[VIPHAMID_PARAM].ToString());
                    // This call is not awaited, so the page finishes navigating while the load
                    // runs, and IsBusy is not set for it.
                    InitChiTietViPham();
                }

            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        async Task InitChiTietViPham()
        {
            // The black-masked loading overlay covers the page until the finally block hides it.
            ConfigUtils.ShowLoading(maskType: MaskType.Black);

            try
            {
                PhanAnhVPXD_ChiTiet_Result data = await this.TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
                if (data != null)
                {
                    // The joined file field, the "@" separator and a base address are passed to
                    // ConfigUtils.SplitStringToListFile; its result is stored on data before
                    // ChiTietViPham is assigned, so bindings receive the record with its file list
                    // already filled.
                    data.ListURLFilePhanAnh = ConfigUtils.SplitStringToListFile(data.UrlFilePhanAnh, new string[] { "@" }, "http://portal.example/App/website/");
                    ChiTietViPham = data;
                    IsHaveData = true;
                }
                else
                {
                    // When no record is found, only IsHaveData changes, and ChiTietViPham keeps
                    // whatever it last held.
                    IsHaveData = false;
                }
            }
            finally
            {
                // Runs when ChiTietPhanAnh throws too, so the loading mask never stays on screen.
                ConfigUtils.HideLoading();
            }
        }
    }    
}
