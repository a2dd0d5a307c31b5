/*
 * Builds the data template for attachment rows: each row shows the text "attach_file" in the
 * MaterialIcons font beside the item's bound name, and tapping the name runs the TapTinDinhKiem
 * command on listGiaoViec's binding context with the row item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_TT_ListView : ContentPage
    {

		private DataTemplate CreateTapTinDinhKiemTemplate ()
		{
			return new DataTemplate (() =>
			{
				var grid = new Grid { Margin = new Thickness (10, 0, 0, 0) };
				// A fixed 14-unit column holds the icon and the name column takes the remaining
				// width.
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (14) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

				object fontFamily;
				// Checks the page's resources first, then the application's; if neither has the
				// key, fontFamily stays null and the default font is used.
				if (!Resources.TryGetValue ("MaterialIcons", out fontFamily) && Application.Current != null)
					Application.Current.Resources.TryGetValue ("MaterialIcons", out fontFamily);

				var icon = new Label
				{
					Text = "attach_file",
					TextColor = Color.Gray,
					FontSize = 18,
					VerticalOptions = LayoutOptions.Center,
					FontFamily = fontFamily as string
				};
				grid.Children.Add (icon);

				var name = new Label ();
				Grid.SetColumn (name, 1);
				name.SetBinding (Label.TextProperty, "name");

				var tap = new TapGestureRecognizer ();
				// The binding source is listGiaoViec, because the template's own binding context
				// is the row item, which has no TapTinDinhKiem command.
				tap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.TapTinDinhKiem", source: listGiaoViec));
				// Binding "." passes the whole row item as the command parameter.
				tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
				name.GestureRecognizers.Add (tap);
				grid.Children.Add (name);

				var layout = new StackLayout ();
				layout.Children.Add (grid);
				return layout;
			});
		}
	}
}
