/*
 * Builds, in code, the row template for a list of attached files. Each row is a three-column grid
 * holding an icon, a thin vertical divider and the underlined file name, which is bound to
 * TenFile. Tapping the name runs the TapTinDinhKiem command of ListFile's binding context and
 * passes the row's item as its parameter. FindResource resolves fonts, colors and styles from the
 * page's resources first and from the application's resources second.
 */
using AppDashBoard.Common;
using AppDashBoard.Extensions;
using AppDashBoard.ViewModel.VanBan;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietVanBanView : ContentPage
    {
        private DataTemplate CreateTapTinTemplate()
        {
            // The factory runs for each row the list creates, so every row gets its own grid,
            // labels and gesture recognizer.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0)
                };
                // The columns are 30 units for the icon, an auto-sized column that fits the 1-wide
                // divider, and a star column that gives the name the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    FontFamily = (string)FindResource("MaterialIcons"),
                    TextColor = (Color)FindResource("ColorPrimary"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 24
                };
                // With no column set, the icon sits in column 0.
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
                    Style = (Style)FindResource("LabelNormal"),
                    TextDecorations = TextDecorations.Underline,
                    FontAttributes = FontAttributes.Italic
                };
                Grid.SetColumn(tenFile, 2);
                tenFile.SetBinding(Label.TextProperty, "TenFile");

                var tap = new TapGestureRecognizer();
                // The row's own binding context is the file item, so the command is looked up on
                // ListFile's context instead.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: ListFile));
                // The "." path passes the whole file item to the command, not only its name.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                tenFile.GestureRecognizers.Add(tap);
                grid.Children.Add(tenFile);

                return grid;
            });
        }

        private object FindResource(string key)
        {
            // A key found in the page's resources wins over an application-wide entry with the
            // same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
