/*
 * Shows a paged list of results from the thongKeXayDungDb.KiemTraViPham_LstSaiPhep call, filtered
 * by unit, date range and search key. All of those filters live in one shared ParamService object.
 * Init navigation fills the filters and calls InitData, which replaces the collection, resets the
 * page counter and loads page 1 through GetData. The threshold command then appends later pages to
 * that same collection. ItemThreshold is both the next page number and, at -1, the marker that no
 * more data came back. The remaining commands, guarded by IsBusy, open the inspection history,
 * detail, chat or file viewer pages.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using NugetNavigation;
using Newtonsoft.Json;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using QLXayDungModule.ContentPages.ThongKe_CapPhepXD;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats.Lichsu;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.DataGetOnService;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    class DanhSachViPhamSaiPhepViewModel : MainViewModelBase
    {
        public const string ISKHOICONG_PARAM = "IsKhoiCong";

        /// <summary>
        /// Keys read from the navigation parameters on Init. The unit key is optional, but both
        /// date keys are read whenever Init runs.
        /// </summary>
        public const string DONVIID_PARAM = "DonVi";

        public const string TUNGAY_PARAM = "TuNgay";

        public const string DENNGAY_PARAM = "DenNgay";

        /// <summary>
        /// Next page number to request, starting at 1. GetData sets it to -1 when a page comes back
        /// empty or null, or when the call throws.
        /// </summary>
        int _itemThreshold = 1;

        ShareXayDung.Interfaces.IThongKeXayDungDb thongKeXayDungDb;

        /// <summary>
        /// One request object reused by every load. Its filter fields persist across refreshes
        /// because only OnNavigationAsync and TimKiemCommand change them, while GetData overwrites
        /// PageNum before each call.
        /// </summary>
        ShareXayDung.Models.KiemTraViPham_Param ParamService;

        ObservableCollection<KiemTraViPham_LstSaiPhep_Result> _danhSachCongTrinh;

        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }

        public ObservableCollection<KiemTraViPham_LstSaiPhep_Result> DanhSachCongTrinh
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

        /// <summary>
        /// This expression-bodied property creates a new Command each time it is read. The IsBusy
        /// check drops repeat taps until the viewer navigation has been awaited.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand => new Command<string>(async url =>
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            await OnNavigationFileViewerAlfresco(url);
            IsBusy = false;
        });

        public DanhSachViPhamSaiPhepViewModel(ShareXayDung.Interfaces.IThongKeXayDungDb thongKeXayDungDb)
        {
            ConfigUtils.ShowLoading();
            this.thongKeXayDungDb = thongKeXayDungDb;

            // Each page request asks for 10 rows. The user, unit, role and ward values are read
            // from ConfigUtils once, here, and are not refreshed later.
            ParamService = new ShareXayDung.Models.KiemTraViPham_Param
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                MaDonVi = ConfigUtils.GetMaDonVi(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PhuongXaID = ConfigUtils.GetPhuongXaID(),
                PageSize = 10
            };
            // IsBusy is cleared only after navigation to the history page completes, so a double
            // tap cannot push that page twice.
            XemListKiemTraCommand = new Command<long>(async giayphepid =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                var p = new NavigationParameters();
                p.Add("GiayPhepXayDungID", giayphepid);
                await NavigationService.NavigateToAsync<LichSuKiemTraViewModel>(p);
                IsBusy = false;
            });
            // Like CapNhatData below, this restarts from page 1 and keeps the current filters and
            // search key.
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
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                NavigationParameters p = new NavigationParameters();
                p.Add("objThongTin", obj);
                NavigationService.NavigateToAsync<ChiTietCongTrinhDaCapPhepViewModel>(p);
                IsBusy = false;
            });

            CapNhatData = new Command(() => {
                InitData();
            });            

            // The key stays in ParamService, so later refreshes and page loads stay filtered by it
            // until another search replaces it.
            TimKiemCommand = new Command<string>((key) =>
            {
                ParamService.KeySearch = key;
                InitData();
            });

            // Navigation happens only when CheckGroupCongViec returns a group for this item (type
            // "6"). When no group is returned, the overlay is just hidden. The catch block clears
            // IsBusy and hides the overlay so the command stays usable after a failure.
            GoChat = new Command<DanhSachCacThongKe_Model>(async (obj) =>
            {
                try
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    ConfigUtils.ShowLoading();
                    var resultData = await ChatsDb.CheckGroupCongViec(obj.DiaChi, "6", obj.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                    if (resultData != null)// đã tạo nhóm
                    {
                        var p = new NavigationParameters();
                        var dataResult = new LichSuModel();
                        dataResult.groupCode = resultData.groupCode;
                        dataResult.groupId = resultData.groupId;
                        dataResult.FullName = ConfigUtils.GetNameGroupCongViec(resultData.groupCode);
                        dataResult.groupName = resultData.groupName;
                        dataResult.FlagIDGroup = obj.ID;
                        dataResult.Metatitles = obj.LoaiKT;
                        p.Add("infoGroup", dataResult);
                        ConfigUtils.HideLoading();
                        await NavigationService.NavigateToAsync<ChatCongViecViewModel>(p);
                    }
                    else
                    {
                        ConfigUtils.HideLoading();
                    }
                    IsBusy = false;
                }
                catch (Exception)
                {
                    IsBusy = false;
                    ConfigUtils.HideLoading();
                }
            });
        }


        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Init)
            {
                if (parameters.ContainsKey(DONVIID_PARAM))
                {
                    ParamService.MaDonViThongKe = parameters[DONVIID_PARAM]?.ToString();
                }
                // A null date value becomes a null DateTime? and clears that end of the range.
                ParamService.TuNgay = (DateTime?)parameters[TUNGAY_PARAM];
                ParamService.DenNgay = (DateTime?)parameters[DENNGAY_PARAM];
                // Data loads only on Init navigation, so returning to this page keeps the list
                // that is already loaded.
                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Because this method is async void, callers cannot await it; exceptions are therefore
        /// logged here. Assigning a new collection before GetData is what lets an older GetData
        /// still in flight notice that its page is stale.
        /// </summary>
        async void InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, MaskType.None);
            try
            {
                DanhSachCongTrinh = new ObservableCollection<KiemTraViPham_LstSaiPhep_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                AppDashBoard.Commons.WriteLogApp.ExceptionLog(ex, nameof(DanhSachViPhamSaiPhepViewModel), nameof(InitData));
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }

        /// <summary>
        /// A second threshold event that arrives while a page is loading is dropped. InitData uses
        /// IsLoadingInit rather than IsLoading, so a refresh can overlap a page load; the reference
        /// check in GetData covers that overlap.
        /// </summary>
        async Task ItemsTresholdReached()
        {
            // avoid concomitant requests
            if (IsLoading)
            {
                return;
            }
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        /// <summary>
        /// Returns true when a page was appended. Example: PageNum 1 returns 10 rows, which are
        /// appended, and ItemThreshold becomes 2. If page 3 then returns nothing, ItemThreshold
        /// becomes -1 and the method returns false.
        /// </summary>
        async Task<bool> GetData()
        {
            try
            {
                ParamService.PageNum = ItemThreshold;
                // The collection reference is captured before the await so it can be compared with
                // DanhSachCongTrinh after the service call returns.
                var list = DanhSachCongTrinh;
                var danhSachCongTrinhTemp = await thongKeXayDungDb.KiemTraViPham_LstSaiPhep(ParamService);
                // A refresh or search started meanwhile; this page belongs to the old list.
                if (!ReferenceEquals(list, DanhSachCongTrinh))
                    return DanhSachCongTrinh.Count > 0;
                if (danhSachCongTrinhTemp?.Count > 0)
                {
                    foreach (var item in danhSachCongTrinhTemp)
                    {
                        DanhSachCongTrinh.Add(item);
                    }
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                AppDashBoard.Commons.WriteLogApp.ExceptionLog(ex, nameof(DanhSachViPhamSaiPhepViewModel), nameof(GetData));
            }
            // Reached for an empty or null page and after an exception. A stale page does not
            // reach this line and leaves the counter untouched.
            ItemThreshold = -1;
            return false;
        }

        public override void Destroy()
        {
            // Hides the loading overlay in case the page is destroyed while a load still has it
            // showing.
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
