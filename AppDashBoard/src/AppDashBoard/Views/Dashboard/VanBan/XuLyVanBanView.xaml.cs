/*
 * Xamarin.Forms page whose XAML layout is compiled at build time and built when the page is
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyVanBanView : ContentPage
    {
        public XuLyVanBanView()
        {
            // Creates the controls declared in XAML; fields for named elements stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
