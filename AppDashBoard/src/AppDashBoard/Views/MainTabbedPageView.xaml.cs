/*
 * Hosts the app's tabbed main page. On Android it puts the tab bar at the bottom and turns off
 * swiping between tabs. It sets the page title from the selected tab's icon file name whenever the
 * current tab changes. It switches to the first tab when a "SetHome" string message arrives
 * through MessagingCenter, but only while the page has a live subscription.
 */
using NugetNavigation;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPageView : TabbedPageNuget
    {
        public MainTabbedPageView()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetToolbarPlacement(this.On<Xamarin.Forms.PlatformConfiguration.Android>(), Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);
            Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage.SetIsSwipePagingEnabled(this.On<Xamarin.Forms.PlatformConfiguration.Android>(), false);
            this.Title = "Trang chủ";
            this.CurrentPageChanged += OnCurrentPageChanged;
            MessagingCenter.Subscribe<string>(this, "SetHome", listItem => OnSetHome(listItem));
        }

        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            // The icon's file name identifies which tab is selected. A name not listed below
            // leaves the title unchanged.
            var icon = (string)this.CurrentPage.Icon;
            switch (icon)
            {
                case "VanBan.png":
                    Title = "Văn bản";
                    break;
                case "ic_home_primary.png":
                    Title = "Trang chủ";
                    break;
                case "ic_LichLamViec_primary.png":
                    Title = "Lịch công tác";
                    break;
                case "ic_TraoDoi_primary.png":
                    Title = "Trao đổi";
                    break;
                case "ic_DanhBa_primary.png":
                    Title = "Danh bạ";
                    break;
                case "ic_TimKiem_primary.png":
                    Title = "Tra cứu";
                    break;
                default:
                    break;
            }
        }
        private void OnSetHome(string listItem)
        {
            IEnumerator<Page> page;
            // The first element of Children is the first tab, so selecting it returns the user to
            // the home tab.
            page = this.Children.GetEnumerator();
            page.MoveNext();
            this.CurrentPage = page.Current;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Unsubscribing before subscribing keeps a single handler for this page, even though
            // the constructor already subscribed and the page may appear many times.
            MessagingCenter.Unsubscribe<string>(this, "SetHome");
            MessagingCenter.Subscribe<string>(this, "SetHome", listItem => OnSetHome(listItem));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The subscription is dropped whenever the page disappears and renewed when it appears
            // again.
            MessagingCenter.Unsubscribe<string>(this, "SetHome");
        }
    }
}
