/*
 * Loads XayDungKhongPhep_LstCongTrinh_Result records page by page from IThongKeXayDungDb into
 * DanhSachCongTrinh, and offers commands that open the inspection history, detail, chat and file
 * viewer pages from list items. ParamService is the shared filter: the constructor fills in the
 * user and unit fields, OnNavigationAsync adds the unit code and date range, and TimKiemCommand
 * adds the search key. InitData resets the list and loads page one, while
 * ItemThresholdReachedCommand appends later pages through the same GetData. ItemThreshold doubles
 * as the next page number and becomes -1 once a page comes back empty or fails.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.Commons;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using QLXayDungModule.ContentPages.ThongKe_CapPhepXD;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;
using AppDashBoard.DataGetOnService;

namespace QLXayDungModule.CommonsView.ThongKe_KhongDanhKy
{
    class DanhSachXayDungKhongPhepViewModel : MainViewModelBase
    {
        /// <summary>
        /// These are the navigation parameter keys that OnNavigationAsync reads, so callers must
        /// use these names for the unit code and the date range.
        /// </summary>
        public const string DONVIID_PARAM = "DonVi";
        public const string TUNGAY_PARAM = "TuNgay";
        public const string DENNGAY_PARAM = "DenNgay";
        private IThongKeXayDungDb thongKeXayDungDb;
        /// <summary>
        /// Holds the next page to request. It starts at 1, goes up after each non-empty page and is
        /// set to -1 when no more data comes back.
        /// </summary>
        int _itemThreshold = 1;
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }
        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand RefreshCommand { get; private set; }
        /// <summary>
        /// Sent with every list request. It lives as long as the view model, so a search key or
        /// date range stays in effect across refreshes.
        /// </summary>
        private ThongKeByMaDonVi_Param ParamService;
        public ICommand XemListKiemTraCommand { get; set; }
        public ICommand GoChiTiet { get; private set; }
        public ICommand CapNhatData { get; private set; }
        public ICommand TimKiemCommand { get; private set; }
        public ICommand GoChat { get; private set; }

        /// <summary>
        /// Each read builds a new command. IsBusy stops a second tap from opening the viewer while
        /// a navigation is still in progress.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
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
        ObservableCollection<XayDungKhongPhep_LstCongTrinh_Result> _danhSachCongTrinh;
        public ObservableCollection<XayDungKhongPhep_LstCongTrinh_Result> DanhSachCongTrinh
        {
            get { return _danhSachCongTrinh; }
            set { SetProperty(ref _danhSachCongTrinh, value); }
        }


        public DanhSachXayDungKhongPhepViewModel(IThongKeXayDungDb thongKeXayDungDb)
        {
            // The overlay shown here is hidden by the finally block of InitData or by Destroy.
            ConfigUtils.ShowLoading("Đang xử lý");
            this.thongKeXayDungDb = thongKeXayDungDb;
            // PageSize is 10 and PageNum comes from ItemThreshold, so an ItemThreshold of 3 asks
            // for the third block of ten records.
            ParamService = new ThongKeByMaDonVi_Param
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                MaDonVi = ConfigUtils.GetMaDonVi(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PhuongXaID = ConfigUtils.GetPhuongXaID(),
                PageSize = 10
            };
            // Copies the tapped item's address fields into the keys the inspection history page
            // reads. Some keys differ from the field names; for example, MaPhuongXa is sent as
            // MaPhuong.
            XemListKiemTraCommand = new Command<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>(async (item) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var parameters = new NavigationParameters();
                parameters.Add("SoNha", item.SoNha);
                parameters.Add("DuongID", item.DuongID);
                parameters.Add("TenDuong", item.TenDuong);
                parameters.Add("MaPhuong", item.MaPhuongXa);
                parameters.Add("TenPhuong", item.TenPhuongXa);
                parameters.Add("MaQuan", item.MaQuanHuyen);
                parameters.Add("TenQuan", item.TenQuanHuyen);
                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), parameters);
                IsBusy = false;
            });
            // RefreshCommand and CapNhatData both start again from page one through InitData.
            RefreshCommand = new Command(() => { InitData(); });
            ItemThresholdReachedCommand = new Command(async () => { await ItemsTresholdReached(); });
            GoChiTiet = new Command<DanhSachCacThongKe_Model>((obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var parameters = new NavigationParameters();
                parameters.Add("objThongTin", obj);
                NavigationService.NavigateToAsync(typeof(ChiTietCongTrinhDaCapPhepViewModel), parameters);
                IsBusy = false;
            });
            CapNhatData =new Command(()=>{
                InitData();
            });
            // Stores the key in ParamService and reloads from page one. Later pages keep using
            // this key until another search replaces it.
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
                    ConfigUtils.ShowLoading("Đang xử lý");
                    // Looks up the work group for the item's address and ID with type "6". A null
                    // result opens no chat page.
                    var checkgroupCV = await ChatsDb.CheckGroupCongViec(obj.DiaChi, "6", obj.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                    if(checkgroupCV != null)
                    {
                        var parameters = new NavigationParameters();
                        var infogroup = new LichSuModel();
                        infogroup.groupCode = checkgroupCV.groupCode;
                        infogroup.groupId = checkgroupCV.groupId;
                        infogroup.FullName = ConfigUtils.GetNameGroupCongViec(checkgroupCV.groupCode);
                        infogroup.groupName = checkgroupCV.groupName;
                        infogroup.FlagIDGroup = obj.ID;
                        infogroup.Metatitles = obj.LoaiKT;
                        parameters.Add("infoGroup", infogroup);

                        ConfigUtils.HideLoading();

                        await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);

                    }
                    else
                    {
                        ConfigUtils.HideLoading();
                    }
                    
                    IsBusy = false;
                }
                catch (Exception )
                {
                    ConfigUtils.HideLoading();
                    IsBusy = false;
                }
              
            });
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Filters are read and the list is loaded only on a New navigation, so returning to
            // this page keeps the current list and page.
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey(DONVIID_PARAM))
                {
                    ParamService.MaDonViThongKe = parameters[DONVIID_PARAM]?.ToString();
                }
                // A null value casts to a null DateTime?, but a value of any other type throws
                // InvalidCastException.
                ParamService.TuNgay = (DateTime?)parameters[TUNGAY_PARAM];
                ParamService.DenNgay = (DateTime?)parameters[DENNGAY_PARAM];
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// As async void it cannot be awaited by callers. Every exception is caught and logged, and
        /// the finally block always clears IsLoadingInit and hides the overlay.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, Acr.UserDialogs.MaskType.Gradient);
            try
            {
                // Assigning a new collection instead of clearing the old one lets GetData
                // recognize pages that were requested for the previous list.
                DanhSachCongTrinh = new ObservableCollection<XayDungKhongPhep_LstCongTrinh_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachXayDungKhongPhepViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }
        /// <summary>
        /// IsLoading keeps threshold events from starting overlapping page requests. The result of
        /// GetData is ignored here because ItemThreshold already records the outcome.
        /// </summary>
        private async Task ItemsTresholdReached()
        {
            if (IsLoading)
                return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }
        private async Task<bool> GetData()
        {
            try
            {
                ParamService.PageNum = ItemThreshold;
                // This is captured before the await so the check below can tell whether InitData
                // replaced the list in the meantime.
                var list = DanhSachCongTrinh;
                var result = await thongKeXayDungDb.XayDungKhongPhep_LstCongTrinh(ParamService);
                // A refresh or search started meanwhile; this page belongs to the old list.
                if (!ReferenceEquals(list, DanhSachCongTrinh))
                    return DanhSachCongTrinh.Count > 0;
                // For example, if page 1 returns 10 items, they are appended and ItemThreshold
                // becomes 2, so the next threshold event requests page 2.
                if (result?.Count > 0)
                {
                    foreach (var item in result)
                    {
                        DanhSachCongTrinh.Add(item);
                    }
                    ItemThreshold = ItemThreshold + 1;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachXayDungKhongPhepViewModel", "GetData");
            }
            // Reached on a null or empty page or on an exception. Setting -1 ends paging, and the
            // false result is what InitData stores in IsHaveData.
            ItemThreshold = -1;
            return false;
        }

        public override void Destroy()
        {
            // Hides any overlay still on screen, such as the one the constructor opened when no
            // New navigation followed.
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
