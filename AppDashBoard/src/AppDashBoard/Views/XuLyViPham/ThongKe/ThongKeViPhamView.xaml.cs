/*
 * Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using AppDashBoard.Extensions;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeViPhamView : ContentPage
    {
        public ThongKeViPhamView()
        {
            // Builds the controls from the paired XAML; named elements are unset before this call.
            InitializeComponent();
        }
    }
}
