/*
 * Drives a paged list of licensed construction works for a statistics screen. Forward navigation
 * copies filter values into one shared request object and calls InitData, which swaps in a fresh
 * collection and loads page 1. The load-more command then fetches further pages through GetData,
 * which appends rows and advances ItemThreshold as the next page number. Refresh, update and
 * search restart from page 1 with the same request object, and search also changes its keyword.
 * Each load remembers the collection it started with, so a load overtaken by a restart discards
 * its rows. Other commands open detail, inspection history, a file viewer or a work chat.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using Xamarin.Forms;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using NugetNavigation;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    public class DanhSachCongTrinhDaCapPhepViewModel : MainViewModelBase
    {
        public const string ISKHOICONG_PARAM = "IsKhoiCong";
        public const string ISKIEMTRA_PARAM = "IsKiemTra";
        public const string ISVIPHAM_PARAM = "IsViPham";
        public const string DONVIID_PARAM = "DonVi";
        public const string TUNGAY_PARAM = "TuNgay";
        public const string DENNGAY_PARAM = "DenNgay";
        private IThongKeXayDungDb thongKeXayDungDb { get; }
        private readonly ICommon common;
        /// <summary>
        /// Every load reuses this one request object. Filters set on navigation or search stay in
        /// effect across pages and refreshes, and only PageNum changes from call to call.
        /// </summary>
        private CongTrinhDaCapPhep_Param ParamService { get; }
        /// <summary>
        /// Set on navigation. When true, loads come from the inspection/violation list; when false,
        /// from the licensed-and-started list.
        /// </summary>
        bool isKiemTra;
        /// <summary>
        /// Holds the next page number to request, starting at 1. GetData increments it after a
        /// non-empty page and sets it to -1 after an empty or failed one. InitData resets it to 1.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }


        private ObservableCollection<CongTrinhDaCapPhep_Result> _danhSachCongTrinh;
        public ObservableCollection<CongTrinhDaCapPhep_Result> DanhSachCongTrinh
        {
            get => _danhSachCongTrinh;
            set => SetProperty(ref _danhSachCongTrinh, value);
        }

        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand RefreshCommand { get; }
        public ICommand XemListKiemTraCommand { get; set; }
        public ICommand GoChiTiet { get; }
        public ICommand CapNhatData { get; }
        public ICommand TimKiemCommand { get; }
        public ICommand GoChat { get; }
        /// <summary>
        /// The getter builds a new command on each read. The IsBusy guard drops further taps while
        /// a file is being opened.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand => new Command<string>(async (url) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(url);
            IsBusy = false;

        });
        public DanhSachCongTrinhDaCapPhepViewModel(IThongKeXayDungDb thongKeXayDungDb, ICommon common)
        {
            this.thongKeXayDungDb = thongKeXayDungDb;
            this.common = common;
            // User, unit, role and ward are read from ConfigUtils once, at construction. PageSize
            // stays 10 for every page request.
            ParamService = new CongTrinhDaCapPhep_Param
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                MaDonVi = ConfigUtils.GetMaDonVi(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PhuongXaID = ConfigUtils.GetPhuongXaID(),
                PageSize = 10
            };
            this.XemListKiemTraCommand = new Command<long>(async (giayphepid) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var nav = new NavigationParameters();
                nav.Add("GiayPhepXayDungID", giayphepid);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), nav);
                IsBusy = false;
            });
            RefreshCommand = new Command(() =>
            {
                InitData();
            });
            ItemThresholdReachedCommand = new Command(async () =>
            {
                await ItemsTresholdReached();
            });
            GoChiTiet = new Command<DanhSachCacThongKe_Model>((obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                var nav = new NavigationParameters();
                nav.Add("objThongTin", obj);
                // Passes the tapped item to the detail page under the key objThongTin.
                NavigationService.NavigateToAsync(typeof(ChiTietCongTrinhDaCapPhepViewModel), nav);
                IsBusy = false;
            });

            CapNhatData = new Command(() => { InitData(); });

            TimKiemCommand = new Command<string>((key) =>
            {
                // The keyword stays on the request object, so later pages and refreshes keep
                // filtering by it until another search replaces it.
                ParamService.KeySearch = key;
                InitData();
            });

            GoChat = new Command<DanhSachCacThongKe_Model>(async (obj) =>
            {
                try
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    ConfigUtils.ShowLoading("Đang xử lý", Acr.UserDialogs.MaskType.Black);
                    // Looks up the work chat group for this item from its address and id and the
                    // current user and unit. A null result leaves the user on this page.
                    var data = await ChatsDb.CheckGroupCongViec(obj.DiaChi, "6", obj.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                    if (data != null)
                    {
                        var param = new NavigationParameters();
                        var objNav = new LichSuModel()
                        {
                            groupCode = data.groupCode,
                            groupId = data.groupId,
                            FullName = ConfigUtils.GetNameGroupCongViec(data.groupCode),
                            groupName = data.groupName,
                            FlagIDGroup = obj.ID,
                            Metatitles = obj.LoaiKT
                        };
                        param.Add("infoGroup", objNav);
                        // The overlay is hidden before navigating, so the chat page opens without
                        // it.
                        ConfigUtils.HideLoading();
                        await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                    }
                    else
                    {
                        ConfigUtils.HideLoading();
                    }

                    IsBusy = false;

                }
                catch (Exception)
                {
                    ConfigUtils.HideLoading();
                    IsBusy = false;
                }

            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Filters are read only on forward navigation. Going back does not reload, so the
            // current list and filters stay.
            if (navigationType == NavigationType.Forward)
            {
                // The unit and the violation flag are optional. IsKhoiCong, IsKiemTra, TuNgay and
                // DenNgay are read without a key check and must be supplied, with the two flags as
                // bool values.
                if (parameters.ContainsKey(DONVIID_PARAM))
                    ParamService.MaDonViThongKe = parameters[DONVIID_PARAM]?.ToString();
                ParamService.IsKhoiCong = (bool)parameters[ISKHOICONG_PARAM];
                if (parameters.ContainsKey(ISVIPHAM_PARAM))
                    ParamService.IsViPham = (bool)parameters[ISVIPHAM_PARAM];
                isKiemTra = (bool)parameters[ISKIEMTRA_PARAM];
                ParamService.TuNgay = (DateTime?)parameters[TUNGAY_PARAM];
                ParamService.DenNgay = (DateTime?)parameters[DENNGAY_PARAM];

                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Declared async void so commands can call it without awaiting. It catches and logs its
        /// own errors.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, Acr.UserDialogs.MaskType.None);
            try
            {
                // Creating a new collection, instead of clearing the old one, gives this load an
                // identity. Any older GetData still awaiting sees a different instance and drops
                // its rows. Example: a search made while page 2 is loading leaves page 2's rows
                // out of the new list.
                DanhSachCongTrinh = new ObservableCollection<CongTrinhDaCapPhep_Result>();
                var danhSachDich = DanhSachCongTrinh;
                ItemThreshold = 1;
                var coDuLieu = await GetData();
                // IsHaveData reflects only whether page 1 had rows. It is not set if another
                // restart replaced the list in the meantime.
                if (ReferenceEquals(danhSachDich, DanhSachCongTrinh))
                    IsHaveData = coDuLieu;
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachCongTrinhDaCapPhepViewModel), nameof(InitData));
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }

        private async Task ItemsTresholdReached()
        {
            // Guards against overlapping page requests. Both would read ItemThreshold before
            // either increments it, so the same page would be requested twice.
            if (IsLoading)
                return;

            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        private async Task<bool> GetData()
        {
            var danhSachDich = DanhSachCongTrinh;
            try
            {
                // The page number is read from ItemThreshold before the await. For example, after
                // two non-empty pages ItemThreshold is 3, so page 3 is requested.
                ParamService.PageNum = ItemThreshold;
                var dsCongTrinh = new System.Collections.Generic.List<CongTrinhDaCapPhep_Result>();
                if (isKiemTra)
                {
                    dsCongTrinh = await thongKeXayDungDb.CongTrinhDaCapPhep_LstKiemTraViPham(ParamService);
                }
                else
                {
                    dsCongTrinh = await thongKeXayDungDb.CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong(ParamService);
                }
                // Rows from a request overtaken by InitData are dropped without touching
                // ItemThreshold, which now belongs to the newer load.
                if (!ReferenceEquals(danhSachDich, DanhSachCongTrinh))
                    return false;
                if (dsCongTrinh?.Count > 0)
                {
                    foreach (var item in dsCongTrinh)
                        DanhSachCongTrinh.Add(item);
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachCongTrinhDaCapPhepViewModel), nameof(GetData));
            }
            // The same check applies on the empty or failed path, so an outdated load cannot
            // overwrite the newer load's page counter.
            if (!ReferenceEquals(danhSachDich, DanhSachCongTrinh))
                return false;
            // An empty, null or failed page stores -1 as the end marker, and GetData returns
            // false.
            ItemThreshold = -1;
            return false;
        }

        public override void Destroy()
        {
            // Hides any loading overlay still shown by an unfinished load or chat lookup when the
            // page is torn down.
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
