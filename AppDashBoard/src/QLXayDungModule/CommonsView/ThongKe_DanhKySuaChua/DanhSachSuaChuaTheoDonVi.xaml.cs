/*
 * Code-behind for a reusable Xamarin.Forms view whose layout comes entirely from its compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_DanhKySuaChua
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachSuaChuaTheoDonVi : ContentView
    {
        public DanhSachSuaChuaTheoDonVi()
        {
            // Builds the child elements declared in XAML; without this call the view renders
            // empty.
            InitializeComponent();
        }
    }
}
