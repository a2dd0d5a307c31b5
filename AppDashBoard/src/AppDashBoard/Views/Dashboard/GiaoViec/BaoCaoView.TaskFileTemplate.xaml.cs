/*
 * Builds the row template for a list of attached files, plus a resource lookup that supplies the
 * icon font. Each row is a two-column grid with an icon glyph and the item's name. Tapping the
 * name runs a command from the list's binding context and passes it the row's item.
 */
using AppDashBoard.Models;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Services;
using AppDashBoard.Views.Modal;
using Plugin.Clipboard;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Sharpnado.MaterialFrame;
using AppDashBoard.Converters;
using Acr.UserDialogs;
using PanCardView;
using AppDashBoard.Views.Dashboard.VanBan;
using Syncfusion.Licensing;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class BaoCaoView : ContentPage
    {
        private DataTemplate CreateTapTinTemplate()
        {
            return new DataTemplate(() =>
            {
                var icon = new Label
                {
                    Text = "attach_file",
                    TextColor = Color.Gray,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = GetResourceString("MaterialIcons")
                };

                var tenTapTin = new Label();
                Grid.SetColumn(tenTapTin, 1);
                tenTapTin.SetBinding(Label.TextProperty, "name");

                var tap = new TapGestureRecognizer();
                // The source is lstFileGV because each row's own context is its file item, which
                // the next line passes as the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: lstFileGV));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                tenTapTin.GestureRecognizers.Add(tap);

                var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                // The icon has no column set, so it sits in this fixed 14-unit column, and the
                // star column gives the name the rest.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.Children.Add(icon);
                grid.Children.Add(tenTapTin);

                var layout = new StackLayout();
                layout.Children.Add(grid);
                return layout;
            });
        }

        private string GetResourceString(string key)
        {
            // Page resources win over application resources. A missing key or a non-string value
            // returns null.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as string;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as string;
            return null;
        }
    }
}
