/*
 * Builds the row template for a task's attached files: each row shows an attachment icon next to
 * the item's "name", and tapping the name runs the page list's TapTinDinhKiem command with that
 * item.
 */
using System.Runtime.CompilerServices;
using AppDashBoard.Controls;
using AppDashBoard.Extensions;
using AppDashBoard.Models;
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using Xamarin.Forms;
using System.Linq.Expressions;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecDGView : SearchPage
    {

		private DataTemplate CreateTapTinDinhKiemTemplate ()
		{
			// The factory runs once per row, so every item gets its own grid, labels and tap
			// recognizer.
			return new DataTemplate (() =>
			{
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
				icon.SetDynamicResource (Label.FontFamilyProperty, "MaterialIcons");
				grid.Children.Add (icon);

				var name = new Label ();
				Grid.SetColumn (name, 1);
				name.SetBinding (Label.TextProperty, "name");

				var tap = new TapGestureRecognizer ();
				// Inside a row the binding context is the file item, so the command is read from
				// listGiaoViec's BindingContext instead.
				tap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.TapTinDinhKiem", source: listGiaoViec));
				// "." binds the whole file item as the command parameter.
				tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, ".");
				name.GestureRecognizers.Add (tap);
				grid.Children.Add (name);

				var layout = new StackLayout ();
				layout.Children.Add (grid);
				return layout;
			});
		}
    }
}
