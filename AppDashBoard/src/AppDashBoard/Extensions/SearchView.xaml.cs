/*
 * A search bar control: tapping search runs the bound SearchCommand with the entry's text, and
 * tapping cancel raises CancelClick, then clears the entry.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchView : ContentView
	{
		public static BindableProperty SearchCommandProperty = BindableProperty.Create("SearchCommand", typeof(Command), typeof(SearchView));

		public Command SearchCommand
		{
			get => (Command)GetValue(SearchCommandProperty);
			set => SetValue(SearchCommandProperty, value);
		}

		public SearchView()
		{
			InitializeComponent();
		}

		public event EventHandler CancelClick;

		private void SearchCommand_Clicked(object sender, EventArgs e)
		{
			// With no command bound, the tap does nothing.
			SearchCommand?.Execute(keySearch.Text);
		}

		private void btn_cancel_Clicked(object sender, EventArgs e)
		{
			// Handlers run before the entry is cleared, so they still see the old text.
			CancelClick?.Invoke(sender, e);
			keySearch.Text = string.Empty;
		}
	}
}
