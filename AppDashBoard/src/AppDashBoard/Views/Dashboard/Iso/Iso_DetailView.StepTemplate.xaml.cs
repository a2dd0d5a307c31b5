/*
 * Builds in code the list cell that shows one processing step. The cell is a two-column grid: a
 * vertical line and a bullet image sit in the narrow left column, and formatted labels bound to
 * the row item's properties are stacked on the right. FindResource supplies the shared bold span
 * style and blue color, and CreateStepCell combines them into the returned ViewCell.
 */
using AppDashBoard.Converters;
using AppDashBoard.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.Iso
{
    public partial class Iso_DetailView : ContentPage
    {

        /// <summary>
        /// Checks the page's own dictionary first and falls back to application-wide resources. A
        /// key missing from both makes the application indexer throw, and a value of the wrong type
        /// fails the cast.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }

        private ViewCell CreateStepCell()
        {
            // Both resources are read on every call, so they must already be defined when a cell
            // is created.
            var spanBold = FindResource<Style>("SpanBold");
            var colorBlue = FindResource<Color>("ColorBlue");

            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 10
            };
            // The fixed 30-unit column holds the line and bullet, and the star column gives the
            // rest of the width to the details.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // Because the line spans both rows, it runs past the details by the 10-unit row
            // spacing plus this 5-unit row, about 15 units in total.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

            var details = new StackLayout
            {
                Spacing = 2,
                Margin = new Thickness(10, 0)
            };
            // The details have no row set, so they stay in row 0.
            Grid.SetColumn(details, 1);

            // Step name
            var stepName = new FormattedString();
            stepName.Spans.Add(new Span { Text = "Tên công việc: ", Style = spanBold });
            var stepNameValue = new Span();
            // Bindings have no explicit source, so they resolve against whatever BindingContext
            // the cell receives for its row item.
            stepNameValue.SetBinding(Span.TextProperty, new Binding("tenBuoc"));
            stepName.Spans.Add(stepNameValue);
            details.Children.Add(new Label { FormattedText = stepName });

            // Received date
            var received = new FormattedString();
            received.Spans.Add(new Span { Style = spanBold, Text = "Ngày nhận: " });
            var receivedValue = new Span { TextColor = colorBlue };
            receivedValue.SetBinding(Span.TextProperty, new Binding("ngayNhanXuLy"));
            received.Spans.Add(receivedValue);
            details.Children.Add(new Label { FormattedText = received });

            // Handler
            var handler = new FormattedString();
            handler.Spans.Add(new Span { Text = "Người xử lý: ", Style = spanBold });
            var handlerValue = new Span();
            handlerValue.SetBinding(Span.TextProperty, new Binding("nguoiXuLy"));
            handler.Spans.Add(handlerValue);
            details.Children.Add(new Label { FormattedText = handler });

            // Completion date, shown only when present
            var completedLabel = new Label();
            // CheckNullConverter decides the visibility of the whole label, so the soNgayXuLy span
            // is hidden along with the date.
            completedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("thoiGianThucHien", converter: new CheckNullConverter()));
            var completed = new FormattedString();
            completed.Spans.Add(new Span { Text = "Ngày hoàn thành: ", Style = spanBold });
            var completedValue = new Span();
            completedValue.SetBinding(Span.TextProperty, new Binding("thoiGianThucHien"));
            completedValue.Style = spanBold;
            completedValue.TextColor = colorBlue;
            completed.Spans.Add(completedValue);
            var daysValue = new Span();
            // The format wraps the value in parentheses, so 3 displays as " (3)".
            daysValue.SetBinding(Span.TextProperty, new Binding("soNgayXuLy", stringFormat: " ({0})"));
            // The text color of the day count comes from NgayTreHanColorConverter, separately from
            // the fixed blue of the date.
            daysValue.SetBinding(Span.TextColorProperty, new Binding("soNgayXuLy", converter: new NgayTreHanColorConverter()));
            completed.Spans.Add(daysValue);
            completedLabel.FormattedText = completed;
            details.Children.Add(completedLabel);

            grid.Children.Add(details);

            var line = new BoxView
            {
                BackgroundColor = Color.FromHex("#E4B6C3"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 3
            };
            Grid.SetRowSpan(line, 2);
            Grid.SetColumn(line, 0);
            grid.Children.Add(line);

            // Added after the line in the same column and row 0, so it is drawn on top of the
            // line.
            var bullet = new Image
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Source = ImageSource.FromFile("Bullet.png")
            };
            Grid.SetColumn(bullet, 0);
            grid.Children.Add(bullet);

            // Each call builds a new view tree, so cells share no controls, only the resources.
            return new ViewCell { View = grid };
        }
    }
}
