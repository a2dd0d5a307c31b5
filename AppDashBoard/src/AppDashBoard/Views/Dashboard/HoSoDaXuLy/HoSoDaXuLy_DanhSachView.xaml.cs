/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML and which adds no
 * logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.HoSoDaXuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HoSoDaXuLy_DanhSachView : ContentPage
    {
        public HoSoDaXuLy_DanhSachView()
        {
            // Builds the XAML-declared controls, so named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
