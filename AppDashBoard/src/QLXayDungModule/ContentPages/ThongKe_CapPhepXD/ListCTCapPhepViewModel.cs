/*
 * Loads a paged list of construction permit records from the IThongKe service for a unit chosen at
 * navigation time, and exposes commands to refresh, search, page further, open files, view
 * inspection history and open a work chat. The Param_CongTrinh query built in the constructor is
 * shared state: navigation fills in the unit and permit flag, search sets its key, and every load
 * writes ItemThreshold into its PageNum. ItemThreshold serves as the next page number; it is reset
 * to 1 before each fresh load and advanced after each non-empty page. Each fresh load swaps in a
 * new DSThongKe collection, so GetData can detect and drop a page from a superseded request.
 */
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.ObjectModel;
using AppDashBoard;
using ShareXayDung.Interfaces;
using Xamarin.Forms;
using System.Windows.Input;
using ShareXayDung.Models;
using System.Threading.Tasks;
using AppDashBoard.Commons;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Chats;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.DataGetOnService;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    public class ListCTCapPhepViewModel : MainViewModelBase
    {
        private IThongKe _thongKe;
        /// <summary>
        /// Query sent with every page request. UserID, unit, role and page size are fixed here;
        /// MaDonVi, PhuongXaID, IsCapPhep, KeySearch and PageNum are filled in later.
        /// </summary>
        private Param_CongTrinh contrinh;
        public ListCTCapPhepViewModel(IThongKe thongKe)
        {
            // This indicator is hidden by the finally block of a later load or by Destroy.
            ConfigUtils.ShowLoading("Đang xử lý");
            _thongKe = thongKe;
            this.contrinh = new Param_CongTrinh
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PageSize = 10,
            };
            DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>();
            // Opens the inspection history for one permit ID, and IsBusy ignores further taps
            // while the navigation is awaited.
            XemListKiemTraCommand = new Command<long>(async (giayphepid) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var parameters = new NavigationParameters();
                parameters.Add("GiayPhepXayDungID", giayphepid);
                await this.NavigationService.NavigateToAsync<LichSuKiemTraViewModel>(parameters);
                IsBusy = false;
            });
            RefreshCommand = new Command(() =>
            {
                InitData();
            });
        }
        public ICommand RefreshCommand { get; set; }
        public ICommand XemListKiemTraCommand { get; set; }

        /// <summary>
        /// Because the property is expression-bodied, each read builds a new Command; the IsBusy
        /// guard still holds because the flag lives on the view model.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand => new Command<string>(async (url) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(url);
            IsBusy = false;
        });
        /// <summary>
        /// Next page number to request, starting at 1. GetData sets it to -1 when a page comes back
        /// empty or fails, and fresh loads set it back to 1.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }

        ObservableCollection<DanhSachCacThongKe_Model> _dSThongKe;
        public ObservableCollection<DanhSachCacThongKe_Model> DSThongKe
        {
            get
            {
                return _dSThongKe;
            }
            set
            {
                SetProperty(ref _dSThongKe, value, nameof(DSThongKe));
            }
        }

        /// <summary>
        /// Only a new navigation configures the query and loads data; other navigation types leave
        /// the query and list as they are.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // Roles whose name contains TP or SN pass DonVi as the unit code. Other roles use
                // their own unit code and pass DonVi as PhuongXaID, which must parse as an integer
                // or Convert.ToInt32 throws.
                if (ConfigUtils.GetRoleNameXayDung().Contains("TP") || ConfigUtils.GetRoleNameXayDung().Contains("SN"))
                {
                    this.contrinh.MaDonVi = parameters["DonVi"].ToString();
                }
                else
                {
                    this.contrinh.MaDonVi = ConfigUtils.GetMaDonVi();
                    this.contrinh.PhuongXaID = Convert.ToInt32(parameters["DonVi"].ToString());
                }
                // Unboxing cast: IsCapPhep must hold a bool, otherwise this throws before any load
                // starts.
                this.contrinh.IsCapPhep = (bool) parameters["IsCapPhep"];
                InitData();
                IsPhanTrang = true;
            }
           return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Fresh-load path for CapNhatData and TimKiemCommand. Unlike GetData, it does not check
        /// whether DSThongKe was replaced during the await, and it also sets IsPhanTrang. Being
        /// async void, it cannot be awaited, and its exceptions are caught and discarded.
        /// </summary>
        async void Get_GetData_QD()
        {
            try
            {
                IsLoadingInit = true;

                // This path reads the page number and advances it when rows arrive, so a later
                // load-more asks for the next page.
                contrinh.PageNum = ItemThreshold;
                var _DSThongKe = await _thongKe.Get_LstTTCongTrinh(contrinh);
                // With PageSize 10, the first call sends PageNum 1: ten rows are appended and
                // ItemThreshold becomes 2. A null or empty page sets IsPhanTrang false and leaves
                // ItemThreshold unchanged.
                if (_DSThongKe != null && _DSThongKe?.Count > 0)
                {
                    foreach (var _item in _DSThongKe)
                    {
                        DSThongKe.Add(_item);
                    }
                    this.ItemThreshold++;
                    IsPhanTrang = true;
                }
                else
                {
                    IsPhanTrang = false;
                }
                if(DSThongKe?.Count>0){
                    IsHaveData = true;
                }
             
            }
            catch(Exception json)
            {

            }
            finally
            {
                // Runs even after an exception, so a partly filled list still counts as data and
                // the caller's loading indicator is hidden.
                if (DSThongKe?.Count > 0)
                {
                    IsHaveData = true;
                }
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }
        #region Public members

        /// <remarks>
        /// Use a Command if you want to provide logic for when the user 
        /// needs to load more items
        /// </remarks>
        public Command LoadingMore => new Command(() => ItemsTresholdReached());
        #endregion

        /// <summary>
        /// Looks up the item's chat group through ChatsDb.CheckGroupCongViec, keyed by its address,
        /// the fixed code "6", its ID, the user and the unit. A null result only closes the
        /// indicator. The indicator is hidden before navigating, and IsBusy stays set until the
        /// navigation call returns.
        /// </summary>
        public Command GoChat => new Command<DanhSachCacThongKe_Model>(async (obj) =>
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                ConfigUtils.ShowLoading("Đang xử lý");
                var isSuccess = await ChatsDb.CheckGroupCongViec(obj.DiaChi, "6", obj.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                if (isSuccess != null)
                {
                    var parameters = new NavigationParameters();
                    LichSuModel lichSuModel = new LichSuModel()
                    {
                        groupCode = isSuccess.groupCode,
                        groupId = isSuccess.groupId,
                        FullName = ConfigUtils.GetNameGroupCongViec(isSuccess.groupCode),
                        groupName = isSuccess.groupName,
                        FlagIDGroup = obj.ID,
                        Metatitles = obj.LoaiKT,
                    };
                    parameters.Add("infoGroup", lichSuModel);
                    ConfigUtils.HideLoading();
                    await this.NavigationService.NavigateToAsync<ChatCongViecViewModel>(parameters);
                }
                else
                {
                    ConfigUtils.HideLoading();
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Any failure, including a null item, ends here and clears both the indicator and
                // IsBusy so the command works again.
                ConfigUtils.HideLoading();
                IsBusy = false;
            }
        });

        public Command GoChiTiet => new Command<DanhSachCacThongKe_Model>(async (obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            var parameters = new NavigationParameters();
            parameters.Add("objThongTin", obj);
            IsBusy = false;
        });

        /// <summary>
        /// Same viewer path as XemTapTinAlfrescoCommand: the string parameter goes straight to
        /// OnNavigationFileViewerAlfresco.
        /// </summary>
        public Command XemFileGiayPhep => new Command<string>(async (obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await OnNavigationFileViewerAlfresco(obj);
            IsBusy = false;
        });
        /// <summary>
        /// Reloads from page 1 with the current query, including any search key still set.
        /// </summary>
        public Command CapNhatData => new Command(() =>
        {
            ConfigUtils.ShowLoading("Đang xử lý");
            DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>();
            ItemThreshold = 1;
            Get_GetData_QD();
        });
        /// <summary>
        /// The key is stored in the shared query, so later load-more pages keep the same filter.
        /// </summary>
        public Command TimKiemCommand => new Command<string>((key) =>
        {
            ConfigUtils.ShowLoading("Đang xử lý");
            contrinh.KeySearch = key;
            ItemThreshold = 1;
            DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>();
            Get_GetData_QD();
        });
        #region Private helpers

        /// <summary>
        /// Used on navigation and by RefreshCommand. It keeps a reference to the collection it
        /// created; if a search or update swaps DSThongKe during the await, IsHaveData is left to
        /// that newer load.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(maskType: Acr.UserDialogs.MaskType.None);
            try
            {
                DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>();
                var dsDich = DSThongKe;
                ItemThreshold = 1;
                var coDuLieu = await GetData();
                if (dsDich == DSThongKe)
                    IsHaveData = coDuLieu;
            }
            catch (Exception json)
            {
                WriteLogApp.ExceptionLog(json, "ListCTCapPhepViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }

        /// <summary>
        /// IsLoading stops overlapping load-more triggers from requesting the same page twice,
        /// since ItemThreshold only advances after the await.
        /// </summary>
        async Task ItemsTresholdReached()
        {
            if (IsLoading)
                return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        async Task<bool> GetData()
        {
            // Snapshot of the target list. If a reset replaced DSThongKe during the request, the
            // page is discarded and false is returned without touching ItemThreshold.
            var dsDich = DSThongKe;
            try
            {
                contrinh.PageNum = ItemThreshold;

                var _DSThongKe = await _thongKe.Get_LstTTCongTrinh(contrinh);
                if (dsDich != DSThongKe)
                    return false;
                if (_DSThongKe != null && _DSThongKe?.Count > 0)
                {
                    foreach (var _item in _DSThongKe)
                    {
                        DSThongKe.Add(_item);
                    }
                    // Example: after page 2 arrives with rows, ItemThreshold goes from 2 to 3, so
                    // the next load-more sends PageNum 3.
                    this.ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachGiayPhepXDViewModel", "GetData");
            }
            // Reached on a null or empty page or on an exception. ItemThreshold stays at -1 until
            // a fresh load sets it back to 1.
            ItemThreshold = -1;
            return false;
        }

        /// <summary>
        /// Hides any indicator still showing, for example when the page closes while a load is
        /// running, before the base cleanup.
        /// </summary>
        public override void Destroy()
        {
            ConfigUtils.HideLoading();
            base.Destroy();
        }
        #endregion
    }
}
