/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.LichCongTac.DuyetLich
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Show_ThanhPhanThamDuView : ContentPage
    {
        public Show_ThanhPhanThamDuView()
        {
            // Builds the controls declared in the XAML; named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
