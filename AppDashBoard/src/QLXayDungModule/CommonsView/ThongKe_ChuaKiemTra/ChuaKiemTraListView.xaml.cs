/*
 * Page code-behind whose only work is loading its compiled XAML layout in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_ChuaKiemTra
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChuaKiemTraListView : ContentPage
    {
        public ChuaKiemTraListView()
        {
            InitializeComponent();
        }
    }
}
