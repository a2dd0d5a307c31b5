/*
 * Xamarin.Forms page whose layout is defined in compiled XAML; this code only loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace AppDashBoard.Views.ThongKe
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThongKeHoSoDaXuLyTheoPhongBanView : ContentPage
	{
		public ThongKeHoSoDaXuLyTheoPhongBanView ()
		{
            // Builds the XAML-declared controls, so none exist before this call.
            InitializeComponent ();
		}
	}
}
