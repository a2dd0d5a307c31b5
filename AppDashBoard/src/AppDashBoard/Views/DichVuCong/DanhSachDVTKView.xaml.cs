/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.DichVuCong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachDVTKView : ContentPage
    {
        public DanhSachDVTKView()
        {
            // Builds the XAML-declared controls; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
