/*
 * Builds in code the row template for a list of attached files: a three-column grid holding an
 * attach_file icon, a thin divider and the underlined file name. Tapping the name runs the
 * TapTinDinhKiem command of the element named "list", passing the row's item.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.VanBan
{
	public partial class ChiTietVanBan_ChiDaoView : ContentPage
	{
		private DataTemplate TaoMauTinDinhKem()
		{
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					Margin = new Thickness(10, 0, 0, 0)
				};
				// A fixed 30 units for the icon, Auto so the 1-wide divider takes only its width,
				// and Star so the name fills what remains.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var icon = new Label
				{
					Text = "attach_file",
					FontFamily = (string)(OnPlatform<string>)TimTaiNguyen("MaterialIcons"),
					TextColor = (Color)TimTaiNguyen("ColorPrimary"),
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

				var tenFile = new Label
				{
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Style = (Style)TimTaiNguyen("LabelNormal"),
					TextDecorations = TextDecorations.Underline,
					FontAttributes = FontAttributes.Italic
				};
				Grid.SetColumn(tenFile, 2);
				tenFile.SetBinding(Label.TextProperty, "TenFile");

				var tap = new TapGestureRecognizer();
				tap.SetBinding(TapGestureRecognizer.CommandProperty,
					new Binding("BindingContext.TapTinDinhKiem", source: this.FindByName<Element>("list")));
				// "." passes the whole file item as the parameter.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				tenFile.GestureRecognizers.Add(tap);
				grid.Children.Add(tenFile);

				return grid;
			});
		}

		/// <summary>
		/// Looks in page resources first, then application resources. It throws
		/// KeyNotFoundException with the key, so a missing resource fails row creation.
		/// </summary>
		private object TimTaiNguyen(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException(key);
		}
	}
}
