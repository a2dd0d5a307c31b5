/*
 * Builds the row template for a list of attached files: each row shows an icon glyph from the
 * app's icon font beside the item's name, and tapping the name runs a command from the list's
 * binding context with that item.
 */
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecListView : ContentPage
	{

		private DataTemplate LoadDataTemplate()
		{
			// The factory runs once per row, so each row gets its own controls.
			return new DataTemplate(() =>
			{
				Grid grid = new Grid();
				grid.Margin = new Thickness(10, 0, 0, 0);
				// The icon gets a fixed 14-unit column and the name fills the rest.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("14") });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

				Label icon = new Label();
				icon.Text = "attach_file";
				icon.TextColor = Color.Gray;
				icon.FontSize = 18;
				icon.VerticalOptions = LayoutOptions.Center;
				// This only works if the resource is an OnPlatform<string>, which converts to the
				// current platform's value.
				icon.FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["MaterialIcons"];
				grid.Children.Add(icon);

				Label info = new Label();
				Grid.SetColumn(info, 1);
				info.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("name"));
				var tapInforGestureRecognizer = new TapGestureRecognizer();
                // The row's BindingContext is the file item, so the command is taken from
                // listGiaoViec's context.
                tapInforGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // "." passes the whole item as the parameter.
                tapInforGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				info.GestureRecognizers.Add(tapInforGestureRecognizer);
				grid.Children.Add(info);

				StackLayout stackLayout = new StackLayout();
				stackLayout.Children.Add(grid);

				return stackLayout;
			});
		}
	}
}
