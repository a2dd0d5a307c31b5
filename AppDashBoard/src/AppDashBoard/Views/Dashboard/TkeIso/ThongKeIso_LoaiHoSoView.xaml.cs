/*
 * Code-behind for a Xamarin.Forms page whose content comes from its compiled XAML, loaded on
 * construction.
 */
using AppDashBoard.Converters;
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.TkeIso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeIso_LoaiHoSoView : ContentPage
    {
        public ThongKeIso_LoaiHoSoView()
        {
            // Builds the XAML-declared controls, which do not exist until this call returns.
            InitializeComponent();
        }
    }
}
