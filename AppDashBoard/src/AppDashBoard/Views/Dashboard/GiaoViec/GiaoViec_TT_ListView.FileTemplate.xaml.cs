/*
 * Builds in code the item template for a list of attached files: each row shows the attach_file
 * icon next to the item's name. Tapping the name sends the row's item to the TapTinDinhKiem
 * command on listGiaoViec's binding context. FindStaticResource finds the icon font, looking in
 * the page resources first and then in the application resources.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
	public partial class GiaoViec_TT_ListView : ContentPage
	{
		private DataTemplate CreateTinDinhKiemTemplate()
		{
			return new DataTemplate(() =>
			{
				Grid grid = new Grid
				{
					Margin = new Thickness(10, 0, 0, 0)
				};
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				Label icon = new Label
				{
					Text = "attach_file",
					TextColor = Color.Gray,
					FontSize = 18,
					VerticalOptions = LayoutOptions.Center
				};
				// Runs each time a row is created, so a missing MaterialIcons key throws while the
				// rows are being built.
				icon.FontFamily = (string)FindStaticResource("MaterialIcons");
				grid.Children.Add(icon);

				Label name = new Label();
				Grid.SetColumn(name, 1);
				name.SetBinding(Label.TextProperty, "name");

				TapGestureRecognizer tap = new TapGestureRecognizer();
				// The source is listGiaoViec because each row's own BindingContext is its item,
				// which does not hold the command.
				tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
				// "." passes the whole bound item as the command parameter.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				name.GestureRecognizers.Add(tap);
				grid.Children.Add(name);

				return grid;
			});
		}

		private object FindStaticResource(string key)
		{
			// Page resources come first, so a key defined on the page overrides the same key in
			// the application resources.
			if (Resources != null && Resources.TryGetValue(key, out object value))
			{
				return value;
			}
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			throw new KeyNotFoundException("StaticResource not found for key " + key);
		}
	}
}
