/*
 * Drives a page with two paged lists of DVC_DonViThietKe rows, ChuaDuyet and DaDuyet, and
 * LoaiTimkiem chooses between them ("1" for ChuaDuyet, anything else for DaDuyet). InitData hands
 * off to a loader for the chosen list, which replaces its InfiniteScrollCollection, fetches page 1
 * through DashBoardMainDb and sets OnLoadMore to fetch later pages with that list's stored
 * keyword. The search, switch, open-file, delete and confirm commands check IsBusy, and the
 * commands that change data ask the user to confirm first. They then call async void service
 * methods that show loading, call DashBoardMainDb and reload the affected list. Both lists read
 * and write the single inherited IsPhanTrang flag, so the last page fetched by either list decides
 * whether more pages load.
 */
namespace AppDashBoard.ViewModels.DichVuCong
{
    using AppDashBoard.ViewModels.Modal;
    using AppDashBoard.InfiniteScrolling;
    using AppDashBoard.Models;
    using AppDashBoard.Services.Firebase;
    using NugetNavigation;
    using NugetNavigation.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;
    using AppDashBoard.Commons;
    using AppDashBoard.DataGetOnService;

    class DanhSachDVTKViewModel : ViewModelBase
    {
        private readonly IFirebaseService firebaseService;
        ICommon _common;

