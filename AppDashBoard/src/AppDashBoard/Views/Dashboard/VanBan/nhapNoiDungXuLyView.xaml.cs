/*
 * Code-behind for a page whose content comes entirely from its compiled XAML, loaded by
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class nhapNoiDungXuLyView : ContentPage
    {
        public nhapNoiDungXuLyView()
        {
            InitializeComponent();
        }
    }
}
