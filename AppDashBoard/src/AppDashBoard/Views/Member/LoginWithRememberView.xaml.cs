/*
 * A Xamarin.Forms page whose content is built from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Member
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginWithRememberView : ContentPage
	{
		public LoginWithRememberView ()
		{
			// Loads the XAML layout; its named controls are null until this runs.
			InitializeComponent ();
		}
	}
}
