/*
 * Xamarin.Forms page code-behind that only loads its layout from XAML and adds no behaviour of its
 * own.
 */
using AppDashBoard.CustomCell;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.QLVB.TKPhanLoai;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.QLVB.TKPhanLoai
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DSTKVB_PhongBan_PLView : ContentPage
    {
        public DSTKVB_PhongBan_PLView()
        {
            // Builds the controls declared in the page's XAML; without this call the page shows
            // none of them.
            InitializeComponent();
        }
    }
}
