/*
 * View model for a paged list of construction-violation reports that reloads from the start on
 * each new navigation and appends further pages on demand. A single shared query object carries
 * the unit and ward codes, a page size of 10 and the two flags read from navigation. InitData
 * resets the list and page counter and loads the first page; LoadMoreCommnad fetches later pages;
 * both go through GetData. Row commands open attachments, the report's detail page or the report's
 * work chat group.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using NugetNavigation;
using QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_PhanAnhXD
{
    public class Lst_ThongKe_PhanAnhViewModel : MainViewModelBase
    {
        #region Khoi tao Service        
        private readonly IThongKe _thongkedb;
        #endregion

        #region Danh sách phản ánh vi phạm xây dựng
        private ObservableCollection<PhanAnhVPXD_TraCuu_Result> _phanAnhVPXD_TraCuu_Results;
        public ObservableCollection<PhanAnhVPXD_TraCuu_Result> PhanAnhVPXD_TraCuu_Results
        {
            get => _phanAnhVPXD_TraCuu_Results;
            set => SetProperty(ref _phanAnhVPXD_TraCuu_Results, value);
        }
        #endregion

        #region Biến phục vụ phân trang
        /// <summary>
        /// Holds the next page number to request, starting at 1; GetData increments it after each
        /// non-empty page and sets it to -1 once a page comes back empty or fails.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold { get => _itemThreshold; set => SetProperty(ref _itemThreshold, value); }
        #endregion

        #region Khởi tạo các thuộc tính
        private readonly ICommon common;
        /// <summary>
        /// Shared by every GetData call; only PageNum changes between requests, while the flags are
        /// set on navigation.
        /// </summary>
        private ThongKePhanAnh_Param param;
        #endregion

        public Lst_ThongKe_PhanAnhViewModel(INavigationService navigationService, 
            IThongKe thongkedb,
            ICommon common)
        {
            _thongkedb = thongkedb;
            PhanAnhVPXD_TraCuu_Results = new ObservableCollection<PhanAnhVPXD_TraCuu_Result>();
            this.common = common;
            param = new ThongKePhanAnh_Param() { MaDonVi = ConfigUtils.GetMaDonVi(), MaPhuong = ConfigUtils.GetMaPhuongXa(), PageSize = 10};
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // Both flags must arrive as boxed bool values, since the direct casts fail on any
                // other type.
                param.IsChuaQD = (bool)parameters["IsChuaQD"];
                param.IsConHan = (bool)parameters["IsConHan"];
                // InitData is async void and not awaited, so navigation completes before the first
                // page has loaded.
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Định nghĩa các Command

        #region DS phản ánh vi phạm xây dựng
        /// <summary>
        /// Each read of an expression-bodied command property builds a new Command; IsBusy keeps a
        /// second trigger from starting while one load is running.
        /// </summary>
        public Command LoadMoreCommnad => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await ItemsTresholdReached();
            IsBusy = false;
        });

        #region Xem tập tin đính kèm
        public Command XemTapTin => new Command<string>(async (tep) =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            NavigationParameters parameters = new NavigationParameters();

            var mediaURL = "http://files.example/app/website/";

            var flagSplit = new string[] { "@" };
            // The attachment string is split on "@" and each part is joined to the base URL; the
            // list is passed with position 0 so the viewer opens at the first file.
            var imgURLs = ConfigUtils.SplitStringToListFile(tep, flagSplit, mediaURL);
            parameters.Add("ImgURL", imgURLs);
            parameters.Add("Pos", 0);
            await NavigationService.NavigateToAsync(typeof(AppDashBoard.ViewModels.Media.MediaViewModel), parameters);
            IsBusy = false;
        });
        #endregion

        //Chi tiết  phản ánh vi phạm xây dựng

        public Command XemChiTietCommand => new Command<PhanAnhVPXD_TraCuu_Result>(async item =>
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("ViPhamID", item.ID);
            await NavigationService.NavigateToAsync(typeof(ChiTietPhanAnhVPXDViewModel), parameters);
        });
        #endregion

        #region Tải lại trang
        public Command RefreshCommand => new Command(() =>
        {
            InitData();
        });
        #endregion
        #region Mở nhóm chat
        public Command GoChat => new Command<PhanAnhVPXD_TraCuu_Result>(async obj =>
        {
            if (IsBusy == true) { return; }
            else { IsBusy = true; }
            try
            {
                ConfigUtils.ShowLoading("Đang xử lý", MaskType.None);
                // A null result means no group was found or made; the overlay is hidden and no
                // navigation happens.
                resultDanhSachNhom itemResult = await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", obj.ID, ConfigUtils.GetUserID(),ConfigUtils.GetDonViID());
                if (itemResult != null)
                {
                    NavigationParameters parameters = new NavigationParameters();
                    LichSuModel _lichsu = new LichSuModel();
                    _lichsu.groupCode = itemResult.groupCode;
                    _lichsu.groupId = itemResult.groupId;
                    _lichsu.FullName = ConfigUtils.GetNameGroupCongViec(itemResult.groupCode);
                    _lichsu.groupName = itemResult.groupName;
                    _lichsu.FlagIDGroup = obj.ID;
                    _lichsu.Metatitles = "";
                    parameters.Add("infoGroup", _lichsu);
                    // The loading overlay is hidden before navigating so it does not stay over the
                    // chat page.
                    ConfigUtils.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(AppDashBoard.ViewModels.Chats.ChatCongViecViewModel), parameters);
                }
                else
                {
                    ConfigUtils.HideLoading();
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                ConfigUtils.HideLoading();
                IsBusy = false;
            }
        });
        #endregion
        #endregion

        #region Hàm
        /// <summary>
        /// Exceptions are caught and logged here because async void callers cannot observe them;
        /// finally always clears the init flag and overlay.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, MaskType.Gradient);
            try
            {
                // A new collection instance, not Clear, lets GetData tell by reference that a
                // pending older response belongs to the replaced list.
                PhanAnhVPXD_TraCuu_Results = new ObservableCollection<PhanAnhVPXD_TraCuu_Result>();
                ItemThreshold = 1;
                // IsHaveData reflects only whether the first page returned rows.
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "Lst_ThongKe_PhanAnhViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }
        async Task ItemsTresholdReached()
        {
            // IsLoading guards the paging path separately from the IsBusy guard in
            // LoadMoreCommnad.
            if (IsLoading)
            {
                return;
            }
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }
        async Task<bool> GetData()
        {
            try
            {
                // Example: first page returns 10 rows, so ItemThreshold becomes 2 and the next
                // call requests page 2; if that page is empty, ItemThreshold becomes -1 and false
                // is returned.
                param.PageNum = ItemThreshold;
                var list = PhanAnhVPXD_TraCuu_Results;
                var lstDataResult = await _thongkedb.TraCuuPhanAnh_ThongKe(param);
                // A refresh or search started meanwhile; this page belongs to the old list.
                if (!ReferenceEquals(list, PhanAnhVPXD_TraCuu_Results))
                    return PhanAnhVPXD_TraCuu_Results.Count > 0;
                if (lstDataResult?.Count > 0)
                {
                    foreach (var item in lstDataResult)
                    {
                        PhanAnhVPXD_TraCuu_Results.Add(item);
                    }
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "Lst_ThongKe_PhanAnhViewModel", "GetData");
            }
            // Reached for an empty or null page and for any exception.
            ItemThreshold = -1;
            return false;
        }
        #endregion
        #region Huỷ model, tránh memory leak
        public override void Destroy()
        {
            // Hides any loading overlay still shown when the view model is torn down.
            ConfigUtils.HideLoading();
            base.Destroy();
        }
        #endregion
    }
}
