#pragma warning disable 1591

namespace AppDashBoard.Views.ThongKe {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ThongKeHoSoDaXuLyTheoCapView : global::Xamarin.Forms.ContentPage {
        
        public ThongKeHoSoDaXuLyTheoCapView() {
            this.InitializeComponent();
        }
    }
}
#pragma warning restore 1591
