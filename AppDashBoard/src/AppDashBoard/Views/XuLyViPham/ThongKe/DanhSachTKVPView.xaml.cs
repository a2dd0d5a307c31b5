/*
 * Xamarin.Forms page whose XAML is compiled at build time and that only loads that markup.
 */
using AppDashBoard.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachTKVPView : ContentPage
    {
        public DanhSachTKVPView()
        {
            // Creates the controls declared in the paired XAML; without this call the page stays
            // empty.
            InitializeComponent();
        }
    }
}
