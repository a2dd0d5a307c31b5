/*
 * Loads this page's XAML layout, fetches its two named controls, and supplies a code-built data
 * template for one attachment row. Each row shows an icon, a thin divider and an underlined file
 * name bound to the item's FileName. Tapping the name runs the TapTinDinhKiem command from the
 * element named "list", passing the tapped item. Resources are looked up on the page first, then
 * on the application, so root should be set before LoadDataTemplate runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiDao.ChiDaoNguon
{
    public partial class ChiTietVanBan_ChiDaoView : ContentPage
    {
        private Xamarin.Forms.Button btnXuLy;
        private Xamarin.Forms.ListView listQuaTrinh;

        private void __InitComponentRuntime()
        {
            // The XAML must be loaded before the FindByName lookups, because the named elements
            // exist only afterwards.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ChiTietVanBan_ChiDaoView));
            btnXuLy = this.FindByName<Xamarin.Forms.Button>("btnXuLy");
            listQuaTrinh = this.FindByName<Xamarin.Forms.ListView>("listQuaTrinh");
        }

        private sealed class TapTinDinhKemTemplate
        {
            internal ChiTietVanBan_ChiDaoView root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0)
                };
                // The row has three columns: 30 units for the icon, an auto-sized column for the
                // 1-unit divider, and the rest for the file name.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    FontFamily = (string)(OnPlatform<string>)FindResource("MaterialIcons"),
                    TextColor = FindResource("ColorPrimary") is Color primary ? primary : Color.Default,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 24
                };
                // The icon gets no column setting, so it stays in column 0.
                grid.Children.Add(icon);

                var separator = new BoxView
                {
                    WidthRequest = 1,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#DDDDDD")
                };
                Grid.SetColumn(separator, 1);
                grid.Children.Add(separator);

                var fileName = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Style = FindResource("LabelNormal") as Style,
                    TextDecorations = TextDecorations.Underline,
                    FontAttributes = FontAttributes.Italic
                };
                Grid.SetColumn(fileName, 2);
                fileName.SetBinding(Label.TextProperty, new Binding("FileName"));

                var tap = new TapGestureRecognizer();
                // The command is taken from the binding context of the "list" element rather than
                // from the row itself, while the "." parameter hands the row's own item to that
                // command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TapTinDinhKiem", source: root?.FindByName<object>("list")));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                fileName.GestureRecognizers.Add(tap);
                grid.Children.Add(fileName);

                return grid;
            }

            /// <summary>
            /// Returns null when neither dictionary has the key, so the colour falls back to
            /// Color.Default and the style stays null.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                    return value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}
