/*
 * The constructor loads the XAML and then gives three bindable layouts their item templates, each
 * built in code. The ISO list's row template is a four-column grid with a tap command, a header
 * holding an icon and a name, three count labels and a thin bottom border. Colours, sizes and
 * styles come through FindResource, which checks the page's resources first and then the
 * application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard
{
    public partial class Dashboard_MainView : ContentPage
    {
        public Dashboard_MainView()
        {
            // This must run first, because the named layouts used below come from the XAML and are
            // not set until then.
            InitializeComponent();
            BindableLayout.SetItemTemplate(csel_DanhSachNhacViec, CreateReminderTemplate());
            // Each item gets its own NhacViecItemTemplate, with this page passed in as the first
            // entry of parentValues.
            BindableLayout.SetItemTemplate(csel_nhacviec, new DataTemplate(() => new NhacViecItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate()));
            BindableLayout.SetItemTemplate(listIso, CreateIsoItemTemplate());
        }

        private DataTemplate CreateIsoItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // The width ratio is 2:1:1:1, so at 500 units wide the name column gets 200 and
                // each count column gets 100. Row 0 is 60 units high and holds the content. Row 1
                // is 1 unit high and holds only the border.
                var grid = new Grid
                {
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(60) },
                        new RowDefinition { Height = new GridLength(1) }
                    }
                };

                var tap = new TapGestureRecognizer();
                // The binding source is listIso, so GoCapIso is looked up on the list's binding
                // context rather than on the row item. The row's own cap value is sent as the
                // command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.GoCapIso", source: this.FindByName<Element>("listIso")));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("cap"));
                grid.GestureRecognizers.Add(tap);

                var header = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                header.Children.Add(new Image
                {
                    Source = "ic_HoSoHanhChinh.png",
                    HeightRequest = 32,
                    WidthRequest = 32,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                });
                var name = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("LabelNormal")
                };
                name.SetBinding(Label.TextProperty, new Binding("tenCap"));
                header.Children.Add(name);
                // The header sets no row or column, so it sits at row 0, column 0.
                grid.Children.Add(header);

                grid.Children.Add(CreateCountLabel("tongSo", 1, "ColorGreen"));
                grid.Children.Add(CreateCountLabel("conHan", 2, "ColorPrimaryHome"));
                grid.Children.Add(CreateCountLabel("quaHan", 3, "ColorRed"));

                var border = new BoxView
                {
                    BackgroundColor = (Color)FindResource("BorderBottom"),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The border spans all four columns, which draws one line under the whole row.
                Grid.SetRow(border, 1);
                Grid.SetColumnSpan(border, 4);
                grid.Children.Add(border);

                return grid;
            });
        }

        /// <summary>
        /// The text binds to path on the row item. The casts throw if a resource holds a value of a
        /// different type.
        /// </summary>
        private Label CreateCountLabel(string path, int column, string colorKey)
        {
            var label = new Label
            {
                TextColor = (Color)FindResource(colorKey),
                FontSize = (double)FindResource("SizeTitle_DB"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            label.SetBinding(Label.TextProperty, new Binding(path));
            Grid.SetColumn(label, column);
            return label;
        }

        /// <summary>
        /// If the key is not found on the page, the application dictionary's indexer is used, and
        /// it throws when the key is missing there too.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
