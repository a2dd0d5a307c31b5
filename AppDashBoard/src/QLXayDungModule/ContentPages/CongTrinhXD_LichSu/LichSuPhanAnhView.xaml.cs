/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LichSuPhanAnhView : ContentPage
    {
        public LichSuPhanAnhView()
        {
            // Builds the controls declared in XAML; without it the page stays empty.
            InitializeComponent();
        }
    }
}
