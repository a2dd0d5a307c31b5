/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time, and whose
 * constructor only loads that layout.
 */
using AppDashBoard.Services;
using AppDashBoard.ViewModels.QLVB.VBDToanDV;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.QLVB.VBDToanDV
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TKDSVBD_ToanDVView : ContentPage
    {
        public TKDSVBD_ToanDVView()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
