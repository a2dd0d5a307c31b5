/*
 * Builds in code the list cell for one outgoing text message. The cell has an avatar column and a
 * content column; the content column stacks a message bubble (with an optional reply preview) or a
 * deleted-message notice above a status row. Visual elements bind to the item's own properties.
 * Taps bind to commands on the BindingContext of the element named "LvViewChat", which is looked
 * up once through root and shared by every gesture. Styles, colors and sizes come from
 * FindResource, which checks the page's resources first and then the application's, and throws
 * when a key is in neither.
 */
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatCongViecView : KeyboardResizingAwareContentPage
    {
        private sealed partial class OutgoingTextTemplate
        {
            /// <summary>
            /// Returns a fresh ViewCell on each call, so no view instance is shared between rows.
            /// The return type is object, so callers must cast it.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Each cell's BindingContext is the message item. Command bindings therefore use
                // this list as their source, and the path "BindingContext.X" reaches the list's
                // context rather than the item. If the name is not found, chatList is null and
                // those bindings fall back to the cell's own context.
                object chatList = root.FindByName<object>("LvViewChat");
                // One gray is shared by the viewer-count and date labels, so both status texts
                // match.
                Color statusColor = Color.FromHex("#AAB8C2");

                var cell = new ViewCell();

                // RightToLeft mirrors the grid, so column 0 (the 40-unit avatar) lands at the
                // right edge and the content column sits to its left. Child layouts inherit this
                // direction.
                var rowGrid = new Grid
                {
                    Padding = new Thickness(5, 0, 5, 10),
                    FlowDirection = FlowDirection.RightToLeft,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(40) },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                // EndAndExpand pins the avatar to the bottom of its row. The 24-unit bottom margin
                // lifts it above the status row so it lines up with the bubble.
                var avatar = new CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    CacheType = CacheType.All,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 0, 24),
                    LoadingPlaceholder = Xamarin.Forms.ImageSource.FromFile("profile.png"),
                    DownsampleToViewSize = true
                };
                avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
                // The circle transformation crops the loaded avatar and draws a 3-unit white
                // border.
                avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });
                rowGrid.Children.Add(avatar);

                var contentGrid = new Grid
                {
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
                };
                // Puts the bubble, the deleted notice and the status row in the content column
                // next to the avatar.
                Grid.SetColumn(contentGrid, 1);

                var bubbleFrame = new Frame
                {
                    Margin = new Thickness(24, 0, 0, 0),
                    Padding = new Thickness(10, 5, 15, 5),
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    BackgroundColor = (Color)FindResource("ColorFrameRight_Chat"),
                    CornerRadius = 15
                };
                // The bubble runs IsDelete through the daoNguocBool converter. deletedFrame binds
                // IsDelete directly. Both share row 0 of contentGrid, so these two bindings decide
                // which one shows.
                bubbleFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)FindResource("daoNguocBool")));

                var bubbleStack = new StackLayout { Spacing = 0 };

                var replyFrame = new Frame
                {
                    CornerRadius = 10,
                    Padding = new Thickness(5, 5),
                    HasShadow = false
                };
                // The reply preview appears only when the item's IsReply is true. Its background
                // color also comes from the item.
                replyFrame.SetBinding(VisualElement.IsVisibleProperty, "IsReply");
                replyFrame.SetBinding(VisualElement.BackgroundColorProperty, "ColorReply_Chat");

                var replyGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(4) }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Star }
                    }
                };
                // Tapping the reply preview runs the list context's TappedViewCell_reply command.
                // The "." binding passes the whole message item as the parameter.
                var replyTap = new TapGestureRecognizer();
                replyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell_reply", source: chatList));
                replyTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                replyGrid.GestureRecognizers.Add(replyTap);

                // Row 0 of replyGrid shows the replied-to sender's name in bold and cuts long
                // names at the tail.
                var replyNameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = 14,
                    Style = (Style)FindResource("LabelBold"),
                    HorizontalTextAlignment = PlatformTextAlignment()
                };
                replyNameLabel.SetBinding(Label.TextProperty, "FullNameReply");
                replyGrid.Children.Add(replyNameLabel);

                var replyTextLabel = new Label
                {
                    FontSize = (double)FindResource("SizeSmall"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = PlatformTextAlignment()
                };
                replyTextLabel.SetBinding(Label.TextProperty, "TextReply");
                Grid.SetRow(replyTextLabel, 1);
                replyGrid.Children.Add(replyTextLabel);

                // A 4-unit-wide bar fills column 1 and spans both reply rows.
                var replyMarker = new BoxView { BackgroundColor = (Color)FindResource("ColorBlueDetail") };
                Grid.SetColumn(replyMarker, 1);
                Grid.SetRowSpan(replyMarker, 2);
                replyGrid.Children.Add(replyMarker);

                replyFrame.Content = replyGrid;
                bubbleStack.Children.Add(replyFrame);
                // The message label goes below the reply preview inside the same bubble, so a
                // reply appears on top of the text it answers.
                bubbleStack.Children.Add(CreateMessageLabel(chatList));

                bubbleFrame.Content = bubbleStack;
                contentGrid.Children.Add(bubbleFrame);

                // The deleted notice replaces the bubble in row 0. It has a fixed 180-unit width
                // and pushes to the end side of the row.
                var deletedFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(5),
                    WidthRequest = 180,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    CornerRadius = 10
                };
                deletedFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDelete");
                deletedFrame.Content = new Label
                {
                    Text = "Tin nhắn này đã bị xóa",
                    LineBreakMode = LineBreakMode.NoWrap,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Italic,
                    Style = (Style)FindResource("LabelNormal"),
                    TextColor = Color.Gray
                };
                contentGrid.Children.Add(deletedFrame);

                // Declares six Auto columns. Only columns 0, 2 and 4 get children here, and empty
                // Auto columns take no width.
                var statusGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                // Row 1 of contentGrid puts the status line under the bubble or the deleted
                // notice.
                Grid.SetRow(statusGrid, 1);

                var viewerLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = statusColor,
                    FontSize = 11
                };
                // The checkCount converter decides from ViewerNumber whether the label shows. The
                // format inserts the number, so ViewerNumber 3 gives "3 người đã xem".
                viewerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewerNumber", converter: (IValueConverter)FindResource("checkCount")));
                viewerLabel.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
                var viewerTap = new TapGestureRecognizer();
                viewerTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: chatList));
                viewerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // This tap does two things: it runs the list context's ViewerMessage command with
                // the item as parameter, and it raises root.eventShowListUser.
                viewerTap.Tapped += root.eventShowListUser;
                viewerLabel.GestureRecognizers.Add(viewerTap);
                statusGrid.Children.Add(viewerLabel);

                var resendAnimation = new TappedViewAnimation();
                // The resend icon and the error label both take IsVisible from the same "sended"
                // property, so they appear and disappear together.
                resendAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                // The text is shown in the font that ChatFont.Name resolves from the MaterialIcons
                // resource. The 35-unit size makes this the largest element in the status row.
                var resendLabel = new Label
                {
                    Text = "refresh",
                    FontFamily = ChatFont.Name(FindResource("MaterialIcons")),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 35
                };
                Grid.SetColumn(resendLabel, 1);
                var resendTap = new TapGestureRecognizer();
                // Tapping the icon runs the list context's SendAgain command for this item.
                resendTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: chatList));
                resendTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                resendLabel.GestureRecognizers.Add(resendTap);
                resendAnimation.Content = resendLabel;
                statusGrid.Children.Add(resendAnimation);

                var errorLabel = new Label
                {
                    TextColor = Color.Red,
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = " Lỗi! Gửi lại."
                };
                errorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                Grid.SetColumn(errorLabel, 2);
                statusGrid.Children.Add(errorLabel);

                var dateLabel = new Label
                {
                    TextColor = statusColor,
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // StrDate is shown as bound, with no format applied here.
                dateLabel.SetBinding(Label.TextProperty, "StrDate");
                Grid.SetColumn(dateLabel, 4);
                statusGrid.Children.Add(dateLabel);

                contentGrid.Children.Add(statusGrid);
                rowGrid.Children.Add(contentGrid);

                cell.View = rowGrid;
                return cell;
            }

            /// <summary>
            /// Creates the message text label. A short tap and a long tap reach different
            /// list-context commands, TappedViewCell and TappedLongViewCell, and each receives the
            /// item.
            /// </summary>
            private Label CreateMessageLabel(object chatList)
            {
                var messageLabel = new Label
                {
                    FontSize = (double)FindResource("SizeNormal"),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0),
                    HorizontalTextAlignment = PlatformTextAlignment()
                };
                // ColorBlack is attached as a dynamic resource, not through FindResource. The text
                // color therefore follows later changes to that resource, and a missing key does
                // not throw.
                messageLabel.SetBinding(Label.TextProperty, "Message");
                messageLabel.SetDynamicResource(Label.TextColorProperty, "ColorBlack");
                // The long-tap command goes through the effect's attached properties on every
                // platform.
                messageLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: chatList));
                messageLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));

                // On iOS, a short tap is handled by a plain TapGestureRecognizer. On other
                // platforms, the effect's TappedCommand handles both short and long taps.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var messageTap = new TapGestureRecognizer();
                    messageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: chatList));
                    messageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    messageLabel.GestureRecognizers.Add(messageTap);
                }
                else
                {
                    messageLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: chatList));
                    messageLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                }

                // The effect is added last, after all of its attached command properties have been
                // bound.
                messageLabel.Effects.Add(new TappedAndLongTappedEffect());
                return messageLabel;
            }

            /// <summary>
            /// Gives iOS End alignment and every other platform Start alignment. The message and
            /// reply labels all use this.
            /// </summary>
            private static TextAlignment PlatformTextAlignment()
            {
                return Device.RuntimePlatform == Device.iOS ? TextAlignment.End : TextAlignment.Start;
            }

            /// <summary>
            /// Looks up the key in root's resources first and then in the application's resources,
            /// returning the first match. The callers cast the result directly: a value of the
            /// wrong type, such as an int stored under SizeNormal, throws InvalidCastException.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out object value))
                    return value;
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                // A missing key in both dictionaries stops cell creation with a
                // KeyNotFoundException that names the key.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
