/*
 * Sets up the chat history search page and binds it to a view model that is given the page itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AppDashBoard.ViewModels;
using AppDashBoard.Models;
using AppDashBoard;
using AppDashBoard.Controls;

namespace AppDashBoard.Views.Chats
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChatLichSuView : SearchPage
	{
		public ChatLichSuView ()
		{
			InitializeComponent ();

			// Set after InitializeComponent, so the XAML controls already exist when bindings
			// resolve.
			this.BindingContext = new LichSuHoiThoaiViewModel (this);
		}
	}
}
