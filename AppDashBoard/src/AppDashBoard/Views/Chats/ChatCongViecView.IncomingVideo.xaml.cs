/*
 * Builds in code the list cell for an incoming video message. The cell has an avatar on the left,
 * then a column with the video thumbnail and sender name, a "deleted" placeholder, and date and
 * viewer labels. Each value binds to the row item (Avatar, IsDelete, FullName, StrDate,
 * ViewerNumber, IsGroup). Taps and long presses go to commands on the binding context of the page
 * element named "LvViewChat", with the row item as the parameter. The thumbnail block is built
 * once per platform, and OnPlatform keeps the one that matches.
 */
using System.Collections.Generic;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatCongViecView : KeyboardResizingAwareContentPage
    {
        private sealed partial class IncomingVideoTemplate
        {
            /// <summary>
            /// Each call builds a new cell tree. It needs the resource keys "daoNguocBool",
            /// "LabelNormal" and "checkCount" in the page or the application; if any is missing,
            /// FindResource throws KeyNotFoundException and no cell is returned.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The commands live on the list's BindingContext, not on the row item. So the
                // command bindings below use this element as their source with a "BindingContext."
                // path, while Binding(".") passes the row item as the parameter.
                var chatList = root.FindByName<Element>("LvViewChat");
                var hintColor = Color.FromHex("#AAB8C2");

                var cell = new ViewCell();

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(5, 0, 5, 10)
                };

                // End-aligned with a 24-unit bottom margin, so the avatar sits that far above the
                // bottom of the row. It is cached in memory only and shows profile.png until the
                // bound Avatar source loads.
                var avatar = new CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.End,
                    CacheType = CacheType.Memory,
                    Margin = new Thickness(0, 0, 0, 24),
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.Start,
                    LoadingPlaceholder = "profile.png"
                };
                avatar.SetBinding(CachedImage.SourceProperty, new Binding("Avatar"));
                // Crops the avatar to a circle with a 3-unit white border.
                avatar.Transformations.Add(new CircleTransformation
                {
                    BorderSize = 3,
                    BorderHexColor = "#FFFFFF"
                });
                rowLayout.Children.Add(avatar);

                var contentLayout = new StackLayout();

                var messageGrid = new Grid();
                // Shown according to IsDelete passed through the "daoNguocBool" converter.
                // deletedFrame below binds IsDelete directly, so these two bindings together
                // decide which of the two blocks appears.
                messageGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsDelete", converter: (IValueConverter)FindResource("daoNguocBool")));
                // Two auto-height rows: the clip frame goes in row 0 by default, and the sender
                // name in row 1.
                messageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                messageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // iOS: the frame takes the tap, the clip layout the long press
                var iosFrame = CreateClipFrame();
                var iosTap = new TapGestureRecognizer();
                iosTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TappedViewCell", source: chatList));
                iosTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                iosFrame.GestureRecognizers.Add(iosTap);

                // On iOS the effect on the clip only carries the long-press command
                // (CommandProperty); the tap is handled by the gesture recognizer on the enclosing
                // frame.
                var iosClip = new AbsoluteLayout();
                iosClip.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
                iosClip.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                    new Binding("BindingContext.TappedLongViewCell", source: chatList));
                iosClip.Effects.Add(new TappedAndLongTappedEffect());
                iosClip.Children.Add(CreateClipImage());
                iosClip.Children.Add(CreatePlayOverlay());
                iosFrame.Content = iosClip;

                // Android: the effect handles both tap and long press
                var androidFrame = CreateClipFrame();
                // On Android one effect instance carries both commands: TappedViewCell through the
                // Tapped properties and TappedLongViewCell through CommandProperty, each receiving
                // the row item.
                var androidClip = new AbsoluteLayout();
                androidClip.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
                androidClip.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                androidClip.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty,
                    new Binding("BindingContext.TappedViewCell", source: chatList));
                androidClip.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                    new Binding("BindingContext.TappedLongViewCell", source: chatList));
                androidClip.Effects.Add(new TappedAndLongTappedEffect());
                androidClip.Children.Add(CreateClipImage());
                androidClip.Children.Add(CreatePlayOverlay());
                androidFrame.Content = androidClip;

                // The explicit cast on the next line turns this into the single Frame listed for
                // the running platform.
                var platformFrame = new OnPlatform<Frame>();
                platformFrame.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosFrame });
                platformFrame.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidFrame });
                messageGrid.Children.Add((Frame)platformFrame);

                var senderName = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("LabelNormal"),
                    TextColor = Color.FromHex("#8B8B8B"),
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                senderName.SetBinding(Label.TextProperty, new Binding("FullName"));
                // Row 1 places the sender name under the thumbnail.
                Grid.SetRow(senderName, 1);
                messageGrid.Children.Add(senderName);

                contentLayout.Children.Add(messageGrid);

                // Placeholder with fixed italic text, visible when IsDelete is true.
                var deletedFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(5),
                    CornerRadius = 10f,
                    Content = new Label
                    {
                        Text = "Tin nhắn này đã bị xóa",
                        FontAttributes = FontAttributes.Italic,
                        TextColor = Color.Gray
                    }
                };
                deletedFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete"));
                contentLayout.Children.Add(deletedFrame);

                // Two auto-width columns: the date in column 0 and the viewer count beside it in
                // column 1.
                var infoGrid = new Grid();
                infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var groupDate = new Label
                {
                    TextColor = hintColor,
                    FontSize = 11
                };
                groupDate.SetBinding(Label.TextProperty, new Binding("StrDate"));
                infoGrid.Children.Add(groupDate);

                var viewers = new Label
                {
                    TextColor = hintColor,
                    FontSize = 11
                };
                // Visibility comes from ViewerNumber through the "checkCount" converter. The text
                // uses a format string, so a ViewerNumber of 3 shows "3 người đã xem".
                viewers.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("ViewerNumber", converter: (IValueConverter)FindResource("checkCount")));
                viewers.SetBinding(Label.TextProperty,
                    new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
                Grid.SetColumn(viewers, 1);

                var viewersTap = new TapGestureRecognizer();
                viewersTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.ViewerMessage", source: chatList));
                viewersTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // A tap on the viewer count runs the ViewerMessage command with the row item and
                // also raises root.eventShowListUser.
                viewersTap.Tapped += root.eventShowListUser;
                viewers.GestureRecognizers.Add(viewersTap);
                infoGrid.Children.Add(viewers);

                contentLayout.Children.Add(infoGrid);

                // A second date label whose visibility is IsGroup passed through "daoNguocBool".
                // It binds the same StrDate as groupDate, which has no visibility binding.
                var singleDate = new Label
                {
                    TextColor = hintColor,
                    FontSize = 11
                };
                singleDate.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsGroup", converter: (IValueConverter)FindResource("daoNguocBool")));
                singleDate.SetBinding(Label.TextProperty, new Binding("StrDate"));
                contentLayout.Children.Add(singleDate);

                rowLayout.Children.Add(contentLayout);
                cell.View = rowLayout;
                return cell;
            }

            /// <summary>
            /// The 50-unit right margin keeps the bubble from reaching the right edge. The 5-unit
            /// padding and 5-unit corner radius frame the thumbnail.
            /// </summary>
            private static Frame CreateClipFrame()
            {
                return new Frame
                {
                    Padding = new Thickness(5),
                    Margin = new Thickness(0, 0, 50, 0),
                    HasShadow = false,
                    CornerRadius = 5f
                };
            }

            private static CachedImage CreateClipImage()
            {
                var image = new CachedImage
                {
                    Source = "VideoClip.png",
                    Aspect = Aspect.AspectFill,
                    CacheType = CacheType.All,
                    DownsampleToViewSize = true
                };
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
                // PositionProportional makes 0.5, 0.5 mean centred in the AbsoluteLayout. The 80
                // and 80 stay absolute, so the thumbnail is an 80 by 80 unit square cropped to
                // fill by AspectFill.
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 0.5, 80, 80));
                return image;
            }

            private static CachedImage CreatePlayOverlay()
            {
                var overlay = new CachedImage
                {
                    CacheType = CacheType.All,
                    Source = "icon_play_overlay.png",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
                // With AbsoluteLayoutFlags.All every bound is proportional. The overlay is centred
                // and sized to half the layout's width and height, so an 80 by 80 layout gives a
                // 40 by 40 play icon.
                AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0.5, 0.5, 0.5, 0.5));
                return overlay;
            }

            /// <summary>
            /// Looks in the page's own resources first, then in the application's if
            /// Application.Current exists. The first match wins, so a page-level key hides an
            /// application key with the same name.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (root.Resources.TryGetValue(key, out value))
                    return value;
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                // Neither dictionary has the key, so cell construction stops here with the key as
                // the exception message.
                throw new KeyNotFoundException(key);
            }
        }
    }
}
