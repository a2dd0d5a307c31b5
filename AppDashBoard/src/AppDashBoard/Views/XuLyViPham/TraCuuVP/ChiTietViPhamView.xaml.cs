/*
 * Xamarin.Forms page whose constructor only builds the layout declared in its XAML.
 */
using AppDashBoard.ViewModels.XuLyViPham.TraCuuVP;
using Xamarin.Forms;

namespace AppDashBoard.Views.XuLyViPham.TraCuuVP
{
    public partial class ChiTietViPhamView : ContentPage
    {
        public ChiTietViPhamView()
        {
            InitializeComponent();
        }
    }
}
