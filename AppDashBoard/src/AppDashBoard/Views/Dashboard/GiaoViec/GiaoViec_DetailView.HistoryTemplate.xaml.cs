/*
 * Builds in code the visual tree for one entry of a process history list. Each entry is a grid
 * whose narrow left column holds a vertical line and a bullet image, and whose right column stacks
 * labelled values bound to the entry's properties, plus an attachments section. The attachment
 * rows come from a nested AttachmentItemTemplate, which is given `root` and a chain of ancestor
 * elements built by WithParents. Styles, colors and fonts are looked up first in `root`'s
 * resources and then in the application's.
 */
namespace AppDashBoard.Views.Dashboard.GiaoViec {
    using System;
    using System.Collections.Generic;
    using System.Reactive.Subjects;
    using AppDashBoard.Converters;
    using AppDashBoard.Services;
    using FileManager.Plugin;
    using Plugin.Clipboard;
    using Plugin.Clipboard.Abstractions;
    using Plugin.Media;
    using Plugin.Media.Abstractions;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class GiaoViec_DetailView : ContentPage {
        private sealed partial class ProcessItemTemplate {
            internal object LoadDataTemplate () {
                // Column 0 is a fixed 30-unit gutter for the line and bullet, and column 1 takes
                // the rest for content. Row 1 is a 5-unit strip that only the line spans, so the
                // line runs 5 units past the content.
                var grid = new Grid {
                    ColumnSpacing = 0,
                    RowSpacing = 10,
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength (30) },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions = {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength (5) }
                    }
                };

                // The stack is moved to column 1 on the next line and stays in row 0, the default.
                var content = new StackLayout {
                    Spacing = 2,
                    Margin = new Thickness (10, 0)
                };
                Grid.SetColumn (content, 1);

                // Each call makes one label: a bold fixed title followed by a span bound by path
                // to the item's binding context.
                content.Children.Add (CreateBoldLine ("Nội dung: ", "NoiDung"));
                content.Children.Add (CreateBoldLine ("Người chuyển: ", "NguoiChuyen"));
                content.Children.Add (CreateBoldLine ("Người xử lý: ", "NguoiNhan"));

                var receivedLabel = new Span {
                    Style = Resource<Style> ("SpanBold"),
                    Text = "Ngày nhận: "
                };
                var receivedValue = new Span {
                    TextColor = Resource<Color> ("ColorBlue")
                };
                // The bound date is formatted as hours:minutes then day/month/year.
                receivedValue.SetBinding (Span.TextProperty, new Binding ("NgayChuyen", stringFormat: "{0: HH:mm dd/MM/yyyy}"));
                content.Children.Add (new Label {
                    FormattedText = new FormattedString {
                        Spans = { receivedLabel, receivedValue }
                    }
                });

                var statusLabel = new Span {
                    Text = "Tình Trạng: ",
                    Style = Resource<Style> ("SpanBold")
                };
                var statusValue = new Span ();
                statusValue.SetBinding (Span.TextProperty, new Binding ("TenTrangThai"));
                // Text and color are bound separately. The wording comes from TenTrangThai, while
                // TrangThaiGVConverter turns TinhTrangID into the span's color.
                statusValue.SetBinding (Span.TextColorProperty, new Binding ("TinhTrangID", converter: new TrangThaiGVConverter ()));
                content.Children.Add (new Label {
                    FormattedText = new FormattedString {
                        Spans = { statusLabel, statusValue }
                    }
                });

                // The whole attachments section is built for every item but is visible only while
                // IsListFile is true.
                var listQT = new StackLayout { StyleId = "listQT" };
                listQT.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsListFile"));

                var attachHeader = new Grid {
                    Margin = new Thickness (0, 3),
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength (25) }
                    },
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength (14) },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };
                // The text is an icon name drawn with the font from the MaterialIcons resource. If
                // that key is missing, FontFamily is null and the default font is used. The label
                // sits in column 0 by default.
                attachHeader.Children.Add (new Label {
                    Text = "attach_file",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Gray,
                    FontSize = 18,
                    FontFamily = Resource<string> ("MaterialIcons")
                });
                var attachTitle = new Label {
                    Text = "Tệp đính kèm:",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Resource<Color> ("ColorBlue")
                };
                Grid.SetColumn (attachTitle, 1);
                attachHeader.Children.Add (attachTitle);
                listQT.Children.Add (attachHeader);

                var attachFiles = new StackLayout {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // BindableLayout makes one child per element of attachFileEntrys, using
                // itemTemplate set below.
                attachFiles.SetBinding (BindableLayout.ItemsSourceProperty, new Binding ("attachFileEntrys"));
                var attachFileTemplate = new AttachmentItemTemplate { root = root };
                var itemTemplate = new DataTemplate (attachFileTemplate.LoadDataTemplate);
                // The attachment template gets its ancestors nearest first (its own DataTemplate,
                // then attachFiles, listQT, content, grid), followed by this template's own
                // parents. This must run after itemTemplate is created, since itemTemplate heads
                // the array.
                attachFileTemplate.parentValues = WithParents (itemTemplate, attachFiles, listQT, content, grid);
                BindableLayout.SetItemTemplate (attachFiles, itemTemplate);
                listQT.Children.Add (attachFiles);

                content.Children.Add (listQT);
                grid.Children.Add (content);

                // A 3-unit-wide line is centered in the gutter and spans both rows.
                var line = new BoxView {
                    BackgroundColor = Color.FromHex ("#E4B6C3"),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = 3
                };
                Grid.SetRowSpan (line, 2);
                Grid.SetColumn (line, 0);
                grid.Children.Add (line);

                // The bullet is added after the line, so it is drawn on top of it at the start of
                // the gutter.
                var bullet = new Image {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Source = ImageSource.FromFile ("Bullet.png")
                };
                Grid.SetColumn (bullet, 0);
                grid.Children.Add (bullet);

                return grid;
            }

            /// <summary>
            /// Builds a label from two spans: the bold title and a span whose text is bound to
            /// `path`. The span has no format or converter, so the value shows as its default
            /// string.
            /// </summary>
            private Label CreateBoldLine (string title, string path) {
                var titleSpan = new Span {
                    Text = title,
                    Style = Resource<Style> ("SpanBold")
                };
                var valueSpan = new Span ();
                valueSpan.SetBinding (Span.TextProperty, new Binding (path));
                return new Label {
                    FormattedText = new FormattedString {
                        Spans = { titleSpan, valueSpan }
                    }
                };
            }

            /// <summary>
            /// Looks in `root`'s resources first, so a page-level key overrides an
            /// application-level one. A missing key or a value of the wrong type falls through to
            /// the next source, and then to default(T), for example null for a Style or string.
            /// </summary>
            private T Resource<T> (string key) {
                object value;
                if (root != null && root.Resources != null && root.Resources.TryGetValue (key, out value) && value is T)
                    return (T) value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue (key, out value) && value is T)
                    return (T) value;
                return default (T);
            }

            /// <summary>
            /// Concatenates the given values in front of parentValues. If parentValues is null, the
            /// result holds just the values. With 5 values and 2 parents, the result has 7 entries,
            /// with the 5 new ones first.
            /// </summary>
            private object[] WithParents (params object[] values) {
                var parents = parentValues ?? new object[0];
                var result = new object[values.Length + parents.Length];
                values.CopyTo (result, 0);
                parents.CopyTo (result, values.Length);
                return result;
            }
        }
    }
}
