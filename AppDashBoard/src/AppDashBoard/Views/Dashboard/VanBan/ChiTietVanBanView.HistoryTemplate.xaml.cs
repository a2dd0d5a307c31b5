/*
 * Builds, in code, the cell template for the processing-history list on a document detail page,
 * whose binding context is the supplied DetailVanBanViewModel or a new one when none is given.
 * XuLyItemTemplate wraps CreateXuLyCell, which lays out one history entry per cell. The left
 * column holds a vertical line and a bullet image, and the right column stacks three formatted
 * labels bound to the item's properties. Bold caption styles come from FindStyle, which looks in
 * the page resources first and then the application resources.
 */
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using AppDashBoard.Models.ViewModelSearchObject;
using AppDashBoard.Models.ViewModels.VanBanDen;
using AppDashBoard.Services;
using AppDashBoard.ViewModels.Dashboard.VanBan;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietVanBanView : ContentPage
    {
        DetailVanBanViewModel viewModel;
        
        public ChiTietVanBanView(DetailVanBanViewModel _viewModel)
        {
            InitializeComponent();

            // A null argument falls back to a fresh view model, so the viewModel field and
            // BindingContext always refer to the same non-null instance.
            BindingContext = viewModel = (_viewModel != null) ? _viewModel : new DetailVanBanViewModel();            
        }

        /// <summary>
        /// Each read returns a new DataTemplate, and the template calls CreateXuLyCell once per
        /// cell, so no two cells share controls or bindings.
        /// </summary>
        private DataTemplate XuLyItemTemplate => new DataTemplate(CreateXuLyCell);

        private ViewCell CreateXuLyCell()
        {
            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 10
            };
            // Column 0 is a fixed 30 units wide for the line and bullet, and column 1 takes all
            // remaining width for the text stack.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // This 5-unit row holds only the line, which spans both rows, so the line reaches
            // below the text toward the next cell.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

            var stack = new StackLayout
            {
                Spacing = 2,
                Margin = new Thickness(10, 0)
            };
            Grid.SetColumn(stack, 1);

            // Người xử lý
            var lblNguoiXuLy = new Label();
            // Visibility is bound to the same property as the text, passed through
            // CheckNullConverter.
            lblNguoiXuLy.SetBinding(VisualElement.IsVisibleProperty, new Binding("nguoiXuLy", converter: new CheckNullConverter()));
            var fsNguoiXuLy = new FormattedString();
            fsNguoiXuLy.Spans.Add(new Span { Text = "Người xử lý: ", Style = FindStyle("SpanBold") });
            var spanNguoiXuLy = new Span();
            spanNguoiXuLy.SetBinding(Span.TextProperty, new Binding("nguoiXuLy"));
            spanNguoiXuLy.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
            fsNguoiXuLy.Spans.Add(spanNguoiXuLy);
            var spanLoaiXuLy = new Span();
            // The format puts a separator before the value, so a tenLoaiXuLy of "A" renders as " -
            // A" right after the handler's name.
            spanLoaiXuLy.SetBinding(Span.TextProperty, new Binding("tenLoaiXuLy", stringFormat: " - {0}"));
            spanLoaiXuLy.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
            fsNguoiXuLy.Spans.Add(spanLoaiXuLy);
            lblNguoiXuLy.FormattedText = fsNguoiXuLy;
            lblNguoiXuLy.Effects.Add(new TappedAndLongTappedEffect());
            stack.Children.Add(lblNguoiXuLy);

            // Ngày xử lý
            var lblNgayXuLy = new Label();
            lblNgayXuLy.SetBinding(VisualElement.IsVisibleProperty, new Binding("lastUpdDate", converter: new CheckNullConverter()));
            var fsNgayXuLy = new FormattedString();
            fsNgayXuLy.Spans.Add(new Span { Text = "Ngày xử lý: ", Style = FindStyle("SpanBold") });
            var spanNgayXuLy = new Span { TextColor = Color.Red };
            // The format string has a space before dd, so the date shows as a space followed by
            // day/month/year.
            spanNgayXuLy.SetBinding(Span.TextProperty, new Binding("lastUpdDate", stringFormat: "{0: dd/MM/yyyy}"));
            fsNgayXuLy.Spans.Add(spanNgayXuLy);
            lblNgayXuLy.FormattedText = fsNgayXuLy;
            lblNgayXuLy.Effects.Add(new TappedAndLongTappedEffect());
            stack.Children.Add(lblNgayXuLy);

            // Nội dung xử lý
            var lblNoiDung = new Label();
            lblNoiDung.SetBinding(VisualElement.IsVisibleProperty, new Binding("noiDungXuLy", converter: new CheckNullConverter()));
            var fsNoiDung = new FormattedString();
            fsNoiDung.Spans.Add(new Span { Text = "Nội dung xử lý: ", Style = FindStyle("SpanBold") });
            var spanNoiDung = new Span();
            spanNoiDung.SetBinding(Span.TextProperty, new Binding("noiDungXuLy"));
            spanNoiDung.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
            fsNoiDung.Spans.Add(spanNoiDung);
            var spanNoiDungLoai = new Span();
            spanNoiDungLoai.SetBinding(Span.TextProperty, new Binding("tenLoaiXuLy", stringFormat: " - {0}"));
            // No text color is set on this span, unlike the blue content span before it.
            fsNoiDung.Spans.Add(spanNoiDungLoai);
            lblNoiDung.FormattedText = fsNoiDung;
            lblNoiDung.Effects.Add(new TappedAndLongTappedEffect());
            stack.Children.Add(lblNoiDung);

            grid.Children.Add(stack);

            var line = new BoxView
            {
                BackgroundColor = Color.FromHex("#E4B6C3"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 3
            };
            // Spanning both rows keeps the line continuous through the text row and the 5-unit gap
            // row.
            Grid.SetRowSpan(line, 2);
            Grid.SetColumn(line, 0);
            grid.Children.Add(line);

            var bullet = new Image
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Source = ImageSource.FromFile("Bullet.png")
            };
            // The bullet is added after the line, so it sits on top of it in the same column.
            Grid.SetColumn(bullet, 0);
            grid.Children.Add(bullet);

            return new ViewCell { View = grid };
        }

        private Style FindStyle(string key)
        {
            // Page resources are checked before the application's, so a page style overrides an
            // application style with the same key. A missing key or a non-Style value yields null,
            // and the span keeps its default look.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }
    }
}
