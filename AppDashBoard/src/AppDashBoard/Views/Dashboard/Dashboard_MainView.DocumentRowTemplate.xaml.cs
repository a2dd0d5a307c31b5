/*
 * Builds the visual tree for one list row and resolves the styles and named elements it needs.
 * LoadDataTemplate lays out a four-column grid and a one-pixel divider below it. The first column
 * holds an icon and the bound "xuLy" text, and columns 1 to 3 show the "chuaXuLy",
 * "chuaXuLyConHan" and "chuaXuLyQuaHan" values in different colours. Only the labels in columns 2
 * and 3 react to taps. Each tap runs a command taken from the BindingContext of the element named
 * "listvbTL" and passes the row's own item as the parameter. FindResource and FindReference walk
 * parentValues in order, and FindResource falls back to the application resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Markup;

namespace AppDashBoard.Views.Dashboard
{
    public partial class Dashboard_MainView : ContentPage
    {
        private sealed partial class VanBanTheoNguonDenItemTemplate
        {
            /// <summary>
            /// Every call creates a new tree. FindResource and FindReference run while the tree is
            /// built, so each row keeps the values they return at that moment.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Spacing is 0 so the divider sits directly under the grid. The 5-unit left and
                // right padding is taken off the row's width before the grid divides it.
                return new StackLayout
                {
                    Padding = new Thickness(5,0,5,0),
                    Spacing = 0,
                    Children = 
                    {
                        new Grid
                        {
                            // The star widths are in the ratio 2:1:1:1, so the first column gets
                            // 2/5 of the grid's width. For example, a 350-wide row minus 10 of
                            // padding leaves 340, which gives 136 for the first column and 68 for
                            // each of the others.
                            ColumnDefinitions =
                            {
                                new ColumnDefinition
                                {
                                    // This is the column that holds the icon and text pair. Its
                                    // label sets no column, so it lands here in column 0.
                                    Width = new GridLength(2, GridUnitType.Star)
                                },
                                new ColumnDefinition
                                {
                                    Width = new GridLength(1,GridUnitType.Star)
                                },
                                new ColumnDefinition
                                {
                                    Width = new GridLength(1,GridUnitType.Star)
                                },
                                new ColumnDefinition
                                {
                                    Width = new GridLength(1, GridUnitType.Star)
                                }
                            },
                            RowDefinitions =
                            {
                                new RowDefinition
                                {
                                    // The single row has a fixed height of 65, so every list row
                                    // has the same height whatever the labels contain.
                                    Height = new GridLength(65)
                                }
                            },
                            RowSpacing = 0,
                            Children = 
                            {
                                new StackLayout
                                {
                                    // The horizontal stack places the 32x32 icon to the left of
                                    // the "xuLy" label inside column 0.
                                    Orientation = StackOrientation.Horizontal,
                                    Children = 
                                    {
                                        new Image
                                        {
                                            Source = "ChiTieuHuyenXa.png",
                                            HeightRequest = 32,
                                            WidthRequest = 32,
                                            VerticalOptions = LayoutOptions.CenterAndExpand,
                                        },
                                        new Label
                                        {
                                            Style = (Style)FindResource("LabelNormal"),
                                            VerticalTextAlignment = TextAlignment.Center
                                        }.Bind(Label.TextProperty,"xuLy")
                                    }
                                },
                                new Label
                                {
                                    TextColor = (Color)FindResource("ColorGreen"),
                                    FontSize = (double)FindResource("SizeTitle_DB"),
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalOptions = LayoutOptions.EndAndExpand
                                }.Column(1)
                                .Bind(Label.TextProperty,"chuaXuLy"),
                                new Label
                                {
                                    TextColor = (Color)FindResource("ColorPrimaryHome"),
                                    FontSize = (double)FindResource("SizeTitle_DB"),
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                        GestureRecognizers = 
                                        {
                                            new TapGestureRecognizer()
                                                .Bind(TapGestureRecognizer.CommandProperty,"BindingContext.GoThongKeVBTheoNguonDen_CH",source:FindReference("listvbTL"))
                                                .Bind(TapGestureRecognizer.CommandParameterProperty,".")
                                        }
                                }.Column(2)
                                .Bind(Label.TextProperty, "chuaXuLyConHan"),
                                new Label
                                {
                                    TextColor = (Color)FindResource("ColorRed"),
                                    FontSize = (double)FindResource("SizeTitle_DB"),
                                        VerticalOptions = LayoutOptions.CenterAndExpand,
                                        HorizontalOptions = LayoutOptions.EndAndExpand,
                                        GestureRecognizers =
                                        {
                                            new TapGestureRecognizer()
                                                .Bind(TapGestureRecognizer.CommandProperty,"BindingContext.GoThongKeVBTheoNguonDen_QH",source:FindReference("listvbTL"))
                                                .Bind(TapGestureRecognizer.CommandParameterProperty,".")
                                        }
                                }.Column(3)
                                .Bind(Label.TextProperty,"chuaXuLyQuaHan")
                            }
                        },
                        new BoxView
                        {
                            HeightRequest = 1,
                            BackgroundColor = (Color)FindResource("BorderBottom"),
                            HorizontalOptions = LayoutOptions.FillAndExpand
                        }
                    }
                };
            }

            /// <summary>
            /// Returns the first match for key in the Resources of the VisualElement entries in
            /// parentValues. Entries that are not VisualElements, or whose Resources is null, are
            /// skipped. A match in an earlier entry hides the same key in later entries and in the
            /// application. Callers cast the result to Color, Style or double, so a value of
            /// another type throws at the cast.
            /// </summary>
            private object FindResource(string key)
            {
                // The search runs in the order of parentValues, so that order decides which
                // entry's resource wins.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                // This is reached only when no entry in parentValues holds the key.
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Looks up an element by its x:Name-style name through the name scopes attached to
            /// entries in parentValues. The first non-null match is returned.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var parent in parentValues)
                {
                    // An entry is used only if it is a BindableObject with an attached name scope.
                    // Every other entry is passed over.
                    if (parent is BindableObject bindable && NameScope.GetNameScope(bindable) is INameScope scope)
                    {
                        // A scope that does not know the name yields null, and the search moves on
                        // to the next entry.
                        var found = scope.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                // Null reaches the tap bindings as their source when no scope in parentValues
                // knows the name.
                return null;
            }
        }
    }
}
