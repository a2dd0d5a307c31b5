/*
 * Code-behind for a view whose layout lives in its XAML; the constructor only loads that compiled
 * layout.
 */
using AppDashBoard.CustomCell.Partial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.CustomCell.Easy_ChangeUI.Items
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Easy_250_GoiForward : ContentView
    {
        public Easy_250_GoiForward()
        {
            InitializeComponent();
        }
    }
}
