/*
 * Code-behind for a Xamarin.Forms content page whose XAML layout is compiled at build time.
 */
using QLXayDungModule.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_PhanAnhXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lst_ThongKe_PhanAnhView : ContentPage
    {
        public Lst_ThongKe_PhanAnhView()
        {
            // Builds the controls declared in XAML, so named elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
