/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.HSTH
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhanAnhHoSoTreHanView : ContentPage
    {
        public PhanAnhHoSoTreHanView()
        {
            // Builds the XAML-declared layout; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
