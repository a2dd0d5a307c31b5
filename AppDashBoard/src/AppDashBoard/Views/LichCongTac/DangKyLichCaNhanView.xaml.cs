/*
 * Code-behind for a Xamarin.Forms page whose content is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Views.LichCongTac
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DangKyLichCaNhanView : ContentPage
	{
		public DangKyLichCaNhanView ()
		{
			// Loads the XAML-defined controls; without this call the page stays empty.
			InitializeComponent();
		}
	}
}
