/*
 * Builds the row template for a list of attached files: each row shows a gray attachment icon
 * beside the file's "name" property, and tapping the name runs the TapTinDinhKiem command found on
 * lstFileGV's binding context, passing the tapped file item.
 */
using AppDashBoard.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class PhanCongView : ContentPage
    {
        private DataTemplate CreateTapTinTemplate()
        {
            // The factory runs once per rendered row, so each row gets its own views and gesture
            // recognizer.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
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
                // The icon text only draws as a glyph when the "MaterialIcons" resource supplies a
                // matching font.
                icon.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
                grid.Children.Add(icon);

                var name = new Label();
                Grid.SetColumn(name, 1);
                name.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // A row's binding context is the file item, so the command is taken from the
                // list's page-level context instead.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: lstFileGV));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                name.GestureRecognizers.Add(tap);
                grid.Children.Add(name);

                var item = new StackLayout();
                item.Children.Add(grid);
                return item;
            });
        }
    }
}
