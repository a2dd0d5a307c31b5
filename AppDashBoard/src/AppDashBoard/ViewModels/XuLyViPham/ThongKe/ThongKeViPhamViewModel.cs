/*
 * Drives the violation statistics screen: the user picks a date range and a ward, the screen shows
 * summary and cumulative figures from the service, and a chosen status opens a per-type breakdown.
 * OnNavigationAsync starts three independent async void loads: the ward list, the summary for the
 * current filters, and the cumulative totals. ThongKeCommnad reruns only the summary with the
 * current TuNgay, DenNgay and PhuongItem. GoThongKeLoaiCommnand turns a status code into the
 * parameters ThongKeTheoLoaiViewModel expects.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using NugetNavigation;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.ThongKe
{
    public class ThongKeViPhamViewModel: ViewModelBase
    {
        public ThongKeViPhamViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The default range is today minus 30 days through today, which is 31 calendar days
            // counting both ends, with times cut to midnight.
            TuNgay = DateTime.Now.Date.AddDays(-30);
            DenNgay = DateTime.Now.Date;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // None of these calls is awaited, so they may finish in any order and navigation does
            // not wait for them.
            GetPhuong();
            GetThongKe();
            ThongKe_LuyKe();
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private DateTime? _tuNgay;

        public DateTime? TuNgay
        {
            get => _tuNgay;
            set => SetProperty(ref _tuNgay, value);
        }
        private DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get => _denNgay;
            set => SetProperty(ref _denNgay, value);
        }
        public Command ThongKeCommnad => new Command(() =>
        {
            GetThongKe();
        });
        public Command GoThongKeLoaiCommnand => new Command<string>((loai) =>
        {
            GoThongKeLoai(loai);
        });
        private async void GoThongKeLoai(string loai)
        {
            try
            {
                var param = new NavigationParameters();
                // A ward that is not selected, or one with a null code, is sent as an empty
                // string.
                param.Add("MaPhuong",PhuongItem?.MaPhuong==null? "" : PhuongItem?.MaPhuong);
                // Each date is sent twice: as dd/MM/yyyy for the title, and as yyyy-MM-dd under
                // the UTC-named keys for the service. If TuNgay or DenNgay is null, Value throws,
                // the catch logs it, and no navigation happens.
                param.Add("TuNgay", TuNgay.Value.ToString("dd/MM/yyyy"));
                param.Add("DenNgay", DenNgay.Value.Date.ToString("dd/MM/yyyy"));
                param.Add("TuNgayUTC", TuNgay.Value.ToString("yyyy-MM-dd"));
                param.Add("DenNgayUTC", DenNgay.Value.ToString("yyyy-MM-dd"));
                // Each recognised code is passed through unchanged as TinhTrang, with its own
                // title prefix. An unrecognised code adds neither, and the target page then skips
                // loading because it loads only when TinhTrang is present.
                if(loai== "Nhan")
                {
                    param.Add("TinhTrang",loai);
                    param.Add("Title", "Thống kê vi phạm tiếp nhận từ ngày");
                }
                else if(loai== "Ton")
                {
                    param.Add("TinhTrang", loai);
                    param.Add("Title", "Thống kê vi phạm tồn từ ngày");
                }
                else if (loai == "BienBan")
                {
                    param.Add("TinhTrang", loai);
                    param.Add("Title", "Thống kê vi phạm đã lập biên bản từ ngày");
                }
                else if (loai == "BaoCao")
                {
                    param.Add("TinhTrang", loai);
                    param.Add("Title", "Thống kê vi phạm đã báo cáo từ ngày");
                }
                else if (loai == "DangXL")
                {
                    param.Add("TinhTrang", loai);
                    param.Add("Title", "Thống kê vi phạm đang xử lý từ ngày");
                }
                else if (loai == "ChuaQD")
                {
                    param.Add("TinhTrang", loai);
                    param.Add("Title", "Thống kê vi phạm chưa ra quyết định từ ngày");
                }
                else if (loai == "DaQD")
                {
                    param.Add("TinhTrang", loai);
                    param.Add("Title", "Thống kê vi phạm đã ra quyết định từ ngày");
                }
                await NavigationService.NavigateToAsync(typeof(ThongKeTheoLoaiViewModel), param);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
        private ObservableCollection<ListPhuong> _dmPhuongs;
        public ObservableCollection<ListPhuong> DmPhuongs
        {
            get => _dmPhuongs;
            set => SetProperty(ref _dmPhuongs, value);
        }
        private ListPhuong _phuongItem;
        public ListPhuong PhuongItem
        {
            get => _phuongItem;
            set => SetProperty(ref _phuongItem, value);
        }
        /// <summary>
        /// The ward list is replaced only when the service returns a non-null collection; failures
        /// are written to the console.
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                var item = await PhanAnhVPTTDb.GetDMPhuong_To();
                if (item != null)
                {
                    DmPhuongs = item;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        private ThongKeXuLy _thongkeXL;
        public ThongKeXuLy ThongKeXL
        {
            get => _thongkeXL;
            set => SetProperty(ref _thongkeXL, value);
        }
        private ThongKeXuLy _thongkeLK;
        public ThongKeXuLy ThongKeLK
        {
            get => _thongkeLK;
            set => SetProperty(ref _thongkeLK, value);
        }

        private bool _activityIndicator;
        public bool ActivityIndicator
        {
            get => _activityIndicator;
            set => SetProperty(ref _activityIndicator, value);
        }
        /// <summary>
        /// Only the first row of the result is kept. ActivityIndicator is true while the call runs
        /// and is cleared on both success and failure. A null start date or ward is passed to the
        /// service as null.
        /// </summary>
        private async void GetThongKe()
        {
            try
            {
                ActivityIndicator = true;
                var item = await PhanAnhVPTTDb.GetThongKeViPham(TuNgay?.ToString("yyyy-MM-dd"), DenNgay?.ToString("yyyy-MM-dd"), PhuongItem?.MaPhuong);
                if (item != null)
                {
                    ThongKeXL = item.FirstOrDefault();
                }
                ActivityIndicator = false;
            }
            catch (Exception ex)
            {
                ActivityIndicator = false;
                System.Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Takes no filters, so ThongKeLK does not change when the date range or ward changes; only
        /// the first row is kept.
        /// </summary>
        private async void ThongKe_LuyKe()
        {
            try
            {
                var item = await PhanAnhVPTTDb.GetThongKeLuyKe();
                if (item != null)
                {
                    ThongKeLK = item.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// "TN" clears the start date to null; any other argument resets the end date to today
        /// instead of clearing it.
        /// </summary>
        public Command XoaNgay => new Command<string>((loai) =>
        {
            if (loai == "TN")
            {
                TuNgay = null;
            }
            else
            {
                DenNgay = DateTime.Now.Date;
            }
        });
    }
}
