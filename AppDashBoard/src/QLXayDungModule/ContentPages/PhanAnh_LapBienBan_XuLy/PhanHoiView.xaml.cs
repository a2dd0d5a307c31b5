/*
 * Content page where tapping a title hides the on-screen keyboard and toggles whether viphamview
 * is shown, rotating lblIconViPham to mark the state.
 */
using AppDashBoard.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhanHoiView : ContentPage
	{
		/// <summary>
		/// Starts true, so the first tap hides viphamview and rotates the icon back to 0 degrees.
		/// </summary>
		private bool isShowViPham = true;
		public PhanHoiView()
		{
			InitializeComponent();
		}

		private void TitleThongTinViPham_Tapped(object sender, System.EventArgs e)
		{
			DependencyService.Get<IKeyboardHelper>().HideKeyboard();
			isShowViPham = !isShowViPham;
			if (isShowViPham)
			{
				viphamview.IsVisible = true;
				lblIconViPham.RotateTo(45);
			}
			else
			{
				viphamview.IsVisible = false;
				lblIconViPham.RotateTo(0);
			}                             
		}
	}
}
