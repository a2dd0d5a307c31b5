/*
 * Builds in code the view tree for one item of the construction history list: a frame holding a
 * grid whose first row shows a location icon beside the bound address, and whose next two rows
 * hold tappable count links for reports and inspections. Fonts, colours and the page's "phananhs"
 * element are found by scanning parentValues in order, and resources fall back to the application
 * resources when no ancestor has the key. parentValues must be set before LoadDataTemplate runs,
 * and each call returns a fresh tree with its own name scope.
 */
using System;
using Xamarin.Forms;
using AppDashBoard.Services;
using AppDashBoard.Models;
using Xamarin.Essentials;
using AppDashBoard.Converters;
using AppDashBoard.Extensions;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    public partial class LichSuCongTrinhView : ContentPage
    {
        private sealed partial class LichSuItemTemplate
        {
            /// <summary>
            /// Ancestor objects scanned front to back by the lookup helpers; the first match wins.
            /// It must be non-null, or the foreach loops throw.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                var frame = new Frame
                {
                    Margin = new Thickness(5),
                    Padding = new Thickness(5)
                };
                // Each item gets its own name scope on its root frame, so the two names registered
                // below don't clash between items built from this template.
                var nameScope = new NameScope();
                NameScope.SetNameScope(frame, nameScope);

                var grid = new Grid { RowSpacing = 0 };
                // A fixed 17-unit column for the icon; column 1 takes the remaining width. Row 0
                // holds the icon and address, and rows 1 and 2 hold the two count views.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(17) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var iconLabel = new Label
                {
                    FontSize = 18,
                    Text = "location_on",
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = (OnPlatform<string>)FindResource("MaterialIcons")
                };
                grid.Children.Add(iconLabel);

                var diaChiLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2
                };
                Grid.SetColumn(diaChiLabel, 1);
                // The path is resolved against the item's own BindingContext, unlike the command
                // paths below.
                diaChiLabel.SetBinding(Label.TextProperty, "DiaChi");
                grid.Children.Add(diaChiLabel);

                // Looked up once and shared by both count views as their command binding source.
                // Their "BindingContext." paths then read the command from that element's context
                // rather than from the list item.
                var phanAnhList = FindPhanAnhList();

                var viewSoLuotPhanAnh = CreateCountView(1, phanAnhList, "BindingContext.XemListPhanAnh_VPXDKPCommand", "SoLuotPhanAnh", "Số lượt phản ánh: ");
                ((INameScope)nameScope).RegisterName("viewSoLuotPhanAnh", viewSoLuotPhanAnh);
                // StyleId is filled in only when it is still unset, so an existing value is kept.
                if (viewSoLuotPhanAnh.StyleId == null)
                    viewSoLuotPhanAnh.StyleId = "viewSoLuotPhanAnh";
                grid.Children.Add(viewSoLuotPhanAnh);

                var viewThongTinKiemTra = CreateCountView(2, phanAnhList, "BindingContext.XemListKiemTra_VPXDKPCommand", "SoLuotKiemTra", "Số lượt kiểm tra: ");
                ((INameScope)nameScope).RegisterName("viewThongTinKiemTra", viewThongTinKiemTra);
                if (viewThongTinKiemTra.StyleId == null)
                    viewThongTinKiemTra.StyleId = "viewThongTinKiemTra";
                grid.Children.Add(viewThongTinKiemTra);

                frame.Content = grid;
                return frame;
            }

            /// <summary>
            /// The view spans both columns of the given row and is shown or hidden according to the
            /// count at countPath. The same path also supplies the number shown after the caption.
            /// </summary>
            private TappedViewAnimation CreateCountView(int row, object commandSource, string commandPath, string countPath, string caption)
            {
                var view = new TappedViewAnimation { Margin = new Thickness(10, 0) };
                Grid.SetRow(view, row);
                Grid.SetColumnSpan(view, 2);
                view.SetBinding(TappedViewAnimation.CommandProperty, new Binding(commandPath, source: commandSource));
                // The "." path passes the item's whole BindingContext to the command.
                view.SetBinding(TappedViewAnimation.CommandParameterProperty, new Binding("."));
                view.SetBinding(VisualElement.IsVisibleProperty, new Binding(countPath, converter: new CheckCountConverter()));

                // The cast requires the resolved resource to be a Color.
                var colorBlue = (Color)FindResource("ColorBlue");

                var iconSpan = new Span
                {
                    Text = "\uE88E",
                    FontFamily = (OnPlatform<string>)FindResource("MaterialIcons"),
                    TextColor = colorBlue,
                    FontSize = 16
                };
                var captionSpan = new Span
                {
                    Text = caption,
                    TextDecorations = TextDecorations.Underline,
                    TextColor = colorBlue
                };
                var countSpan = new Span
                {
                    TextDecorations = TextDecorations.Underline,
                    TextColor = colorBlue
                };
                countSpan.SetBinding(Span.TextProperty, countPath);

                // The spans are added in order, so the text reads icon, caption, then count.
                var formattedText = new FormattedString();
                formattedText.Spans.Add(iconSpan);
                formattedText.Spans.Add(captionSpan);
                formattedText.Spans.Add(countSpan);

                view.Content = new Label { FormattedText = formattedText };
                return view;
            }

            /// <summary>
            /// Returns the element named "phananhs" on the first LichSuCongTrinhView found in
            /// parentValues, or null when none is present.
            /// </summary>
            private object FindPhanAnhList()
            {
                foreach (var value in parentValues)
                {
                    if (value is LichSuCongTrinhView page)
                        return page.FindByName("phananhs");
                }
                return null;
            }

            private object FindResource(string key)
            {
                // An ancestor's own dictionary takes precedence over the application dictionary.
                // Elements with no Resources, or without the key, are skipped.
                foreach (var value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var resource))
                        return resource;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