        private int userID, donViID;
        /// <summary>
        /// Number of rows asked for per page from DashBoardMainDb. The more-pages checks below
        /// compare against a literal 10, which matches this value.
        /// </summary>
        private int PageSize = 10;
        public DanhSachDVTKViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings
            , IFirebaseService firebaseService)
            : base(navigationService)
        {
            // User and unit IDs are copied once here and sent with every list, delete and confirm
            // call. Later changes to appSettings do not reach this view model.
            this.userID = appSettings.UserID;
            this.donViID = appSettings.DonViID;
            this.firebaseService = firebaseService;

            _common = common;

            // IsShowDuyet becomes true only when TenDonVi equals this exact string. The flag is
            // then copied into each fetched row's IsShow.
            if (appSettings.TenDonVi == "P.QLĐT")
            {
                this.IsShowDuyet = true;
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Loading happens only on a New navigation, and only for the ChuaDuyet list, which
            // matches the initial LoaiTimkiem of "1". The DaDuyet collection stays null until
            // ChonLoaiTimKiem switches to it.
            if (navigationType == NavigationType.New)
            {
                InitData("1");
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Properties

        /// <summary>
        /// A new instance replaces this on every reload. The loader compares against this reference
        /// to drop results from an older load.
        /// </summary>
        private InfiniteScrollCollection<DVC_DonViThietKe_LstChuaDuyet_Result> _dVC_DonViThietKe_LstChuaDuyet;
        public InfiniteScrollCollection<DVC_DonViThietKe_LstChuaDuyet_Result> DVC_DonViThietKe_LstChuaDuyet
        {
            get
            {
                return _dVC_DonViThietKe_LstChuaDuyet;
            }
            set
            {
                SetProperty(ref _dVC_DonViThietKe_LstChuaDuyet, value);
            }
        }

        private InfiniteScrollCollection<DVC_DonViThietKe_LstDaDuyet_Result> _dVC_DonViThietKe_LstDaDuyet;
        public InfiniteScrollCollection<DVC_DonViThietKe_LstDaDuyet_Result> DVC_DonViThietKe_LstDaDuyet
        {
            get
            {
                return _dVC_DonViThietKe_LstDaDuyet;
            }
            set
            {
                SetProperty(ref _dVC_DonViThietKe_LstDaDuyet, value);
            }
        }

        /// <summary>
        /// Set once in the constructor and copied onto each row's IsShow by both GetData methods.
        /// </summary>
        private bool IsShowDuyet = false;

        /// <summary>
        /// Each list keeps its own keyword. It is null until a search, and both the page-1 fetch
        /// and every OnLoadMore of that list reuse it.
        /// </summary>
        private string KeywordSearch_ChuaDuyet { get; set; }
        private string KeywordSearch_DaDuyet { get; set; }

        /// <summary>
        /// Starts true so no empty state shows before the first load. Each loader sets it true when
        /// it starts and false when page 1 returns nothing.
        /// </summary>
        private bool _isHaveData_ChuaDuyet = true;

        public bool IsHaveData_ChuaDuyet
        {
            get
            {
                return _isHaveData_ChuaDuyet;
            }
            set
            {
                SetProperty(ref _isHaveData_ChuaDuyet, value);
            }
        }

        private bool _isHaveData_DaDuyet = true;

        public bool IsHaveData_DaDuyet
        {
            get
            {
                return _isHaveData_DaDuyet;
            }
            set
            {
                SetProperty(ref _isHaveData_DaDuyet, value);
            }
        }

        /// <summary>
        /// True while page 1 of ChuaDuyet is being fetched and cleared on success or on an
        /// exception. If a newer load replaced the collection during the fetch, this load returns
        /// without clearing it and the newer load clears it.
        /// </summary>
        private bool _isLoadingInit_ChuaDuyet;

        public bool IsLoadingInit_ChuaDuyet
        {
            get
            {
                return _isLoadingInit_ChuaDuyet;
            }
            set
            {
                SetProperty(ref _isLoadingInit_ChuaDuyet, value);
            }
        }

        private bool _isLoadingInit_DaDuyet;

        public bool IsLoadingInit_DaDuyet
        {
            get
            {
                return _isLoadingInit_DaDuyet;
            }
            set
            {
                SetProperty(ref _isLoadingInit_DaDuyet, value);
            }
        }
        #endregion

        #region Actions
        public ICommand SearchCommand
        {
            get
            {
                // A new Command is built on each property read. The keyword goes to whichever list
                // LoaiTimkiem currently selects, and only that list is reloaded from page 1. For
                // example, with LoaiTimkiem "2" the text becomes KeywordSearch_DaDuyet and
                // InitData_DaDuyet runs. This command does not check IsBusy.
                return new Command<string>((string value) =>
                {
                    if (LoaiTimkiem == "1")
                    {
                        KeywordSearch_ChuaDuyet = value;
                    }
                    else
                    {
                        KeywordSearch_DaDuyet = value;
                    }
                    InitData(LoaiTimkiem);
                });
            }
        }

        public ICommand OpenFile
        {
            get
            {
                // A null or empty path only toggles IsBusy. Otherwise the path string and a fixed
                // base address are passed to SplitStringToListFile, and the result goes to
                // Modal_ViewMediaViewModel as ImgURL with Pos 0. IsBusy stays true until the
                // navigation completes, which blocks the other guarded commands.
                return new Command<string>(async (string item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(item))
                    {
                        string IPserver = "http://files.example/App.Portal/website/";
                        var listmediaSplit = _common.SplitStringToListFile(item, null, IPserver);
                        NavigationParameters keyValues = new NavigationParameters
                        {
                            {"ImgURL", listmediaSplit },
                            {"Pos", 0}
                        };
                        await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), keyValues);
                    }
                    IsBusy = false;
                });
            }
        }

