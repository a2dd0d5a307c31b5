/*
 * Xamarin.Forms page with no logic of its own; its layout comes from XAML compiled at build time.
 */
using AppDashBoard.Services;
using AppDashBoard.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.DatDai
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DatDaiDetailView : ContentPage
	{
		public DatDaiDetailView()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
