/*
 * Supplies the parameterless constructor for this compiled Xamarin.Forms page, which only builds
 * its XAML-defined controls.
 */
using AppDashBoard.ModalView;
using AppDashBoard.Models.CongViec.VanBan;
using AppDashBoard.Services.Dashboard.VanBan;
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.Dashboard.VanBan;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachVanBanView : ContentPage
    {
        public DanhSachVanBanView()
        {
            // Creates the page's XAML elements, so named controls stay null until this call runs.
            InitializeComponent();
        }
    }
}
