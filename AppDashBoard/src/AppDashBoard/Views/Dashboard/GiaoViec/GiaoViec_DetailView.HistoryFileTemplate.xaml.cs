/*
 * Builds in code the row template for attachment items: an icon label beside the item's name,
 * where tapping the name runs the TapTinDinhKiem command from listQuaTrinh's binding context.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
	public partial class GiaoViec_DetailView : ContentPage
	{
		private DataTemplate CreateAttachmentTemplate ()
		{
			return new DataTemplate (() =>
			{
				var layout = new StackLayout ();

				var grid = new Grid
				{
					Margin = new Thickness (10, 0, 0, 0)
				};
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (14) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });

				var icon = new Label
				{
					Text = "attach_file",
					TextColor = Color.Gray,
					FontSize = 18,
					VerticalOptions = LayoutOptions.Center
				};
				object fontFamily;
				// Page resources are checked before application resources; if neither holds a
				// string under this key, FontFamily is set to null.
				if (!Resources.TryGetValue ("MaterialIcons", out fontFamily) && Application.Current != null)
					Application.Current.Resources.TryGetValue ("MaterialIcons", out fontFamily);
				icon.FontFamily = fontFamily as string;
				grid.Children.Add (icon);

				var name = new Label ();
				Grid.SetColumn (name, 1);
				name.SetBinding (Label.TextProperty, new Binding ("name"));

				var tap = new TapGestureRecognizer ();
				// The source is listQuaTrinh because each row's own BindingContext is the
				// attachment item, not the object that owns the command.
				tap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.TapTinDinhKiem", source: listQuaTrinh));
				// The "." path passes the whole row item as the command parameter.
				tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
				name.GestureRecognizers.Add (tap);
				grid.Children.Add (name);

				layout.Children.Add (grid);
				return layout;
			});
		}
	}
}
