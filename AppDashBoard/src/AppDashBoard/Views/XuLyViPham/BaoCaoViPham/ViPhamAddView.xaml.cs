/*
 * A Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.BaoCaoViPham
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViPhamAddView : ContentPage
    {
        public ViPhamAddView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
