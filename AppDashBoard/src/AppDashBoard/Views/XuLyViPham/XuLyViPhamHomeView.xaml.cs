/*
 * Code-behind for a Xamarin.Forms page whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Views.XuLyViPham
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyViPhamHomeView : ContentPage
    {
        public XuLyViPhamHomeView()
        {
            // Builds the controls from the XAML, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
