/*
 * Drives a page that records a construction inspection. It runs in one of two modes, chosen by the
 * IsPhanAnhXDKP navigation flag: checking an existing building permit, or a report where the user
 * picks the district, ward and street and lists land plots. OnNavigationAsync reads the permit
 * item and the flag, then InitParamService builds the shared KiemTraThongTinXayDung_Param request,
 * which the picker setters, the validators and OnSubmitCommand all write into before it is posted.
 * Attachments are uploaded one by one into DanhSachMedia, and submission is refused while any of
 * them is still uploading. Most commands use IsBusy so that only one user action runs at a time.
 */
using System.Reactive.Subjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Windows.Input;
using QLXayDungModule.ContentPages.CongTrinhXD_LichSu;
using ShareXayDung.Models;
using Xamarin.Forms;
using Plugin.Media;
using Newtonsoft.Json;
using NugetNavigation;
using AppDashBoard.ViewModels;
using ShareXayDung.Interfaces;
using AppDashBoard.Commons;
using QLXayDungModule.Models;
using System.IO;
using AppDashBoard.Services.Http;
using AppDashBoard.ViewModels.Media;
using Interfaces = AppDashBoard.Interfaces;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    internal class KiemTraCongTrinhViewModel : MainViewModelBase
    {
        /// <summary>
        /// Navigation parameter key for the permit item. It is also passed as the property name
        /// when GiayPhepXayDungItem raises its change notification.
        /// </summary>
        public const string GIAYPHEPXDITEM_PARAM = "GiayPhepXayDungItem";
        /// <summary>
        /// Navigation parameter key for the mode flag. Only when this key is present does
        /// OnNavigationAsync build ParamService and add the first land-plot row.
        /// </summary>
        public const string ISPHANANHXDKP_PARAM = "IsPhanAnhXDKP";
        /// <summary>
        /// Data services are injected through the constructor and never reassigned, so every call
        /// below goes through the same instances.
        /// </summary>
        private readonly IGiayPhepXayDungDb giayPhepXayDungDb;
        private readonly IDanhMucDb danhMucDb;
        private readonly IThongKe thongKeDb;

        /// <summary>
        /// Nhập mã loại vi phạm theo loại PHẢN ÁNH VI PHẠM XD hay XÂY DỰNG SAI PHÉP
        /// </summary>
        private string _maLoaiViPham;
        /// <summary>
        /// Xử lý bất đồng bộ tải duong ...
        /// </summary>
        private bool _isShowDuong;
        /// <summary>
        /// Visibility flag for the ward picker. Nothing in this class sets it.
        /// </summary>
        private bool _isShowPhuongXa;
        /// <summary>
        /// The three loading flags are raised and lowered around the awaited catalogue fetches in
        /// InitDmQuan, InitDmPhuong and InitDmDuong.
        /// </summary>
        private bool _isLoadingQuanHuyen;
        private bool _isLoadingPhuongXa;
        private bool _isLoadingDuong;
        private List<DM_Duong> _duongs;
        private List<DM_PhuongXa> _phuongXas;
        private List<DM_QuanHuyen> _quanHuyens;
        private DM_Duong _selectedDuong;
        private DM_QuanHuyen _selectedQuanHuyen;
        private DM_PhuongXa _selectedPhuongXa;
        private ObservableCollection<CameraQLXDModel> _danhSachMedia;
        private GiayPhepXayDungGetLst_Result _giayPhepXayDungItem;
        private ObservableCollection<DanhSachCacThongKe_Model> _dsThongTin;
        private ObservableCollection<ThuaDat> _thuaDats;
        private DateTime _ngayXuLy;
        private DateTime? _ngayDuKien;
        private string _thanhPhanKiemTra;
        private string _soNha;
        private string _chuDauTu;
        private bool _isPhanAnhXDKP;



        /// <summary>
        /// Báo hiệu đang tải danh sách đường...
        /// </summary>
        public bool IsShowDuong
        {
            get { return _isShowDuong; }
            set
            {
                SetProperty(ref _isShowDuong, value);
            }
        }

        /// <summary>
        /// Báo hiệu đang tải danh sách phường xã
        /// </summary>
        public bool IsShowPhuongXa
        {
            get => _isShowPhuongXa;
            set => SetProperty(ref _isShowPhuongXa, value);
        }

        /// <summary>
        /// Bật spinner quận huyện
        /// </summary>
        public bool IsLoadingQuanHuyen
        {
            get => _isLoadingQuanHuyen;
            set => SetProperty(ref _isLoadingQuanHuyen, value);
        }

        /// <summary>
        /// Bật spinner phường xã
        /// </summary>
        public bool IsLoadingPhuongXa
        {
            get => _isLoadingPhuongXa;
            set => SetProperty(ref _isLoadingPhuongXa, value);
        }

        /// <summary>
        /// Bật spinner đường
        /// </summary>
        public bool IsLoadingDuong
        {
            get => _isLoadingDuong;
            set => SetProperty(ref _isLoadingDuong, value);
        }

        public List<DM_Duong> Duongs { get => _duongs; set => SetProperty(ref _duongs, value); }

        public List<DM_PhuongXa> PhuongXas { get => _phuongXas; set => SetProperty(ref _phuongXas, value); }

        public List<DM_QuanHuyen> QuanHuyens { get => _quanHuyens; set => SetProperty(ref _quanHuyens, value); }



        /// <summary>
        /// The selected street is mirrored into ParamService. A null selection writes DuongID 0 and
        /// a null name, so the request never keeps a street that is no longer selected.
        /// ParamService must already exist, which means InitParamService has to run before the
        /// picker binds.
        /// </summary>
        public DM_Duong SelectedDuong
        {
            get => _selectedDuong;
            set
            {
                SetProperty(ref _selectedDuong, value);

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

        /// <summary>
        /// Whatever district item is chosen, the code written to ParamService is the fixed "786";
        /// only the name comes from the item. The ward list is then reloaded for that code. A null
        /// selection sends "-2", which InitDmPhuong treats as "clear the list". Neither reload runs
        /// while IsLoadingInit is set, and neither is awaited, so the setter returns before the
        /// list arrives.
        /// </summary>
        public DM_QuanHuyen SelectedQuanHuyen
        {
            get => _selectedQuanHuyen;
            set
            {
                SetProperty(ref _selectedQuanHuyen, value);

                if (_selectedQuanHuyen != null)
                {
                    ParamService.MaQuan = "786";
                    ParamService.TenQuan = _selectedQuanHuyen.TenQuanHuyen;
                    if (!IsLoadingInit)
                    {
                        InitDmPhuong("786");
                    }
                }
                else
                {
                    ParamService.MaQuan = null;
                    ParamService.TenQuan = null;


                    if (!IsLoadingInit)
                    {
                        InitDmPhuong("-2");
                    }
                }


            }

        }

        /// <summary>
        /// Choosing a ward copies its code and name into ParamService and reloads the street list
        /// for that ward under the fixed district code. Clearing it sends "-2" so InitDmDuong
        /// empties Duongs. InputValidation_XDKP later requires the MaPhuong written here.
        /// </summary>
        public DM_PhuongXa SelectedPhuongXa
        {
            get => _selectedPhuongXa;
            set
            {
                SetProperty(ref _selectedPhuongXa, value);

                if (_selectedPhuongXa != null)
                {
                    ParamService.MaPhuong = _selectedPhuongXa.MaPhuongXa;
                    ParamService.TenPhuong = _selectedPhuongXa.TenPhuongXa;
                    if (!IsLoadingInit)
                    {
                        InitDmDuong(_selectedPhuongXa.MaPhuongXa, "786");
                    }
                }
                else
                {
                    ParamService.MaPhuong = null;
                    ParamService.TenPhuong = null;

                    if (!IsLoadingInit)
                    {
                        InitDmDuong("-2", "786");
                    }
                }
            }

        }

        /// <summary>
        /// The single request object that is accumulated during the page's lifetime. It is created
        /// in InitParamService, filled by the picker setters, the validators and OnSubmitCommand,
        /// and then sent by giayPhepXayDungDb.KiemTraThongTinXayDung.
        /// </summary>
        public KiemTraThongTinXayDung_Param ParamService { get; set; }

        public ObservableCollection<CameraQLXDModel> DanhSachMedia { get => _danhSachMedia; set => SetProperty(ref _danhSachMedia, value); }

        public GiayPhepXayDungGetLst_Result GiayPhepXayDungItem { get => _giayPhepXayDungItem; set => SetProperty(ref _giayPhepXayDungItem, value, GIAYPHEPXDITEM_PARAM); }

        public ObservableCollection<DanhSachCacThongKe_Model> DSThongKe { get => _dsThongTin; set => SetProperty(ref _dsThongTin, value); }

        public ObservableCollection<ThuaDat> ThuaDats
        {
            get
            {
                return this._thuaDats;
            }
            set
            {
                this.SetProperty(ref this._thuaDats, value);
            }
        }

        public DateTime NgayXuLy
        {
            get
            {
                return this._ngayXuLy;
            }
            set
            {
                this.SetProperty(ref this._ngayXuLy, value);
            }
        }

        public DateTime? NgayDuKien
        {
            get
            {
                return this._ngayDuKien;
            }
            set
            {
                this.SetProperty(ref this._ngayDuKien, value);
            }
        }

        public string ThanhPhanKiemTra
        {
            get
            {
                return this._thanhPhanKiemTra;
            }
            set
            {
                this.SetProperty(ref this._thanhPhanKiemTra, value);
            }
        }

        public string SoNha
        {
            get
            {
                return this._soNha;
            }
            set
            {
                this.SetProperty(ref this._soNha, value);
            }
        }

        public string ChuDauTu
        {
            get
            {
                return this._chuDauTu;
            }
            set
            {
                this.SetProperty(ref this._chuDauTu, value);
            }
        }


        public bool IsPhanAnhXDKP
        {
            get
            {
                return this._isPhanAnhXDKP;
            }
            set
            {
                this.SetProperty(ref this._isPhanAnhXDKP, value, nameof(IsPhanAnhXDKP));
            }
        }

        public ICommand ThemMoiThuaDatCommand { get; private set; }

        public ICommand XoaThuaDatCommand { get; private set; }

        public ICommand SubmitCommand { get; private set; }

        public ICommand XemListKiemTraCommand { get; private set; }

        /// <summary>
        /// A new Command is built on every read. It passes the permit number as the LoaiKiemTra
        /// filter to Get_LichSuKiemTra.
        /// </summary>
        public ICommand Show_ListLichSu
        {
            get { return new Command<GiayPhepXayDungGetLst_Result>((obj) => { Get_LichSuKiemTra(obj.SoGiayPhep); }); }
        }

        /// <summary>
        /// Opens an attachment URL in the file viewer. The IsBusy check stops a second tap from
        /// opening another viewer while the first navigation is awaited.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get { return new Command<string>(async (url) => {
                if (IsBusy) return;

                IsBusy = true;
                await OnNavigationFileViewerAlfresco(url);
                IsBusy = false;

            }); }
        }

        /// <summary>
        /// Starts with an empty attachment list and an empty land-plot list. The processing date
        /// defaults to now, and the inspection members field is prefilled with the current user's
        /// full name. Mode-dependent setup waits for OnNavigationAsync.
        /// </summary>
        public KiemTraCongTrinhViewModel(IGiayPhepXayDungDb giayPhepXayDungDb, IThongKe thongKeDb, IDanhMucDb danhMucDb,IHttpService httpService)
        {
            this.giayPhepXayDungDb = giayPhepXayDungDb;
            this.thongKeDb = thongKeDb;
            this.danhMucDb = danhMucDb;
            this.httpService = httpService;
            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();
            ThuaDats = new ObservableCollection<ThuaDat>();
            NgayXuLy = DateTime.Now;
            ThanhPhanKiemTra = ConfigUtils.GetFullName();

            InitCommand();
        }

        private void InitCommand()
        {
            ThemMoiThuaDatCommand = new Command(() => AddItemThuaDats());

            // Always leaves at least one land-plot row. With two or more rows, the tapped row is
            // removed. With one row, the collection is replaced by a new one holding a single
            // blank row tagged with the current _maLoaiViPham. For example, removing the only row
            // (SoThua 5, SoTo 12) leaves one empty row rather than none.
            XoaThuaDatCommand = new Command<ThuaDat>((thuaDat) =>
            {
                if (ThuaDats.Count > 1)
                {
                    ThuaDats.Remove(thuaDat);
                }
                else
                {
                    ThuaDats = new ObservableCollection<ThuaDat>();

                    AddItemThuaDats();
                }

            });

            // The checks run in a fixed order, and each one shows its own toast and stops at the
            // first failure. Several of them also write into ParamService: ThanhPhanKiemTra,
            // FileXuLy and StrThuaDats. Skipping one would therefore send stale or missing fields.
            // A return inside try still runs finally, so the loading overlay and IsBusy are always
            // reset.
            SubmitCommand = new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;

                ConfigUtils.ShowLoading();

                try
                {
                    #region check để enable button submit

                    //Kiểm tra validation input text
                    if (!InputValidation()) return;

                    if (!PushFilesXuLyToParamService()) return;

                    if (!InputValidation_XDKP()) return;

                    if (!PushThuaDatsToParamService()) return;

                    #endregion

                    await OnSubmitCommand();
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, nameof(KiemTraCongTrinhViewModel), nameof(SubmitCommand));
                }
                finally
                {
                    ConfigUtils.HideLoading();
                    IsBusy = false;
                }
            });

            // Opens the inspection history page for a permit. The ID is passed under the
            // "GiayPhepXayDungID" key.
            XemListKiemTraCommand = new Command<long>(async (giayphepid) =>
            {
                if (IsBusy) return;
                IsBusy = true;

                var param = new NavigationParameters();
                param.Add("GiayPhepXayDungID", giayphepid);

                await NavigationService.NavigateToAsync(typeof(LichSuKiemTraViewModel), param);

                IsBusy = false;
            });

        }

        /// <summary>
        /// The permit item is read before the mode flag on purpose. InitParamService dereferences
        /// _giayPhepXayDungItem in permit mode, so the item must already be set when it runs.
        /// InitParamService must also run before AddItemThuaDats so that the first row gets the
        /// right MaLoaiViPham.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey(GIAYPHEPXDITEM_PARAM))
            {
                GiayPhepXayDungItem = (GiayPhepXayDungGetLst_Result)parameters[GIAYPHEPXDITEM_PARAM];
            }

            if (parameters.ContainsKey(ISPHANANHXDKP_PARAM))
            {
                IsPhanAnhXDKP = (bool)parameters[ISPHANANHXDKP_PARAM];

                InitParamService();

                AddItemThuaDats();


            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Requests only the first page of 10 history entries. A null or empty result leaves the
        /// previous DSThongKe list untouched instead of clearing it.
        /// </summary>
        private async void Get_LichSuKiemTra(string soGiayPhep)
        {
            var param = new Param_CongTrinh()
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PageNum = 1,
                PageSize = 10,
                LoaiKiemTra = soGiayPhep
            };

            var listDSTK = await thongKeDb.Get_LichSuKiemTra(param);

            if (listDSTK?.Count > 0)
            {
                DSThongKe = new ObservableCollection<DanhSachCacThongKe_Model>(listDSTK);
            }

        }

        /// <summary>
        /// Both modes start from the user's unit and identity plus a default district code and
        /// name. In report mode, the district list and the ward list for the fixed code are loaded
        /// in the background, and neither call is awaited. In permit mode, the address, permit
        /// number and issue date are copied from the permit item. SoNha and ChuDauTu go into the
        /// bound properties so the user sees them, and OnSubmitCommand later copies them back into
        /// ParamService.
        /// </summary>
        private void InitParamService()
        {
            ParamService = new KiemTraThongTinXayDung_Param()
            {
                MaDonVi = ConfigUtils.GetMaDonVi(),
                DonViID = ConfigUtils.GetDonViID(),
                UserID = ConfigUtils.GetUserID(),
                MaQuan = "786",
                TenQuan = "Huyện Mẫu",
                CanBoXuLy = ConfigUtils.GetUserName(),
                TenCanBoXuLy = ConfigUtils.GetFullName()
            };

            if (IsPhanAnhXDKP)
            {
                _maLoaiViPham = "XDKP";
                InitDmQuan();
                InitDmPhuong("786");
            }
            else
            {
                _maLoaiViPham = "XDSP";
                ParamService.DuongID = _giayPhepXayDungItem.DuongID;
                ParamService.TenDuong = _giayPhepXayDungItem.TenDuong;

                ParamService.MaPhuong = _giayPhepXayDungItem.MaPhuong;
                ParamService.TenPhuong = _giayPhepXayDungItem.TenPhuong;

                ParamService.MaQuan = _giayPhepXayDungItem.MaQuan;
                ParamService.TenQuan = _giayPhepXayDungItem.TenQuan;

                ParamService.GiayPhepXayDungID = _giayPhepXayDungItem.ID;
                ParamService.DiaChiXayDung = _giayPhepXayDungItem.DiaChi;
                ParamService.SoGiayPhep = _giayPhepXayDungItem.SoGiayPhep;
                ParamService.NgayCap = _giayPhepXayDungItem.NgayCap;
                SoNha = _giayPhepXayDungItem.SoNha;
                ChuDauTu = _giayPhepXayDungItem.ChuDauTu;
            }

            // The same code is used to tag every new land-plot row in AddItemThuaDats.
            ParamService.MaLoaiViPham = _maLoaiViPham;
        }


        /// <summary>
        /// Adds a blank row tagged with the current violation code. ThuaDats must be non-null,
        /// which the constructor and XoaThuaDatCommand guarantee.
        /// </summary>
        private void AddItemThuaDats()
        {
            ThuaDats.Add(new ThuaDat
            {
                MaLoaiViPham = _maLoaiViPham
            });
        }

        /// <summary>
        /// A null or "-2" ward code clears Duongs without touching the spinner. Any other code
        /// turns the spinner on, fetches the streets for that ward and district, and replaces the
        /// list.
        /// </summary>
        private async Task InitDmDuong(string maPhuong, string maQuan)
        {
            if (maPhuong == null || maPhuong.Equals("-2"))
            {
                Duongs = null;
                return;
            }

            IsLoadingDuong = true;
            var param = new DM_DuongParam
            {
                MaDonVi = ConfigUtils.GetMaDonVi(),
                DonViID = ConfigUtils.GetDonViID(),
                UserID = ConfigUtils.GetUserID(),
                MaPhuongXa = maPhuong,
                MaQuanHuyen = maQuan
            };

            Duongs = await danhMucDb.GetListDuong(param);
            IsLoadingDuong = false;
        }

        /// <summary>
        /// Filters wards by district code only; QuanHuyenID is sent as 0. A null or "-2" code
        /// empties PhuongXas, as it does in InitDmDuong.
        /// </summary>
        private async Task InitDmPhuong(string maQuan)
        {
            if (maQuan == null || maQuan.Equals("-2"))
            {
                PhuongXas = null;
                return;
            }

            IsLoadingPhuongXa = true;
            var param = new DM_PhuongXaParam
            {
                MaDonVi = ConfigUtils.GetMaDonVi(),
                DonViID = ConfigUtils.GetDonViID(),
                UserID = ConfigUtils.GetUserID(),
                QuanHuyenID = 0,
                MaQuanHuyen = maQuan
            };

            PhuongXas = await danhMucDb.GetListPhuongXa(param);
            IsLoadingPhuongXa = false;
        }

        /// <summary>
        /// Loads every district visible to the user's unit. This call takes no filter argument.
        /// </summary>
        private async Task InitDmQuan()
        {
            IsLoadingQuanHuyen = true;
            var param = new DM_QuanHuyenParam
            {
                MaDonVi = ConfigUtils.GetMaDonVi(),
                DonViID = ConfigUtils.GetDonViID(),
                UserID = ConfigUtils.GetUserID()
            };

            QuanHuyens = await danhMucDb.GetListQuanHuyen(param);
            IsLoadingQuanHuyen = false;
        }

        /// <summary>
        /// As a side effect, copies the bound ThanhPhanKiemTra into ParamService before checking
        /// it. The checks run in order: record number greater than 0, suffix, content, inspection
        /// members, then a processing date other than DateTime.MinValue. Only the first failure is
        /// reported, so a form with SoBienBan 0 and an empty suffix shows only the record-number
        /// message.
        /// </summary>
        private bool InputValidation()
        {
            var param = ParamService;

            param.ThanhPhanKiemTra = ThanhPhanKiemTra;

            if (param.SoBienBan <= 0)
            {
                ConfigUtils.ToastScroll("Chưa nhập số biên bản", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            if (String.IsNullOrWhiteSpace(param.Sufix))
            {
                ConfigUtils.ToastScroll("Chưa nhập kí hiệu", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            if (String.IsNullOrWhiteSpace(param.NoiDungXuLy))
            {
                ConfigUtils.ToastScroll("Chưa nhập nội dung", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            if (String.IsNullOrWhiteSpace(param.ThanhPhanKiemTra))
            {
                ConfigUtils.ToastScroll("Chưa nhập thành phần kiểm tra", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            if (NgayXuLy == DateTime.MinValue)
            {
                ConfigUtils.ToastScroll("Chưa chọn ngày xử lý", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            return true;
        }


        /// <summary>
        /// Fails when there are no attachments at all, or as soon as one item is still uploading.
        /// Each finished item's UrlIMG is followed by an '@'.
        /// </summary>
        private bool PushFilesXuLyToParamService()
        {
            var result = true;

            if (DanhSachMedia.Count > 0)
            {
                string str = string.Empty;
                foreach (var item in DanhSachMedia)
                {
                    if (item.IsUpload)
                    {
                        ConfigUtils.ToastScroll("Tệp đính kèm đang được tải", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                        result = false;
                        break;
                    }

                    str += item.UrlIMG + "@";
                }

                ParamService.FileXuLy = str;
            }
            else
            {
                ConfigUtils.ToastScroll("Vui lòng đính kèm thêm tập tin", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Runs only in report mode. Rows with both SoThua and SoTo greater than 0 are kept, and
        /// rows with neither are skipped silently. A row with only one of the two stops the loop
        /// and fails. For example, rows (5,12), (0,0) and (3,0) keep the first, skip the second and
        /// fail on the third.
        /// </summary>
        private bool PushThuaDatsToParamService()
        {
            if (!IsPhanAnhXDKP) return true;

            var result = true;

            if (ThuaDats.Count > 0)
            {
                var list = new List<ThuaDat>();
                foreach (var item in ThuaDats)
                {
                    var isSoThua = item.SoThua > 0;
                    var isSoTo = item.SoTo > 0;

                    if (isSoThua && isSoTo)
                    {
                        list.Add(item);
                    }
                    else if ((isSoThua && !isSoTo) || (!isSoThua && isSoTo))
                    {
                        ConfigUtils.ToastScroll("Nhập đủ thông tin thửa đất", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                        result = false;
                        break;
                    }
                }

                // Only complete rows are serialized as a JSON array. When every row is blank, the
                // result is "[]". StrThuaDats is not assigned at all when ThuaDats is empty.
                ParamService.StrThuaDats = JsonConvert.SerializeObject(list);
            }

            return result;
        }

        /// <summary>
        /// Applies only in report mode, where no permit supplied these values. It requires an
        /// investor, a house number and a ward; street and district are not checked. MaPhuong comes
        /// from the SelectedPhuongXa setter.
        /// </summary>
        private bool InputValidation_XDKP()
        {
            if (!IsPhanAnhXDKP) return true;

            var param = ParamService;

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

            if (String.IsNullOrEmpty(param.MaPhuong))
            {
                ConfigUtils.ToastScroll("Chưa chọn phường", 2000, 3, AppDashBoard.Interfaces.StyleToast.WARNING, "#00C853");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the remaining bound fields into ParamService just before sending it. Only a
        /// result of true counts as success. Both null and false show the failure toast and leave
        /// the page open. On success it navigates back with "Refresh_Page" set to true.
        /// </summary>
        private async Task OnSubmitCommand()
        {
            ParamService.NgayXuLy = NgayXuLy;
            ParamService.NgayDuKien = NgayDuKien;
            ParamService.ChuDauTu = ChuDauTu;
            ParamService.SoNha = SoNha;

            var result = await giayPhepXayDungDb.KiemTraThongTinXayDung(ParamService);

            if (result.HasValue && result == true)
            {
                ConfigUtils.ToastScroll("Lưu thành công", 2000, 3, AppDashBoard.Interfaces.StyleToast.SUCCESS, "#00C853");

                INavigationParameters param = new NavigationParameters();
                param.Add("Refresh_Page", true);

                await NavigationService.NavigateBackAsync(param);
            }
            else
            {
                ConfigUtils.ToastScroll("Lưu không thành công", 2000, 3, AppDashBoard.Interfaces.StyleToast.FAIL, "#00C853");
            }
        }




        #region camera
        /// <summary>
        /// Used only by UploadFile; it is assigned in the constructor.
        /// </summary>
        private readonly IHttpService httpService;

        /// <summary>
        /// TakePhoto, TakeVideo and PhotoAlbum are async void and are not awaited here. IsBusy is
        /// therefore released as soon as the choice is dispatched, and the capture and upload
        /// continue in the background. Cancel or a null choice falls through to default.
        /// </summary>
        public ICommand ChonTapTinCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;

                    IsBusy = true;
                    var actionSheetResult = await ConfigUtils.ActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");

                    switch (actionSheetResult)
                    {
                        case "Chụp hình":
                            TakePhoto();
                            break;
                        case "Quay phim":
                            TakeVideo();
                            break;
                        case "Album":
                            PhotoAlbum();
                            break;
                        default:
                            break;
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Items that are still uploading are ignored, because their UrlIMG is not set until the
        /// upload returns.
        /// </summary>
        public ICommand ClickedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (item) =>
                {
                    if (item.IsUpload) return;
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(item.UrlIMG);
                    IsBusy = false;

                });
            }
        }

        /// <summary>
        /// Removal happens only after the user confirms. The item is dropped from the list; no
        /// server call is made.
        /// </summary>
        public ICommand LongClickedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (item) =>
                {
                    if (IsBusy) return;

                    IsBusy = true;
                    if (await ConfigUtils.Confirm("Thông báo", "Bạn có muốn xóa không?", "Có", "Đóng"))
                    {
                        XoaMedia(item);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// "Xem" passes the item's position in DanhSachMedia to XemMedia. "Xóa" removes the item
        /// without asking for confirmation.
        /// </summary>
        public ICommand MediaSelectedCommand
        {
            get
            {
                return new Command<CameraQLXDModel>(async (camera) =>
                {
                    if (camera == null) return;
                    if (IsBusy) return;
                    IsBusy = true;

                    var actionSheetResult = await ConfigUtils.ActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");


                    switch (actionSheetResult)
                    {
                        case "Xem":
                            XemMedia(_danhSachMedia.IndexOf(camera));
                            break;
                        case "Xóa":
                            XoaMedia(camera);
                            break;
                        default:
                            break;
                    }


                    IsBusy = false;

                });
            }
        }

        /// <summary>
        /// A capture with a null result or an empty path is ignored. The album and video paths
        /// check only for a null result.
        /// </summary>
        private async void TakePhoto()
        {

            var media = await ConfigUtils.TakePhoto();
            if (!string.IsNullOrEmpty(media?.Path))
            {
                UploadFile(media.Path);
            }
        }

        private async void PhotoAlbum()
        {
            var media = await ConfigUtils.PickPhoto();
            if (media != null)
            {
                UploadFile(media.Path);
            }
        }

        private async void TakeVideo()
        {
            var media = await ConfigUtils.TakeVideo();
            if (media != null)
            {
                UploadFile(media.Path);
            }
        }

        /// <summary>
        /// A placeholder is added first with IsUpload set to true, so the list shows the file
        /// immediately and PushFilesXuLyToParamService blocks submission until the upload finishes.
        /// The name is the prefix, an underscore, a 17-digit timestamp down to milliseconds, and
        /// the original extension. For example, "photo.heic" ends up with ".heic".
        /// </summary>
        private async void UploadFile(string pathFile, byte[] byteFile = null)
        {
            CameraQLXDModel cameraModel = null;
            try
            {
                cameraModel = new CameraQLXDModel();
                var prefix = "PhanAnhVPXD";
                // The extension is the text after the last '.'. A path with no dot gives the whole
                // path as the type.
                var type = pathFile.Split('.').Last();

                //thêm item temp
                var realname = prefix + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + type;
                cameraModel.TenFile = realname;
                cameraModel.IsUpload = true;

                // For image types the local file is shown as the thumbnail; for other types, the
                // icon returned for that type is shown instead.
                var imgsource = ConfigUtils.GetImageByTypeFile(type, out var isIMG);
                if (isIMG)
                {
                    cameraModel.IMGShow = pathFile;
                }
                else
                {
                    cameraModel.IMGShow = imgsource;
                }
                _danhSachMedia.Add(cameraModel);

                // The user's unit ID is sent as the "donViID" form field along with the file.
                IDictionary<String, String> conditionsField = new Dictionary<String, String>();
                conditionsField.Add("donViID", ConfigUtils.GetDonViID().ToString());
                string urlfile = null;

                var urlserviceUploadFTP = "http://qlxd.example/App/Service_QLXD/api/UploadFileAlfrescoFTP";

                // The byte-array overload is used only when bytes are passed; the callers in this
                // class pass only a path.
                if (byteFile != null)
                {
                    urlfile = await httpService.PostUploadFileAsync(urlserviceUploadFTP, realname,byteFile,conditionsField);
                }
                else
                {
                    urlfile = await httpService.PostUploadFileAsync(urlserviceUploadFTP, realname,pathFile,conditionsField);
                }

                // A non-empty URL means success, and the placeholder becomes a finished
                // attachment. An empty or null URL removes the placeholder and shows a toast.
                if (!string.IsNullOrEmpty(urlfile))
                {
                    cameraModel.UrlIMG = urlfile;
                    cameraModel.IsUpload = false;
                    return;
                }
                cameraModel.IsUpload = false;
                XoaMedia(cameraModel);
                ConfigUtils.Toast($"Tải tập tin không thành công!");
            }
            catch (Exception ex)
            {
                // An exception removes the placeholder from the list and the user is told.
                WriteLogApp.ExceptionLog(ex,nameof(KiemTraCongTrinhViewModel), nameof(UploadFile));
                Console.WriteLine(ex);
                if (cameraModel != null)
                {
                    cameraModel.IsUpload = false;
                    XoaMedia(cameraModel);
                }
                ConfigUtils.Toast($"Tải tập tin không thành công!");
            }
        }




        /// <summary>
        /// The URL list and the start position are passed to the media viewer under "ImgURL" and
        /// "Pos".
        /// </summary>
        private async Task NavigationMediaView(List<string> urlimage, int index)
        {
            var param = new NavigationParameters
            {
                { "ImgURL", urlimage },
                { "Pos", index }
            };

            await NavigationService.NavigateToAsync(typeof(MediaViewModel), param);
        }

        /// <summary>
        /// Builds absolute URLs by joining a fixed base, a "/" and each UrlIMG. Items without a
        /// URL, such as those still uploading, are left out. The navigation is started without
        /// being awaited.
        /// </summary>
        private void XemMedia(int index)
        {
            var urlimage = new List<string>();

            if (DanhSachMedia != null)
            {
                var prefix = "http://qlxd.example/App/website/";
                foreach (var item in DanhSachMedia)
                {
                    if (item != null && !string.IsNullOrEmpty(item.UrlIMG))
                    {
                        urlimage.Add(prefix + "/" + item.UrlIMG);
                    }
                }
            }

            NavigationMediaView(urlimage, index);
        }

        /// <summary>
        /// Removing from the backing ObservableCollection updates the bound list. Removing an item
        /// that is not in the list does nothing.
        /// </summary>
        private void XoaMedia(CameraQLXDModel item)
        {
            _danhSachMedia.Remove(item);
        }
        #endregion


    }
}
