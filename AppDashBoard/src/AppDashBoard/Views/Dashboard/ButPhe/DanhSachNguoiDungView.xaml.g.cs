using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ButPhe
{
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DanhSachNguoiDungView : ContentPage
    {
        public DanhSachNguoiDungView()
        {
            InitializeComponent();
        }
    }
}
