/*
 * Code-behind for a Xamarin.Forms content page whose layout and controls are declared in compiled
 * XAML markup.
 */
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.QLVB.TkVanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietVBDView : ContentPage
    {
        public ChiTietVBDView()
        {
            // Builds the XAML-declared controls; named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
