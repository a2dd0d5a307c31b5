/*
 * Loads a paged list of unpermitted-construction violation records from IThongKeXayDungDb and
 * exposes commands for searching, refreshing, loading further pages, navigating to detail, history
 * and chat pages, and opening files. The filter and paging state lives in ParamService, which
 * navigation and search change before calling InitData. InitData replaces the list, resets the
 * page counter and fetches page 1. Later pages go through ItemsTresholdReached into GetData, which
 * appends results and advances ItemThreshold, or sets it to -1 when a page comes back empty or
 * fails.
 */
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using Newtonsoft.Json;
using QLXayDungModule.ContentPages.ThongKe_CapPhepXD;
using AppDashBoard.Models.Chats;
using Acr.UserDialogs;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Commons;
using NugetNavigation;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    internal class DanhSachViPhamKhongPhepViewModel : MainViewModelBase
    {
        public const string ISKHOICONG_PARAM = "IsKhoiCong";
        /// <summary>
        /// OnNavigationAsync reads the DONVIID_PARAM, TUNGAY_PARAM and DENNGAY_PARAM keys.
        /// </summary>
        public const string DONVIID_PARAM = "DonVi";
        public const string TUNGAY_PARAM = "TuNgay";
        public const string DENNGAY_PARAM = "DenNgay";
        private readonly IThongKeXayDungDb thongKeXayDungDb;
        /// <summary>
        /// Request state is reused on every call: search sets KeySearch, navigation sets the unit
        /// and date range, and GetData overwrites PageNum just before each request.
        /// </summary>
        private KiemTraViPham_Param ParamService;
        /// <summary>
        /// Holds the 1-based number of the next page to request, or -1 once a fetch returned
        /// nothing or threw.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }
        private ObservableCollection<KiemTraViPham_LstKhongPhep_Result> _danhSachCongTrinh;
        public ObservableCollection<KiemTraViPham_LstKhongPhep_Result> DanhSachCongTrinh
        {
            get { return _danhSachCongTrinh; }
            set { SetProperty(ref _danhSachCongTrinh, value); }
        }
        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand XemListKiemTraCommand { get; set; }
        public ICommand GoChiTiet { get; private set; }
        public ICommand CapNhatData { get; private set; }
        public ICommand TimKiemCommand { get; private set; }
        public ICommand GoChat { get; private set; }
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                // A new Command is built on every get; the IsBusy check stops a second file from
                // opening while one is still loading.
                return new Command<string>(async (url) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url);
                    IsBusy = false;
                });
            }
        }
        public DanhSachViPhamKhongPhepViewModel(IThongKeXayDungDb thongKeXayDungDb)
        {
            // The loading overlay shown here is hidden by InitData's finally block or by Destroy.
            ConfigUtils.ShowLoading("Đang xử lý", MaskType.None);
            this.thongKeXayDungDb = thongKeXayDungDb;
            ParamService = new KiemTraViPham_Param()
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                MaDonVi = ConfigUtils.GetMaDonVi(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PhuongXaID = ConfigUtils.GetPhuongXaID(),
                PageSize = 10,
            };
            // Sends only the record's address fields (house number, street, ward, district) to
            // LichSuKiemTraViewModel; IsBusy blocks repeated taps until navigation finishes.
            XemListKiemTraCommand = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async (item) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var navigationParams = new NavigationParameters();
                navigationParams.Add("SoNha", item.SoNha);
                navigationParams.Add("DuongID", item.DuongID);
                navigationParams.Add("TenDuong", item.TenDuong);
                navigationParams.Add("MaPhuong", item.MaPhuongXa);
                navigationParams.Add("TenPhuong", item.TenPhuongXa);
                navigationParams.Add("MaQuan", item.MaQuanHuyen);
                navigationParams.Add("TenQuan", item.TenQuanHuyen);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), navigationParams);
                IsBusy = false;
            });
            // Refreshing discards the current list and starts again from page 1 with the current
            // filters.
            RefreshCommand = new Command(() => { InitData(); });
            ItemThresholdReachedCommand = new Command(async () => { await ItemsTresholdReached(); });
            GoChiTiet = new Command<DanhSachCacThongKe_Model>(obj =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var navigationParams = new NavigationParameters();
                navigationParams.Add("objThongTin", obj);
                // This navigation is not awaited, so IsBusy is cleared as soon as navigation
                // starts.
                NavigationService.NavigateToAsync(typeof(ChiTietCongTrinhDaCapPhepViewModel), navigationParams);
                IsBusy = false;
            });
            CapNhatData = new Command(() =>
            {
                InitData();
            });
            // The search key stays in ParamService, so later refreshes and page loads keep
            // filtering by it until another search replaces it.
            TimKiemCommand = new Command<string>((key) =>
            {
                ParamService.KeySearch = key;
                InitData();
            });
            GoChat = new Command<DanhSachCacThongKe_Model>(async (obj) =>
            {
                try
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    ConfigUtils.ShowLoading("Đang xử lý", MaskType.None);
                    // Looks up the work chat group from the record's address and ID and the
                    // current user and unit; a null result hides the overlay and stays on this
                    // page.
                    resultDanhSachNhom getData = await ChatsDb.CheckGroupCongViec(obj.DiaChi, "6", obj.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                    if (getData != null)
                    {
                        NavigationParameters pram = new NavigationParameters();
                        var InfoGroup = new LichSuModel
                        {
                            groupCode = getData.groupCode,
                            groupId = getData.groupId,
                            FullName = ConfigUtils.GetNameGroupCongViec(getData.groupCode),
                            groupName = getData.groupName,
                            FlagIDGroup = obj.ID,
                            Metatitles = obj.LoaiKT
                        };

                        pram.Add("infoGroup", InfoGroup);
                        ConfigUtils.HideLoading();
                        await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), pram);
                    }
                    else
                    {
                        ConfigUtils.HideLoading();
                    }
                    IsBusy = false;
                }
                catch (Exception)
                {
                    // Any failure in the lookup or navigation is swallowed, but the overlay is
                    // hidden and IsBusy cleared so the command can run again.
                    ConfigUtils.HideLoading();
                    IsBusy = false;
                }
            });
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a fresh navigation applies parameters and loads; returning to this page keeps
            // the list already shown.
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey(DONVIID_PARAM))
                {
                    ParamService.MaDonViThongKe = parameters[DONVIID_PARAM]?.ToString();
                }
                // The date values are cast directly, so they must be DateTime values or null.
                ParamService.TuNgay = (DateTime?)parameters[TUNGAY_PARAM];
                ParamService.DenNgay = (DateTime?)parameters[DENNGAY_PARAM];
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// This is async void, so callers cannot await it; a new empty collection is assigned
        /// before fetching so that any older GetData still in flight sees the list was replaced.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, MaskType.Gradient);
            try
            {
                DanhSachCongTrinh = new ObservableCollection<KiemTraViPham_LstKhongPhep_Result>();
                ItemThreshold = 1;
                // IsHaveData ends up false only when the first page is empty or fails.
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachViPhamKhongPhepViewModel), nameof(InitData));
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }
        async Task ItemsTresholdReached()
        {
            // The IsLoading guard keeps two scroll events from fetching the same page at once.
            if (IsLoading)
                return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }
        async Task<bool> GetData()
        {
            // Keeps the collection that existed before the await. If InitData replaced it
            // meanwhile, the response belongs to the old query. Example: page 3 is requested, a
            // search resets the list and ItemThreshold to 1, and page 3 returns. The response is
            // then discarded instead of being appended to the new list.
            var danhSach = DanhSachCongTrinh;
            try
            {
                ParamService.PageNum = ItemThreshold;
                var result = await thongKeXayDungDb.KiemTraViPham_LstKhongPhep(ParamService);
                if (danhSach != DanhSachCongTrinh)
                    return DanhSachCongTrinh.Count > 0;
                if (result?.Count > 0)
                {
                    foreach (var item in result)
                        DanhSachCongTrinh.Add(item);
                    // Example: page 1 has loaded, so ItemThreshold becomes 2 and the next
                    // threshold event requests page 2.
                    ItemThreshold = ItemThreshold + 1;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(DanhSachViPhamKhongPhepViewModel), nameof(GetData));
            }
            // The same stale-list check runs after an exception, so a replaced list does not get
            // its counter set to -1 by an old request.
            if (danhSach != DanhSachCongTrinh)
                return DanhSachCongTrinh.Count > 0;
            // An empty page or an error ends paging; only InitData resets the counter to 1.
            ItemThreshold = -1;
            return false;
        }
        public override void Destroy()
        {
            // Hides any overlay still shown, so it does not remain after the page is gone.
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
