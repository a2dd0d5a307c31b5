/*
 * Builds a fixed menu of eleven violation-handling functions and navigates to the view model type
 * attached to whichever entry the user picks. The constructor fills ChucNangViPtt once through
 * ListChucNang, and the command receives an entry from that collection as its parameter. The
 * command uses the IsBusy flag inherited from ViewModelBase to ignore further selections while a
 * navigation is still being awaited.
 */
using AppDashBoard.Models;
using AppDashBoard.ViewModels.XuLyViPham.BaoCaoViPham;
using AppDashBoard.ViewModels.XuLyViPham.PhanAnh;
using AppDashBoard.ViewModels.XuLyViPham.QuyetDinh;
using AppDashBoard.ViewModels.XuLyViPham.ThongKe;
using AppDashBoard.ViewModels.XuLyViPham.TraCuuVP;
using AppDashBoard.ViewModels.XuLyViPham.XuLy;
using NugetNavigation;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham
{
    public class XuLyViPhamHomeViewModel : ViewModelBase
    {
        private ObservableCollection<ListChucNangVPTT> _chucNangViPtt;

        public ObservableCollection<ListChucNangVPTT> ChucNangViPtt
        {
            get => _chucNangViPtt;
            set => SetProperty(ref _chucNangViPtt, value);
        }

        /// <summary>
        /// The expression-bodied getter creates a new Command on every read. Its parameter is the
        /// selected ListChucNangVPTT, and that entry's Navigation type is what gets passed to
        /// NavigateToAsync.
        /// </summary>
        public Command SelectChucNangCommand => new Command<ListChucNangVPTT>(async obj =>
        {
            // A selection that arrives while an earlier navigation is still awaiting returns here,
            // so only one navigation runs at a time.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            await NavigationService.NavigateToAsync(obj.Navigation);
            // IsBusy is cleared only after the navigation task completes, which lets the next
            // selection through.
            IsBusy = false;
        });
        public XuLyViPhamHomeViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Fills the menu synchronously, so the collection exists as soon as the view model is
            // constructed.
            ListChucNang();
        }

        private void ListChucNang()
        {
            // Assigning through the property setter goes through SetProperty, so bindings are
            // notified of the new collection. In each entry, UrlImage holds a single character
            // built from a code point with char.ConvertFromUtf32 rather than a URL. ID runs from 1
            // to 11 in list order, and Navigation stores the view model type that the command
            // passes to NavigateToAsync.
            ChucNangViPtt = new ObservableCollection<ListChucNangVPTT>()
            {
                new ListChucNangVPTT(){ ID=1, UrlImage =$"{char.ConvertFromUtf32(0xe895).ToString()}", Ten="Phản ánh và xử lý vi phạm", Detail="Gửi phản ánh (chụp hình/quay phim, nội dung vi phạm) và xử lý", Navigation = typeof(BaoCaoViPham.ViPhamAddViewModel) },
                new ListChucNangVPTT(){ ID=2, UrlImage =$"{char.ConvertFromUtf32(0xe002).ToString()}", Ten="Xem nội dung đã gửi", Detail="Xem các tin và kết quả xử lý của tôi", Navigation = typeof(BaoCaoViPham.ViPhamDaGuiViewModel) },
                new ListChucNangVPTT(){ ID=3, UrlImage =$"{char.ConvertFromUtf32(0xe90e).ToString()}", Ten="Xử lý", Detail="Xử lý (nhắc nhở/ phạt tại chỗ, lập biên bản, …) các phản ánh", Navigation = typeof(XuLy.DanhSachXuLyViewModel) },
                new ListChucNangVPTT(){ ID=4, UrlImage =$"{char.ConvertFromUtf32(0xe877).ToString()}", Ten="Quyết định xử phạt", Detail="Cập nhật thông tin quyết định xử phạt đã ban hành", Navigation = typeof(QuyetDinh.DanhSachQuyetDinhViewModel) },
                new ListChucNangVPTT(){ ID=5, UrlImage =$"{char.ConvertFromUtf32(0xe889).ToString()}", Ten="Kiểm tra khắc phục sau xử lý", Detail="Cập nhật thông tin hiện trường kết quả thực thi quyết định xử phạt", Navigation = typeof(XuLy.BaoCaoSauXuLyViewModel) },
                new ListChucNangVPTT(){ ID=6, UrlImage =$"{char.ConvertFromUtf32(0xe8b6).ToString()}", Ten="Tra cứu", Detail="Tra cứu các phản ánh đã được xử lý trên địa bàn",Navigation = typeof(TraCuuVP.TraCuuViPhamViewModel) },
                new ListChucNangVPTT(){ ID=7, UrlImage =$"{char.ConvertFromUtf32(0xe01d).ToString()}", Ten="Thống kê tình hình xử phạt", Detail="Thống kê tình hình nhận, xử lý và ban hành quyết định xử phạt",Navigation = typeof(ThongKe.ThongKeViPhamViewModel) },
                new ListChucNangVPTT(){ ID=8, UrlImage =$"{char.ConvertFromUtf32(0xe8e5).ToString()}", Ten="Thống kê tình hình xử lý", Detail="Thống kê tình hình nhận, xử lý (nhắc nhở/ phạt tại chỗ, lập biên bản)",Navigation = typeof(ThongKe.ThongKeTinhHinhXuLyViewModel) },
                new ListChucNangVPTT(){ ID=9, UrlImage =$"{char.ConvertFromUtf32(0xe16c).ToString()}", Ten="Tin rác, tin lặp", Detail="Danh sách các tin rác, tin lặp",Navigation = typeof(TraCuuVP.TinRacListViewModel) },
                new ListChucNangVPTT(){ ID=10, UrlImage =$"{char.ConvertFromUtf32(0xe7f7).ToString()}", Ten="Tin phản ánh sau xử lý", Detail="Các nội dung phản ánh chưa hài lòng từ kết quả xử lý",Navigation = typeof(PhanAnh.DanhSachViewModel) },
                new ListChucNangVPTT(){ ID=11, UrlImage =$"{char.ConvertFromUtf32(0xe8d0).ToString()}", Ten="Danh sách vi phạm quan tâm", Detail="Các nội dung phản ánh được quan tâm",Navigation = typeof(TraCuuVP.DanhSachQuanTamViewModel) },
            };
        }
    }
}
