/*
 * A Xamarin.Forms content page whose constructor just loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.TkeIso
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThongKeIso_DetailView : ContentPage
	{
		public ThongKeIso_DetailView ()
		{
			// Named XAML elements stay null until this call returns.
			InitializeComponent ();
		}
	}
}
