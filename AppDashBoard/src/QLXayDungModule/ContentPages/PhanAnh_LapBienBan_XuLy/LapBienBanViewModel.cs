/*
 * Loads one reported building violation, lets the user fill in a record about it with address
 * choices, land parcels and uploaded attachments, and submits that record. OnNavigationAsync takes
 * the violation id and type code and starts InitChiTietViPham. That method copies the report into
 * ParamService and fills the district, ward and street lists in that order, with IsLoadingInit
 * keeping the selection setters from reloading lists. After the first load, picking a district
 * reloads the wards and picking a ward reloads the streets. SubmitCommand runs four checks, any of
 * which may write into ParamService, and then sends ParamService to the processing service.
 */
using Acr.UserDialogs;
using AppDashBoard;
using AppDashBoard.Commons;
using AppDashBoard.Services.Http;
using AppDashBoard.ViewModels.Media;
using NugetNavigation;
using Plugin.Media;
using Plugin.Media.Abstractions;
using QLXayDungModule.Models;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static AppDashBoard.Commons.WriteLogApp;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    /// <summary>
    /// ParamService is the single object sent on submit. The selection setters, the load and the
    /// submit checks all write into it, so the order in which they run decides which value is sent.
    /// </summary>
    class LapBienBanViewModel : MainViewModelBase
    {
        /// <summary>
        /// Report lookup, record submission and catalog services, plus the HTTP client used for
        /// uploads. All four are set once in the constructor.
        /// </summary>
        readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        readonly IDanhMucDb danhMucDb;
        readonly IHttpService httpService;

        /// <summary>
        /// Navigation keys. MALOAIVIPHAM_PARAM is read whenever VIPHAMID_PARAM is present, so a
        /// caller must pass both together.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham";
        /// <summary>
        /// Type code from navigation. "XDKP" and "XDSP" are the only values acted on. It is copied
        /// into every new parcel row, and on load "XDSP" also copies the report's address into
        /// ParamService.
        /// </summary>
        string _maLoaiViPham;

        #region====================DisplayInfo

        public ICommand ChonLoaiViPhamCommand { get; private set; }

        LoaiViPhamXD _loaiViPhamXDSelected;
        /// <summary>
        /// Set from the navigation code or through ChonLoaiViPhamCommand. Only the command also
        /// updates ParamService.IsViPham.
        /// </summary>
        public LoaiViPhamXD LoaiViPhamXDSelected
        {
            get { return _loaiViPhamXDSelected; }
            set { SetProperty(ref _loaiViPhamXDSelected, value); }
        }

        PhanAnhVPXD_ChiTiet_Result _chiTietViPham;
        /// <summary>
        /// Null until InitChiTietViPham has loaded the report. GoMediaViewCommand reads its file
        /// list.
        /// </summary>
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham
        {
            get { return _chiTietViPham; }
            set { SetProperty(ref _chiTietViPham, value); }
        }
        #endregion

        #region =============ViPhamXayDung   KhongPhep

        public ICommand ThemMoiThuaDatCommand { get; private set; }
        public ICommand XoaThuaDatCommand { get; private set; }
        ObservableCollection<ThuaDat> _thuaDats;
        /// <summary>
        /// Parcel rows edited on screen. They are only read on submit, and only while IsPhanAnhXDKP
        /// is true.
        /// </summary>
        public ObservableCollection<ThuaDat> ThuaDats
        {
            get { return _thuaDats; }
            set { SetProperty(ref _thuaDats, value); }
        }

        bool _isPhanAnhXDKP;
        /// <summary>
        /// When true, submit requires the investor, house number, ward and complete parcels. When
        /// false, submit copies the address and permit data from the loaded report instead.
        /// </summary>
        public bool IsPhanAnhXDKP
        {
            get { return _isPhanAnhXDKP; }
            set { SetProperty(ref _isPhanAnhXDKP, value); }
        }

        #endregion

        bool _isShowDuong;
        /// <summary>
        /// True only while a ward is selected, so the street picker stays hidden until then.
        /// </summary>
        public bool IsShowDuong
        {
            get { return _isShowDuong; }
            set { SetProperty(ref _isShowDuong, value); }
        }

        bool _isShowPhuongXa;
        /// <summary>
        /// True only while a district is selected.
        /// </summary>
        public bool IsShowPhuongXa
        {
            get { return _isShowPhuongXa; }
            set { SetProperty(ref _isShowPhuongXa, value); }
        }

        bool _isLoadingQuanHuyen;
        /// <summary>
        /// Each loading flag is raised just before its catalog fetch and lowered after the result
        /// is applied.
        /// </summary>
        public bool IsLoadingQuanHuyen
        {
            get { return _isLoadingQuanHuyen; }
            set { SetProperty(ref _isLoadingQuanHuyen, value); }
        }

        bool _isLoadingPhuongXa;
        public bool IsLoadingPhuongXa
        {
            get { return _isLoadingPhuongXa; }
            set { SetProperty(ref _isLoadingPhuongXa, value); }
        }

        bool _isLoadingDuong;
        public bool IsLoadingDuong
        {
            get { return _isLoadingDuong; }
            set { SetProperty(ref _isLoadingDuong, value); }
        }

        List<DM_Duong> _duongs;
        /// <summary>
        /// Null while no ward is selected, because InitDmDuong clears it without calling the
        /// service.
        /// </summary>
        public List<DM_Duong> Duongs
        {
            get { return _duongs; }
            set { SetProperty(ref _duongs, value); }
        }

        List<DM_PhuongXa> _phuongXas;
        public List<DM_PhuongXa> PhuongXas
        {
            get { return _phuongXas; }
            set { SetProperty(ref _phuongXas, value); }
        }

        List<DM_QuanHuyen> _quanHuyens;
        public List<DM_QuanHuyen> QuanHuyens
        {
            get { return _quanHuyens; }
            set { SetProperty(ref _quanHuyens, value); }
        }

        DM_Duong _selectedDuong;
        public DM_Duong SelectedDuong
        {
            get { return _selectedDuong; }
            // Each of the three selection setters mirrors the chosen item into ParamService, so
            // the submitted address follows what is on screen until a submit check overwrites it.
            set
            {
                SetProperty(ref _selectedDuong, value);
                // Clearing the street sets the id to 0, not null, because DuongID is a number.
                if (_selectedDuong != null)
                {
                    ParamService.DuongID = _selectedDuong.DuongID;
                    ParamService.TenDuong = _selectedDuong.TenDuong;
                }
                else
                {
                    ParamService.DuongID = 0;
                    ParamService.TenDuong = null;
                }
            }
        }

        DM_QuanHuyen _selectedQuanHuyen;
        public DM_QuanHuyen SelectedQuanHuyen
        {
            get { return _selectedQuanHuyen; }
            set
            {
                SetProperty(ref _selectedQuanHuyen, value);
                IsShowPhuongXa = _selectedQuanHuyen != null;
                // The district code is fixed, not taken from the selected item; only the name
                // comes from it. While the first load is running, the ward list is not reloaded
                // from here.
                if (_selectedQuanHuyen != null)
                {
                    ParamService.MaQuan = "786";
                    ParamService.TenQuan = _selectedQuanHuyen.TenQuanHuyen;
                    if (!IsLoadingInit)
                    {
                        // "-2" is used as the "nothing selected" code. Passing it as the ward
                        // means no ward matches, so the ward selection resets after the reload.
                        InitDmPhuong("-2", "786");
                    }
                }
                else
                {
                    ParamService.MaQuan = null;
                    ParamService.TenQuan = null;
                    if (!IsLoadingInit)
                    {
                        // A "-2" district makes InitDmPhuong clear the ward list without calling
                        // the service.
                        InitDmPhuong("-2", "-2");
                    }
                }
            }
        }

        DM_PhuongXa _selectedPhuongXa;
        public DM_PhuongXa SelectedPhuongXa
        {
            get { return _selectedPhuongXa; }
            set
            {
                SetProperty(ref _selectedPhuongXa, value);
                IsShowDuong = _selectedPhuongXa != null;
                if (_selectedPhuongXa != null)
                {
                    ParamService.MaPhuong = _selectedPhuongXa.MaPhuongXa;
                    ParamService.TenPhuong = _selectedPhuongXa.TenPhuongXa;
                    if (!IsLoadingInit)
                    {
                        // Changing the ward reloads the streets for it. Because -2 matches no
                        // street id, the street selection is cleared.
                        InitDmDuong(-2, _selectedPhuongXa.MaPhuongXa, "786");
                    }
                }
                else
                {
                    ParamService.MaPhuong = null;
                    ParamService.TenPhuong = null;
                    if (!IsLoadingInit)
                    {
                        // A "-2" ward makes InitDmDuong set Duongs to null without calling the
                        // service. The street selection itself is not reset here.
                        InitDmDuong(-2, "-2", "786");
                    }
                }
            }
        }


        #region ========Submit & ChonTep

        /// <summary>
        /// Both commands are created in InitCommand, not in their getters.
        /// </summary>
        public ICommand SubmitCommand { get; private set; }
        public ICommand GoMediaViewCommand { get; private set; }

        ObservableCollection<CameraQLXDModel> _danhSachMedia;
        /// <summary>
        /// Attachments in the order they were added. An item keeps IsUpload set while its upload
        /// runs, and an item whose upload returns no url is removed.
        /// </summary>
        public ObservableCollection<CameraQLXDModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }

        /// <summary>
        /// SoNha, ToKhom and ChuDauTu are filled from the report on load and edited on screen. They
        /// reach ParamService only in OnSubmitCommand, after every check has run. For a non-XDKP
        /// record, the report values copied during the checks are therefore replaced by these
        /// edited ones.
        /// </summary>
        public string SoNha
        {
            get { return _soNha; }
            set { SetProperty(ref _soNha, value); }
        }
        string _soNha;

        public string ToKhom
        {
            get { return _toKhom; }
            set { SetProperty(ref _toKhom, value); }
        }
        string _toKhom;

        public string ChuDauTu
        {
            get { return _chuDauTu; }
            set { SetProperty(ref _chuDauTu, value); }
        }
        string _chuDauTu;

        /// <summary>
        /// Created in the constructor. Selections, load and submit steps all fill it in place.
        /// </summary>
        public XuLy_PhanAnhVPXD_LapBienBan_Param ParamService { get; set; }
        #endregion

        #region//xem hình ảnh báo cáo

        /// <summary>
        /// The getter builds a new Command on every read. The IsBusy guard drops taps while a
        /// viewer is being opened.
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

        /// <summary>
        /// Same as XemTapTinCommand, but opens the url through the other file viewer.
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
        #endregion
        #region==========Contructor
        public LapBienBanViewModel(INavigationService navigationService, ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb, IXuLyPhanAnhVPXDDb xuLyPhanAnhVPXDDb, ICommon common, IDanhMucDb danhMucDb, IHttpService httpService)
        {
            this.TraCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = xuLyPhanAnhVPXDDb;
            this.danhMucDb = danhMucDb;
            this.httpService = httpService;
            // NgayXuLy starts as the current time, so the date check in InputValidation passes
            // unless the date is cleared to DateTime.MinValue.
            ParamService = new XuLy_PhanAnhVPXD_LapBienBan_Param
            {
                NgayXuLy = DateTime.Now
            };
            // Both collections exist before any command can run. The parcel list gets its first
            // blank row only when navigation arrives with a violation id.
            ThuaDats = new ObservableCollection<ThuaDat>();
            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();
            InitCommand();
        }

        void InitCommand()
        {
            ThemMoiThuaDatCommand = new Command(() =>
            {
                AddItemThuaDats();
            });

            // With more than one row, the tapped row is removed. With one row or none, the
            // collection is replaced by a new one that holds a single blank row, so deleting the
            // last row leaves one empty row on screen.
            XoaThuaDatCommand = new Command<ThuaDat>((thuaDat) =>
            {
                if (ThuaDats.Count > 1)
                    ThuaDats.Remove(thuaDat);
                else
                {
                    ThuaDats = new ObservableCollection<ThuaDat>();
                    AddItemThuaDats();
                }
            });

            // The checks run in this order and each returns false after showing its own toast.
            // Attachments are written before the XDKP check, which for other types copies the
            // report's address over the on-screen choices. Parcels are written last.
            SubmitCommand = new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                ConfigUtils.ShowLoading(null, MaskType.Black);
                try
                {
                    if (!InputValidation())
                        return;

                    if (!PushFilesXuLyToParamService())
                        return;

                    if (!InputValidation_XDKP())
                        return;

                    if (!PushThuaDatsToParamService())
                        return;

                    await OnSubmitCommand();

                }
                catch (Exception ex)
                {
                    // Exceptions are only logged, and no message is shown. The finally block hides
                    // the loader and clears IsBusy, also when a check returns early.
                    ExceptionLog(ex, nameof(LapBienBanViewModel), nameof(SubmitCommand));
                }
                finally
                {
                    ConfigUtils.HideLoading();
                    IsBusy = false;
                }

            });

            // Opens the report's own attached files, not the new attachments, starting at the
            // tapped url.
            GoMediaViewCommand = new Command<string>(async (url) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                // IndexOf returns -1 if the url is not in the list. That value is passed straight
                // to the viewer as the start position.
                int pos = ChiTietViPham.ListURLFilePhanAnh.IndexOf(url);
                await NavigationMediaView(ChiTietViPham.ListURLFilePhanAnh, pos);
                IsBusy = false;
            });

            // XayDungKhongPhep sets both IsViPham and IsPhanAnhXDKP. XayDungSaiPhep sets only
            // IsViPham. Any other value clears both. _maLoaiViPham is not changed, so new parcel
            // rows keep the type code from navigation.
            ChonLoaiViPhamCommand = new Command<LoaiViPhamXD>((loaivp) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;

                bool isViPham = false;
                bool isPhanAnhXDKP = false;
                LoaiViPhamXDSelected = loaivp;
                if (loaivp.Equals(LoaiViPhamXD.XayDungKhongPhep))
                {
                    isViPham = true;
                    isPhanAnhXDKP = true;
                }
                else if (loaivp.Equals(LoaiViPhamXD.XayDungSaiPhep))
                {
                    isViPham = true;
                }
                IsPhanAnhXDKP = isPhanAnhXDKP;
                ParamService.IsViPham = isViPham;
                IsBusy = false;
            });
        }

        #endregion
        #region ==========Navigation
        /// <summary>
        /// Only a New navigation is handled. Returning to this page leaves its state as it was.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey(VIPHAMID_PARAM))
                {
                    // A code other than "XDKP" or "XDSP" leaves LoaiViPhamXDSelected unset and
                    // IsPhanAnhXDKP false.
                    _maLoaiViPham = parameters[MALOAIVIPHAM_PARAM].ToString();
                    if (_maLoaiViPham.Equals("XDKP"))
                    {
                        LoaiViPhamXDSelected = LoaiViPhamXD.XayDungKhongPhep;
                        IsPhanAnhXDKP = true;
                    }
                    else if (_maLoaiViPham.Equals("XDSP"))
                    {
                        LoaiViPhamXDSelected = LoaiViPhamXD.XayDungSaiPhep;
                    }
                    // The parcel list starts with one blank row, so the parcel editor always has
                    // something to show.
                    AddItemThuaDats();

                    // A direct cast, so the id has to be passed as a boxed long. An int would
                    // throw here.
                    long viPhamID = (long)parameters[VIPHAMID_PARAM];
                    // Not awaited, because InitChiTietViPham is async void. Navigation finishes
                    // while loading goes on; the method logs its own exceptions.
                    InitChiTietViPham(viPhamID);
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        /// <summary>
        /// IsLoadingInit stays true for the whole load, so setting district and ward here does not
        /// start extra reloads. It is cleared in finally, even after a failure.
        /// </summary>
        async void InitChiTietViPham(long viPhamID)
        {
            IsLoadingInit = true;
            try
            {
            var res = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
            if (res != null)
            {
                // UrlFilePhanAnh holds several file paths joined by "@". It is split into full
                // urls for the report viewer, while the raw string is kept for submission.
                res.ListURLFilePhanAnh = ConfigUtils.SplitStringToListFile(res.UrlFilePhanAnh, new string[] { "@" }, "http://vptt.example/App.Demo/website/");
                ChiTietViPham = res;
                // The officer and unit fields come from the signed-in user, not from the report.
                ParamService.CanBoXuLy = ConfigUtils.GetUserName();
                ParamService.TenCanBoXuLy = ConfigUtils.GetFullName();
                ParamService.MaDonVi = ConfigUtils.GetMaDonVi();
                ParamService.DonViID = ConfigUtils.GetDonViID();
                ParamService.UserID = ConfigUtils.GetUserID();

                ParamService.ViPhamXayDungID = _chiTietViPham.ID;
                ParamService.GPS_Lat = _chiTietViPham.GPS_Lat;
                ParamService.GPS_Lng = _chiTietViPham.GPS_Lng;
                ParamService.NoiDungPhanAnh = _chiTietViPham.NoiDungPhanAnh;
                ParamService.UrlFilePhanAnh = _chiTietViPham.UrlFilePhanAnh;
                ParamService.ThongTinNguoiPhanAnh = _chiTietViPham.ThongTinNguoiPhanAnh;
                ParamService.NgayViPham = _chiTietViPham.ThoiGianPhanAnh;

                ParamService.MaLoaiViPham = _chiTietViPham.MaLoaiViPham;
                // IsViPham is set to true here whatever the type is. ChonLoaiViPhamCommand can
                // change it later.
                ParamService.IsViPham = true;

                // The district is preset to fixed values. InitInsertParamXDSP and the district
                // setter can overwrite them later in this method.
                ParamService.MaQuan = "786";
                ParamService.TenQuan = "Quận Mẫu";


                // _maLoaiViPham comes from the navigation parameter, not from the loaded report.
                // OnNavigationAsync reads it before this runs, so it is never null here unless
                // that parameter was missing.
                if (_maLoaiViPham.Equals("XDSP"))
                {
                    InitInsertParamXDSP();
                }

                // These bound fields are filled for every type, even where ParamService is not.
                SoNha = _chiTietViPham.SoNha;
                ChuDauTu = _chiTietViPham.ChuDauTu;
                ToKhom = _chiTietViPham.ToKhom;
                // The district is preselected by the report's code. If no district matches, the
                // setter clears ParamService.MaQuan and TenQuan.
                await InitDmQuan(_chiTietViPham.MaQuan);
                // Ward must be loaded before street, because the street list is filtered by ward
                // code. Each loader preselects the item whose code matches the report. If no item
                // matches, the selection becomes null and the matching ParamService fields are
                // cleared.
                await InitDmPhuong(_chiTietViPham.MaPhuong, _chiTietViPham.MaQuan);
                await InitDmDuong(_chiTietViPham.DuongID, _chiTietViPham.MaPhuong, _chiTietViPham.MaQuan);
            }
            }
            catch (Exception ex)
            {
                // A failure part-way leaves the lists and ParamService as far as they were filled.
                ExceptionLog(ex, nameof(LapBienBanViewModel), nameof(InitChiTietViPham));
            }
            finally
            {
                IsLoadingInit = false;
            }
        }

        /// <summary>
        /// Copies the report's address and permit fields into ParamService. It runs on load for
        /// "XDSP" and again at submit whenever IsPhanAnhXDKP is false. At submit it replaces any
        /// district, ward or street picked on screen with the report's values.
        /// </summary>
        private void InitInsertParamXDSP()
        {
            ParamService.SoNha = _chiTietViPham.SoNha;
            ParamService.ChuDauTu = _chiTietViPham.ChuDauTu;
            ParamService.ToKhom = _chiTietViPham.ToKhom;
            ParamService.DuongID = _chiTietViPham.DuongID;
            ParamService.TenDuong = _chiTietViPham.TenDuong;
            ParamService.MaPhuong = _chiTietViPham.MaPhuong;
            ParamService.TenPhuong = _chiTietViPham.TenPhuong;
            ParamService.MaQuan = _chiTietViPham.MaQuan;
            ParamService.TenQuan = _chiTietViPham.TenQuan;
            ParamService.GiayPhepXayDungID = _chiTietViPham.GiayPhepXayDungID;
            ParamService.DiaChiXayDung = _chiTietViPham.DiaChi;
            ParamService.SoGiayPhep = _chiTietViPham.SoGiayPhep;
            ParamService.NgayCap = _chiTietViPham.NgayCap;
        }

        /// <summary>
        /// Each new row carries the navigation type code, not the type chosen later through
        /// ChonLoaiViPhamCommand.
        /// </summary>
        private void AddItemThuaDats()
        {
            ThuaDats.Add(new ThuaDat() { MaLoaiViPham = _maLoaiViPham });
        }

        /// <summary>
        /// A null or "-2" ward clears the list and returns without raising IsLoadingDuong.
        /// Otherwise the streets for that ward are fetched and the one whose DuongID equals duongid
        /// is selected. If the fetch returns null, the earlier street selection is kept.
        /// </summary>
        async Task InitDmDuong(long duongid, string maPhuong, string maQuan)
        {
            if (maPhuong == null || maPhuong.Equals("-2"))
            {
                Duongs = null;
                return;
            }
            IsLoadingDuong = true;
            var param = new DM_DuongParam()
            {
                MaPhuongXa = maPhuong,
                MaQuanHuyen = maQuan,
                MaDonVi = ConfigUtils.GetMaDonVi(),
                DonViID = ConfigUtils.GetDonViID(),
                UserID = ConfigUtils.GetUserID()
            };
            Duongs = await danhMucDb.GetListDuong(param);
            if (Duongs != null)
            {
                SelectedDuong = Duongs.Find(x => x.DuongID == duongid);
            }
            IsLoadingDuong = false;
        }

        /// <summary>
        /// A null or "-2" district clears the list and returns. Otherwise the wards are looked up
        /// by district code, since QuanHuyenID is sent as 0. If the fetch returns null, the ward
        /// selection is cleared.
        /// </summary>
        async Task InitDmPhuong(string maPhuong, string maQuan)
        {
            if (maQuan == null || maQuan.Equals("-2"))
            {
                PhuongXas = null;
                return;
            }
            IsLoadingPhuongXa = true;
            var param = new DM_PhuongXaParam()
            {
                QuanHuyenID = 0,
                MaQuanHuyen = maQuan,
                MaDonVi = ConfigUtils.GetMaDonVi(),
                DonViID = ConfigUtils.GetDonViID(),
                UserID = ConfigUtils.GetUserID()
            };
            PhuongXas = await danhMucDb.GetListPhuongXa(param);
            if (PhuongXas != null)
            {
                // Setting the ward here goes through its setter. Outside the first load, that
                // setter also starts a street reload.
                SelectedPhuongXa = PhuongXas.Find(x => x.MaPhuongXa == maPhuong);
            }
            else
            {
                SelectedPhuongXa = null;
            }
            IsLoadingPhuongXa = false;
        }

        /// <summary>
        /// Fetches every district available to the user's unit, without filtering by code, and then
        /// preselects the one whose code equals maQuan.
        /// </summary>
        async Task InitDmQuan(string maQuan)
        {
            IsLoadingQuanHuyen = true;
            var param = new DM_QuanHuyenParam()
            {
                MaDonVi = ConfigUtils.GetMaDonVi(),
                DonViID = ConfigUtils.GetDonViID(),
                UserID = ConfigUtils.GetUserID()
            };
            QuanHuyens = await danhMucDb.GetListQuanHuyen(param);
            if (QuanHuyens != null)
            {
                // Setting the district goes through its setter, which may reload the wards when
                // not in the first load.
                SelectedQuanHuyen = QuanHuyens.Find(x => x.MaQuanHuyen == maQuan);
            }
            else
            {
                SelectedQuanHuyen = null;
            }
            IsLoadingQuanHuyen = false;
        }

        /// <summary>
        /// Cancel, or a result that matches no case, falls through the switch and only clears
        /// IsBusy.
        /// </summary>
        public ICommand ChonTapTinCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var actionSheetRes = await ConfigUtils.ActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
                    // "Quay phim" is not one of the offered buttons, so that case only runs if the
                    // action sheet returns it some other way.
                    switch (actionSheetRes)
                    {
                        case "Chụp hình":
                            {
                                TakePhoto();
                                break;
                            }
                        case "Quay phim":
                            {
                                TakeVideo();
                                break;
                            }
                        case "Album":
                            {
                                PhotoAlbum();
                                break;
                            }
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Opens an uploaded attachment by the url returned from its upload.
        /// </summary>
        public ICommand ClickedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (item) =>
                {
                    // Items that are still uploading have no url yet, so tapping one does nothing.
                    if (item.IsUpload)
                        return;
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(item.UrlIMG);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Asks for confirmation before removing the attachment from the list. Nothing is removed
        /// on the server here.
        /// </summary>
        public ICommand LongClickedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var confirmConfig = await ConfigUtils.Confirm("Thông báo", "Bạn có muốn xóa không?", "Có", "Đóng");
                    if (confirmConfig)
                    {
                        XoaMedia(item);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// A null item is ignored before IsBusy is touched, so the guard is never left set by it.
        /// </summary>
        public ICommand MediaSelectedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (camera) =>
                {
                    if (camera == null)
                        return;
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var actionSheetRes = await ConfigUtils.ActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
                    switch (actionSheetRes)
                    {
                        case "Xem":
                            {
                                // The index is a position in the full media list. XemMedia skips
                                // items that have no url, so the index can point to a different
                                // picture when some items are still uploading.
                                var index = _danhSachMedia.IndexOf(camera);
                                XemMedia(index);
                                break;
                            }
                        case "Xóa":
                            {
                                XoaMedia(camera);
                                break;
                            }
                    }
                    IsBusy = false;
                });
            }
        }

        async void TakePhoto()
        {
            MediaFile file;
            file = await ConfigUtils.TakePhoto();
            // The capture and pick helpers are async void and not awaited. IsBusy is released
            // before the file is chosen or uploaded.
            if (file != null && !string.IsNullOrEmpty(file.Path))
            {
                UploadFile(file.Path);
            }
        }

        /// <summary>
        /// Unlike TakePhoto, this checks only for a null file, not for an empty path.
        /// </summary>
        async void PhotoAlbum()
        {
            MediaFile file;
            file = await ConfigUtils.PickPhoto();
            if (file != null)
            {
                UploadFile(file.Path);
            }
        }
        async void TakeVideo()
        {
            MediaFile file;
            file = await ConfigUtils.TakeVideo();
            if (file != null)
            {
                UploadFile(file.Path);
            }
        }

        /// <summary>
        /// The item is added to DanhSachMedia before the upload starts, so a preview shows at once.
        /// A non-empty url from the service marks the upload done. An empty url removes the item
        /// and shows a failure toast. byteFile, when given, is sent instead of reading the file at
        /// pathFile.
        /// </summary>
        async void UploadFile(string pathFile, byte[] byteFile = null)
        {
            try
            {
                var camera = new CameraQLXDModel();
                string typeFolder = "PhanAnhVPXD";
                // The extension is the text after the last dot, so "/a/b.c.jpg" gives "jpg". A
                // path with no dot gives the whole path.
                string kieutep = pathFile.Split('.').Last();
                // The name is built from a millisecond timestamp, for example
                // "PhanAnhVPXD_20240131093015123.jpg". Two uploads in the same millisecond would
                // get the same name.
                string tenTepHinh = typeFolder + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + kieutep;
                camera.TenFile = tenTepHinh;

                // Submission refuses to go ahead while any item still has this flag set, so files
                // that are still uploading are never left out.
                camera.IsUpload = true;
                // Images preview the local file itself. Other file types show the icon that
                // ConfigUtils picks for the extension.
                var imgShow = ConfigUtils.GetImageByTypeFile(kieutep, out bool isAnh);
                if (isAnh)
                {
                    camera.IMGShow = pathFile;
                }
                else
                {
                    camera.IMGShow = imgShow;
                }

                DanhSachMedia.Add(camera);
                IDictionary<string, string> pars = new Dictionary<string, string>();
                // The unit id is sent as a form field with every upload.
                pars.Add("donViID", ConfigUtils.GetDonViID().ToString());
                string url = "";
                string urlapi = "http://vptt.example/App.Demo/Service_QLXD/api/UploadFileAlfrescoFTP";
                if (byteFile != null)
                {
                    url = await httpService.PostUploadFileAsync(urlapi, tenTepHinh, byteFile, pars);
                }
                else
                {
                    url = await httpService.PostUploadFileAsync(urlapi, tenTepHinh, pathFile, pars);
                }

                if (!string.IsNullOrEmpty(url))
                {
                    camera.UrlIMG = url;
                    camera.IsUpload = false;
                }
                else
                {
                    camera.IsUpload = false;
                    XoaMedia(camera);
                    ConfigUtils.Toast("Tải tập tin không thành công!", 2000, 2, "", "");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and also written to the console. The item stays in the
                // list.
                ExceptionLog(ex, nameof(LapBienBanViewModel), nameof(UploadFile));
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Passes the url list and the start index to the media viewer under the keys "ImgURL" and
        /// "Pos".
        /// </summary>
        private async Task NavigationMediaView(List<string> urlimage, int index)
        {
            // Images
            NavigationParameters param = new NavigationParameters();
            param.Add("ImgURL", urlimage);
            param.Add("Pos", index);
            await NavigationService.NavigateToAsync(typeof(MediaViewModel), param);
        }

        /// <summary>
        /// Builds the viewer list only from attachments that already have an uploaded url.
        /// </summary>
        private void XemMedia(int index)
        {
            List<string> imageUrls = new List<string>();
            if (DanhSachMedia != null)
            {
                string path = "http://vptt.example/App.Demo/website/";
                // Each file url is joined to a base that already ends in "/", which gives a double
                // slash in the final address.
                foreach (var danhSachMedicItem in _danhSachMedia)
                {
                    if (danhSachMedicItem != null && !string.IsNullOrEmpty(danhSachMedicItem.UrlIMG))
                        imageUrls.Add(path + "/" + danhSachMedicItem.UrlIMG);
                }
            }

            NavigationMediaView(imageUrls, index);
        }

        /// <summary>
        /// Removes the item only if it is in the list.
        /// </summary>
        private void XoaMedia(CameraQLXDModel item)
        {
            _danhSachMedia.Remove(item);
        }

        private bool PushFilesXuLyToParamService()
        {
            bool isSuccess = true;
            if (DanhSachMedia.Count > 0)
            {
                string files = string.Empty;
                foreach (var dsMedia in DanhSachMedia)
                {
                    if (dsMedia.IsUpload)
                    {
                        ConfigUtils.ToastScroll("Tệp đính kèm đang được tải", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                        isSuccess = false;
                        break;
                    }
                    files += dsMedia.UrlIMG + "@";
                }
                ParamService.TepDinhKemBienBan = files;
            }
            else
            {
                ConfigUtils.ToastScroll("Vui lòng đính kèm thêm tập tin", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                isSuccess = false;
            }

            return isSuccess;
        }

        /// <summary>
        /// Applies only to XDKP records. A row needs both SoThua and SoTo above zero, and a row
        /// with both at zero is skipped. For example, rows (5,12), (0,0) and (3,0) keep the first,
        /// skip the second and fail on the third. With no rows at all, StrThuaDats is left
        /// untouched and true is returned.
        /// </summary>
        bool PushThuaDatsToParamService()
        {
            if (!IsPhanAnhXDKP)
                return true;
            bool isSuccess = true;
            if (ThuaDats.Count > 0)
            {
                var thuaDats = new List<ThuaDat>();
                foreach (var thuadat in ThuaDats)
                {
                    bool isHasThua = thuadat.SoThua > 0;
                    bool isHasTo = thuadat.SoTo > 0;
                    if (isHasThua && isHasTo)
                    {
                        thuaDats.Add(thuadat);
                    }
                    else if (isHasThua || isHasTo)
                    {
                        ConfigUtils.ToastScroll("Nhập đủ thông tin thửa đất", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                        isSuccess = false;
                        break;
                    }
                }
                // This serializes only the complete rows, so a list of blank rows gives "[]". The
                // list is still written after a partial row fails, but the submit is aborted
                // anyway.
                ParamService.StrThuaDats = Newtonsoft.Json.JsonConvert.SerializeObject(thuaDats);
            }
            return isSuccess;
        }

        /// <summary>
        /// Fields are checked in a fixed order, and only the first missing one is reported.
        /// </summary>
        bool InputValidation()
        {
            var Param = ParamService;
            // The record number must be positive, so 0 and negative values both count as not
            // entered.
            if (Param.SoBienBan <= 0)
            {
                ConfigUtils.ToastScroll("Chưa nhập số biên bản", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            if (string.IsNullOrWhiteSpace(Param.Sufix))
            {
                ConfigUtils.ToastScroll("Chưa nhập kí hiệu", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            if (Param.NgayXuLy == DateTime.MinValue)
            {
                ConfigUtils.ToastScroll("Chưa nhập ngày biên bản", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            if (string.IsNullOrWhiteSpace(Param.NoiDungXuLy))
            {
                ConfigUtils.ToastScroll("Chưa nhập nội dung", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            if (string.IsNullOrWhiteSpace(Param.ThanhPhanKiemTra))
            {
                ConfigUtils.ToastScroll("Chưa nhập thành phần kiểm tra", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            return true;
        }

        /// <summary>
        /// For XDKP, the investor and house number are read from the bound fields, while the ward
        /// is read from ParamService.MaPhuong, which the ward setter maintains. ToKhom is not
        /// required.
        /// </summary>
        bool InputValidation_XDKP()
        {
            if (!IsPhanAnhXDKP)
            {
                // thực hiện init giá trị khi xây dụng sai phép
                InitInsertParamXDSP();
                return true;
            }
            var Param = ParamService;

            if (string.IsNullOrWhiteSpace(ChuDauTu))
            {
                ConfigUtils.ToastScroll("Nhập chủ đầu tư", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            if (string.IsNullOrWhiteSpace(SoNha))
            {
                ConfigUtils.ToastScroll("Nhập số nhà", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            if (string.IsNullOrEmpty(Param.MaPhuong))
            {
                ConfigUtils.ToastScroll("Chưa chọn phường", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The edited house number, group and investor are copied in last, so they replace values
        /// written by earlier steps. Only a result of true counts as success. Null or false shows a
        /// failure toast and keeps the user on the page.
        /// </summary>
        async Task OnSubmitCommand()
        {
            ParamService.SoNha = _soNha;
            ParamService.ToKhom = _toKhom;
            ParamService.ChuDauTu = _chuDauTu;
            var res = await XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_LapBienBan(ParamService);
            if (res != null && res == true)
            {
                ConfigUtils.ToastScroll("Lưu thành công", 2000, 3, AppDashBoard.Interfaces.StyleToast.SUCCESS, "#00C853");
                NavigationParameters param = new NavigationParameters();
                // Returning with "Refresh_Page" set to true lets the previous page know it should
                // reload.
                param.Add("Refresh_Page", true);
                await NavigationService.NavigateBackAsync(param);
            }
            else
            {
                ConfigUtils.ToastScroll("Lưu không thành công", 2000, 3, AppDashBoard.Interfaces.StyleToast.FAIL, "#00C853");
            }
        }
    }
}
