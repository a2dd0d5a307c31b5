/*
 * Drives a dashboard screen: it loads statistics from two injected services, caches them in
 * Akavache's LocalMachine store under keys prefixed with the user ID, and turns taps on statistic
 * tiles into navigation with parameters. The constructor sets visibility flags once from the role
 * code. On backward navigation Get_DataLocal shows cached data first and then calls GetDataServer,
 * which fetches fresh data only when Connectivity reports full internet access. Most commands
 * share IsBusy to refuse a second tap while one is running. The list-navigation helpers copy
 * TuNgay and DenNgay from the current ThongKeCongTrinh, so each target list gets the date range of
 * the figures on screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using System.Reactive.Linq;
using Autofac;
using NugetNavigation.Mvvm;
using NugetNavigation.Services;
using QLXayDungModule.CommonsView.ThongKe_ChuaKiemTra;
using QLXayDungModule.CommonsView.ThongKe_GiamSat;
using QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh;
using QLXayDungModule.CommonsView.ThongKe_KhongDanhKy;
using QLXayDungModule.CommonsView.ThongKe_PhanAnhXD;
using QLXayDungModule.CommonsView.ThongKe_QuyetDinh;
using QLXayDungModule.ContentPages.ThongKe_CapPhepXD;
using NugetNavigation;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages
{
    /// <summary>
    /// Tile commands receive either a bare string key, which must equal one of the constants below,
    /// or a per-unit item whose LoaiStr picks the case and whose MaDonVi becomes the DonVi
    /// parameter.
    /// </summary>
    public class DashboardMainViewModel: MainViewModelBase
    {
        /// <summary>
        /// Supplies the reminder list and the unchecked-works count; thongKeXayDungDb below
        /// supplies only the works statistics.
        /// </summary>
        IThongKe _thongkedb;
        IThongKeXayDungDb thongKeXayDungDb;

        #region Const
        #region Quyết định
        /// <summary>
        /// These values are matched by the switch statements in the commands, so a CommandParameter
        /// or LoaiStr must equal them exactly; any other value matches no case and the command only
        /// toggles IsBusy.
        /// </summary>
        public const string LOAITHONGKE_QUYETDINH_DATHUCHIEN = "DaThucHien";
        public const string LOAITHONGKE_QUYETDINH_CHUATHUCHIEN = "ChuaThucHien";
        #endregion
        #region kiểm tra
        public const string LOAITHONGKE_KIEMTRA_VIPHAMKHONGPHEP = "ViPhamKhongPhep";
        public const string LOAITHONGKE_KIEMTRA_VIPHAMSAIPHEP = "ViPhamSaiPhep";
        #endregion
        #region Không đăng ký
        public const string LOAITHONGKE_SUACHUAKHONGDANGKY = "SuaChuaKhongDK";
        public const string LOAITHONGKE_XAYDUNGKHONGPHEP = "XayDungKhongPhep";
        #endregion
        #region Cấp phép
        /// <summary>
        /// Each permit key maps to a flag combination in OnGoDanhSachCongTrinhDaCapPhep, for
        /// example KiemTraCTKhongViPham gives IsKiemTra true and IsViPham false.
        /// </summary>
        public const string LOAITHONGKE_CAPPHEPXAYDUNG_KHOICONG = "KhoiCong";
        public const string LOAITHONGKE_CAPPHEPXAYDUNG_CAPPHEP = "CapPhep";
        public const string LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT = "KiemTraCT";
        public const string LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_VIPHAM = "KiemTraCTViPham";
        public const string LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_KHONGVIPHAM = "KiemTraCTKhongViPham";
        #endregion
        #endregion
        /// <summary>
        /// Replaced as a whole collection rather than edited in place, so SetProperty raises one
        /// change notification; it is filled from the cache or from the server.
        /// </summary>
        private ObservableCollection<ThongKe_lstNhacViec> _danhSachNhacViec;
        public ObservableCollection<ThongKe_lstNhacViec> DanhSachNhacViec
        {
            get => _danhSachNhacViec;
            set => SetProperty(ref _danhSachNhacViec, value);
        }
        /// <summary>
        /// Also the source of the date range passed to every list page; while it is null, TuNgay
        /// and DenNgay are sent as null.
        /// </summary>
        private ThongKeThongTinCongTrinhResult _thongKeCongTrinh;
        public ThongKeThongTinCongTrinhResult ThongKeCongTrinh
        {
            get => _thongKeCongTrinh;
            set => SetProperty(ref _thongKeCongTrinh, value);
        }

        #region Cờ cấm hiển thị dữ liệu theo role khác nhau.
        /// <summary>
        /// These flags are set only in the constructor, from the role code; with a role not listed
        /// there, all four stay false.
        /// </summary>
        private bool _isShowDown;
        public bool IsShowDown
        {
            get => _isShowDown;
            set => SetProperty(ref _isShowDown, value);
        }

        private bool _isNhacViec;
        public bool IsNhacViec
        {
            get => _isNhacViec;
            set => SetProperty(ref _isNhacViec, value);
        }

        private bool _isChuaKT;
        public bool IsChuaKT
        {
            get => _isChuaKT;
            set => SetProperty(ref _isChuaKT, value);
        }

        private bool _isGiamSat;
        public bool IsGiamSat
        {
            get => _isGiamSat;
            set => SetProperty(ref _isGiamSat, value);
        }

        /// <summary>
        /// Filled by Get_SoCongTrinhChuaKiemTra, which runs only for the "QH" role.
        /// </summary>
        private int _chuaKiemTra;

        public int ChuaKiemTra
        {
            get =>_chuaKiemTra;
            set => SetProperty(ref _chuaKiemTra, value);
        }
        #endregion
        /// <summary>
        /// Assigned once in the constructor, unlike the expression-bodied commands below, which
        /// build a new Command object each time the property is read.
        /// </summary>
        public ICommand SendMenuPresented { get; private set; }
        /// <summary>
        /// Opens the unit supervision list without parameters and without checking IsBusy.
        /// </summary>
        public ICommand Go_DSGiamSatDonVi => new Command(async () => { await NavigationService.NavigateToAsync(typeof(GiamSatTheoDonViViewModel)); });
        public ICommand Go_DSChuaKiemTra => new Command(async () => { await NavigationService.NavigateToAsync(typeof(ChuaKiemTraListViewModel)); });

        /// <summary>
        /// Skips a row whose ConHan count is zero, so an empty figure cannot be tapped through.
        /// IsChuaQD is false only when MaLoai is exactly "PA"; any other code, null included, gives
        /// true.
        /// </summary>
        public ICommand Go_ListPhanAnh_CH_Command => new Command<ThongKe_lstNhacViec>(async(ThongKe_lstNhacViec obj) =>
        {
            // This check runs before IsBusy is set, so a skipped tap leaves the busy flag
            // untouched.
            if (IsBusy || obj.ConHan == 0)
                return;
            IsBusy = true;
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("IsConHan",true);
            if (obj.MaLoai == "PA")
            {
                parameters.Add("IsChuaQD", false);
            }
            else
            {
                parameters.Add("IsChuaQD", true);
            }
            // IsBusy stays true until the navigation task completes, which blocks repeated taps
            // during the page transition.
            await NavigationService.NavigateToAsync(typeof(Lst_ThongKe_PhanAnhViewModel), parameters);
            IsBusy = false;
        });
            
        /// <summary>
        /// Mirrors the command above for the QuaHan count, sending IsConHan false; a row with
        /// QuaHan zero is ignored.
        /// </summary>
        public ICommand Go_ListPhanAnh_QH_Command => new Command<ThongKe_lstNhacViec>(async (ThongKe_lstNhacViec obj) =>
        {
            if (IsBusy || obj.QuaHan == 0)
                return;
            IsBusy = true;
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("IsConHan",false);
            if (obj.MaLoai == "PA")
            {
                parameters.Add("IsChuaQD", false);
            }
            else
            {
                parameters.Add("IsChuaQD", true);
            }
            await NavigationService.NavigateToAsync(typeof(Lst_ThongKe_PhanAnhViewModel), parameters);
            IsBusy = false;
        });
        /// <summary>
        /// Opens the decision list for one unit with IsQuyetDinh true; Go_ThucHien below opens the
        /// same page with IsQuyetDinh false.
        /// </summary>
        public ICommand Go_PhatHanh => new Command<ThucHienQuyetDinhByDonVi>((ThucHienQuyetDinhByDonVi obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi",obj.MaDonVi);
            parameters.Add("IsQuyetDinh", true);
            NavigationService.NavigateToAsync(typeof(DanhSachQuyetDinhViewModel), parameters);
            IsBusy = false;
        });
        public ICommand Go_ThucHien =>new Command<ThucHienQuyetDinhByDonVi>((ThucHienQuyetDinhByDonVi obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi", obj.MaDonVi);
            parameters.Add("IsQuyetDinh", false);
            NavigationService.NavigateToAsync(typeof(DanhSachQuyetDinhViewModel), parameters);
            IsBusy = false;
        });
        /// <summary>
        /// Sends only the unit code to the works inspection statistics list.
        /// </summary>
        public ICommand Go_KiemTra => new Command<List_KiemTra_ThongKe>((List_KiemTra_ThongKe obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi", obj.MaDonVi);
            NavigationService.NavigateToAsync(typeof(ListThongKeKiemTraCongTrinhViewModel), parameters);
            IsBusy = false;
        });
        /// <summary>
        /// Opens the violation list with LoaiKiemTra "KP"; Go_SaiPhep opens the same page with
        /// "SP".
        /// </summary>
        public ICommand Go_KhongPhep => new Command<List_KiemTra_ThongKe>((List_KiemTra_ThongKe obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi", obj.MaDonVi);
            parameters.Add("LoaiKiemTra", "KP");
            NavigationService.NavigateToAsync(typeof(ListThongKeKiemTraViPhamViewModel), parameters);
            IsBusy = false;
        });
        public ICommand Go_SaiPhep => new Command<List_KiemTra_ThongKe>((List_KiemTra_ThongKe obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi", obj.MaDonVi);
            parameters.Add("LoaiKiemTra", "SP");
            NavigationService.NavigateToAsync(typeof(ListThongKeKiemTraViPhamViewModel), parameters);
            IsBusy = false;
        });
        /// <summary>
        /// Opens the permitted works list for one unit with IsCapPhep true and no date range.
        /// </summary>
        public ICommand Go_CapPhep => new Command<List_CapPhep_ThongKe>((List_CapPhep_ThongKe obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi", obj.MaDonVi);
            parameters.Add("IsCapPhep", true);
            NavigationService.NavigateToAsync(typeof(DanhSachCongTrinhDaCapPhepViewModel), parameters);
            IsBusy = false;
        });
        /// <summary>
        /// Maps a permit key to helper flags without a unit filter. Example: "KiemTraCTViPham"
        /// gives isKiemTra true and isViPham true, so IsViPham is sent as true. "KiemTraCT" leaves
        /// isViPham null, so the IsViPham key is not sent at all.
        /// </summary>
        public ICommand CapPhepCommand => new Command<string>(async(string loaiStr) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            switch(loaiStr)
            {
                case LOAITHONGKE_CAPPHEPXAYDUNG_CAPPHEP:
                    {
                        await OnGoDanhSachCongTrinhDaCapPhep();                        
                    }
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KHOICONG:
                    {
                        await OnGoDanhSachCongTrinhDaCapPhep(isKhoiCong: true);
                    }
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT:
                    {
                        await OnGoDanhSachCongTrinhDaCapPhep(isKiemTra:true);
                    }
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_VIPHAM:
                    {
                        await OnGoDanhSachCongTrinhDaCapPhep(isKiemTra: true, isViPham: true);
                    }
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_KHONGVIPHAM:
                    {
                        await OnGoDanhSachCongTrinhDaCapPhep(isKiemTra: true, isViPham: false);
                    }
                    break;
            }
            // Reached after every case, including an unknown key, so the busy flag is always
            // released when the switch ends normally.
            IsBusy = false;
        });
        /// <summary>
        /// Same mapping as CapPhepCommand, but the case comes from item.LoaiStr and the item is
        /// passed on, so DonVi carries item.MaDonVi.
        /// </summary>
        public ICommand CapPhepByDonViCommand => new Command<CongTrinhDaCapPhepByDonVi>(async(CongTrinhDaCapPhepByDonVi item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            switch (item.LoaiStr)
            {
                case LOAITHONGKE_CAPPHEPXAYDUNG_CAPPHEP:
                    {
                        await OnGoDanhSachCongTrinhDaCapPhep(item);
                    }
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KHOICONG:
                    {
                        await OnGoDanhSachCongTrinhDaCapPhep(item, isKhoiCong: true);
                    }
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT:
                    {
                        await OnGoDanhSachCongTrinhDaCapPhep(item, isKiemTra: true);
                    }
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_VIPHAM:
                    {
                        await OnGoDanhSachCongTrinhDaCapPhep(item, isKiemTra: true, isViPham: true);
                    }
                    break;
                case LOAITHONGKE_CAPPHEPXAYDUNG_KIEMTRACT_KHONGVIPHAM:
                    {
                        await OnGoDanhSachCongTrinhDaCapPhep(item, isKiemTra: true, isViPham: false);
                    }
                    break;
            }
            IsBusy = false;
        });
        /// <summary>
        /// The XayDungKhongPhep key opens the list for all units; this command does not check or
        /// set IsBusy.
        /// </summary>
        public ICommand KhongDangKyCommand => new Command<string>(async(string loaiStr) =>
        {
            
            switch(loaiStr)
            {
                case LOAITHONGKE_XAYDUNGKHONGPHEP:
                    {
                        await OnGoDanhSachCongTrinhXayDungKhongPhep();
                    }
                    break;
                case LOAITHONGKE_SUACHUAKHONGDANGKY:
                    {

                    }
                    break;
            }
        });
        /// <summary>
        /// Per-unit form: the item's LoaiStr selects the case and its MaDonVi is sent as DonVi.
        /// </summary>
        public ICommand KhongDangKyByDonViCommand => new Command<KhongDangKyByDonVi>(async(KhongDangKyByDonVi item) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            switch(item.LoaiStr)
            {
                case LOAITHONGKE_XAYDUNGKHONGPHEP:
                    {
                        await OnGoDanhSachCongTrinhXayDungKhongPhep(item);
                    }
                    break;
                case LOAITHONGKE_SUACHUAKHONGDANGKY:
                    {

                    }
                    break;

            }
            IsBusy = false;
            
        });
        /// <summary>
        /// Routes the two violation keys to the no-permit and wrong-permit lists without a unit
        /// filter.
        /// </summary>
        public ICommand KiemTraCommand => new Command<string>(async(string loaiStr)=>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            switch(loaiStr)
            {
                case LOAITHONGKE_KIEMTRA_VIPHAMKHONGPHEP:
                    {
                        await OnGoDanhSachKhongPhep();
                        
                    }
                    break;
                case LOAITHONGKE_KIEMTRA_VIPHAMSAIPHEP:
                    {
                        await OnGoDanhSachSaiPhep();
                        
                    }
                    break;
            }
            IsBusy = false;
        });
        /// <summary>
        /// Per-unit form of KiemTraCommand; item.LoaiStr selects the list and item.MaDonVi is sent
        /// as DonVi.
        /// </summary>
        public ICommand KiemTraByDonViCommand => new Command<KiemTraTotalByDonVi>(async (KiemTraTotalByDonVi item) => {
            if (IsBusy)
                return;
            IsBusy = true;
            switch (item.LoaiStr)
            {
                case LOAITHONGKE_KIEMTRA_VIPHAMKHONGPHEP:
                    {
                        await OnGoDanhSachKhongPhep(item);

                    }
                    break;
                case LOAITHONGKE_KIEMTRA_VIPHAMSAIPHEP:
                    {
                        await OnGoDanhSachSaiPhep(item);

                    }
                    break;
            }
            IsBusy = false;
        });
        /// <summary>
        /// Maps DaThucHien to TinhTrang "2" and ChuaThucHien to "1"; these strings go to the target
        /// page unchanged.
        /// </summary>
        public ICommand QuyetDinhCommand => new Command<string>(async(string loaiStr)=>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            switch (loaiStr)
            {
                case LOAITHONGKE_QUYETDINH_DATHUCHIEN:
                    {
                        await OnGoDanhSachQuyetDinh(tinhTrangStr: "2");
                    }
                    break;
                case LOAITHONGKE_QUYETDINH_CHUATHUCHIEN:
                    {
                        await OnGoDanhSachQuyetDinh(tinhTrangStr: "1");
                    }
                    break;
            }
            IsBusy = false;
        });
        /// <summary>
        /// Per-unit form using the same status mapping, with the item's MaDonVi sent as DonVi.
        /// </summary>
        public ICommand QuyetDinhByDonViCommand => new Command<ThucHienQuyetDinhByDonVi>(async (ThucHienQuyetDinhByDonVi item) => {
            if (IsBusy)
                return;
            IsBusy = true;
            switch (item.LoaiStr)
            {
                case LOAITHONGKE_QUYETDINH_DATHUCHIEN:
                    {
                        await OnGoDanhSachQuyetDinh(item,tinhTrangStr: "2");
                    }
                    break;
                case LOAITHONGKE_QUYETDINH_CHUATHUCHIEN:
                    {
                        await OnGoDanhSachQuyetDinh(item,tinhTrangStr: "1");
                    }
                    break;
            }
            IsBusy = false;
        });

        /// <summary>
        /// Manual refresh. IsBusy stays true until every server call in GetDataServer has finished
        /// or failed.
        /// </summary>
        public ICommand CapNhatData=> new Command(async() =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await GetDataServer();
            IsBusy = false;
        });
        /// <summary>
        /// The role code is read once here, so a later change of role is not reflected in the
        /// flags. Example: "QH" turns on all four flags, "PX" only IsNhacViec and IsGiamSat, and
        /// "TP" or "SN" IsShowDown and IsGiamSat.
        /// </summary>
        public DashboardMainViewModel(IThongKeXayDungDb thongKeXayDungDb, IThongKe thongKe)
        {
            _thongkedb = thongKe;
            this.thongKeXayDungDb = thongKeXayDungDb;
            switch (ConfigUtils.GetRoleNameXayDung())
            {
                case "PX":
                    IsNhacViec = true;
                    IsGiamSat = true;
                    break;
                case "QH":
                    IsNhacViec = true;
                    IsShowDown = true;
                    IsChuaKT = true;
                    IsGiamSat = true;
                    break;
                case "TP":
                    IsShowDown = true;
                    IsGiamSat = true;
                    break;
                case "SN":
                    IsShowDown = true;
                    IsGiamSat = true;
                    break;
            }
            SendMenuPresented = new Command(
                   () =>
                   {
                       // Sets IsPresented through a static method on the side menu's view model,
                       // which opens the menu.
                       AppDashBoard.ViewModels.MenuLeft.MasterDetailPageViewModel.SetIsPresented(true);
                   });
        }

        /// <summary>
        /// Only a return to this page, a backward navigation, reloads data. Get_DataLocal is async
        /// void, so the base call runs without waiting for it.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {

            if(navigationType == NavigationType.Backward)
            {
                Get_DataLocal();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Shows cached data at once and then refreshes from the server. Keys carry the user ID as
        /// a prefix, so users on one device do not see each other's figures.
        /// </summary>
        private async void Get_DataLocal()
        {
            try 
            {
                //lấy dữ liệu nhắc việc từ local ra
                var objData = await Akavache.BlobCache.LocalMachine.GetObject<ObservableCollection<ThongKe_lstNhacViec>>($"{ConfigUtils.GetUserID()}_lst_NhacViec");
                // Assigned without a null check, unlike the statistics below.
                DanhSachNhacViec = objData;
                //lấy dữ liệu chỉ số thống kê local
                var objDataCongTrinh = await Akavache.BlobCache.LocalMachine.GetObject<ThongKeThongTinCongTrinhResult>($"{ConfigUtils.GetUserID()}_CongTrinh");
                // A null cached value keeps the figures already shown.
                if(objDataCongTrinh!=null)
                {
                    ThongKeCongTrinh = objDataCongTrinh;
                }
                // Started on the thread pool and not awaited, so the cached values stay visible
                // while the server call runs.
                Task.Run(() => GetDataServer());
            }
            catch (Exception)
            {
                // Also reached when reading the second key fails after the reminder list was
                // already assigned.
                GetDataServer();
            }
           
        }

        /// <summary>
        /// Does nothing offline. For role "QH" it loads reminders and the unchecked count, for "PX"
        /// only reminders, and for every role the works statistics. The calls run one after
        /// another, so an exception in an earlier one skips the rest; finally still hides the
        /// loading indicator.
        /// </summary>
        private async Task GetDataServer()
        {
            if (await CheckInternet())
            {
                ConfigUtils.ShowLoading();
                try
                {
                    switch (ConfigUtils.GetRoleNameXayDung())
                    {
                        case "QH":
                            {
                                await Get_lstThongKeNhacViec();
                                await Get_SoCongTrinhChuaKiemTra();
                            }
                            break;
                        case "PX":
                            {
                                await Get_lstThongKeNhacViec();
                            }
                            break;
                    }
                    await Get_ThongKeCongTrinh();
                }
                catch (Exception)
                {
                }
                finally
                {
                    ConfigUtils.HideLoading();
                }
            }
            
        }
        /// <summary>
        /// Queries the reminder list for the current user, unit and ward. A null or empty result
        /// keeps both the list on screen and the cached copy, so a server that briefly returns
        /// nothing does not blank the screen.
        /// </summary>
        private async Task Get_lstThongKeNhacViec()
        {
            Param_NhacViec param = new Param_NhacViec()
            {
                UserID = ConfigUtils.GetUserID(),
                MaDonVi = ConfigUtils.GetMaDonVi(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                MaPhuongXa = ConfigUtils.GetMaPhuongXa(),
            };
            var lst = await _thongkedb.Get_lstThongKeNhacViec(param);
            if(lst?.Count>0)
            {
                // The cache receives the same collection object that was just bound to the screen.
                DanhSachNhacViec = new ObservableCollection<ThongKe_lstNhacViec>(lst);
                //lưu lại danh sách local.
                await Akavache.BlobCache.LocalMachine.InsertObject($"{ConfigUtils.GetUserID()}_lst_NhacViec", DanhSachNhacViec);
            }    
        }
        /// <summary>
        /// Unlike the reminder query, this parameter carries the role and PhuongXaID, so the server
        /// can size the statistics to the role. A null result keeps the previous figures and cache.
        /// </summary>
        private async Task Get_ThongKeCongTrinh()
        {
            Param_CongTrinh param = new Param_CongTrinh()
            {
                UserID = ConfigUtils.GetUserID(),
                MaDonVi = ConfigUtils.GetMaDonVi(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PhuongXaID = ConfigUtils.GetPhuongXaID(),
            };
           // A non-null result replaces the bound statistics and is then cached under the user's
           // "_CongTrinh" key.
           var obj = await thongKeXayDungDb.ThongTinThongKeCongTrinh(param);
            if (obj != null)
            {
                ThongKeCongTrinh = obj;
                //lưu lại Chỉ số local.
                await Akavache.BlobCache.LocalMachine.InsertObject($"{ConfigUtils.GetUserID()}_CongTrinh", obj);
            }
        }
        /// <summary>
        /// Uses the same parameter shape without PhuongXaID. The returned count is assigned and
        /// cached without a check, so a zero from the server replaces an earlier nonzero value.
        /// </summary>
        private async Task Get_SoCongTrinhChuaKiemTra()
        {
            Param_CongTrinh param = new Param_CongTrinh() {
                UserID = ConfigUtils.GetUserID(),
                MaDonVi = ConfigUtils.GetMaDonVi(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
            };
            ChuaKiemTra = await _thongkedb.Get_SoCongTrinhChuaKiemTra(param);
            await Akavache.BlobCache.LocalMachine.InsertObject($"{ConfigUtils.GetUserID()}_ChuaKT", ChuaKiemTra);
        }
        #region Common
        /// <summary>
        /// Only NetworkAccess.Internet reaches the default branch and returns true; Unknown, None,
        /// Local and ConstrainedInternet return false. The result is an already completed task, so
        /// awaiting it never yields.
        /// </summary>
        private Task<bool> CheckInternet()
        {
            switch (Connectivity.NetworkAccess)
            {
                case NetworkAccess.Unknown:
                    return Task.FromResult(false);
                case NetworkAccess.None:
                    return Task.FromResult(false);
                case NetworkAccess.Local:
                    return Task.FromResult(false);
                case NetworkAccess.ConstrainedInternet:
                    return Task.FromResult(false);
                default:
                    return Task.FromResult(true);
            }
        }
        /// <summary>
        /// With no item, DonVi is still added with a null value. IsViPham is added only when it has
        /// a value, so the target page can tell "not filtered" apart from false. Example:
        /// CapPhepCommand with "CapPhep" sends IsKhoiCong false, IsKiemTra false and no IsViPham.
        /// </summary>
        private async Task OnGoDanhSachCongTrinhDaCapPhep(CongTrinhDaCapPhepByDonVi param = null , bool isKhoiCong = false,bool isKiemTra = false,bool? isViPham = null)
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi", param?.MaDonVi);
            parameters.Add("IsKhoiCong", isKhoiCong);
            parameters.Add("IsKiemTra", isKiemTra);
            // Reads the backing field directly; with no statistics loaded yet, both dates are sent
            // as null.
            parameters.Add("TuNgay", _thongKeCongTrinh?.TuNgay);
            parameters.Add("DenNgay", _thongKeCongTrinh?.DenNgay);
            if(isViPham.HasValue)
            {
                parameters.Add("IsViPham", isViPham);
            }
            await NavigationService.NavigateToAsync(typeof(DanhSachCongTrinhDaCapPhepViewModel), parameters);
        }
        /// <summary>
        /// Opens the unauthorised building list with the unit code, or null when no unit item is
        /// given, plus the current date range.
        /// </summary>
        private async Task OnGoDanhSachCongTrinhXayDungKhongPhep(KhongDangKyByDonVi param=null)
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi",param?.MaDonVi);
            parameters.Add("TuNgay", _thongKeCongTrinh?.TuNgay);
            parameters.Add("DenNgay", _thongKeCongTrinh?.DenNgay);
            await NavigationService.NavigateToAsync(typeof(DanhSachXayDungKhongPhepViewModel), parameters);
        }
        /// <summary>
        /// Opens the wrong-permit violation list; the unit code is null when no item is given.
        /// </summary>
        private async Task OnGoDanhSachSaiPhep(KiemTraTotalByDonVi param= null)
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi", param?.MaDonVi);
            parameters.Add("TuNgay", _thongKeCongTrinh?.TuNgay);
            parameters.Add("DenNgay", _thongKeCongTrinh?.DenNgay);
            await NavigationService.NavigateToAsync(typeof(DanhSachViPhamSaiPhepViewModel), parameters);
        }
        /// <summary>
        /// Same parameters as OnGoDanhSachSaiPhep, but opens the no-permit violation list.
        /// </summary>
        private async Task OnGoDanhSachKhongPhep(KiemTraTotalByDonVi param=null )
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi", param?.MaDonVi);
            parameters.Add("TuNgay", _thongKeCongTrinh?.TuNgay);
            parameters.Add("DenNgay", _thongKeCongTrinh?.DenNgay);
            await NavigationService.NavigateToAsync(typeof(DanhSachViPhamKhongPhepViewModel), parameters);
        }
        /// <summary>
        /// TinhTrang defaults to "0" when no status is passed; the commands in this class always
        /// pass "1" or "2".
        /// </summary>
        private async Task OnGoDanhSachQuyetDinh(ThucHienQuyetDinhByDonVi param=null, string tinhTrangStr="0")
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("DonVi", param?.MaDonVi);
            parameters.Add("TinhTrang", tinhTrangStr);
            parameters.Add("TuNgay", _thongKeCongTrinh?.TuNgay);
            parameters.Add("DenNgay", _thongKeCongTrinh?.DenNgay);
            await NavigationService.NavigateToAsync(typeof(DanhSachQuyetDinhViewModel), parameters);
        }
        #endregion

    }
}
