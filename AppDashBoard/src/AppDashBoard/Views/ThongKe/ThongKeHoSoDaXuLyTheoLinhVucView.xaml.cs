/*
 * Code-behind for a XAML page whose markup is compiled at build time; it only builds the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeHoSoDaXuLyTheoLinhVucView : ContentPage
    {
        public ThongKeHoSoDaXuLyTheoLinhVucView()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
