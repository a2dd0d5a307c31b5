/*
 * Builds the row template for a list of attached files. Each row is a two-column grid: a gray icon
 * label in a 14-unit column, and a label bound to the item's "name". Tapping the name runs the
 * list's TapTinDinhKiem command with that row's item. The icon font is looked up by
 * FindStaticResource.
 */
using AppDashBoard.CustomCell;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using AppDashBoard.Models;
using AppDashBoard.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_TP_ListView : ContentPage
    {
        private DataTemplate CreateTepDinhKemTemplate()
        {
            // The factory runs once per created row, so each row gets its own grid, labels and tap
            // recognizer.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = FindStaticResource("MaterialIcons") as string
                };
                grid.Children.Add(icon);

                var name = new Label();
                Grid.SetColumn(name, 1);
                name.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // The row's BindingContext is the item, so the command is reached through
                // listGiaoViec's BindingContext instead.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // "." passes the whole row item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                name.GestureRecognizers.Add(tap);
                grid.Children.Add(name);

                return grid;
            });
        }

        /// <summary>
        /// Page resources win over application resources. A missing key returns null, and so does a
        /// non-string value after "as string".
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
