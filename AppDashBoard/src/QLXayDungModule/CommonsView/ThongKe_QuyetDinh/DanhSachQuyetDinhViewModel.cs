/*
 * Shows a paged, searchable list of decision records (QuyetDinh_Lst_Result) fetched through
 * thongKeXayDungDb. Every request reuses the single ParamService object. Navigation fills its
 * filters, InitData resets the list and loads page one, and LoadMoreCommnad appends later pages
 * through ItemsTresholdReached and GetData. ItemThreshold holds the next page number, or -1 once a
 * page comes back empty or fails. The other commands open details, a chat group or a file viewer,
 * and an IsBusy check stops a second tap while one is running.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using AppDashBoard;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;
namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    public class DanhSachQuyetDinhViewModel : MainViewModelBase
    {
        private readonly IThongKeXayDungDb thongKeXayDungDb;
        private ThongKeByMaDonVi_Param ParamService { get; set; }
        public const string TINHTRANG_PARAM = "TinhTrang";
        public const string DONVIID_PARAM = "DonVi";
        public const string TUNGAY_PARAM = "TuNgay";
        public const string DENNGAY_PARAM = "DenNgay";
        private readonly ICommon common;
        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;
        public IAppSettings appSettings;
        public DanhSachQuyetDinhViewModel(IThongKeXayDungDb thongKeXayDungDb, ICommon common, ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb, IAppSettings appSettings)
        {
            // The overlay shown here is hidden by InitData's finally block or by Destroy.
            ConfigUtils.ShowLoading("Đang xử lý", MaskType.Black);
            this.thongKeXayDungDb = thongKeXayDungDb;
            this.common = common;
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            this.appSettings = appSettings;
            // User context is set once here. OnNavigationAsync and TimKiemCommand later change
            // this same instance, so every page request carries the current filters. Pages hold 10
            // items.
            ParamService = new ThongKeByMaDonVi_Param()
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                MaDonVi = ConfigUtils.GetMaDonVi(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PhuongXaID = ConfigUtils.GetPhuongXaID(),
                PageSize = 10
            };
            DSThongKe = new ObservableCollection<QuyetDinh_Lst_Result>();
            // Refreshing discards the loaded pages and starts again from page one.
            RefreshCommand = new Command(() =>
            {
                InitData();
            });
        }
        private ObservableCollection<QuyetDinh_Lst_Result> _dsThongTin;
        public ObservableCollection<QuyetDinh_Lst_Result> DSThongKe
        {
            get
            {
                return _dsThongTin;
            }
            set
            {
                SetProperty(ref _dsThongTin, value);
            }
        }
        public ICommand RefreshCommand { set; get; }
        /// <summary>
        /// Each read of this property builds a new Command, so the binding holds whichever instance
        /// it read last.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Holds the 1-based page to request next. For example, after pages 1 and 2 load it is 3.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set
            {
                SetProperty(ref _itemThreshold, value);
            }
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Filters are read only on a fresh navigation, so returning to this page keeps the
            // list already loaded.
            if (navigationType == NavigationType.New)
            {
                // DonVi is optional. The next three keys are read without a check, so the caller
                // must supply them, though the dates may be null.
                if (parameters.ContainsKey(DONVIID_PARAM))
                {
                    ParamService.MaDonViThongKe = parameters[DONVIID_PARAM]?.ToString();
                }
                ParamService.TinhTrang = parameters[TINHTRANG_PARAM].ToString();
                ParamService.TuNgay = (DateTime?)parameters[TUNGAY_PARAM];
                ParamService.DenNgay = (DateTime?)parameters[DENNGAY_PARAM];
                // InitData is async void, so the first page is still loading when IsPhanTrang is
                // set.
                InitData();
                IsPhanTrang = true;
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command GoChat
        {
            get
            {
                return new Command<DanhSachCacThongKe_Model>(async (obj) =>
                 {
                     try
                     {
                         if (IsBusy) return;
                         IsBusy = true;
                         ConfigUtils.ShowLoading("Đang xử lý", MaskType.Black);
                         // A null result means no group was returned. The user stays on this page
                         // and only the overlay is removed.
                         resultDanhSachNhom chat = await ChatsDb.CheckGroupCongViec(obj.DiaChi, "7", obj.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                         if (chat != null)
                         {
                             NavigationParameters nav = new NavigationParameters();
                             LichSuModel infoGroup = new LichSuModel();
                             infoGroup.groupCode = chat.groupCode;
                             infoGroup.groupId = chat.groupId;
                             infoGroup.FullName = ConfigUtils.GetNameGroupCongViec(chat.groupCode);
                             infoGroup.groupName = chat.groupName;
                             infoGroup.FlagIDGroup = obj.ID;
                             infoGroup.Metatitles = obj.LoaiKT;
                             nav.Add("infoGroup", infoGroup);
                             // The overlay is hidden before navigating so it does not cover the
                             // chat page.
                             ConfigUtils.HideLoading();
                             await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), nav);
                         }
                         else
                         {
                             ConfigUtils.HideLoading();
                         }
                         IsBusy = false;
                     }
                     catch (Exception) { ConfigUtils.HideLoading(); IsBusy = false; }
                 });
            }
        }
        public Command GoChiTiet
        {
            get
            {
                return new Command<DanhSachCacThongKe_Model>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    NavigationParameters navigationParameters = new NavigationParameters();
                    // The tapped item is passed whole under the key "objThongTin".
                    navigationParameters.Add("objThongTin", obj);
                    await NavigationService.NavigateToAsync(typeof(ChiTietQuyetDinhViewModel), navigationParameters);
                    IsBusy = false;
                });
            }
        }
        public Command LoadMoreCommnad
        {
            get
            {
                return new Command(async () =>
                {
                    // IsBusy blocks load-more while another command runs. ItemsTresholdReached
                    // adds its own IsLoading guard.
                    if (IsBusy) return;
                    IsBusy = true;
                    await ItemsTresholdReached();
                    IsBusy = false;
                });
            }
        }
        public Command XemFileGiayPhep
        {
            get { return new Command<string>(async (obj) => {
                if (IsBusy) return;
                IsBusy = true;
                await OnNavigationFileViewerAlfresco(obj);
                IsBusy = false;
            }); }
        }
        public Command CapNhatData
        {
            get
            {
                return new Command(() => { InitData(); });
            }
        }
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((key) =>
                {
                    // The key stays on ParamService, so later pages and refreshes keep filtering
                    // by it until a new search replaces it.
                    ParamService.KeySearch = key;
                    InitData();
                });
            }
        }
        /// <summary>
        /// The method is async void, so callers cannot await it. Its exceptions are logged here
        /// instead of being lost.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, MaskType.None);
            try
            {
                // A new collection instance, not Clear, is used. GetData compares references to
                // detect that a reset happened during its await.
                DSThongKe = new ObservableCollection<QuyetDinh_Lst_Result>();
                // Resetting to 1 also re-enables paging after an earlier end-of-data value of -1.
                ItemThreshold = 1;
                // IsHaveData reflects only whether this first page returned rows.
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachQuyetDinhViewModel), nameof(InitData));
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }
        private async Task ItemsTresholdReached()
        {
            // This prevents two overlapping page fetches from requesting the same PageNum.
            if (IsLoading) return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }
        private async Task<bool> GetData()
        {
            try
            {
                ParamService.PageNum = ItemThreshold;
                // The list is captured before the await so a reset made meanwhile can be spotted
                // afterwards.
                var list = DSThongKe;
                var datas = await thongKeXayDungDb.QuyetDinh_Lst(ParamService);
                // A refresh or search started meanwhile; this page belongs to the old list.
                if (!ReferenceEquals(list, DSThongKe))
                    return DSThongKe.Count > 0;
                if (datas?.Count > 0)
                {
                    foreach (var item in datas)
                    {
                        DSThongKe.Add(item);
                    }
                    // The page number advances only after a non-empty page, so a failed request
                    // does not skip a page.
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachQuyetDinhViewModel), nameof(GetData));
            }
            // This is reached on a null or empty page or on any exception, and it marks the list
            // as exhausted.
            ItemThreshold = -1;
            return false;
        }
        public override void Destroy()
        {
            // The overlay is hidden here so it cannot stay on screen if the page is left while
            // loading.
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
