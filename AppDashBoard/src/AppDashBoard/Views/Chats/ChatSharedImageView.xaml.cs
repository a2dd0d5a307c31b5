/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatSharedImageView : ContentPage
    {
		public ChatSharedImageView ()
		{
			// Builds the controls declared in XAML, so it must run first.
			InitializeComponent ();
		}
    }
}
