/*
 * Code-behind for a compiled XAML page whose list handler clears the selection after every tap.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.DichVuCong
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachHoSoDaNopView : ContentPage
    {
        public DanhSachHoSoDaNopView()
        {
            InitializeComponent();
        }

        private void listDVTK_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Setting SelectedItem to null deselects the tapped row, so no item stays selected.
            listDVTK.SelectedItem = null;
        }
    }
}
