/*
 * Builds the row template for attachment items, showing an icon beside the item's name, where
 * tapping the name runs a command from the list's view model with the tapped item as its
 * parameter.
 */
using AppDashBoard.Controls;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using SearchBar = Xamarin.Forms.SearchBar;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
	public partial class GiaoViecDGView : SearchPage
	{

		private DataTemplate CreateTepDinhKemTemplate()
		{
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					Margin = new Thickness(10, 0, 0, 0)
				};
				// The fixed 14-unit column holds the icon, and the star column gives the name all
				// remaining width.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var icon = new Label
				{
					Text = "attach_file",
					TextColor = Color.Gray,
					FontSize = 18,
					VerticalOptions = LayoutOptions.Center
				};
				// The font family is looked up by resource key at runtime and follows later
				// changes to that resource.
				icon.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
				grid.Children.Add(icon);

				var name = new Label();
				Grid.SetColumn(name, 1);
				name.SetBinding(Label.TextProperty, "name");

				var tap = new TapGestureRecognizer();
				// The source is listGiaoViec because each row's BindingContext is the attachment
				// item, not the page view model that owns the command.
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
				// "." passes the whole bound item rather than one of its properties.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				name.GestureRecognizers.Add(tap);
				grid.Children.Add(name);

				return grid;
			});
		}
	}
}
