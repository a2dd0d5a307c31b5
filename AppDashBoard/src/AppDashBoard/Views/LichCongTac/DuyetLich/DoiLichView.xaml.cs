/*
 * Xamarin.Forms page whose layout is built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.LichCongTac.DuyetLich
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoiLichView : ContentPage
    {
        public DoiLichView()
        {
            // Named XAML elements are null until this runs.
            InitializeComponent();
        }
    }
}
