/*
 * Builds the item view for a list of construction entries entirely in code: an outer grid holding
 * a card with an address and two tappable count rows, and a function bar below it.
 * LoadDataTemplate creates the tree and calls SetupCountView once per count row. FindReference and
 * FindResource resolve named elements and resources by walking parentValues, so that array must be
 * set before LoadDataTemplate runs. Bindings without a source resolve against each list item,
 * while command and map bindings point at the element registered as "kiemtrakhongphep".
 */
using System.Collections.Generic;
using AppDashBoard.Converters;
using AppDashBoard.Extensions;
using QLXayDungModule.CommonsView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace QLXayDungModule.ContentPages.CongTrinhXD_KiemTra_CapNhat
{
    public partial class DanhSachGiayPhepXDView : ContentPage
    {
        private sealed partial class KhongPhepItemTemplate
        {
            /// <summary>
            /// Elements searched in order by FindReference and FindResource, where earlier entries
            /// win. Both methods iterate it with foreach, so it must be assigned before
            /// LoadDataTemplate is called or they throw NullReferenceException.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Builds a new tree on every call, so each list item gets its own controls. The result
            /// has row 0 sized to the card and row 1 fixed at 45 units for the bar.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The count views are created before the grid so they can be registered in the
                // name scope right away and configured later.
                var elemSoLuotPhanAnh = new TappedViewAnimation() { StyleId = "viewSoLuotPhanAnh" };
                var elemThongTinKiemTra = new TappedViewAnimation() { StyleId = "viewThongTinKiemTra" };
                Grid result = new Grid();
                // Each call attaches a new NameScope to its own result, so the same two names can
                // be registered once per item without clashing.
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(result, nameScope);
                ((INameScope)nameScope).RegisterName("viewSoLuotPhanAnh", elemSoLuotPhanAnh);
                ((INameScope)nameScope).RegisterName("viewThongTinKiemTra", elemThongTinKiemTra);

                result.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                result.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

                Frame cardFrame = new Frame
                {
                    Margin = new Thickness(5.0),
                    Padding = new Thickness(5.0)
                };
                Grid cardGrid = new Grid
                {
                    RowSpacing = 0.0
                };
                // Column 0 is a fixed 17-unit strip for the icon, and the star column takes the
                // remaining width for the address.
                cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(17) });
                cardGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                Label locationIcon = new Label
                {
                    FontSize = 18,
                    Text = "location_on",
                    VerticalOptions = LayoutOptions.Center
                };
                // The cast throws InvalidCastException if the resource under this key is not an
                // OnPlatform<string>.
                locationIcon.FontFamily = (OnPlatform<string>)FindResource("MaterialIcons");
                cardGrid.Children.Add(locationIcon);

                Label addressLabel = new Label();
                // The address sits in row 0, column 1, beside the icon.
                addressLabel.SetValue(Grid.ColumnProperty, 1);
                addressLabel.SetBinding(Label.TextProperty, new Binding("DiaChi"));
                addressLabel.VerticalOptions = LayoutOptions.Center;
                addressLabel.HorizontalOptions = LayoutOptions.Start;
                addressLabel.HorizontalTextAlignment = TextAlignment.Start;
                // Together with MaxLines = 2, a long address is cut at the end of its second line.
                addressLabel.LineBreakMode = LineBreakMode.TailTruncation;
                addressLabel.MaxLines = 2;
                cardGrid.Children.Add(addressLabel);

                // The two count rows go in rows 1 and 2 and span both columns, so they sit below
                // the address line.
                SetupCountView(elemSoLuotPhanAnh, 1, "BindingContext.XemListPhanAnh_VPXDKPCommand", "SoLuotPhanAnh", "Số lượt phản ánh: ");
                cardGrid.Children.Add(elemSoLuotPhanAnh);

                SetupCountView(elemThongTinKiemTra, 2, "BindingContext.XemListKiemTra_VPXDKPCommand", "SoLuotKiemTra", "Số lượt kiểm tra: ");
                cardGrid.Children.Add(elemThongTinKiemTra);

                cardFrame.Content = cardGrid;
                result.Children.Add(cardFrame);

                CustomBarChucNang barChucNang = new CustomBarChucNang();
                barChucNang.SetValue(Grid.RowProperty, 1);
                barChucNang.SetBinding(CustomBarChucNang.Text_1Property, new Binding("TenTinhTrang"));
                barChucNang.SetValue(CustomBarChucNang.IsXuLyProperty, false);
                // The source is the named page element, so the path starts with BindingContext to
                // reach that element's context rather than the item's.
                barChucNang.SetBinding(CustomBarChucNang.IsMapProperty,
                    new Binding("BindingContext.IsKiemTraCongTrinh", source: FindReference("kiemtrakhongphep")));
                // "." binds the whole list item, so the bar's command receives the item itself.
                barChucNang.SetBinding(CustomBarChucNang.TappedCommandParamProperty, new Binding("."));
                barChucNang.SetBinding(CustomBarChucNang.GoMapCommandProperty,
                    new Binding("BindingContext.GoMapXayDungKP_GG", source: FindReference("kiemtrakhongphep")));
                result.Children.Add(barChucNang);

                return result;
            }

            /// <summary>
            /// Places countView in the given row across both columns. Its command comes from the
            /// named page element and receives the item as parameter. Its visibility is the
            /// countPath value passed through CheckCountConverter.
            /// </summary>
            private void SetupCountView(TappedViewAnimation countView, int row, string commandPath, string countPath, string caption)
            {
                countView.SetValue(Grid.RowProperty, row);
                countView.SetValue(Grid.ColumnSpanProperty, 2);
                countView.Margin = new Thickness(10.0, 0.0);
                countView.SetBinding(TappedViewAnimation.CommandProperty,
                    new Binding(commandPath, source: FindReference("kiemtrakhongphep")));
                countView.SetBinding(TappedViewAnimation.CommandParameterProperty, new Binding("."));
                countView.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding(countPath, converter: new CheckCountConverter()));

                // The label text is three spans: an icon glyph, the fixed caption and the bound
                // count. All three are blue, and only the caption and count are underlined.
                Span iconSpan = new Span
                {
                    Text = "\uE88E"
                };
                iconSpan.FontFamily = (OnPlatform<string>)FindResource("MaterialIcons");
                iconSpan.TextColor = (Color)FindResource("ColorBlue");
                iconSpan.FontSize = 16;

                Span captionSpan = new Span
                {
                    Text = caption,
                    TextDecorations = TextDecorations.Underline
                };
                captionSpan.TextColor = (Color)FindResource("ColorBlue");

                Span countSpan = new Span();
                countSpan.SetBinding(Span.TextProperty, new Binding(countPath));
                countSpan.TextDecorations = TextDecorations.Underline;
                countSpan.TextColor = (Color)FindResource("ColorBlue");

                FormattedString formattedString = new FormattedString();
                formattedString.Spans.Add(iconSpan);
                formattedString.Spans.Add(captionSpan);
                formattedString.Spans.Add(countSpan);

                countView.Content = new Label
                {
                    FormattedText = formattedString
                };
            }

            /// <summary>
            /// Returns the first object registered under name in the name scope of any
            /// BindableObject in parentValues. Entries that are not bindable or have no scope are
            /// skipped, and null is returned when nothing matches.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (object value in parentValues)
                {
                    if (value is BindableObject bindable)
                    {
                        INameScope scope = NameScope.GetNameScope(bindable);
                        object found = scope?.FindByName(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Checks each VisualElement's own Resources in parentValues order, then the
            /// application's resources. The first hit is returned, so a page-level key shadows an
            /// application-level one.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null
                        && element.Resources.TryGetValue(key, out object resource))
                    {
                        return resource;
                    }
                }
                // When Application.Current is null, the lookup falls through to the exception.
                if (Application.Current?.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out object appResource))
                {
                    return appResource;
                }
                // A missing key is an error rather than a null result, so every FindResource call
                // site can cast the result directly.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
