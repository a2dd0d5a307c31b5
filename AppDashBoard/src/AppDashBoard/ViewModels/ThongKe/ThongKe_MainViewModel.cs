/*
 * Backs a statistics menu in which each command handles one entry. Most commands open
 * WebView_ThongKeViewModel with a fixed portal address and title, while TinhHinhXuLyViPham opens
 * the native ThongKeViPhamViewModel page instead. Every command checks IsBusy first and clears it
 * after the awaited navigation, so only one menu navigation runs at a time.
 */
using AppDashBoard.ViewModels.WebView;
using AppDashBoard.ViewModels.XuLyViPham.ThongKe;
using NugetNavigation;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.ThongKe
{
    /// <summary>
    /// No access modifier, so the class is internal to its assembly.
    /// </summary>
    class ThongKe_MainViewModel : ViewModelBase
    {
        public ThongKe_MainViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
        /// <summary>
        /// Construction-permit statistics shown as a web page. Each read of this expression-bodied
        /// property creates a new Command.
        /// </summary>
        public ICommand ThongKeXayDung => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            string url = "http://portal.example/App.Portal/website//ThongKeXayDung/ThongKeCapPhepXD/";
            string title = "Thống kê xây dựng";
            NavigationParameters parameters = new NavigationParameters
            {
                { "UrlWeb", url},
                { "Title", title}
            };
            await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);

            IsBusy = false;
        });


        /// <summary>
        /// Same web-view navigation, for unpermitted-violation statistics.
        /// </summary>
        public ICommand ViPhamKhongPhep => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            string url = "http://portal.example/App.Portal/website//ThongKeXayDung/ThongKeViPhamKP/";
            string title = "Vi phạm không phép";
            NavigationParameters parameters = new NavigationParameters
            {
                { "UrlWeb", url},
                { "Title", title}
            };
            await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);

            IsBusy = false;
        });


        /// <summary>
        /// Repair and renovation statistics. The title text is passed to the web view as written.
        /// </summary>
        public ICommand SuaChuaCaiTao => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            string url = "http://portal.example/App.Portal/website//ThongKeXayDung/ThongKeSuaChuaCT";
            string title = "Sữa chữa cải tạo";
            NavigationParameters parameters = new NavigationParameters
            {
                { "UrlWeb", url},
                { "Title", title}
            };
            await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);

            IsBusy = false;
        });

        /// <summary>
        /// The only command that opens a native page. It passes no parameters, so the target has to
        /// work without UrlWeb or Title.
        /// </summary>
        public ICommand TinhHinhXuLyViPham => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.NavigateToAsync(typeof(ThongKeViPhamViewModel));
            IsBusy = false;
        });

        /// <summary>
        /// Combined violation statistics, shown in the web view.
        /// </summary>
        public ICommand ThongKeTheoXuLyViPham => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            string url = "http://portal.example/App.Portal/website//ThongKe/ThongKeViPhamTongHop";
            string title = "Thống kê vi phạm";
            NavigationParameters parameters = new NavigationParameters
            {
                { "UrlWeb", url},
                { "Title", title}
            };
            await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);


            IsBusy = false;
        });

        /// <summary>
        /// Violation counts grouped by user, shown in the web view.
        /// </summary>
        public ICommand ViPhamTheoCanBo => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            string url = "http://portal.example/App.Portal/website//ThongKe/ThongKeTongSoViPhamByUser";
            string title = "Vi phạm theo cán bộ";
            NavigationParameters parameters = new NavigationParameters
            {
                { "UrlWeb", url},
                { "Title", title}
            };
            await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);


            IsBusy = false;
        });

        /// <summary>
        /// Opens the web report for processed cases, not the native drill-down in
        /// ThongKeHoSoDaXuLyViewModel.
        /// </summary>
        public ICommand HoSoDaXuLy => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            string url = "http://portal.example/App.Portal/website//ThongKe/ThongKeHoSoDaXuLy";
            string title = "Hồ sơ đã xử lý";
            NavigationParameters parameters = new NavigationParameters
            {
                { "UrlWeb", url},
                { "Title", title}
            };
            await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);


            IsBusy = false;
        });

        /// <summary>
        /// Web report on survey-drawing registrations by unit.
        /// </summary>
        public ICommand TinhHinhXuLyTheoDonViDoVe => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            string url = "http://portal.example/App.Portal/website//ThongKe/ThongKeDVC_DKDVDoVe";
            string title = "Tình hình đăng ký đo vẽ";
            NavigationParameters parameters = new NavigationParameters
            {
                { "UrlWeb", url},
                { "Title", title}
            };

            await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);


            IsBusy = false;
        });

        /// <summary>
        /// Web report on applications submitted through the app.
        /// </summary>
        public ICommand TinhHinhNopHoSoQuaApp => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            string url = "http://portal.example/App.Portal/website//ThongKe/ThongKeDVC_NopHoSo";
            string title = "Nộp hồ sơ qua mạng";
            NavigationParameters parameters = new NavigationParameters
            {
                { "UrlWeb", url},
                { "Title", title}
            };
            await NavigationService.NavigateToAsync(typeof(WebView_ThongKeViewModel), parameters);


            IsBusy = false;
        });
    }
}
