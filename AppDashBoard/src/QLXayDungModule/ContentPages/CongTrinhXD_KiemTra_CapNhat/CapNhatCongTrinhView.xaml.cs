/*
 * Code-behind for a XAML page, compiled at build time, that only builds its layout when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CapNhatCongTrinhView : ContentPage
    {
        public CapNhatCongTrinhView()
        {
            // Creates the controls declared in the XAML, so named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
