/*
 * Content page that shows activityView as a busy indicator while web navigation runs, and hides it
 * when navigation finishes.
 */
namespace AppDashBoard.Views.XuLyViPham.ThongKe {
    
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ThongKeTinhHinhXuLyView : global::Xamarin.Forms.ContentPage {
        
        public ThongKeTinhHinhXuLyView() {
            // Builds the XAML-declared elements, including activityView, which both handlers below
            // need.
            this.InitializeComponent();
        }

        void webOnNavigating(object sender, global::Xamarin.Forms.WebNavigatingEventArgs e)
        {
            activityView.IsVisible = true;
            activityView.IsRunningActivity = true;
        }

        /// <summary>
        /// Clears both flags that webOnNavigating set.
        /// </summary>
        void webOnEndNavigating(object sender, global::Xamarin.Forms.WebNavigatedEventArgs e)
        {
            activityView.IsVisible = false;
            activityView.IsRunningActivity = false;
        }

    }
}
