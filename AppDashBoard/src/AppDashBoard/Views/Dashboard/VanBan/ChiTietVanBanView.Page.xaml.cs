using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    /// <summary>
    /// A document's detail, its processing history and its attached files; everything binds to
    /// ChiTietVanBanViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietVanBanView : ContentPage
    {
        public ChiTietVanBanView()
        {
            InitializeComponent();
        }
    }
}