        public ICommand XoaDonVi_ChuaDuyet
        {
            get
            {
                // A null item returns early with IsBusy cleared, so the guard is not left set.
                // XoaDonVi_ChuaDuyetToService is async void and is not awaited, so IsBusy is
                // cleared once the request starts, before the delete finishes.
                return new Command<DVC_DonViThietKe_LstChuaDuyet_Result>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (item == null)
                    {
                        IsBusy = false;
                        return;
                    }
                    if (await _common.Confirm("Thông báo", "Bạn muốn xóa đơn vị tư vấn này ?",
                        "Đồng ý", "Đóng"))
                    {
                        XoaDonVi_ChuaDuyetToService(item);
                    }
                    IsBusy = false;
                });
            }
        }

        public ICommand XoaDonVi_DaDuyet
        {
            get
            {
                // Same flow as XoaDonVi_ChuaDuyet but for DaDuyet rows. On success,
                // XoaDonVi_DaDuyetToService reloads the DaDuyet list.
                return new Command<DVC_DonViThietKe_LstDaDuyet_Result>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (item == null)
                    {
                        IsBusy = false;
                        return;
                    }
                    if (await _common.Confirm("Thông báo", "Bạn muốn xóa đơn vị tư vấn này ?",
                        "Đồng ý", "Đóng"))
                    {
                        XoaDonVi_DaDuyetToService(item);
                    }
                    IsBusy = false;
                });
            }
        }

        public ICommand XacNhanDuyet
        {
            get
            {
                // Takes a ChuaDuyet row. After the user confirms, XacNhanDuyetToService sends the
                // confirmation and reloads only the ChuaDuyet list, so the DaDuyet list shows the
                // row only after its own next reload.
                return new Command<DVC_DonViThietKe_LstChuaDuyet_Result>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (item == null)
                    {
                        IsBusy = false;
                        return;
                    }
                    if (await _common.Confirm("Thông báo", "Bạn muốn xác nhận đơn vị tư vấn này ?",
                        "Đồng ý", "Đóng"))
                    {
                        XacNhanDuyetToService(item);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// "1" selects ChuaDuyet, and every other value selects DaDuyet in both InitData and
        /// SearchCommand.
        /// </summary>
        private string _loaiTimkiem = "1";
        public string LoaiTimkiem
        {
            get
            {
                return _loaiTimkiem;
            }
            set
            {
                SetProperty(ref _loaiTimkiem, value);
            }
        }

        public ICommand ChonLoaiTimKiem
        {
            get
            {
                return new Command<string>((string loai) =>
                {
                    // Choosing the list already shown does nothing, so its loaded pages are kept.
                    // A different choice always reloads that list from page 1 with its stored
                    // keyword. InitData starts async work and returns at once, so IsBusy covers
                    // only the synchronous part.
                    if (loai != this.LoaiTimkiem)
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        this.LoaiTimkiem = loai;
                        InitData(loai);
                        IsBusy = false;
                    }
                });
            }
        }
        #endregion

        #region phương thức

        #region Chưa duyệt

        async void InitData_ChuaDuyet()
        {
            try
            {
                IsLoadingInit_ChuaDuyet = true;
                IsHaveData_ChuaDuyet = true;
                // OnLoadMore captures this local, so each load-more increments it: page 1 here,
                // then 2, 3 and so on for this collection only. A reload creates a new local that
                // starts again at 1.
                int pageIndex = 1;
                DVC_DonViThietKe_LstChuaDuyet = new InfiniteScrollCollection<DVC_DonViThietKe_LstChuaDuyet_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // ++pageIndex advances before the request, so a page that fails or returns
                        // null is not fetched again at the same index.
                        var items = await GetData_ChuaDuyetOnService(++pageIndex, KeywordSearch_ChuaDuyet);
                        if (items?.Count > 0)
                        {
                            foreach (var item in items)
                            {
                                // Formatted as hour:minute day/month/year. A null NgayDK leaves
                                // NgayDK_str null.
                                item.NgayDK_str = item.NgayDK?.ToString("HH:mm dd/MM/yyyy");
                            }
                        }
                        // A full page of 10 means more rows may follow. For example, 10 rows set
                        // IsPhanTrang true, while 7 rows or a null result (the lifted comparison
                        // gives false) set it false and stop OnCanLoadMore.
                        IsPhanTrang = items?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return items;

                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                var list = DVC_DonViThietKe_LstChuaDuyet;
                var items1 = await GetData_ChuaDuyetOnService(pageIndex, KeywordSearch_ChuaDuyet);
                // If a search or tab switch started a newer load while this fetch was awaited, the
                // property now holds a different collection. Returning here keeps these older rows
                // and flags from overwriting it.
                if (list != DVC_DonViThietKe_LstChuaDuyet) return;
                if (items1?.Count > 0)
                {
                    foreach (var item in items1)
                    {
                        item.NgayDK_str = item.NgayDK?.ToString("HH:mm dd/MM/yyyy");
                    }
                    DVC_DonViThietKe_LstChuaDuyet.AddRange(items1);
                }
                IsPhanTrang = items1?.Count >= 10 ? true : false;
                // GetData returns null rather than an empty list, so a null result makes
                // IsHaveData_ChuaDuyet false.
                IsHaveData_ChuaDuyet = items1?.Count > 0 ? true : false;
                IsLoadingInit_ChuaDuyet = false;
            }
            catch (Exception)
            {
                // An exception on page 1 only clears the loading flag. IsHaveData_ChuaDuyet stays
                // true and the collection stays empty.
                IsLoadingInit_ChuaDuyet = false;
            }
        }

        /// <summary>
        /// Lấy nội dung Danh sách đơn vị tư vấn
        /// </summary>
        /// <param name="pageIndex">Trang hiện tại</param>
        /// <returns>Danh sách đọn vị tư vấn</returns>
        private async Task<List<DVC_DonViThietKe_LstChuaDuyet_Result>> GetData_ChuaDuyetOnService(int pageIndex, string keySearch)
        {
            // Asks for rows for this user and unit, filtered by keySearch, at page pageIndex of
            // PageSize rows. Each row's IsShow is set from IsShowDuyet, and an empty or null
            // result becomes null, which every caller treats as no data.
            var data = await DashBoardMainDb.DVC_DonViThietKe_LstChuaDuyet(
                this.userID,
                this.donViID,
                keySearch,
                pageIndex,
                PageSize
                );
            if (data != null && data.Count > 0)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    data[i].IsShow = this.IsShowDuyet;
                }
                return data;
            }
            return null;
        }
        #endregion

        #region Đã duyệt

        async void InitData_DaDuyet()
        {
            try
            {
                IsLoadingInit_DaDuyet = true;
                IsHaveData_DaDuyet = true;
                int pageIndex = 1;
                DVC_DonViThietKe_LstDaDuyet = new InfiniteScrollCollection<DVC_DonViThietKe_LstDaDuyet_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Rows in this list already have their date text set in
                        // GetData_DaDuyetOnService, so nothing is formatted here.
                        var items = await GetData_DaDuyetOnService(++pageIndex, KeywordSearch_DaDuyet);
                        IsPhanTrang = items?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return items;

                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                var list = DVC_DonViThietKe_LstDaDuyet;
                var items1 = await GetData_DaDuyetOnService(pageIndex, KeywordSearch_DaDuyet);
                if (list != DVC_DonViThietKe_LstDaDuyet) return;
                // A null result skips AddRange. GetData never returns an empty list, so this
                // matches the count check in the ChuaDuyet loader.
                if (items1 != null)
                {
                    DVC_DonViThietKe_LstDaDuyet.AddRange(items1);
                }
                IsPhanTrang = items1?.Count >= 10 ? true : false;
                IsHaveData_DaDuyet = items1?.Count > 0 ? true : false;
                IsLoadingInit_DaDuyet = false;
            }
            catch (Exception)
            {
                IsLoadingInit_DaDuyet = false;
            }
        }

        /// <summary>
        /// Lấy nội dung Danh sách đơn vị tư vấn
        /// </summary>
        /// <param name="pageIndex">Trang hiện tại</param>
        /// <returns>Danh sách đọn vị tư vấn</returns>
        private async Task<List<DVC_DonViThietKe_LstDaDuyet_Result>> GetData_DaDuyetOnService(int pageIndex, string keySearch)
        {
            var data = await DashBoardMainDb.DVC_DonViThietKe_LstDaDuyet(
                this.userID,
                this.donViID,
                keySearch,
                pageIndex,
                PageSize
                );
            if (data != null && data.Count > 0)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    data[i].IsShow = this.IsShowDuyet;
                    // NgayDKStr is empty when NgayDK is null or DateTime.MinValue, and otherwise
                    // uses the same hour:minute day/month/year format.
                    data[i].NgayDKStr = data[i].NgayDK == null || data[i].NgayDK == DateTime.MinValue ? "" : data[i].NgayDK?.ToString("HH:mm dd/MM/yyyy");
                }
                return data;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Khởi tạo dữ liệu
        /// </summary>
        /// <param name="index">"1": chưa duyệt | khác: đã duyệt</param>
        private void InitData(string index)
        {
            // Only the exact string "1" picks ChuaDuyet; null or any other value loads DaDuyet.
            if (index == "1")
            {
                InitData_ChuaDuyet();
            }
            else
            {
                InitData_DaDuyet();
            }
        }

        /// <summary>
        /// Xóa đơn vị tư vấn chưa duyệt
        /// </summary>
        private async void XoaDonVi_ChuaDuyetToService(DVC_DonViThietKe_LstChuaDuyet_Result item)
        {
            try
            {
                // The overlay is hidden on every path: the success branch hides it directly and
                // the other paths hide it through ErrorThongBao.
                _common.ShowLoading("Đang xử lý");
                bool? result = await DashBoardMainDb.DVC_DonViThietKe_Delete(item.UserName, item.DonViThietKeID, this.userID, this.donViID);
                // Only true counts as success. Both null and false show the error alert.
                if (result != null && result == true)
                {
                    // The reload is async void and not awaited, so the success alert appears while
                    // the list is still being fetched again.
                    InitData_ChuaDuyet();

                    _common.HideLoading();
                    _common.Alert("Thông báo", "Xóa thành công", "Đóng");
                }
                else
                {
                    ErrorThongBao();
                }
            }
            catch (Exception)
            {
                ErrorThongBao();
            }
        }

        /// <summary>
        /// Xóa đơn vị tư vấn đã duyệt
        /// </summary>
        private async void XoaDonVi_DaDuyetToService(DVC_DonViThietKe_LstDaDuyet_Result item)
        {
            try
            {
                _common.ShowLoading("Đang xử lý");
                bool? result = await DashBoardMainDb.DVC_DonViThietKe_Delete(item.UserName, item.DonViThietKeID, this.userID, this.donViID);
                if (result != null && result == true)
                {
                    // Reloads only the DaDuyet list, from page 1 with its current keyword.
                    InitData_DaDuyet();

                    _common.HideLoading();
                    _common.Alert("Thông báo", "Xóa thành công", "Đóng");
                }
                else
                {
                    ErrorThongBao();
                }
            }
            catch (Exception)
            {
                ErrorThongBao();
            }
        }

        /// <summary>
        /// Xác nhận đơn vị thiết kế
        /// </summary>
        private async void XacNhanDuyetToService(DVC_DonViThietKe_LstChuaDuyet_Result item)
        {
            try
            {
                _common.ShowLoading("Đang xử lý");
                // A non-empty returned list is the success signal. That list is passed to
                // PushNotifiAsync with the title, a message built from TenDonViThietKe, and empty
                // strings for the last two arguments.
                var result = await DashBoardMainDb.DVC_DonViThietKe_XacNhanDuyet(item.DonViThietKeID, item.UserName, item.SoDT, item.TenDonViThietKe, this.userID, this.donViID);
                if (result != null && result.Count > 0)
                {
                    string title = "Thông báo";
                    string message = item.TenDonViThietKe + " đã được xác nhận là đơn vị tư vấn!";
                    // The notification is awaited before the reload, so an exception from
                    // PushNotifiAsync reaches the catch and shows the error alert even though
                    // DashBoardMainDb already returned a result.
                    await firebaseService.PushNotifiAsync(result, title, message, "", "");

                    InitData_ChuaDuyet();
                    _common.HideLoading();
                    _common.Alert("Thông báo", "Đã duyệt thành công", "Đóng");
                }
                else
                {
                    ErrorThongBao();
                }
            }
            catch (Exception)
            {
                ErrorThongBao();
            }
        }

        /// <summary>
        /// Thông báo lỗi
        /// </summary>
        private void ErrorThongBao()
        {
            // Shared failure path for the delete and confirm methods. It hides the overlay first
            // and then shows the same send-failed alert whatever the cause.
            _common.HideLoading();
            _common.Alert("Thông báo", "Gửi không thành công. Vui lòng gửi lại sau !", "Đóng");
        }
        #endregion
    }
}
