/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time; the
 * constructor only builds that layout.
 */
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.Dashboard;
using AppDashBoard.ViewModels.Dashboard.ChiDao.ChiDaoNguon;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiDao.ChiDaoNguon
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeChiDaoListDonViView : ContentPage
    {
        public ThongKeChiDaoListDonViView()
        {
            // Builds the XAML-declared elements; named fields stay null until this runs.
            InitializeComponent();
        }
    }
}
