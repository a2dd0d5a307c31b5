/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time and loaded when the
 * page is constructed.
 */
using AppDashBoard.Extensions;
using System.Reactive.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ViPhamTratTu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VPTT_PhanAnhListView : ContentPage
    {
        public VPTT_PhanAnhListView()
        {
            // Builds the controls declared in XAML, so named elements stay null until this call.
            InitializeComponent();
        }
    }
}
