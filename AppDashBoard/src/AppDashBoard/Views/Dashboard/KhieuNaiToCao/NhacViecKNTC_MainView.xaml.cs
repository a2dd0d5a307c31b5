/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML compiled at build time.
 */
namespace AppDashBoard.Views.Dashboard.KhieuNaiToCao
{
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class NhacViecKNTC_MainView : global::Xamarin.Forms.ContentPage
    {
        public NhacViecKNTC_MainView()
        {
            // Builds the XAML-defined controls, so code using them must run after this call.
            InitializeComponent();
        }
    }
}
