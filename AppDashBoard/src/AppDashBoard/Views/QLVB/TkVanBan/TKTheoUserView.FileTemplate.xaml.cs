/*
 * Builds in code the row layout for a list of attached files: a three-column grid with an icon
 * glyph, a thin divider and an underlined, italic file name bound to TenFile. Tapping the name
 * runs a command taken from listIso's binding context. Resources are looked up on the page first,
 * then on the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.QLVB.TkVanBan
{
	public partial class TKTheoUserView : ContentPage
	{
		//DataTemplate
		internal DataTemplate TinDinhKemTemplate => new DataTemplate(CreateTinDinhKemCell);

		/// <summary>
		/// Each call makes new views, so rows never share controls.
		/// </summary>
		private object CreateTinDinhKemCell()
		{
			var grid = new Grid();
			// Column widths: a fixed 30 for the icon, Auto for the 1-wide divider, and Star for
			// the name, which takes the rest.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var icon = new Label
			{
				Text = "attach_file",
				FontFamily = (string)FindStaticResource("MaterialIcons"),
				TextColor = (Color)FindStaticResource("ColorPrimary"),
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				FontSize = 24
			};
			grid.Children.Add(icon);

			var separator = new BoxView
			{
				WidthRequest = 1,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#DDDDDD")
			};
			Grid.SetColumn(separator, 1);
			grid.Children.Add(separator);

			var fileName = new Label();
			Grid.SetColumn(fileName, 2);
			fileName.VerticalOptions = LayoutOptions.CenterAndExpand;
			fileName.Style = (Style)FindStaticResource("LabelNormal");
			fileName.LineBreakMode = LineBreakMode.TailTruncation;
			fileName.TextDecorations = TextDecorations.Underline;
			fileName.FontAttributes = FontAttributes.Italic;
			fileName.SetBinding(Label.TextProperty, "TenFile");

			var tap = new TapGestureRecognizer();
			// The source is listIso because each row's context is its item, while the command
			// lives on the list's context.
			tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listIso));
			// "." passes the whole row item as the command parameter.
			tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
			fileName.GestureRecognizers.Add(tap);
			grid.Children.Add(fileName);

			return grid;
		}

		private object FindStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			// If neither dictionary holds the key, this indexer throws.
			return Application.Current.Resources[key];
		}
	}
}
