using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.WebView
{
    /// <summary>
    /// A statistics report shown as a web page; its address and title come from WebView_ThongKeViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebView_ThongKeView : ContentPage
    {
        public WebView_ThongKeView()
        {
            InitializeComponent();
        }
    }
}
