/*
 * Content page built from compiled XAML; its list handler clears the selection after every tap so
 * no row stays highlighted.
 */
using Autofac;
using AppDashBoard.ViewModels.CaiDat;
using AppDashBoard.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Views.CaiDat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachGopYView : ContentPage
    {

        public DanhSachGopYView()
        {
            // Must run first, since it builds the XAML layout and assigns the listGopY field.
            InitializeComponent();

        }

        private void listGopY_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            listGopY.SelectedItem = null;
        }
    }
}
