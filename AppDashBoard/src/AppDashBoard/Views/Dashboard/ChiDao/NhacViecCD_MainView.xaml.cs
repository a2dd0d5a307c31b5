/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML layout and has a tap handler
 * that clears the list's selection.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiDao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NhacViecCD_MainView : ContentPage
    {
        public NhacViecCD_MainView()
        {
            InitializeComponent();
        }

        void listChiDao_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Resetting the selection to null removes the tapped row's selected highlight.
            listChiDao.SelectedItem = null;
        }
    }
}
