/*
 * Hosts a XAML-built list and clears its selection on every tap, so a tapped row does not stay
 * highlighted.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.DichVuCong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachDVTK_DaDuyetView : ContentView
    {
        public DanhSachDVTK_DaDuyetView()
        {
            // Creates listDVTK_DaDuyet from the XAML, which the tap handler needs.
            InitializeComponent();
        }

        private void listDVTK_DaDuyet_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            listDVTK_DaDuyet.SelectedItem = null;
        }
    }
}
