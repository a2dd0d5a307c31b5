/*
 * Shows a Xamarin.Forms page whose layout comes entirely from its compiled XAML, with no behavior
 * added in code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.CustomCell;
using AppDashBoard.Extensions;
using System.Net.Http;
using Acr.UserDialogs;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;

namespace AppDashBoard.Views.QLVB.TKPhanLoai
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DsVanBan_TheoLoaiView : ContentPage
	{
		public DsVanBan_TheoLoaiView()
		{
			// Builds the controls declared in the XAML; any named element stays null until this
			// call runs.
			InitializeComponent();
		}
	}
}
