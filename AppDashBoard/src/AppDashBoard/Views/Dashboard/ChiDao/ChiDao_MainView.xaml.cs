/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML layout and clears the list's
 * selection whenever a row is tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiDao_MainView : ContentPage
    {
        public ChiDao_MainView()
        {
            InitializeComponent();

        }
        private void listChiDao_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Setting SelectedItem to null drops the selection, so the tapped row does not stay
            // highlighted.
            listChiDao.SelectedItem = null;
        }

    }
}
