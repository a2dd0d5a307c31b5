/*
 * Xamarin.Forms page whose code-behind only builds its XAML-defined layout, setting no binding
 * context.
 */
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.XuLyHoSo;
using AppDashBoard.Views.XuLyHoSo;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.Views.XuLyHoSo
{
	public partial class ChiTietPAHSView : ContentPage
	{
		public ChiTietPAHSView()
		{
			// Loads the XAML markup; named elements are null until this runs.
			InitializeComponent ();
		}
	}
}
