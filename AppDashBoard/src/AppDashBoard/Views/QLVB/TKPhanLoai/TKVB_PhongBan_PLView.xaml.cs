/*
 * Xamarin.Forms page whose constructor only builds the layout declared in its XAML, compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppDashBoard.ViewModels.QLVB.TKPhanLoai;

namespace AppDashBoard.Views.QLVB.TKPhanLoai
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TKVB_PhongBan_PLView : ContentPage
	{
		public TKVB_PhongBan_PLView ()
		{
			// Must run before any named XAML element is used, or those fields stay null.
			InitializeComponent ();            
        }

    }
}
