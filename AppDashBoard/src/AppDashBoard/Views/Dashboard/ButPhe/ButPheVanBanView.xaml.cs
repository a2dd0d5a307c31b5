/*
 * Xamarin.Forms page whose content comes wholly from its compiled XAML, with no added logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Views.Dashboard.ButPhe
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ButPheVanBanView : ContentPage
	{
		public ButPheVanBanView()
		{
			// Builds the XAML-declared controls; named elements stay null until this runs.
			InitializeComponent();
		}
	}
}
