/*
 * Builds, in code, the item template for an attachment list. Each item shows an icon from the
 * MaterialIcons font resource beside the item's name. Tapping the name runs a command taken from
 * the list's binding context and passes it the tapped item.
 */
using AppDashBoard.Commons;
using AppDashBoard.Controls;
using AppDashBoard.Models;
using AppDashBoard.CustomCell.Partial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecDBCView : SearchPage
    {
        private DataTemplate CreateAttachmentTemplate()
        {
            // The factory runs for each rendered item, so every item gets its own views and tap
            // recognizer.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();

                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0)
                };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center
                };
                // The font family is looked up in the app resources and follows later changes to
                // that resource.
                icon.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
                grid.Children.Add(icon);

                var name = new Label();
                Grid.SetColumn(name, 1);
                name.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // The binding's source is listGiaoViec because the command lives on the list's
                // binding context, while each item's own context is only the attachment.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TapTinDinhKiem", source: listGiaoViec));
                // The "." path hands the whole bound item to the command as its parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                name.GestureRecognizers.Add(tap);
                grid.Children.Add(name);

                layout.Children.Add(grid);
                return layout;
            });
        }
    }
}
