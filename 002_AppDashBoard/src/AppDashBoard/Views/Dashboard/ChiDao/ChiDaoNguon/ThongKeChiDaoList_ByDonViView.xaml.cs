using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Tinh;
using Newtonsoft.Json;
using AppDashBoard.HeThong;
using AppDashBoard.Dungchung;
using AppDashBoard.Huyen;
using AppDashBoard.Remote;
using AppDashBoard.Helper;
using Xamarin.Essentials;
using AppDashBoard.CustomCell;
using AppDashBoard.Duthao;
using AppDashBoard.Views.Dashboard.VanBan.VanBanDi;

namespace AppDashBoard.Views.Dashboard.ChiDao.ChiDaoNguon
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeChiDaoList_ByDonViView : ContentPage
    {
		/// <summary>
		/// Page only loads its XAML; every command and flag the layout binds to, such as DanhSach,
		/// IsHaveData and IsLoadingInit, must come from an externally assigned BindingContext.
		/// </summary>
		public ThongKeChiDaoList_ByDonViView ()
		{
			InitializeComponent ();

            
        }

    }
}
