/*
 * Code-behind for a list item view; the constructor only loads the compiled XAML layout, adding no
 * logic.
 */
using AppDashBoard.CustomCell.Partial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.CustomCell.Items
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Easy_CapNhat_ListView_Item : ContentView
    {
        public Easy_CapNhat_ListView_Item()
        {
            InitializeComponent();
        }
    }
}
