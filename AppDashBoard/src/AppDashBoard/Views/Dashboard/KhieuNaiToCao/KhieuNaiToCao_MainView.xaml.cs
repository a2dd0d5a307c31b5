/*
 * Code-behind for a Xamarin.Forms page whose constructor only builds the layout from compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Extensions;

namespace AppDashBoard.Views.Dashboard.KhieuNaiToCao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhieuNaiToCao_MainView : ContentPage
	{
		public KhieuNaiToCao_MainView ()
		{
			// Without this call, none of the page's XAML controls are created.
			InitializeComponent();			
		}
	}
}
