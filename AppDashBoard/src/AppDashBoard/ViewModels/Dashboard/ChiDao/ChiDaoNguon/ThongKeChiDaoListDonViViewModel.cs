/*
 * Loads a per-unit summary of outstanding directive counts and lets the user drill into the
 * matching document list. OnNavigationAsync stores the scope parameters in fields and then starts
 * init, which reads those fields. init fetches the summary through quanLyVanBanDb.getListChiDao,
 * keeps only rows that still have unprocessed items, and exposes the result through ThongKeTong.
 * Tapping a row builds underscore-prefixed navigation parameters and opens
 * ThongKeChiDaoList_ByDonViViewModel.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.ChiDao;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ChiDao.ChiDaoNguon
{
    public class ThongKeChiDaoListDonViViewModel : ViewModelBase
    {
        DataGetOnService.QuanLyVanBanDb quanLyVanBanDb;

        Commons.ICommon _common;
        Commons.IAppSettings _appSettings;
        ThongKeChiDaoTongModel _thongKeTong;

        /// <summary>
        /// Bound summary object; init swaps its DanhSachXuLy for the filtered list before the view
        /// reads it.
        /// </summary>
        public ThongKeChiDaoTongModel ThongKeTong { get => _thongKeTong; set => SetProperty(ref _thongKeTong, value); }
        string _NgayHienTai;
        /// <summary>
        /// Set once in the constructor from device local time, formatted as two-digit day,
        /// two-digit month and four-digit year.
        /// </summary>
        public string NgayHienTai { get => _NgayHienTai; set => SetProperty(ref _NgayHienTai, value); }

        /// <summary>
        /// Row-tap handler: it sends the current app user, the row's PhongBanID and BoSoID, an
        /// empty loaiChiDao, the row's LoaiTK as the status and "P" as the statistic type, with no
        /// handler ID.
        /// </summary>
        public Command goThongKeChiDao_LstUser => new Command<VANBANDEN_ThongKe_App_Model>(async (VANBANDEN_ThongKe_App_Model value) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            GoSend_ThongKeChiDaoList_ByDonViView(App._appSetting.UserID.ToString(), value.PhongBanID.ToString(), value.BoSoID.ToString(), "", value.LoaiTK, "P");
            IsBusy = false;
        });

        /// <summary>
        /// The keys added here must match the ones read in
        /// ThongKeChiDaoList_ByDonViViewModel.OnNavigationAsync; a null value is still added under
        /// its key.
        /// </summary>
        public async void GoSend_ThongKeChiDaoList_ByDonViView(string _userID, string _donViID, string _boSoID, string _loaiChiDao, string _tinhTrang, string _loaiThongKe, string _nguoiXuLyID = null)
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("_userID", _userID);
            parameters.Add("_donViID", _donViID);
            parameters.Add("_boSoID", _boSoID);
            parameters.Add("_loaiChiDao", _loaiChiDao);
            parameters.Add("_tinhTrang", _tinhTrang);
            parameters.Add("_loaiThongKe", _loaiThongKe);
            parameters.Add("_nguoiXuLyID", _nguoiXuLyID);
            await NavigationService.NavigateToAsync(typeof(ThongKeChiDaoList_ByDonViViewModel), parameters);
        }

        public ThongKeChiDaoListDonViViewModel(INavigationService navigationService) : base(navigationService)
        {
            NgayHienTai = DateTime.Now.ToString("dd/MM/yyyy");
            IsHaveData = true;
            quanLyVanBanDb = new DataGetOnService.QuanLyVanBanDb();
        }

        /// <summary>
        /// Scope values copied from the navigation parameters and read later by init.
        /// </summary>
        string _userID,
           _donViID,
           _boSoID,
           _loaiChiDao,
           _capDoThongKe,
           _loaiThongKe,
           _loaiTKChiDao,
           _quyen;
        bool _isPhongXuLy_CapDoPhong;
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // Parameters are read and data loaded only on a New navigation, so returning to
                // this page keeps the list already loaded.
                if (navigationType == NavigationType.New)
                {
                    _userID = parameters["userID"]?.ToString();
                    // A null donViID makes ToString throw, which jumps to the catch and skips
                    // init.
                    _donViID = parameters["donViID"].ToString();
                    _boSoID = parameters["boSoID"]?.ToString();
                    _loaiChiDao = parameters["loaiChiDao"]?.ToString();
                    _capDoThongKe = parameters["capDoThongKe"]?.ToString();
                    _loaiThongKe = parameters["loaiThongKe"]?.ToString();
                    // LoaiTKChiDao is optional and is read only when the key is present.
                    if (parameters.ContainsKey("LoaiTKChiDao"))
                    {
                        _loaiTKChiDao = parameters["LoaiTKChiDao"]?.ToString();
                    }
                    _quyen = parameters["quyen"]?.ToString();
                    // When the flag is absent, _isPhongXuLy_CapDoPhong keeps its previous value
                    // (false on a fresh instance).
                    if (parameters["isPhongXuLy_CapDoPhong"]?.ToString() != null)
                    {
                        _isPhongXuLy_CapDoPhong = bool.Parse(parameters["isPhongXuLy_CapDoPhong"]?.ToString());
                    }


                    // init is async void and is not awaited, so this method returns before the
                    // data arrives.
                    init();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Debugger.Break();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public async void init()
        {
            try
            {
                IsLoadingInit = true;
                // bool.Parse on _capDoThongKe throws when that parameter is null or not a boolean;
                // the catch then clears the loading flag and marks the screen as having no data.
                var danhsach = await quanLyVanBanDb.getListChiDao(_userID, _donViID, _boSoID, _loaiThongKe, bool.Parse(_capDoThongKe), _loaiChiDao, _quyen, _isPhongXuLy_CapDoPhong);
                if (danhsach != null)
                {
                    var listTam = new List<VANBANDEN_ThongKe_App_Model>();

                    // Rows with no XuLy text fall back to TenBoSo, so every kept row has a label.
                    foreach (var model in danhsach.DanhSachXuLy)
                    {
                        model.XuLy = string.IsNullOrEmpty(model.XuLy) ? model.TenBoSo : model.XuLy;
                        // A row is kept when any of the three unprocessed counters is positive;
                        // counts 0, 0, 2 keep it, counts 0, 0, 0 drop it.
                        if (model.ChuaXuLyConHan > 0 || model.ChuaXuLyKhongCoHan > 0 || model.ChuaXuLyQuaHan > 0)
                        listTam.Add(model);
                    }
                    ThongKeTong = danhsach;
                    // The filtered list replaces the server list on the same summary object.
                    ThongKeTong.DanhSachXuLy = listTam;
                }
                else
                    IsHaveData = false;

                IsLoadingInit = false;

            }
            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
            }
        }
    }
}
