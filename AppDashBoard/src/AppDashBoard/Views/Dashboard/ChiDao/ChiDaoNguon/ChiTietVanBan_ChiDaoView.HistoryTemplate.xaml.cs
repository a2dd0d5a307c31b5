/*
 * Builds in code the ViewCell for each entry of a processing history list. The cell is a
 * two-column grid: the narrow left column holds a vertical timeline line with a bullet image, and
 * the right column stacks the detail labels. Each label pairs a bold caption span with spans bound
 * to the item's fields, and its visibility is bound through CheckNullConverter. Attached files
 * appear in a BindableLayout whose rows come from FileItemTemplate, which is given the same root
 * so its style lookups match. FindResource resolves style keys from root's resources first, then
 * from the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AppDashBoard.Converters;
using AppDashBoard.Effects;

namespace AppDashBoard.Views.Dashboard.ChiDao.ChiDaoNguon
{
    public partial class ChiTietVanBan_ChiDaoView : ContentPage
    {
        private sealed partial class ProcessItemTemplate
        {
            /// <summary>
            /// Each call builds and returns a new ViewCell with its own element tree.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // A name scope on each cell means that every row registers its own "ListFile"
                // element without clashing with other rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                var grid = new Grid
                {
                    ColumnSpacing = 0D,
                    RowSpacing = 10D
                };
                // Column 0 is a fixed 30 units wide for the timeline, and column 1 takes the
                // remaining width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // This 5-unit row has no content of its own, but the timeline line spans into it,
                // carrying the line through the gap below the text.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

                var content = new StackLayout
                {
                    Spacing = 2D,
                    Margin = new Thickness(10, 0)
                };
                Grid.SetColumn(content, 1);

                // Processor
                var nguoiXuLyLabel = new Label();
                // Visibility and the value span both bind nguoiXuLy, so whether the label shows
                // and what it shows come from the same field.
                nguoiXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("nguoiXuLy", converter: new CheckNullConverter()));
                var nguoiXuLyText = new FormattedString();
                var nguoiXuLyTitle = new Span { Text = "Người xử lý: " };
                // FindResource returns null for an unknown key, and "as Style" keeps that null, so
                // the caption is simply left unstyled.
                nguoiXuLyTitle.Style = FindResource("SpanBold") as Style;
                nguoiXuLyText.Spans.Add(nguoiXuLyTitle);
                var nguoiXuLyValue = new Span();
                nguoiXuLyValue.SetBinding(Span.TextProperty, new Binding("nguoiXuLy"));
                // The colour is a dynamic resource and follows later changes to "ColorBlue", while
                // the bold style is read only once, when the cell is built.
                nguoiXuLyValue.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
                nguoiXuLyText.Spans.Add(nguoiXuLyValue);
                var nguoiXuLyLoai = new Span();
                // The format puts a separator before the type name, so a tenLoaiXuLy of "A" shows
                // as " - A" right after the processor's name.
                nguoiXuLyLoai.SetBinding(Span.TextProperty, new Binding("tenLoaiXuLy", stringFormat: " - {0}"));
                nguoiXuLyLoai.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
                nguoiXuLyText.Spans.Add(nguoiXuLyLoai);
                nguoiXuLyLabel.FormattedText = nguoiXuLyText;
                nguoiXuLyLabel.Effects.Add(new TappedAndLongTappedEffect());
                content.Children.Add(nguoiXuLyLabel);

                // Processing date
                var ngayXuLyLabel = new Label();
                ngayXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("lastUpdDate", converter: new CheckNullConverter()));
                var ngayXuLyText = new FormattedString();
                var ngayXuLyTitle = new Span { Text = "Ngày xử lý: " };
                ngayXuLyTitle.Style = FindResource("SpanBold") as Style;
                ngayXuLyText.Spans.Add(ngayXuLyTitle);
                var ngayXuLyValue = new Span { TextColor = Color.Red };
                // The space inside the format specifier is output literally, so the date text
                // begins with a space after the caption.
                ngayXuLyValue.SetBinding(Span.TextProperty, new Binding("lastUpdDate", stringFormat: "{0: dd/MM/yyyy}"));
                ngayXuLyText.Spans.Add(ngayXuLyValue);
                ngayXuLyLabel.FormattedText = ngayXuLyText;
                ngayXuLyLabel.Effects.Add(new TappedAndLongTappedEffect());
                content.Children.Add(ngayXuLyLabel);

                // Processing content
                var noiDungLabel = new Label();
                // Visibility follows noiDungXuLy, so this line shows only when the content itself
                // is present.
                noiDungLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("noiDungXuLy", converter: new CheckNullConverter()));
                var noiDungText = new FormattedString();
                var noiDungTitle = new Span { Text = "Nội dung xử lý: " };
                noiDungTitle.Style = FindResource("SpanBold") as Style;
                noiDungText.Spans.Add(noiDungTitle);
                var noiDungValue = new Span();
                noiDungValue.SetBinding(Span.TextProperty, new Binding("noiDungXuLy"));
                noiDungValue.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
                noiDungText.Spans.Add(noiDungValue);
                var noiDungLoai = new Span();
                // This type span sets no text colour, unlike the matching span on the processor
                // line.
                noiDungLoai.SetBinding(Span.TextProperty, new Binding("tenLoaiXuLy", stringFormat: " - {0}"));
                noiDungText.Spans.Add(noiDungLoai);
                noiDungLabel.FormattedText = noiDungText;
                noiDungLabel.Effects.Add(new TappedAndLongTappedEffect());
                content.Children.Add(noiDungLabel);

                // Attached files
                var listFile = new StackLayout
                {
                    Margin = new Thickness(10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#EEEEEE")
                };
                ((INameScope)nameScope).RegisterName("ListFile", listFile);
                // The StyleId is set to the registered name only when none is set yet, so an
                // existing StyleId is kept.
                if (listFile.StyleId == null)
                    listFile.StyleId = "ListFile";
                // Each element of Lst_FileDinhKem becomes one row built by FileItemTemplate.
                listFile.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Lst_FileDinhKem"));
                Grid.SetRow(listFile, 4);
                // Passing root on lets the file rows resolve resource keys from the same
                // dictionaries as this cell.
                var fileTemplate = new FileItemTemplate { root = root };
                BindableLayout.SetItemTemplate(listFile, new DataTemplate(fileTemplate.LoadDataTemplate));
                content.Children.Add(listFile);

                grid.Children.Add(content);

                var line = new BoxView
                {
                    BackgroundColor = Color.FromHex("#E4B6C3"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = 3D
                };
                // The line spans both rows, so it runs the full height of the cell, spacer row
                // included.
                Grid.SetRowSpan(line, 2);
                Grid.SetColumn(line, 0);
                grid.Children.Add(line);

                var bullet = new Image
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Source = ImageSource.FromFile("Bullet.png")
                };
                Grid.SetColumn(bullet, 0);
                // Added after the line in the same column, the bullet is drawn on top of it at the
                // top of the cell.
                grid.Children.Add(bullet);

                cell.View = grid;
                return cell;
            }

            private object FindResource(string key)
            {
                object value;
                // root is checked first, so a key defined there takes precedence over the same key
                // in the application resources.
                if (root != null && root.Resources != null && root.Resources.TryGetValue(key, out value))
                    return value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                // When neither dictionary holds the key, or neither exists, the result is null.
                return null;
            }
        }
    }
}
