/*
 * Code-behind for a Xamarin.Forms page with no logic of its own; everything it shows comes from
 * its XAML.
 */
using AppDashBoard.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Models;
using AppDashBoard.Services;
namespace AppDashBoard.Views.XuLyViPham.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapBienBanPhanHoiView : ContentPage
    {
        public LapBienBanPhanHoiView()
        {
            // Named XAML elements exist only after this call.
            InitializeComponent();
        }


    }
}
