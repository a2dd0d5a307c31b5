/*
 * Builds the list cell for an incoming video chat message: a round sender avatar beside a column
 * that holds the video tile, the sender name, a deleted-message notice, and date and viewer-count
 * labels. Every visible value comes from bindings on the message item. Tap, long-tap and
 * viewer-list actions are bound to commands on the binding context of root's LvViewChat, with the
 * item itself as the parameter. Two platform variants of the video tile are built, and OnPlatform
 * chooses one at run time. FindResource resolves converters and styles from the page first, then
 * from the application.
 */
using System.Collections.Generic;
using AppDashBoard.Effects;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatNhomCaNhanView : global::AppDashBoard.CustomRenderers.KeyboardResizingAwareContentPage
    {
        private sealed partial class IncomingVideoTemplate
        {
            /// <summary>
            /// Returns the cell as object. Each call builds a fresh view tree, so cells never share
            /// child views.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The avatar shows profile.png until the bound image loads. It is cached in memory
                // only and downsampled to its 35x35 size.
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
                avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
                // The image is cropped to a circle with a 3-unit white border.
                avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });

                var videoGrid = new Grid();
                // The video and name rows are hidden through the daoNguocBool converter on
                // IsDelete, while deletedFrame binds IsDelete directly.
                videoGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)FindResource("daoNguocBool")));
                videoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                videoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // On the iOS variant, a tap on the frame and a long tap on the inner layout's
                // effect run two different list-level commands.
                var iosFrame = new Frame
                {
                    Padding = new Thickness(5),
                    Margin = new Thickness(0, 0, 50, 0),
                    HasShadow = false,
                    CornerRadius = 5
                };
                var iosFrameTap = new TapGestureRecognizer();
                // The source is the list view rather than the cell, so the path reaches the
                // commands on its BindingContext. The "." parameter hands the message item to the
                // command.
                iosFrameTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: root.LvViewChat));
                iosFrameTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                iosFrame.GestureRecognizers.Add(iosFrameTap);
                var iosVideoLayout = new AbsoluteLayout();
                iosVideoLayout.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                iosVideoLayout.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: root.LvViewChat));
                iosVideoLayout.Effects.Add(new TappedAndLongTappedEffect());
                // The thumbnail is added first, so the play overlay is drawn on top of it.
                iosVideoLayout.Children.Add(CreateVideoThumbnail());
                iosVideoLayout.Children.Add(CreatePlayOverlay());
                iosFrame.Content = iosVideoLayout;

                var androidFrame = new Frame
                {
                    Padding = new Thickness(5),
                    Margin = new Thickness(0, 0, 50, 0),
                    HasShadow = false,
                    CornerRadius = 5
                };
                // On Android, the effect carries both gestures: TappedCommand for a tap and
                // Command for a long tap. The frame has no separate tap recognizer.
                var androidVideoLayout = new AbsoluteLayout();
                androidVideoLayout.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                androidVideoLayout.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
                androidVideoLayout.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: root.LvViewChat));
                androidVideoLayout.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: root.LvViewChat));
                androidVideoLayout.Effects.Add(new TappedAndLongTappedEffect());
                // New thumbnail and overlay instances are created because a view can have only one
                // parent, and the iOS layout already holds the first pair.
                androidVideoLayout.Children.Add(CreateVideoThumbnail());
                androidVideoLayout.Children.Add(CreatePlayOverlay());
                androidFrame.Content = androidVideoLayout;

                var videoFrame = new OnPlatform<Frame>();
                videoFrame.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosFrame });
                videoFrame.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidFrame });
                // The cast uses OnPlatform's conversion to pick the frame for the running
                // platform. Both frames are built whatever the platform. With no explicit row, the
                // frame sits in row 0.
                videoGrid.Children.Add((Frame)videoFrame);

                var fullNameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("LabelNormal"),
                    TextColor = Color.FromHex("#8B8B8B"),
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                fullNameLabel.SetBinding(Label.TextProperty, "FullName");
                // The name goes under the video tile in the second auto-height row.
                Grid.SetRow(fullNameLabel, 1);
                videoGrid.Children.Add(fullNameLabel);

                var deletedFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(5),
                    CornerRadius = 10,
                    Content = new Label
                    {
                        Text = "Tin nhắn này đã bị xóa",
                        FontAttributes = FontAttributes.Italic,
                        TextColor = Color.Gray
                    }
                };
                // This notice takes the place of videoGrid when the message is flagged as deleted.
                deletedFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDelete");

                var infoGrid = new Grid();
                infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var dateLabel = new Label
                {
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11
                };
                dateLabel.SetBinding(Label.TextProperty, "StrDate");
                // The date sits in column 0, with the viewer count beside it in column 1.
                infoGrid.Children.Add(dateLabel);

                var viewersLabel = new Label
                {
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11
                };
                // Visibility comes from the checkCount converter applied to ViewerNumber.
                viewersLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewerNumber", converter: (IValueConverter)FindResource("checkCount")));
                Grid.SetColumn(viewersLabel, 1);
                // The format string puts the viewer count in front of fixed text.
                viewersLabel.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
                var viewersTap = new TapGestureRecognizer();
                viewersTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: root.LvViewChat));
                viewersTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                // A tap both runs the ViewerMessage command with the item and raises
                // root.eventShowListUser. The two are wired separately.
                viewersTap.Tapped += root.eventShowListUser;
                viewersLabel.GestureRecognizers.Add(viewersTap);
                infoGrid.Children.Add(viewersLabel);

                var personalDateLabel = new Label
                {
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11
                };
                // A second StrDate label whose visibility goes through daoNguocBool on IsGroup.
                personalDateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup", converter: (IValueConverter)FindResource("daoNguocBool")));
                personalDateLabel.SetBinding(Label.TextProperty, "StrDate");

                var messageLayout = new StackLayout();
                messageLayout.Children.Add(videoGrid);
                messageLayout.Children.Add(deletedFrame);
                messageLayout.Children.Add(infoGrid);
                messageLayout.Children.Add(personalDateLabel);

                // Places the avatar to the left of the message column, with 10 units of bottom
                // padding between rows.
                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(5, 0, 5, 10)
                };
                rowLayout.Children.Add(avatar);
                rowLayout.Children.Add(messageLayout);

                return new ViewCell { View = rowLayout };
            }

            /// <summary>
            /// Centers an 80x80 absolute-size clip image. With PositionProportional, only x and y
            /// (0.5, 0.5) are fractions of the layout. It is cached in memory and on disk.
            /// </summary>
            private static CachedImage CreateVideoThumbnail()
            {
                var thumbnail = new CachedImage
                {
                    Source = "VideoClip.png",
                    Aspect = Aspect.AspectFill,
                    CacheType = CacheType.All,
                    DownsampleToViewSize = true
                };
                AbsoluteLayout.SetLayoutFlags(thumbnail, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(thumbnail, new Rectangle(0.5, 0.5, 80, 80));
                return thumbnail;
            }

            /// <summary>
            /// Because the flags are All, the overlay is half of the layout's width and height,
            /// centered. In a 100x100 layout, for example, it would be 50x50 with its center at
            /// 50,50.
            /// </summary>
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
                AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0.5, 0.5, 0.5, 0.5));
                return overlay;
            }

            /// <summary>
            /// A key found in root's own resources wins over the application-wide one. Otherwise
            /// the lookup falls through to the indexer on Application.Current.Resources.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                    return value;
                return Application.Current.Resources[key];
            }
        }
    }
}
