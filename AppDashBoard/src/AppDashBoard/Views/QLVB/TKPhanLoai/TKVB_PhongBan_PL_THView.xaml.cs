/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML and compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.QLVB.TKPhanLoai
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TKVB_PhongBan_PL_THView : ContentPage
    {
        public TKVB_PhongBan_PL_THView()
        {
            // Builds the XAML-declared controls, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
