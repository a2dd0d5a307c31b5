/*
 * Code-behind for a XAML page whose switch shows or hides tknc and whose date picker broadcasts a
 * change message.
 */
using AppDashBoard.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.ViewModels.XuLyViPham.PhanAnh;

namespace AppDashBoard.Views.XuLyViPham.PhanAnh
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DanhSachView : ContentPage
	{
		public DanhSachView()
		{
			InitializeComponent();
		}
		private void TKNC_Toggled(object sender, ToggledEventArgs e)
		{
			var sw = (Switch)sender;
			tknc.IsVisible = sw.IsToggled;
		}

		private void Tungay_DateSelected(object sender, DateChangedEventArgs e)
		{
			// Subscribers must subscribe with sender type string and message "DateChange"; the
			// sender value is empty.
			MessagingCenter.Send<string>("", "DateChange");
		}
	}
}
