/*
 * A Xamarin.Forms page with no logic of its own; its content comes from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.LichCongTac
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CongViecTrongDiemView : ContentPage
    {
        public CongViecTrongDiemView()
        {
            // Loads the controls declared in the XAML; without this call the page would be empty.
            InitializeComponent();
        }
    }
}
