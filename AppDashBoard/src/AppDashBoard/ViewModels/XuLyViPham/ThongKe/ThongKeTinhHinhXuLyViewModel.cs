/*
 * Holds the address of the summary statistics web page, set once in the constructor, for a view to
 * bind through UrlWebView.
 */
using AppDashBoard.Models;
using Xamarin.Forms;
using NugetNavigation;

namespace AppDashBoard.ViewModels.XuLyViPham.ThongKe
{
    public class ThongKeTinhHinhXuLyViewModel : ViewModelBase
    {
        public ThongKeTinhHinhXuLyViewModel(INavigationService navigationService) : base(navigationService)
        {
            UrlWebView = "http://vptt.example/App/website//ThongKe/ThongKeViPhamTongHop";
        }
        private string _urlWebView;
        public string UrlWebView
        {
            get => _urlWebView;
            set => SetProperty(ref _urlWebView, value);
        }
    }
}
