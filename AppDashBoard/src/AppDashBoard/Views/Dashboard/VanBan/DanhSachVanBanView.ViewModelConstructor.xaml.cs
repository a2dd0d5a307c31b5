/*
 * Code-behind for a document list page. The constructor loads the XAML, then creates the view
 * model with the page's Navigation and the isFromCTTD flag. OnAppearing only rebuilds the view
 * model when none exists. TaoMauTepDinhKem builds an attachment row template: an icon, a thin
 * separator and an underlined file name bound to TenFile. Tapping the file name runs the page view
 * model's TapTinDinhKiem command with that row's item. LayTaiNguyen resolves the template's fonts,
 * colours and styles from the page resources first, then the application resources.
 */
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.ViewModels.Dashboard.VanBan;
using PanCardView.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachVanBanView : ContentPage
    {
        DanhSachVanBanViewModel viewModel;
        bool isFromCTTD = false;
        public DanhSachVanBanView()
        {
            InitializeComponent();

            // The chained assignment makes the field and BindingContext refer to the same
            // instance, so later checks on viewModel reflect what the bindings use.
            BindingContext = viewModel = new DanhSachVanBanViewModel(Navigation, isFromCTTD);
        }

        protected override void OnAppearing()
        {

            // The constructor has already set viewModel, so this only runs if it was cleared;
            // otherwise reappearing keeps the existing instance and its state.
            if (viewModel == null)
            {
                BindingContext = viewModel = new DanhSachVanBanViewModel(Navigation, isFromCTTD);
            }
        }

        private DataTemplate TaoMauTepDinhKem()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Margin = new Thickness(10, 0, 0, 0) };
                // The icon gets a fixed 30 units, the 1-unit separator sizes itself, and the file
                // name takes the remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var icon = new Label
                {
                    Text = "attach_file",
                    FontFamily = (string)LayTaiNguyen("MaterialIcons"),
                    TextColor = (Color)LayTaiNguyen("ColorPrimary"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 24
                };
                // The icon gets no column setting, so it defaults to column 0.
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
                    Style = (Style)LayTaiNguyen("LabelNormal"),
                    TextDecorations = TextDecorations.Underline,
                    FontAttributes = FontAttributes.Italic
                };
                Grid.SetColumn(tenFile, 2);
                tenFile.SetBinding(Label.TextProperty, "TenFile");

                var tap = new TapGestureRecognizer();
                // The binding source is the page, so the tap runs the page's view model command
                // rather than the row's own BindingContext, which is the
                // attachment item.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TapTinDinhKiem", source: this));
                // "." binds to the row's own BindingContext, so the command receives the tapped
                // attachment item.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                tenFile.GestureRecognizers.Add(tap);
                grid.Children.Add(tenFile);

                return grid;
            });
        }

        private object LayTaiNguyen(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
