/*
 * Partial code-behind of a Xamarin.Forms page whose constructor builds its layout from XAML.
 */
using AppDashBoard.Models;
using AppDashBoard.ViewModels.Dashboard.VPTT;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ViPhamTratTu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VPTT_MainView : ContentPage
    {
        ViPhamTratTuPageViewModel thisPage;
        public VPTT_MainView()
        {
            // Must run before any XAML-named element is used, since those fields are null until
            // then.
            InitializeComponent();
        }
    }
}
