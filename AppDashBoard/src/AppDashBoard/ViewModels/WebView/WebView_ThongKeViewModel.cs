/*
 * Holds the web address and page title for a screen that shows a web page, both taken from
 * navigation parameters. When a "UrlWeb" entry is passed, OnNavigationAsync copies it into
 * UrlWebView and copies "Title" into Title. It then hands control to the base class.
 */
using AppDashBoard.Commons;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System.Threading.Tasks;

namespace AppDashBoard.ViewModels.WebView
{
    class WebView_ThongKeViewModel : ViewModelBase
    {
        #region Khai báo

        private string _urlWebView;
        public string UrlWebView
        {
            get => _urlWebView;
            // SetProperty raises change notification so a bound web view reloads when a new
            // address is assigned.
            set => SetProperty(ref _urlWebView, value);
        }

        #endregion


        #region Constructor
        public WebView_ThongKeViewModel(INavigationService navigationService) : base(navigationService)
        {

        }

        #endregion

        #region Override
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("UrlWeb"))
            {
                UrlWebView = (string)parameters["UrlWeb"];
                // Title is read only inside the "UrlWeb" check, so a navigation without an address
                // leaves both the address and the title unchanged.
                Title=(string) parameters["Title"];
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion
    }
}
