/*
 * Defines a Xamarin.Forms page whose compiled XAML layout is built in its constructor, with no
 * further setup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Xamarin.Essentials;
using AppDashBoard.CustomCell;

namespace AppDashBoard.Views.Dashboard.ChiDao.ChiDaoNguon
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeChiDaoList_ByDonViView : ContentPage
    {
		public ThongKeChiDaoList_ByDonViView ()
		{
			// Creates the controls declared in the page's XAML, so it must run before any of them
			// are used.
			InitializeComponent ();

            
        }

    }
}
