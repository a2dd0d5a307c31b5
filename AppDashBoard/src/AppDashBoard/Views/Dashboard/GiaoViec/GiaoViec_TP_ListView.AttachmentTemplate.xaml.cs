/*
 * Builds the data template, as part of the page class, that shows each attachment as a row with a
 * gray icon glyph and the item's name. Tapping the name runs listGiaoViec's TapTinDinhKiem command
 * with that item.
 */
using Xamarin.Forms;
using Autofac;
using AppDashBoard.ViewModels;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using AppDashBoard.Extensions;
using Plugin.Clipboard.Abstractions;
using Plugin.Clipboard;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Essentials;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
	public partial class GiaoViec_TP_ListView : ContentPage
	{
		private DataTemplate CreateAttachmentItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var rowGrid = new Grid
				{
					Margin = new Thickness(10, 0, 0, 0)
				};
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
				rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				object iconFont;
				// Looks in page resources first, then application resources; if neither holds a
				// string, FontFamily stays null.
				if (!Resources.TryGetValue("MaterialIcons", out iconFont) && Application.Current != null)
					Application.Current.Resources.TryGetValue("MaterialIcons", out iconFont);

				var iconLabel = new Label
				{
					Text = "attach_file",
					TextColor = Color.Gray,
					FontSize = 18,
					VerticalOptions = LayoutOptions.Center,
					FontFamily = iconFont as string
				};
				rowGrid.Children.Add(iconLabel);

				var nameLabel = new Label();
				Grid.SetColumn(nameLabel, 1);
				nameLabel.SetBinding(Label.TextProperty, "name");

				var tapGesture = new TapGestureRecognizer();
				// The command comes from listGiaoViec's binding context rather than the row's,
				// since each row's BindingContext is the attachment item.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
				// Binding to "." passes the whole tapped item as the parameter.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				nameLabel.GestureRecognizers.Add(tapGesture);
				rowGrid.Children.Add(nameLabel);

				var container = new StackLayout();
				container.Children.Add(rowGrid);
				return container;
			});
		}
	}
}
