/*
 * Builds the item template for a list of steps in the partial ThongKeIso_DetailView page. Each row
 * is a ViewCell around a two-column Grid. The 30-unit left column holds a vertical bar with a
 * bullet image on top of it. The right column holds labels bound to the item's tenBuoc,
 * ngayNhanXuLy, nguoiXuLy, thoiGianThucHien and soNgayXuLy values. Styles and colours are read
 * from Application.Current.Resources each time a cell is built, so those keys must exist by then.
 */
using System;
using AppDashBoard.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.TkeIso
{
    public partial class ThongKeIso_DetailView : ContentPage
    {
        private DataTemplate LoadDataTemplate()
        {
            // The factory lambda runs once for every cell the list creates, so each cell gets its
            // own controls. The bindings resolve against whatever BindingContext the list gives
            // that cell, usually its item.
            return new DataTemplate(() =>
            {
                //Create columns and rows
                var grid = new Grid { RowSpacing = 10, ColumnSpacing = 0 };
                // Column 0 is a fixed 30 units for the bar and bullet, and column 1 takes all
                // remaining width for the text.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // The second row is a fixed 5-unit strip with no content of its own, so only the
                // bar passes through it.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5, GridUnitType.Absolute) });
                //Create and bind Labels
                var innerStack = new StackLayout { Spacing = 2, Margin = new Thickness(10,0) };
                // Only a column is set, so the stack stays in row 0 and leaves the bottom strip
                // empty.
                Grid.SetColumn(innerStack, 1);

                var tenBuocSpan = new Span();
                // The binding is attached to the Span itself, so only this span's text follows the
                // item while the bold prefix span stays constant.
                tenBuocSpan.SetBinding(Span.TextProperty, new Binding("tenBuoc"));
                innerStack.Children.Add(new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span { Text = "Tên công việc: ", Style = (Style)Application.Current.Resources["SpanBold"] },
                            tenBuocSpan
                        }
                    }
                });

                var ngayNhanSpan = new Span { TextColor = (Color)Application.Current.Resources["ColorBlue"] };
                ngayNhanSpan.SetBinding(Span.TextProperty, new Binding("ngayNhanXuLy"));
                innerStack.Children.Add(new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span{ Text = "Ngày nhận: ", Style = (Style)Application.Current.Resources["SpanBold"] },
                            ngayNhanSpan
                        }
                    }
                });

                var nguoiXuLySpan = new Span();
                nguoiXuLySpan.SetBinding(Span.TextProperty, new Binding("nguoiXuLy"));
                innerStack.Children.Add(new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span{ Text = "Người xử lý: ", Style = (Style)Application.Current.Resources["SpanBold"] },
                            nguoiXuLySpan
                        }
                    }
                });

                // The completion value is shown in SpanBold style and ColorBlue colour, unlike the
                // other bound spans.
                var thoiGianThucHienSpan = new Span
                {
                    Style = (Style)Application.Current.Resources["SpanBold"],
                    TextColor = (Color)Application.Current.Resources["ColorBlue"]
                };
                thoiGianThucHienSpan.SetBinding(Span.TextProperty, new Binding("thoiGianThucHien"));
                var soNgayXuLySpan = new Span();
                // Both bindings on this span read soNgayXuLy. This one wraps the value in brackets
                // after a space, so a value of 3 shows as " (3)".
                soNgayXuLySpan.SetBinding(Span.TextProperty, new Binding("soNgayXuLy") { StringFormat = " ({0})" });
                // The span's colour comes from NgayTreHanColorConverter applied to the same
                // soNgayXuLy value.
                soNgayXuLySpan.SetBinding(Span.TextColorProperty, new Binding("soNgayXuLy") { Converter = new NgayTreHanColorConverter() });
                var hoanThanhLabel = new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span{ Text = "Ngày hoàn thành: ", Style = (Style)Application.Current.Resources["SpanBold"] },
                            thoiGianThucHienSpan,
                            soNgayXuLySpan
                        }
                    }
                };
                // The whole completion label, soNgayXuLy part included, is shown or hidden by
                // CheckNullConverter's result on thoiGianThucHien.
                hoanThanhLabel.SetBinding(Label.IsVisibleProperty, new Binding("thoiGianThucHien") { Converter = new CheckNullConverter() });
                innerStack.Children.Add(hoanThanhLabel);

                grid.Children.Add(innerStack);
                // Color takes components from 0 to 1, so each 0–255 channel is divided by 255.
                var boxView = new BoxView
                {
                    BackgroundColor = new Color(228f / 255f, 182f / 255f, 195f / 255f),
                    WidthRequest = 3,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions= LayoutOptions.Fill
                };
                // The bar spans both rows, so it also runs through the 5-unit bottom strip and the
                // row spacing.
                Grid.SetRowSpan(boxView, 2);
                Grid.SetColumn(boxView, 0);
                grid.Children.Add(boxView);

                // The image is added after the bar in the same column, so it is drawn on top of
                // it. StartAndExpand pins it to the top of the cell.
                var image = new Image { Source = "Bullet.png",
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                Grid.SetColumn(image, 0);
                grid.Children.Add(image);

                // Without a height set here, the cell's height depends on the list's row settings
                // and the label content.
                return new ViewCell { View = grid };
            });
        }
    }
}
