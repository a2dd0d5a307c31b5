/*
 * Code-behind for a master-detail page whose layout is declared in its XAML, which the
 * XamlCompilation attribute compiles at build time.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.MenuLeft {

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MasterDetailPageView : Xamarin.Forms.MasterDetailPage {

		public MasterDetailPageView ()
		{
			// Builds the XAML-declared content, so any named element from the markup stays null
			// until this call has run.
			InitializeComponent ();
		}
	}
}
