/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.PhanAnh
{
    public partial class ChiTietPhanAnhView : ContentPage
    {
        public ChiTietPhanAnhView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
