/*
 * Shows task statistics for one DonViID. The DonViID arrives as a navigation parameter, and
 * GetData fetches rows from DashBoardMainDb.ThongKeNhiemViTheoDonVi, sums two counters across them
 * into QuaHanTong and ConHanTong, stamps NgayCapNhat and replaces ListNhiemVu. CapNhatCommand
 * reruns the same fetch on demand. Tapping a row through GoDanhSach_CH or GoDanhSach_QH opens
 * NhiemVuListViewModel for that row's DonViID and the chosen counter, but only when that counter
 * is above zero. All commands share IsBusy, so a tap while another command runs is ignored.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.ChiTieu;
using NugetNavigation;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDashBoard.ViewModels.Dashboard.NhiemVu
{
    public class NhiemVuListByDonViViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only on New navigation. It stays null when the DonViID parameter is absent, and
        /// GetData then passes that null to the service.
        /// </summary>
        string donviID;
        ObservableCollection<ListNhiemVu_Main> _listNhiemVu;
        private long _quaHanTong;
        private long _conHanTong;
        private string _ngayCapNhat;

        public long QuaHanTong
        {
            get
            {
                return _quaHanTong;
            }
            set
            {
                SetProperty(ref _quaHanTong, value);
            }
        }
        public long ConHanTong
        {
            get
            {
                return _conHanTong;
            }
            set
            {
                SetProperty(ref _conHanTong, value);
            }
        }
        public string NgayCapNhat
        {
            get
            {
                return _ngayCapNhat;
            }
            set
            {
                SetProperty(ref _ngayCapNhat, value);
            }
        }
        public ObservableCollection<ListNhiemVu_Main> ListNhiemVu
        {
            get
            {
                return _listNhiemVu;
            }

            set
            {
                SetProperty(ref _listNhiemVu, value);
            }
        }
        private ICommon _common = App._common;
        public NhiemVuListByDonViViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Starts true so the page shows its loading state until GetData ends; GetData clears
            // it on both success and failure.
            IsLoading = true;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a fresh navigation reads parameters and loads, so coming back to this page
            // keeps the list and totals already loaded.
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("DonViID"))
                {
                    donviID = parameters["DonViID"]?.ToString();
                }
                GetData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public Command CapNhatCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    _common.ShowLoading("Đang xử lý");
                    // GetData is async void and is not awaited, so IsBusy is reset as soon as the
                    // fetch starts. The loading indicator shown above is hidden inside GetData.
                    GetData();
                    IsBusy = false;
                });
            }
        }

        async void GetData()
        {
            try
            {
              
                var dsThongKe = await DashBoardMainDb.ThongKeNhiemViTheoDonVi(donviID);
                // A null or empty result leaves the previous totals and list in place and only
                // clears IsHaveData.
                if (dsThongKe?.Count > 0)
                {
                    long quaHan =0, conHan = 0;
                    // Totals are summed as long. For example, rows with ConHan 3 and 4 and HetHan
                    // 1 and 0 give ConHanTong 7 and QuaHanTong 1.
                    foreach (var item in dsThongKe)
                    {
                        conHan += item.ChuaThucHien_ConHan;
                        quaHan += item.ChuaThucHien_HetHan;
                    }
                    QuaHanTong = quaHan;
                    ConHanTong = conHan;
                    // The invariant culture keeps the colon and slash separators whatever the
                    // device locale is; the text reads hours:minutes, then day/month/year.
                    NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                    ListNhiemVu = new ObservableCollection<ListNhiemVu_Main>(dsThongKe);
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                _common.HideLoading();
                IsLoading = false;
            }
            catch (Exception)
            {
                // A failure ends the loading state and hides the indicator but keeps the old list,
                // totals and IsHaveData.
                IsLoading = false;
                _common.HideLoading();
                IsBusy = false;
            }
        }

        public Command GoDanhSach_CH
        {
            get
            {
                return new Command<ListNhiemVu_Main>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // A null row, or one whose ChuaThucHien_ConHan is zero or less, only sets and
                    // clears IsBusy.
                    if (obj?.ChuaThucHien_ConHan > 0)
                    {
                        NavigationParameters param = new NavigationParameters();
                        // LoaiThongKe carries the counter's name as a string, and
                        // NhiemVuListViewModel passes it with DonViID to GetChiTietNhiemVu.
                        param.Add("LoaiThongKe", "ChuaThucHien_ConHan");
                        param.Add("DonViID", obj.DonViID);
                        param.Add("isCapDonVi", "0");

                        await NavigationService.NavigateToAsync<NhiemVuListViewModel>(param);
                    }
                    IsBusy = false;
                });
            }
        }

        public Command GoDanhSach_QH
        {
            get
            {
                return new Command<ListNhiemVu_Main>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // Works like GoDanhSach_CH but checks ChuaThucHien_HetHan, so the list page
                    // receives that counter's name as LoaiThongKe.
                    if (obj?.ChuaThucHien_HetHan > 0)
                    {
                        NavigationParameters param = new NavigationParameters();
                        param.Add("LoaiThongKe", "ChuaThucHien_HetHan");
                        param.Add("DonViID", obj.DonViID);
                        param.Add("isCapDonVi", "0");

                        await NavigationService.NavigateToAsync<NhiemVuListViewModel>(param);

                    }
                    IsBusy = false;
                });
            }
        }
    }
}
