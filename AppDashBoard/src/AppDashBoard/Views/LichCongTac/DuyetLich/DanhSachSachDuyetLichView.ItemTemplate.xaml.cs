/*
 * Builds, in code, the list cell for this page: a nine-row grid inside a styled frame, with a bold
 * time-and-title line, seven caption/value labels and a horizontally scrolling strip of six icon
 * buttons. LoadDataTemplate puts the cell together and calls CreateInfoLabel for each info row and
 * CreateActionButton for each button. It gets its styles through FindResource, which tries the
 * page's resources before the application's. Each button's tap runs a command found on the
 * BindingContext of listIso and passes the current item as the parameter.
 */
using System;
using AppDashBoard.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.LichCongTac.DuyetLich
{
    public partial class DanhSachSachDuyetLichView : ContentPage
    {

        private ViewCell LoadDataTemplate()
        {
            // Row 0 holds the time and title, rows 1 to 7 the info labels, and row 8 the action
            // strip; all rows are Auto, so a hidden label takes no height.
            var grid = new Grid { RowSpacing = 5 };
            for (int i = 0; i < 9; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Looked up once and shared by the heading spans and every caption span.
            var spanBold = (Style)FindResource("SpanBold");

            var thoiGian = new FormattedString();
            var gioHop = new Span { Style = spanBold };
            gioHop.SetBinding(Span.TextProperty, new Binding("ngayHop", stringFormat: "{0:HH:mm}"));
            thoiGian.Spans.Add(gioHop);
            var tenHop = new Span { Style = spanBold };
            // The format puts ", " before the title, so a meeting at 09:30 titled X shows as
            // "09:30, X".
            tenHop.SetBinding(Span.TextProperty, new Binding("TNT_Hop", stringFormat: ", {0}"));
            thoiGian.Spans.Add(tenHop);
            // No row is set here, so the label stays in row 0 by default.
            grid.Children.Add(new Label { Margin = new Thickness(10, 0), FormattedText = thoiGian });

            grid.Children.Add(CreateInfoLabel(1, "Phòng họp: ", "tenPhongHop", Color.Blue, true, spanBold));
            // This is the only info label that stays visible when its value is null.
            grid.Children.Add(CreateInfoLabel(2, "Người chủ trì: ", "nguoiChuTri", Color.Blue, false, spanBold));
            grid.Children.Add(CreateInfoLabel(3, "Phòng ban đăng ký: ", "phongBanDangKy", Color.Blue, true, spanBold));
            grid.Children.Add(CreateInfoLabel(4, "Người đăng ký: ", "nguoiDangKy", Color.Blue, true, spanBold));
            grid.Children.Add(CreateInfoLabel(5, "Loại lịch: ", "tenLoaiLich", Color.Blue, true, spanBold));
            // Passing null leaves the value span in its default colour.
            grid.Children.Add(CreateInfoLabel(6, "Nội dung: ", "noiDungCongViec", null, true, spanBold));
            grid.Children.Add(CreateInfoLabel(7, "Tình trạng: ", "tinhTrang", Color.Red, true, spanBold));

            var buttons = new Grid { RowSpacing = 0 };
            // The star column 0 stays empty and pushes the six Auto columns (1 to 6) to the right
            // edge; if they are wider than the frame, the horizontal ScrollView lets them scroll.
            buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int i = 0; i < 6; i++)
                buttons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            buttons.Children.Add(CreateActionButton(1, "done", "BindingContext.GoDuyet"));
            buttons.Children.Add(CreateActionButton(2, "clear", "BindingContext.GoHuyDuyet"));
            buttons.Children.Add(CreateActionButton(3, "edit", "BindingContext.GoSuaLich"));
            buttons.Children.Add(CreateActionButton(4, "delete", "BindingContext.GoXoa"));
            buttons.Children.Add(CreateActionButton(5, "cancel", "BindingContext.GoHoanLich"));
            buttons.Children.Add(CreateActionButton(6, "replay", "BindingContext.GoDoiLich"));

            var actionFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 3,
                Padding = new Thickness(0),
                Margin = new Thickness(5),
                Content = new ScrollView
                {
                    Orientation = ScrollOrientation.Horizontal,
                    Content = buttons
                }
            };
            Grid.SetRow(actionFrame, 8);
            grid.Children.Add(actionFrame);

            return new ViewCell
            {
                View = new Frame
                {
                    Style = (Style)FindResource("BoxStyle"),
                    Content = grid
                }
            };
        }

        private Label CreateInfoLabel(int row, string caption, string path, Color? valueColor, bool hideWhenNull, Style captionStyle)
        {
            var label = new Label { Margin = new Thickness(10, 0) };
            // Visibility is bound through CheckNullConverter to the same path the value span
            // shows.
            if (hideWhenNull)
                label.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: new CheckNullConverter()));
            // The row is set on the label itself, so the caller only has to add it to the grid.
            Grid.SetRow(label, row);

            var text = new FormattedString();
            text.Spans.Add(new Span { Text = caption, Style = captionStyle });
            var value = new Span();
            value.SetBinding(Span.TextProperty, new Binding(path));
            if (valueColor.HasValue)
                value.TextColor = valueColor.Value;
            text.Spans.Add(value);
            label.FormattedText = text;
            return label;
        }

        private Frame CreateActionButton(int column, string icon, string commandPath)
        {
            var frame = new Frame
            {
                CornerRadius = 6,
                HasShadow = false,
                Padding = new Thickness(0),
                BorderColor = Color.Black,
                HeightRequest = 30,
                WidthRequest = 40
            };
            Grid.SetColumn(frame, column);

            var tap = new TapGestureRecognizer();
            // The source is set explicitly because inside a cell the binding context is the row
            // item, not the object that owns the commands.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: listIso));
            // "." binds the whole row item, so the command knows which entry was tapped.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tap);

            frame.Content = new Label
            {
                Text = icon,
                FontSize = 25,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            ((Label)frame.Content).SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
            return frame;
        }

        private object FindResource(string key)
        {
            // Page resources win over application resources; a key found in neither makes the
            // application dictionary's indexer throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
