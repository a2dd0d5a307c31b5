using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.Models.Main;
using NugetNavigation;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.DuongDayNong
{
    class DDNong_MainViewModel : ViewModelBase
    {
        private long _quaHanTong_DonVi;

        public long QuaHanTong_DonVi
        {
            get { return _quaHanTong_DonVi; }
            set { SetProperty(ref _quaHanTong_DonVi, value); }
        }

        private long _conHanTong_DonVi;

        public long ConHanTong_DonVi
        {
            get { return _conHanTong_DonVi; }
            set { SetProperty(ref _conHanTong_DonVi, value); }
        }

        private long _quaHanTong_LoaiVP_BB;

        public long QuaHanTong_LoaiVP_BB
        {
            get { return _quaHanTong_LoaiVP_BB; }
            set { SetProperty(ref _quaHanTong_LoaiVP_BB, value); }
        }

        private long _conHanTong_LoaiVP_BB;

        public long ConHanTong_LoaiVP_BB
        {
            get { return _conHanTong_LoaiVP_BB; }
            set { SetProperty(ref _conHanTong_LoaiVP_BB, value); }
        }

        private long _quaHanTong_LoaiVP_QD;

        public long QuaHanTong_LoaiVP_QD
        {
            get { return _quaHanTong_LoaiVP_QD; }
            set { SetProperty(ref _quaHanTong_LoaiVP_QD, value); }
        }

        private long _conHanTong_LoaiVP_QD;

        public long ConHanTong_LoaiVP_QD
        {
            get { return _conHanTong_LoaiVP_QD; }
            set { SetProperty(ref _conHanTong_LoaiVP_QD, value); }
        }

        private List<TinNongTong> _tkTNong_DonVi;

        public List<TinNongTong> TKTNong_DonVi
        {
            get { return _tkTNong_DonVi; }
            set { SetProperty(ref _tkTNong_DonVi, value); }
        }

        private int _userID;
        private int _donViID;

        private string _ngayCapNhat;

        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        public DDNong_MainViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;

            _userID = App._appSetting.UserID;
            _donViID = App._appSetting.DonViID;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
                InitData();
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Vi phạm - Còn hạn - biên bản
        /// </summary>
        public ICommand GoDanhSach_LoaiVP_BB_CH
        {
            get
            {
                return new Command<TinNongTong>(async item =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (item?.ConhanBB > 0)
                    {
                        var param = new NavigationParameters();
                        param.Add("trangThai", "CH");
                        param.Add("tinhTrang", "BB");
                        param.Add("donViID", _donViID);
                        param.Add("userName", "");
                        param.Add("loaiViPhamID", item.LoaiViPhamID.ToString());
                        await NavigationService.NavigateToAsync<TinNong_ListViewModel>(param);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Vi phạm - Quá hạn - biên bản
        /// </summary>
        public ICommand GoDanhSach_LoaiVP_BB_QH
        {
            get
            {
                return new Command<TinNongTong>(async item =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (item?.QuaHanBB > 0)
                    {
                        var param = new NavigationParameters();
                        param.Add("trangThai", "QH");
                        param.Add("tinhTrang", "BB");
                        param.Add("donViID", _donViID);
                        param.Add("userName", "");
                        param.Add("loaiViPhamID", item.LoaiViPhamID.ToString());
                        await NavigationService.NavigateToAsync<TinNong_ListViewModel>(param);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Vi phạm - Còn hạn - Quyết định
        /// </summary>
        public ICommand GoDanhSach_LoaiVP_QD_CH
        {
            get
            {
                return new Command<TinNongTong>(async item =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (item?.ConhanQD > 0)
                    {
                        var param = new NavigationParameters();
                        param.Add("trangThai", "CH");
                        param.Add("tinhTrang", "QD");
                        param.Add("donViID", _donViID);
                        param.Add("userName", "");
                        param.Add("loaiViPhamID", item.LoaiViPhamID.ToString());
                        await NavigationService.NavigateToAsync<TinNong_ListViewModel>(param);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Vi phạm - Quá hạn - Quyết định
        /// </summary>
        public ICommand GoDanhSach_LoaiVP_QD_QH
        {
            get
            {
                return new Command<TinNongTong>(async item =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (item?.QuaHanQD > 0)
                    {
                        var param = new NavigationParameters();
                        param.Add("trangThai", "QH");
                        param.Add("tinhTrang", "QD");
                        param.Add("donViID", _donViID);
                        param.Add("userName", "");
                        param.Add("loaiViPhamID", item.LoaiViPhamID.ToString());
                        await NavigationService.NavigateToAsync<TinNong_ListViewModel>(param);
                    }
                    IsBusy = false;
                });
            }
        }

        public ICommand CapNhatCommand => new Command(() =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            App._common.ShowLoading("Đang xử lý");
            IsoOnService(1);
            IsBusy = false;
        });

        private void InitData()
        {
            TKTNong_DonVi = new List<TinNongTong>();
            try
            {
                IsoOnService();
            }
            catch (Exception)
            {
                IsLoadingInit = false;
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
            }
        }

        private async void IsoOnService(int check = 0)
        {
            if (App.CheckIsNotConnect())
            {
                if (check == 1)
                    App._common.HideLoading();
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return;
            }
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;
                var rs = await DataGetOnService.DashBoardMainDb.ThongKeTinNongTong("");
                if (rs != null)
                {
                    long ConHanQD = 0, QuaHanQD = 0, ConHanBB = 0, QuaHanBB = 0;
                    foreach (var i in rs)
                    {
                        ConHanBB += i.ConhanBB;
                        QuaHanBB += i.QuaHanBB;
                        ConHanQD += i.ConhanQD;
                        QuaHanQD += i.QuaHanQD;
                    }

                    QuaHanTong_LoaiVP_BB = QuaHanBB;
                    ConHanTong_LoaiVP_BB = ConHanBB;
                    QuaHanTong_LoaiVP_QD = QuaHanQD;
                    ConHanTong_LoaiVP_QD = ConHanQD;
                    TKTNong_DonVi = rs.OrderByDescending(x => x.QuaHanBB).ThenBy(x => x.ConhanBB).ToList();
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }

                string timeString = DateTime.Now.ToString("HH:mm dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                App._appSetting.NgayCapNhat_Iso = timeString;
                NgayCapNhat = timeString;
                IsLoadingInit = false;

                if(check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
            }
            catch (Exception)
            {
                IsBusy = false;
                IsLoadingInit = false;
                if (check == 1)
                    App._common.HideLoading();
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
            }
        }
    }
}
