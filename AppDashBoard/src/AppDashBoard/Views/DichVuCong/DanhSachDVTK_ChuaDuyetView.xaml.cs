/*
 * Code-behind for a Xamarin.Forms view that loads its compiled XAML and clears the list's
 * selection on every tap.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.DichVuCong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachDVTK_ChuaDuyetView : ContentView
    {
        public DanhSachDVTK_ChuaDuyetView()
        {
            InitializeComponent();
        }
        private void listDVTK_chuaDuyet_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Resetting the selection removes the tapped row's highlight, so the row can be tapped
            // again.
            listDVTK_chuaDuyet.SelectedItem = null;
        }
    }
}
