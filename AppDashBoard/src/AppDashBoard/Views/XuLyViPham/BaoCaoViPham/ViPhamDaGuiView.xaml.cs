/*
 * Page code-behind that loads its compiled XAML layout and shows or hides the tknc element
 * whenever a switch is toggled.
 */
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.BaoCaoViPham
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViPhamDaGuiView : ContentPage
    {
        public ViPhamDaGuiView()
        {
            InitializeComponent();
        }
        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            // The cast throws unless a Switch raised this event.
            var s = (Switch)sender;
            tknc.IsVisible = s.IsToggled;
        }
    }
}
