using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ViPhamTratTu
{
    [XamlFilePath("Views\\Dashboard\\ViPhamTratTu\\VPTT_MainView.xaml")]
    public partial class VPTT_MainView : ContentPage
    {
    }
}
