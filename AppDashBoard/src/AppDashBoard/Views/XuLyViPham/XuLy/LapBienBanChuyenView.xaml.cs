/*
 * Code-behind for a Xamarin.Forms page whose content is declared entirely in its
 * build-time-compiled XAML.
 */
using AppDashBoard.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Models;
using AppDashBoard.Services;
namespace AppDashBoard.Views.XuLyViPham.XuLy
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LapBienBanChuyenView : ContentPage
	{
		public LapBienBanChuyenView ()
		{
			// Builds the XAML-declared elements; they are null until this runs.
			InitializeComponent ();
		}

	}
}
