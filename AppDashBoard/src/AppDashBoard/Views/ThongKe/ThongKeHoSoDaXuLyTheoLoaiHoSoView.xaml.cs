/*
 * Xamarin.Forms page code-behind that only loads its XAML-declared layout, compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.ThongKe
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeHoSoDaXuLyTheoLoaiHoSoView : ContentPage
    {
        public ThongKeHoSoDaXuLyTheoLoaiHoSoView()
        {
            // Builds the XAML-declared controls; without it the page shows nothing.
            InitializeComponent();
        }
    }
}
