/*
 * Defines a Xamarin.Forms content page whose controls come entirely from its compiled XAML.
 */
using AppDashBoard.Views.XuLyViPham.HSTH;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.HSTH
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapBB_XLTaiChoView : ContentPage
    {
        public LapBB_XLTaiChoView()
        {
            // Builds the XAML-declared controls; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
