/*
 * Builds, in code, a ViewCell that shows one chat message as a bubble beside a round avatar. The
 * bubble holds an optional reply preview and the message text, and a placeholder replaces it when
 * the item is marked deleted; below sits a status row with a viewer count, a resend icon, error
 * text and the date. Every element binds to the cell's own item, except the commands, which are
 * read from the chat list view's BindingContext and receive the item itself as parameter. Colors,
 * sizes, styles and converters come from GetStaticResource, which tries the page's resources
 * before the application's. Platform-specific labels and alignments are picked through OnPlatform
 * conversions.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatNhomCaNhanView : AppDashBoard.CustomRenderers.KeyboardResizingAwareContentPage
    {
        private sealed partial class OutgoingTextTemplate
        {
            internal object LoadDataTemplate()
            {
                // The list view is kept only as a Binding source: a binding with source listView
                // and path BindingContext.X resolves X on the list's view model, not on the
                // message item that is the cell's BindingContext.
                object listView = root.LvViewChat;

                var cell = new ViewCell();

                // Right-to-left flow puts column 0, the 40-wide avatar column, on the right and
                // the auto-sized content column to its left; child grids inherit this direction.
                var cellGrid = new Grid
                {
                    Padding = new Thickness(5, 0, 5, 10),
                    FlowDirection = Xamarin.Forms.FlowDirection.RightToLeft,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
                cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // Cached in memory and on disk and decoded at the 35-unit view size; profile.png
                // shows while the bound Avatar source loads. EndAndExpand with a 24 bottom margin
                // places it near the bottom of the cell, lifted off the bottom edge.
                var avatar = new FFImageLoading.Forms.CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    CacheType = FFImageLoading.Cache.CacheType.All,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 0, 24),
                    LoadingPlaceholder = "profile.png",
                    DownsampleToViewSize = true
                };
                avatar.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "Avatar");
                // Crops the loaded image to a circle with a 3-pixel white ring.
                avatar.Transformations.Add(new FFImageLoading.Transformations.CircleTransformation
                {
                    BorderSize = 3,
                    BorderHexColor = "#FFFFFF"
                });
                cellGrid.Children.Add(avatar);

                // Row 0 holds the message frame and the deleted frame on top of each other; row 1
                // holds the status row.
                var contentGrid = new Grid { RowSpacing = 0 };
                Grid.SetColumn(contentGrid, 1);
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var messageFrame = new Frame
                {
                    Margin = new Thickness(24, 0, 0, 0),
                    Padding = new Thickness(10, 5, 15, 5),
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    BackgroundColor = (Color)GetStaticResource("ColorFrameRight_Chat"),
                    CornerRadius = 15
                };
                // Visibility is the item's IsDelete passed through the daoNguocBool converter,
                // while deletedFrame binds IsDelete directly, so the same flag decides which of
                // the two overlapping frames is shown.
                messageFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)GetStaticResource("daoNguocBool")));

                var messageStack = new StackLayout { Spacing = 0 };

                // Quoted-message preview, shown only when IsReply is true; its background color
                // comes from the item rather than from a resource.
                var replyFrame = new Frame
                {
                    CornerRadius = 10,
                    Padding = new Thickness(5, 5),
                    HasShadow = false
                };
                replyFrame.SetBinding(VisualElement.IsVisibleProperty, "IsReply");
                replyFrame.SetBinding(VisualElement.BackgroundColorProperty, "ColorReply_Chat");

                var replyGrid = new Grid { RowSpacing = 0 };
                var replyTap = new TapGestureRecognizer();
                // Tapping the preview runs the view model's TappedViewCell_reply with the message
                // item.
                replyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell_reply", source: listView));
                replyTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                replyGrid.GestureRecognizers.Add(replyTap);
                replyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The fixed 4-unit column holds the colored bar that spans both rows; under the
                // inherited right-to-left flow it lies to the left of the name and text.
                replyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4) });
                replyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                replyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                var replyNameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = 14,
                    Style = (Style)GetStaticResource("LabelBold"),
                    HorizontalTextAlignment = PlatformTextAlignment()
                };
                replyNameLabel.SetBinding(Label.TextProperty, "FullNameReply");
                replyGrid.Children.Add(replyNameLabel);

                var replyTextLabel = new Label
                {
                    FontSize = (double)GetStaticResource("SizeSmall"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = PlatformTextAlignment()
                };
                replyTextLabel.SetBinding(Label.TextProperty, "TextReply");
                Grid.SetRow(replyTextLabel, 1);
                replyGrid.Children.Add(replyTextLabel);

                var replyBar = new BoxView
                {
                    BackgroundColor = (Color)GetStaticResource("ColorBlueDetail")
                };
                Grid.SetColumn(replyBar, 1);
                Grid.SetRowSpan(replyBar, 2);
                replyGrid.Children.Add(replyBar);

                replyFrame.Content = replyGrid;
                messageStack.Children.Add(replyFrame);

                // Android label: the custom effect handles both the long press
                // (TappedLongViewCell) and the plain tap (TappedViewCell), each given the item.
                var androidMessageLabel = CreateMessageLabel();
                androidMessageLabel.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: listView));
                androidMessageLabel.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandParameterProperty, ".");
                androidMessageLabel.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: listView));
                androidMessageLabel.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
                androidMessageLabel.Effects.Add(new AppDashBoard.Effects.TappedAndLongTappedEffect());
                androidMessageLabel.HorizontalTextAlignment = PlatformTextAlignment();

                // iOS label: the effect is bound only for the long press, and a
                // TapGestureRecognizer carries the plain tap to TappedViewCell instead.
                var iosMessageLabel = CreateMessageLabel();
                iosMessageLabel.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: listView));
                iosMessageLabel.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandParameterProperty, ".");
                var iosMessageTap = new TapGestureRecognizer();
                iosMessageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: listView));
                iosMessageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                iosMessageLabel.GestureRecognizers.Add(iosMessageTap);
                iosMessageLabel.Effects.Add(new AppDashBoard.Effects.TappedAndLongTappedEffect());
                iosMessageLabel.HorizontalTextAlignment = PlatformTextAlignment();

                // Both labels are built on every call; the cast below converts the OnPlatform to
                // the one whose platform name matches the running platform, so only that label
                // enters the bubble.
                var messageLabel = new OnPlatform<Label>();
                messageLabel.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidMessageLabel });
                messageLabel.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosMessageLabel });
                messageStack.Children.Add((Label)messageLabel);

                messageFrame.Content = messageStack;
                contentGrid.Children.Add(messageFrame);

                // Fixed 180-wide placeholder frame with gray italic text, shown when IsDelete is
                // true.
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

                var deletedLabel = new Label
                {
                    Text = "Tin nhắn này đã bị xóa",
                    LineBreakMode = LineBreakMode.NoWrap,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Italic,
                    Style = (Style)GetStaticResource("LabelNormal"),
                    TextColor = Color.Gray
                };
                deletedFrame.Content = deletedLabel;
                contentGrid.Children.Add(deletedFrame);

                // Six auto columns: the viewer label and the resend view sit in column 0, the
                // error text in column 2 and the date in column 4, while columns 1, 3 and 5 stay
                // empty.
                var statusGrid = new Grid();
                Grid.SetRow(statusGrid, 1);
                for (int column = 0; column < 6; column++)
                {
                    statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                }

                var viewerLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11
                };
                // Visibility comes from ViewerNumber through the checkCount converter; the text
                // formats the same number with the stringFormat.
                viewerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewerNumber", converter: (IValueConverter)GetStaticResource("checkCount")));
                viewerLabel.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
                var viewerTap = new TapGestureRecognizer();
                viewerTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: listView));
                viewerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                // One tap both runs the ViewerMessage command with the item and raises the page's
                // eventShowListUser handler.
                viewerTap.Tapped += root.eventShowListUser;
                viewerLabel.GestureRecognizers.Add(viewerTap);
                statusGrid.Children.Add(viewerLabel);

                var resendView = new AppDashBoard.Extensions.TappedViewAnimation();
                // The binding is one-way from the item's sended value with no converter, the same
                // binding errorLabel uses, so the resend icon and the error text appear and
                // disappear together.
                resendView.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.OneWay));

                // The font family is derived by ChatFont.Name from the MaterialIcons resource, and
                // the word refresh is drawn in that icon font.
                var resendLabel = new Label
                {
                    Text = "refresh",
                    FontFamily = ChatFont.Name(GetStaticResource("MaterialIcons")),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 35
                };
                var resendTap = new TapGestureRecognizer();
                // Tapping the icon runs SendAgain on the view model with the message item.
                resendTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: listView));
                resendTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                resendLabel.GestureRecognizers.Add(resendTap);
                resendView.Content = resendLabel;
                statusGrid.Children.Add(resendView);

                var errorLabel = new Label
                {
                    TextColor = Color.Red,
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = " Lỗi! Gửi lại."
                };
                errorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.OneWay));
                Grid.SetColumn(errorLabel, 2);
                statusGrid.Children.Add(errorLabel);

                var dateLabel = new Label
                {
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(dateLabel, 4);
                // The date text comes preformatted from the item's StrDate.
                dateLabel.SetBinding(Label.TextProperty, "StrDate");
                statusGrid.Children.Add(dateLabel);

                contentGrid.Children.Add(statusGrid);
                cellGrid.Children.Add(contentGrid);

                // A new cell tree is built on each call, so no view is shared between cells.
                cell.View = cellGrid;
                return cell;
            }

            /// <summary>
            /// Creates the common base of both platform message labels, bound to the item's
            /// Message.
            /// </summary>
            private Label CreateMessageLabel()
            {
                var label = new Label
                {
                    FontSize = (double)GetStaticResource("SizeNormal"),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0)
                };
                label.SetBinding(Label.TextProperty, "Message");
                // Dynamic resource, unlike the GetStaticResource values read once at build time,
                // so a later change to ColorBlack in the resources recolors existing labels.
                label.SetDynamicResource(Label.TextColorProperty, "ColorBlack");
                return label;
            }

            /// <summary>
            /// Converts a new OnPlatform on each call, giving Start on Android and End on iOS for
            /// the reply and message labels.
            /// </summary>
            private static TextAlignment PlatformTextAlignment()
            {
                return new OnPlatform<TextAlignment>
                {
                    Android = TextAlignment.Start,
                    iOS = TextAlignment.End
                };
            }

            /// <summary>
            /// Looks up key in the page's resources first, then falls back to the application's
            /// dictionary, whose indexer throws KeyNotFoundException if neither holds the key; the
            /// callers' casts throw InvalidCastException if the value has another type.
            /// </summary>
            private object GetStaticResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out object value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
