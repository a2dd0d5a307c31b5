/*
 * Builds, in code, the list-row cell for an outgoing video message in the chat list. It returns a
 * fresh ViewCell each call: a thumbnail with a play overlay, a deleted-message notice, a status
 * row (viewer count, resend control, error text, time) and a round avatar on the right. Row
 * bindings read properties of the row item. Command bindings are sourced from the chat list so
 * that they reach its BindingContext, while the row item itself is passed as CommandParameter.
 * Converters and the icon font are looked up by key through FindResource, first in parentValues
 * and then in the application resources.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using AppDashBoard.Converters;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatNhomCaNhanView : KeyboardResizingAwareContentPage
    {
        private sealed partial class OutgoingVideoTemplate
        {
            /// <summary>
            /// Every call builds a new, independent element tree; nothing is cached or shared
            /// between rows except the converter resources found by key.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Used only as the Source of command bindings, so that paths like
                // BindingContext.TappedViewCell resolve against the list's context instead of the
                // row item.
                object listView = root.LvViewChat;

                ViewCell viewCell = new ViewCell();

                // Outer grid: column 0 takes the remaining width for the message content, and
                // column 1 is a fixed 40 wide for the avatar.
                Grid grid3 = new Grid
                {
                    Padding = new Thickness(5.0, 0.0, 5.0, 10.0),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                grid3.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid3.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid3.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40.0) });

                // Two auto rows: row 0 holds either the video bubble or the deleted notice, and
                // row 1 holds the status row.
                Grid grid2 = new Grid { HorizontalOptions = LayoutOptions.EndAndExpand };
                grid2.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid2.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                StackLayout stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                // The converter comes from the resource key daoNguocBool. If the key is missing,
                // the as-cast yields null and the binding passes IsDelete through unconverted.
                stackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: FindResource("daoNguocBool") as IValueConverter));

                ActivityView activityView = new ActivityView
                {
                    HeightRequest = 40.0,
                    WidthRequest = 40.0,
                    VerticalOptions = LayoutOptions.Center
                };
                // The spinner's running state and its visibility share the same binding, so it is
                // shown exactly while it animates.
                activityView.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
                activityView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
                stackLayout.Children.Add(activityView);

                Frame frame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(5.0),
                    CornerRadius = 5f
                };
                // Long-tap is handled by the custom effect and plain tap by the gesture
                // recognizer. Both pass the row item as parameter.
                frame.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
                frame.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: listView));
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: listView));
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tapGestureRecognizer);
                frame.Effects.Add(new TappedAndLongTappedEffect());

                AbsoluteLayout absoluteLayout = new AbsoluteLayout();
                CachedImage cachedImage = new CachedImage
                {
                    Source = "VideoClip.png",
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true,
                    CacheType = CacheType.Memory
                };
                // PositionProportional with bounds (0.5, 0.5, 80, 80) centers the thumbnail at a
                // fixed 80 by 80 size.
                AbsoluteLayout.SetLayoutFlags(cachedImage, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(cachedImage, new Rectangle(0.5, 0.5, 80.0, 80.0));
                absoluteLayout.Children.Add(cachedImage);
                CachedImage cachedImage2 = new CachedImage
                {
                    CacheType = CacheType.All,
                    Source = "icon_play_overlay.png",
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // With AbsoluteLayoutFlags.All, every bound is proportional. In an 80 by 80 layout
                // the overlay is 40 by 40 and is placed at (80 − 40) × 0.5 = 20 on each axis, so
                // it sits centered over the thumbnail.
                AbsoluteLayout.SetLayoutFlags(cachedImage2, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(cachedImage2, new Rectangle(0.5, 0.5, 0.5, 0.5));
                absoluteLayout.Children.Add(cachedImage2);
                frame.Content = absoluteLayout;

                // Second variant of the same bubble. Here both tap and long-tap go through the
                // effect attached to the inner layout, and the frame has no gesture recognizer.
                Frame frame2 = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(5.0),
                    CornerRadius = 5f
                };
                AbsoluteLayout absoluteLayout2 = new AbsoluteLayout();
                absoluteLayout2.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
                absoluteLayout2.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                absoluteLayout2.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: listView));
                absoluteLayout2.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: listView));
                absoluteLayout2.Effects.Add(new TappedAndLongTappedEffect());
                CachedImage cachedImage3 = new CachedImage
                {
                    Source = "VideoClip.png",
                    Aspect = Aspect.AspectFill,
                    DownsampleToViewSize = true,
                    CacheType = CacheType.Memory
                };
                AbsoluteLayout.SetLayoutFlags(cachedImage3, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(cachedImage3, new Rectangle(0.5, 0.5, 80.0, 80.0));
                absoluteLayout2.Children.Add(cachedImage3);
                CachedImage cachedImage4 = new CachedImage
                {
                    CacheType = CacheType.All,
                    Source = "icon_play_overlay.png",
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                AbsoluteLayout.SetLayoutFlags(cachedImage4, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(cachedImage4, new Rectangle(0.5, 0.5, 0.5, 0.5));
                absoluteLayout2.Children.Add(cachedImage4);
                frame2.Content = absoluteLayout2;

                // Both frames are built, but the conversion to Frame keeps only the value
                // registered for the running platform: the iOS variant or the Android variant.
                OnPlatform<Frame> onPlatform = new OnPlatform<Frame>();
                onPlatform.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = frame });
                onPlatform.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = frame2 });
                stackLayout.Children.Add((Frame)onPlatform);
                grid2.Children.Add(stackLayout);

                Frame frame3 = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(5.0),
                    CornerRadius = 10f
                };
                // Placed in the same cell as the video bubble's stack (row 0). The two IsDelete
                // bindings decide which of them is visible.
                frame3.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete"));
                Label label = new Label
                {
                    Text = "Tin nhắn này đã bị xóa",
                    FontAttributes = FontAttributes.Italic,
                    TextColor = Color.Gray
                };
                frame3.Content = label;
                grid2.Children.Add(frame3);

                // Six auto-width columns. Only columns 0, 2 and 4 receive children, so the other
                // columns have no content to size them.
                Grid grid = new Grid();
                Grid.SetRow(grid, 1);
                for (int column = 0; column < 6; column++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                }

                Label label2 = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromRgb(170, 184, 194),
                    FontSize = 11.0
                };
                // Visibility uses the converter under key checkCount. Without that resource the
                // binding is unconverted.
                label2.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewerNumber", converter: FindResource("checkCount") as IValueConverter));
                // For ViewerNumber 3 the text becomes "3 người đã xem".
                label2.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
                TapGestureRecognizer tapGestureRecognizer2 = new TapGestureRecognizer();
                tapGestureRecognizer2.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: listView));
                tapGestureRecognizer2.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // A tap both executes the bound ViewerMessage command and raises the page's
                // eventShowListUser handler.
                tapGestureRecognizer2.Tapped += root.eventShowListUser;
                label2.GestureRecognizers.Add(tapGestureRecognizer2);
                grid.Children.Add(label2);

                // No column is set, so this lands in column 0, the same cell as the viewer-count
                // label.
                TappedViewAnimation tappedViewAnimation = new TappedViewAnimation();
                // Bound directly to the item's sended property, with no converter, in TwoWay mode.
                tappedViewAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                // The icon font resource is passed to ChatFont.Name to get the font family, and
                // the label text "refresh" is rendered in that font.
                object iconFont = FindResource("MaterialIcons");
                Label label3 = new Label
                {
                    Text = "refresh",
                    FontFamily = ChatFont.Name(iconFont),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 35.0
                };
                TapGestureRecognizer tapGestureRecognizer3 = new TapGestureRecognizer();
                // Resend is routed to the list's SendAgain command with the failed row item as
                // parameter.
                tapGestureRecognizer3.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: listView));
                tapGestureRecognizer3.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                label3.GestureRecognizers.Add(tapGestureRecognizer3);
                tappedViewAnimation.Content = label3;
                grid.Children.Add(tappedViewAnimation);

                Label label4 = new Label
                {
                    TextColor = Color.Red,
                    FontSize = 11.0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = " Lỗi! Gửi lại."
                };
                // Same binding as the resend control, so the error text and the refresh icon
                // appear and disappear together.
                label4.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                Grid.SetColumn(label4, 2);
                grid.Children.Add(label4);

                Label label5 = new Label
                {
                    TextColor = Color.FromRgb(170, 184, 194),
                    FontSize = 11.0,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(label5, 4);
                // The displayed time is the item's preformatted StrDate string; no formatting is
                // applied here.
                label5.SetBinding(Label.TextProperty, new Binding("StrDate"));
                grid.Children.Add(label5);

                grid2.Children.Add(grid);
                grid3.Children.Add(grid2);

                // The bottom margin of 24 lifts the avatar 24 units above the bottom of its cell.
                // The placeholder image shows until the bound Avatar source loads.
                CachedImage cachedImage5 = new CachedImage
                {
                    WidthRequest = 35.0,
                    HeightRequest = 35.0,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0.0, 0.0, 0.0, 24.0),
                    CacheType = CacheType.Memory,
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    LoadingPlaceholder = "profile.png"
                };
                // Column 1 is the fixed 40-wide column of the outer grid, leaving room for the
                // 35-wide avatar.
                Grid.SetColumn(cachedImage5, 1);
                cachedImage5.SetBinding(CachedImage.SourceProperty, new Binding("Avatar"));
                // The circle crop adds a 3-unit white border around the avatar.
                cachedImage5.Transformations.Add(new CircleTransformation
                {
                    BorderSize = 3.0,
                    BorderHexColor = "#FFFFFF"
                });
                grid3.Children.Add(cachedImage5);

                // The cell's View is assigned only after the whole tree is assembled.
                viewCell.View = grid3;
                return viewCell;
            }

            /// <summary>
            /// Returns the first value found for the key, or null when no source has it. Callers
            /// cast with as, so a missing or wrongly typed resource becomes a null converter rather
            /// than an exception.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    // parentValues is searched in its stored order, and the first VisualElement
                    // whose Resources contains the key wins. Non-VisualElement entries are
                    // skipped.
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                }
                // Application-level resources are the fallback, checked only after no parent
                // supplied the key.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                {
                    return appValue;
                }
                return null;
            }
        }
    }
}
