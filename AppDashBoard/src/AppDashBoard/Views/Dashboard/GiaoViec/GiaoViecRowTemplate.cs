/*
 * Builds one list row in code: a framed vertical stack of labels, each a bold title followed by a
 * field of the row item, and then a right-aligned row of buttons. Each button finds its command on
 * the ListView's BindingContext, so the command comes from the list's view model, while its
 * parameter is the row's own BindingContext. Each call returns a new cell, so one call is made per
 * row.
 */
using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    /// <summary>
    /// The task row of the leader and department-head lists (GiaoViec_TT/TP_ListView), whose own
    /// row builders are missing: content, dates, people, state, then one button per command.
    /// Commands are the list's view-model commands, each given the row's item.
    /// </summary>
    internal static class GiaoViecRowTemplate
    {
        internal static ViewCell Create(ListView list, params (string Text, string Command)[] actions)
        {
            var layout = new StackLayout { Padding = new Thickness(10, 5), Spacing = 2 };
            layout.Children.Add(BoundLabel("Nội dung: ", "NoiDungGiaoViec", null));
            layout.Children.Add(BoundLabel("Ngày giao: ", "NgayGiaoViec", "{0:dd/MM/yyyy}"));
            layout.Children.Add(BoundLabel("Hạn xử lý: ", "HanXuLy", "{0:dd/MM/yyyy}"));
            layout.Children.Add(BoundLabel("Người giao: ", "TenNguoiGiaoViec", null));
            layout.Children.Add(BoundLabel("Người thực hiện: ", "TenNguoiThucHien", null));
            layout.Children.Add(BoundLabel("Báo cáo: ", "NoiDungBaoCao", null));
            layout.Children.Add(BoundLabel("Tình trạng: ", "TenTinhTrang", null));
            // EndAndExpand pushes the buttons to the right. With no actions, this empty stack is
            // still added below the labels.
            var buttons = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.EndAndExpand };
            foreach (var action in actions)
            {
                var button = new Button { Text = action.Text };
                // The binding is evaluated on the ListView, not on the row. For example, Command
                // "XuLyCommand" becomes the path "BindingContext.XuLyCommand" on the list, so it
                // reaches the list's view model rather than the row item.
                button.SetBinding(Button.CommandProperty, new Binding("BindingContext." + action.Command, source: list));
                // The path "." binds to the cell's own BindingContext, which is the row item
                // itself.
                button.SetBinding(Button.CommandParameterProperty, new Binding("."));
                buttons.Children.Add(button);
            }
            layout.Children.Add(buttons);
            return new ViewCell { View = new Frame { Padding = 0, Margin = new Thickness(5), Content = layout } };
        }

        /// <summary>
        /// The title and the value are two spans of one FormattedString, so they flow as a single
        /// line of text.
        /// </summary>
        private static Label BoundLabel(string title, string path, string format)
        {
            var value = new Span();
            // A null format shows the value as it converts to text. "{0:dd/MM/yyyy}" gives a
            // day-first date with a two-digit day, a two-digit month and a four-digit year.
            value.SetBinding(Span.TextProperty, new Binding(path, stringFormat: format));
            var text = new FormattedString();
            text.Spans.Add(new Span { Text = title, FontAttributes = FontAttributes.Bold });
            text.Spans.Add(value);
            return new Label { FormattedText = text };
        }
    }
}
