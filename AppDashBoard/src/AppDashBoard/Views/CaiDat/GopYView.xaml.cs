/*
 * Code-behind for a page whose XAML is compiled ahead of time; its constructor only loads the
 * markup.
 */
using AppDashBoard.ViewModels.CaiDat;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.CaiDat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GopYView : ContentPage
    {
        public GopYView()
        {
            InitializeComponent();
        }
    }
}
