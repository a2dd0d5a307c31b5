/*
 * Drives a paged, filterable search list: the first navigation reads the screen kind, the flag and
 * the title from the parameters, then InitControl builds the shared query object ParamService from
 * the user's config and role, and InitData loads page one. Filter properties and commands (dates,
 * district and ward, status toggles, MaLoaiVP, search key) write into ParamService, and Filter,
 * Clear, Refresh and search rebuild the list through InitData. Scrolling calls GetData, which uses
 * ItemThreshold as the next page number. Loads can overlap, so each one captures the current
 * collection and drops its result if a newer load has replaced it. Row commands open handling
 * pages, detail, file viewers or a work chat.
 */
using Acr.UserDialogs;
using AppDashBoard;
using AppDashBoard.Commons;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy;
using QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD;
using QLXayDungModule.Models;
using ShareXayDung.Enums;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet
{
    internal class DanhSachTraCuuViewModel : MainViewModelBase
    {
        #region Param

        /// <summary>
        /// Keys that OnNavigationAsync looks for in the incoming navigation parameters; the refresh
        /// key only has to be present, and its value is never read.
        /// </summary>
        public const string LOAISCREENXULY_PARAM = "LoaiScreenXuLy";
        public const string ISXULY_PARAM = "IsXuLy";
        public const string TITLE_PARAM = "Title";
        public const string REFRESHPAGE_PARAM = "Refresh_Page";

        #endregion Param

        #region Services

        public readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        public readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IDanhMucDb danhMucDb;
        private readonly string maDonVi;
        private readonly int userID;
        private readonly int donViID;
        private readonly int quanHuyenID;
        private readonly int phuongXaID;
        private readonly string roleName;
        /// <summary>
        /// Query object shared by every filter setter and by GetData. It stays null until
        /// InitControl runs on the first New navigation, so the setters that write to it (TuNgay,
        /// DenNgay, SelectedQuanHuyen, SelectedPhuongXa) must not run before then.
        /// </summary>
        private PhanAnhVPXD_TraCuu_Param ParamService;

        #endregion Services

        #region Properties

        /// <summary>
        /// Chosen from navigation parameters; InitControl uses it to pick a fixed status filter,
        /// and GetData uses it to pick which query to call.
        /// </summary>
        public LoaiScreenXuLy ScreenXuLy;

        private ObservableCollection<PhanAnhVPXD_TraCuu_Result> _phanAnhVPXD_TraCuu_Results;
        private DateTime? _tuNgay;
        private DateTime? _denNgay;
        private string _maLoaiVP;

        private bool _isHaveTinhTrang;

        private bool _isXuLy;
        private bool _isShowQuanHuyen;
        private bool _isShowPhuongXa;
        private bool _isLoadingQuanHuyen;
        private bool _isLoadingPhuongXa;

        private List<DM_PhuongXa> _phuongXas;
        private List<DM_QuanHuyen> _quanHuyens;

        private List<TinhTrangModel> _tinhTrangs;

        private DM_QuanHuyen _selectedQuanHuyen;
        private DM_PhuongXa _selectedPhuongXa;

        public ObservableCollection<PhanAnhVPXD_TraCuu_Result> PhanAnhVPXD_TraCuu_Results { get => _phanAnhVPXD_TraCuu_Results; set => SetProperty(ref _phanAnhVPXD_TraCuu_Results, value); }
        public int ItemThreshold { get => _itemThreshold; set => SetProperty(ref _itemThreshold, value); }
        /// <summary>
        /// Each date setter also copies the value into ParamService, so the next load uses it
        /// without a separate sync step.
        /// </summary>
        public DateTime? TuNgay { get => _tuNgay; set { SetProperty(ref _tuNgay, value); ParamService.TuNgay = _tuNgay; } }
        public DateTime? DenNgay { get => _denNgay; set { SetProperty(ref _denNgay, value); ParamService.DenNgay = _denNgay; } }
        public string MaLoaiVP { get => _maLoaiVP; set => SetProperty(ref _maLoaiVP, value); }

        public bool IsHaveTinhTrang { get => _isHaveTinhTrang; set => SetProperty(ref _isHaveTinhTrang, value); }

        /// <summary>
        /// Passes ISXULY_PARAM as the property name; the constant's text matches the property name,
        /// so the change notification still targets IsXuLy.
        /// </summary>
        public bool IsXuLy { get => _isXuLy; set => SetProperty(ref _isXuLy, value, ISXULY_PARAM); }
        public bool IsShowQuanHuyen { get => _isShowQuanHuyen; set => SetProperty(ref _isShowQuanHuyen, value); }
        public bool IsShowPhuongXa { get => _isShowPhuongXa; set => SetProperty(ref _isShowPhuongXa, value); }
        public bool IsLoadingQuanHuyen { get => _isLoadingQuanHuyen; set => SetProperty(ref _isLoadingQuanHuyen, value); }
        public bool IsLoadingPhuongXa { get => _isLoadingPhuongXa; set => SetProperty(ref _isLoadingPhuongXa, value); }

        public List<DM_PhuongXa> PhuongXas { get => _phuongXas; set => SetProperty(ref _phuongXas, value); }
        public List<DM_QuanHuyen> QuanHuyens { get => _quanHuyens; set => SetProperty(ref _quanHuyens, value); }
        public List<TinhTrangModel> TinhTrangs { get => _tinhTrangs; set => SetProperty(ref _tinhTrangs, value); }
        /// <summary>
        /// Choosing a district stores its code in ParamService and reloads the ward list for it.
        /// Clearing it sets MaQuan to null and reloads wards with the fixed ID -2. Neither path
        /// clears SelectedPhuongXa.
        /// </summary>
        public DM_QuanHuyen SelectedQuanHuyen { get => _selectedQuanHuyen; set { SetProperty(ref _selectedQuanHuyen, value); if (_selectedQuanHuyen != null) { ParamService.MaQuan = _selectedQuanHuyen.MaQuanHuyen; InitDmPhuong(_selectedQuanHuyen.QuanHuyenID); } else { ParamService.MaQuan = null; InitDmPhuong(-2); } } }
        /// <summary>
        /// A null ward sets MaPhuong to null, which takes the ward condition out of the next query.
        /// </summary>
        public DM_PhuongXa SelectedPhuongXa { get => _selectedPhuongXa; set { SetProperty(ref _selectedPhuongXa, value); ParamService.MaPhuong = _selectedPhuongXa != null ? _selectedPhuongXa.MaPhuongXa : null; } }

        #region Command

        public ICommand FilterCommand { get; private set; }
        public ICommand ClearFilterCommand { get; private set; }
        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand XuLyCommand { get; private set; }
        public ICommand XemChiTietCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand SelectedTinhTrangCommand { get; private set; }
        public ICommand SelectedMaLoaiVPCommand { get; private set; }
        /// <summary>
        /// The getter builds a new Command on each read. IsBusy stops a second tap from opening a
        /// second viewer while the first navigation is still awaited.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await OnNavigationFileViewer(url);
                    IsBusy = false;
                });
            }
        }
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
        /// <summary>
        /// Each search key is stored in ParamService, and the list is reloaded from page one right
        /// away; a null or empty key is stored as it comes.
        /// </summary>
        public ICommand TimKiemCommand
        {
            get
            {
                return new Command<string>((key) =>
                {
                    ParamService.KeySearch = key;
                    InitData();
                });
            }
        }
        public ICommand GoChatCommand { get; set; }

        #endregion Command

        #endregion Properties

        /// <summary>
        /// Page number of the next request: 1 after a reload, raised by one after each non-empty
        /// page, and set to -1 once a page comes back empty or fails.
        /// </summary>
        private int _itemThreshold = 1;

        public DanhSachTraCuuViewModel(ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            IDanhMucDb danhMucDb)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.danhMucDb = danhMucDb;

            userID = ConfigUtils.GetUserID();
            donViID = ConfigUtils.GetDonViID();
            maDonVi = ConfigUtils.GetMaDonVi();
            quanHuyenID = ConfigUtils.GetQuanHuyenID();
            donViID = ConfigUtils.GetDonViID();
            roleName = ConfigUtils.GetRoleNameXayDung();
            phuongXaID = ConfigUtils.GetPhuongXaID();
            InitCommand();
        }

        /// <summary>
        /// Only a New navigation reads parameters and builds the query. Any other navigation, such
        /// as returning to this page, reloads the list only if the refresh key is present, and it
        /// keeps the existing filters.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey(LOAISCREENXULY_PARAM))
                    ScreenXuLy = (LoaiScreenXuLy)parameters[LOAISCREENXULY_PARAM];
                if (parameters.ContainsKey(ISXULY_PARAM))
                    IsXuLy = (bool)parameters[ISXULY_PARAM];
                if (parameters.ContainsKey(TITLE_PARAM))
                    Title = parameters[TITLE_PARAM].ToString();

                // IsXuLy is taken from the parameters before InitControl runs, so the role rules
                // there can still force it to false.
                InitControl();
                InitData();
            }
            else if (parameters.ContainsKey(REFRESHPAGE_PARAM))
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Private Method

        private void InitCommand()
        {
            PhanAnhVPXD_TraCuu_Results = new ObservableCollection<PhanAnhVPXD_TraCuu_Result>();
            ItemThresholdReachedCommand = new Command(async () =>
            {
                await ItemsTresholdReached();
            });

            // Every case passes ViPhamID and MaLoaiViPham to the target page; ThiHanhQuyetDinh
            // also passes QuyetDinhID and QuyetDinhItem. A LoaiXL that matches no case navigates
            // nowhere, and IsBusy is still reset.
            XuLyCommand = new Command<XuLyParam>(async (item) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;

                NavigationParameters parameters = new NavigationParameters();
                switch (item.LoaiXL)
                {
                    case LoaiXuLy.LapBienBan:
                        parameters.Add("ViPhamID", item.ID);
                        parameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(LapBienBanViewModel), parameters);
                        break;

                    case LoaiXuLy.ChuyenBienBan:
                        parameters.Add("ViPhamID", item.ID);
                        parameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(ChuyenBienBanViewModel), parameters);
                        break;

                    case LoaiXuLy.PhanHoi:
                        parameters.Add("ViPhamID", item.ID);
                        parameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(PhanHoiViewModel), parameters);
                        break;

                    case LoaiXuLy.TinRac:
                        parameters.Add("ViPhamID", item.ID);
                        parameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(TinRacViewModel), parameters);
                        break;

                    case LoaiXuLy.XuLyTaiCho:
                        parameters.Add("ViPhamID", item.ID);
                        parameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(XuLyTaiChoViewModel), parameters);
                        break;

                    case LoaiXuLy.LapQuyetDinh:
                        parameters.Add("ViPhamID", item.ID);
                        parameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        await NavigationService.NavigateToAsync(typeof(LapQuyetDinhViewModel), parameters);
                        break;

                    case LoaiXuLy.ThiHanhQuyetDinh:
                        parameters.Add("ViPhamID", item.ID);
                        parameters.Add("QuyetDinhID", item.QuyetDinhID);
                        parameters.Add("MaLoaiViPham", item.MaLoaiViPham);
                        parameters.Add("QuyetDinhItem", item.QuyetDinhItem);
                        await NavigationService.NavigateToAsync(typeof(ThiHanhQuyetDinhViewModel), parameters);
                        break;
                }
                IsBusy = false;
            });

            // Opens the detail page with only the row's ID and has no IsBusy check, unlike the
            // other navigation commands.
            XemChiTietCommand = new Command<PhanAnhVPXD_TraCuu_Result>(async (item) =>
            {
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("ViPhamID", item.ID);
                await NavigationService.NavigateToAsync(typeof(ChiTietPhanAnhVPXDViewModel), parameters);
            });
            // Asks the chat service for the work group tied to this row, using its ViTri and ID
            // plus the current user and unit. If no group comes back, nothing happens. Errors are
            // logged, and the finally block always hides the overlay and clears IsBusy.
            GoChatCommand = new Command<PhanAnhVPXD_TraCuu_Result>(async obj =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                ConfigUtils.ShowLoading("Đang xử lý", MaskType.Black);
                try
                {
                    resultDanhSachNhom group = await AppDashBoard.DataGetOnService.ChatsDb.CheckGroupCongViec(obj.ViTri, "20", obj.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                    if (group != null)
                    {
                        NavigationParameters parameters = new NavigationParameters();
                        LichSuModel lichSu = new LichSuModel();
                        lichSu.groupCode = group.groupCode;
                        lichSu.groupId = group.groupId;
                        // The displayed name is derived from the group code through ConfigUtils,
                        // not taken from groupName.
                        lichSu.FullName = ConfigUtils.GetNameGroupCongViec(group.groupCode);
                        lichSu.groupName = group.groupName;
                        lichSu.FlagIDGroup = obj.ID;
                        parameters.Add("infoGroup", lichSu);
                        await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);
                    }
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, "DanhSachTraCuuViewModel", "GoChatCommand");
                }
                finally
                {
                    IsBusy = false;
                    ConfigUtils.HideLoading();
                }
            });
            RefreshCommand = new Command(() =>
            {
                InitData();
            });
            // Only flips the item's IsSelected flag; the query does not change until FilterCommand
            // gathers the selected items.
            SelectedTinhTrangCommand = new Command<TinhTrangModel>((tinhTrang) =>
            {
                var index = TinhTrangs.IndexOf(tinhTrang);
                TinhTrangs[index].IsSelected = !tinhTrang.IsSelected;
            });
            SelectedMaLoaiVPCommand = new Command<string>(item =>
            {
                // Tapping the value already selected clears it, and any other value replaces it:
                // with MaLoaiVP "A", tapping "A" gives null, while tapping "B" gives "B".
                MaLoaiVP = item != MaLoaiVP ? item : null;
                ParamService.MaLoaiViPham = _maLoaiVP;
            });
            // Builds a comma list with a trailing comma; selected IDs 1 and 3 give "1,3,". If the
            // status list is null or empty, TinhTrangID is left as it was, for example the fixed
            // value InitControl set for the screen.
            FilterCommand = new Command(() =>
            {
                string tinhTrangID = string.Empty;
                if (_tinhTrangs?.Count > 0)
                {
                    foreach (var item in _tinhTrangs)
                    {
                        if (item.IsSelected)
                            tinhTrangID += item.TinhTrangID.ToString() + ",";
                    }
                    ParamService.TinhTrangID = !string.IsNullOrEmpty(tinhTrangID) ? tinhTrangID : null;
                }
                InitData();
            });
            // Resets to the same defaults as InitControl: a 90-day window ending now, no district,
            // ward or MaLoaiVP. TinhTrangID is cleared only when a status list exists, so the
            // fixed status filters of non-search screens survive. Because InitData is async void,
            // IsBusy is cleared as soon as the reload starts, not when it finishes.
            ClearFilterCommand = new Command(() =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                foreach (var tinhTrang in TinhTrangs ?? new List<TinhTrangModel>())
                {
                    tinhTrang.IsSelected = false;
                }
                if (TinhTrangs != null)
                    ParamService.TinhTrangID = null;
                var now = DateTime.Now;
                TuNgay = now.AddDays(-90);
                DenNgay = now;
                // Going through the property runs its setter, which clears MaQuan and reloads the
                // ward list as well.
                SelectedQuanHuyen = null;
                SelectedPhuongXa = null;
                MaLoaiVP = null;
                ParamService.MaLoaiViPham = null;
                InitData();
                IsBusy = false;
            });
        }

        /// <summary>
        /// Replaces ParamService with a new object holding the user's unit data and a page size of
        /// 10, so any filters set before are discarded. Role branches then set picker visibility
        /// and scope: admin hides IsXuLy and shows both pickers; the district role shows both; the
        /// project-agency role shows wards only, limits the query to the user's QuanHuyenID and
        /// loads its wards; the ward role limits it to PhuongXaID. Other roles change nothing here.
        /// </summary>
        private void InitControl()
        {
            ParamService = new PhanAnhVPXD_TraCuu_Param
            {
                MaDonVi = maDonVi,
                UserID = userID,
                DonViID = donViID,
                PageSize = 10
            };
            var now = DateTime.Now;
            TuNgay = now.AddDays(-90);
            DenNgay = now;
            if (roleName.Equals(UserRole.gddcongtrinh_admin.ToString()))
            {
                IsXuLy = false;
                IsShowPhuongXa = true;
                IsShowQuanHuyen = true;
            }
            else if (roleName.Equals(UserRole.CanBoGDDCQuanHuyen.ToString()))
            {
                IsShowPhuongXa = true;
                IsShowQuanHuyen = true;
            }
            else if (roleName.Equals(UserRole.CanBoGDDC_CoQuanQuanTriDuAn.ToString()))
            {
                IsShowPhuongXa = true;
                IsXuLy = false;
                ParamService.QuanHuyenID = quanHuyenID;
                InitDmPhuong(quanHuyenID);
            }
            else if (roleName.Equals(UserRole.CanBoGDDCPhuongXa.ToString()))
            {
                ParamService.PhuongXaID = phuongXaID;
            }
            // Only the TraCuu screen loads a status picker; the other screen kinds query a fixed
            // TinhTrangID list, and any other value leaves TinhTrangID unset.
            switch (ScreenXuLy)
            {
                case LoaiScreenXuLy.TraCuu:
                    InitDmTinhTrang();
                    break;

                case LoaiScreenXuLy.XuLy:
                    ParamService.TinhTrangID = "1,7,10";
                    break;

                case LoaiScreenXuLy.LapQuyetDinh:
                    ParamService.TinhTrangID = "2";
                    break;

                case LoaiScreenXuLy.ThiHanhQuyetDinh:
                    ParamService.TinhTrangID = "3";
                    break;

                case LoaiScreenXuLy.TinRac:
                    ParamService.TinhTrangID = "9";
                    break;
            }
        }

        /// <summary>
        /// async void, so the calling setter does not wait: the spinner flag stays on while the
        /// ward list is fetched, and PhuongXas is replaced whenever the call returns.
        /// </summary>
        private async void InitDmPhuong(long quanHuyenID)
        {
            IsLoadingPhuongXa = true;
            DM_PhuongXaParam param = new DM_PhuongXaParam
            {
                QuanHuyenID = quanHuyenID,
                MaDonVi = maDonVi,
                DonViID = donViID,
                UserID = userID
            };
            PhuongXas = await danhMucDb.GetListPhuongXa(param);
            IsLoadingPhuongXa = false;
        }

        private async void InitDmQuan()
        {
            IsLoadingQuanHuyen = true;
            var param = new DM_QuanHuyenParam
            {
                MaDonVi = maDonVi,
                DonViID = donViID,
                UserID = userID
            };
            QuanHuyens = await danhMucDb.GetListQuanHuyen(param);
            IsLoadingQuanHuyen = false;
        }

        /// <summary>
        /// Copies each returned status ID and name into a selectable model. A null result leaves
        /// TinhTrangs and IsHaveTinhTrang unchanged, and FilterCommand then skips its status step.
        /// </summary>
        private async void InitDmTinhTrang()
        {
            var param = new DanhMucParam
            {
                MaDonVi = maDonVi,
                DonViID = donViID,
                UserID = userID
            };
            var result = await danhMucDb.GetListTinhTrang(param);
            if (result != null)
            {
                List<TinhTrangModel> tinhTrangModels = new List<TinhTrangModel>();
                foreach (var item in result)
                {
                    tinhTrangModels.Add(new TinhTrangModel()
                    {
                        TinhTrangID = item.TinhTrangID,
                        TenTinhTrang = item.TenTinhTrang
                    });
                }
                TinhTrangs = tinhTrangModels;
                IsHaveTinhTrang = true;
            }
        }

        /// <summary>
        /// Starts a fresh list: it swaps in a new collection, resets the page to 1 and fetches. The
        /// captured reference tells whether another InitData replaced the collection during the
        /// await; if so, the newer call owns IsHaveData and this one leaves it alone. Errors are
        /// logged, and the loading flag and overlay are always cleared.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, MaskType.None);
            try
            {
                PhanAnhVPXD_TraCuu_Results = new ObservableCollection<PhanAnhVPXD_TraCuu_Result>();
                var target = PhanAnhVPXD_TraCuu_Results;
                ItemThreshold = 1;
                var hasData = await GetData();
                if (target == PhanAnhVPXD_TraCuu_Results)
                    IsHaveData = hasData;
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachTraCuuViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }

        /// <summary>
        /// IsLoading stops overlapping page fetches while scrolling; GetData catches its own
        /// errors, so the flag is always reset.
        /// </summary>
        private async Task ItemsTresholdReached()
        {
            if (IsLoading)
                return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }

        /// <summary>
        /// Sends ItemThreshold as PageNum. ThiHanhQuyetDinh screens use a separate query. If the
        /// collection was replaced while awaiting, the stale page is dropped and ItemThreshold is
        /// left to the newer load. A non-empty page is appended and moves the counter on: page 1
        /// with 10 rows makes ItemThreshold 2. An empty or null page, or an exception, sets it to
        /// -1.
        /// </summary>
        private async Task<bool> GetData()
        {
            try
            {
                ParamService.PageNum = ItemThreshold;
                var target = PhanAnhVPXD_TraCuu_Results;
                List<PhanAnhVPXD_TraCuu_Result> results = null;
                if (ScreenXuLy == LoaiScreenXuLy.ThiHanhQuyetDinh)
                {
                    results = await TraCuuPhanAnhVPXDDb.PhanAnhVPXD_TraCuuTinhTrangQuyetDinh(ParamService);
                }
                else
                {
                    results = await TraCuuPhanAnhVPXDDb.TraCuuPhanAnh(ParamService);
                }
                if (target != PhanAnhVPXD_TraCuu_Results)
                    return false;
                if (results?.Count > 0)
                {
                    foreach (var item in results)
                    {
                        // Splits the '@'-separated file field into a list of file URLs, each built
                        // on a fixed base address, for the file viewer commands.
                        item.ListURLFilePhanAnh = ConfigUtils.SplitStringToListFile(item.UrlFilePhanAnh, new string[] { "@" }, $"http://portal.example/App.Portal/website/");
                        PhanAnhVPXD_TraCuu_Results.Add(item);
                    }
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachTraCuuViewModel", "GetData");
            }
            ItemThreshold = -1;
            return false;
        }

        #endregion Private Method

        /// <summary>
        /// Hides any loading overlay that InitData or GoChatCommand may have left on screen before
        /// the base teardown.
        /// </summary>
        public override void Destroy()
        {
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
