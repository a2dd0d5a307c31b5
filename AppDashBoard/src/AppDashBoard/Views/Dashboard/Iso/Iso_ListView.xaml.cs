/*
 * Code-behind for a XAML page whose list, `listIso`, drops its selection each time an item is
 * tapped.
 */
using AppDashBoard.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_ListView : ContentPage
    {
        public Iso_ListView()
        {
            InitializeComponent();
        }
        void listIso_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection removes the highlight the tap left.
            listIso.SelectedItem = null;
        }
    }
}
