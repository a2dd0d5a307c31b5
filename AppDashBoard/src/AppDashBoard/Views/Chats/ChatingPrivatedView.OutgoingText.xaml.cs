/*
 * Builds, in code, the list cell for a message the user sent in a private chat. The cell has an
 * avatar, an optional quoted reply, either the message bubble or a deleted-message notice, and a
 * status row with a seen mark, a resend control, error text and the date. LoadDataTemplate first
 * looks up the chat list by name, then reads styles, colours and a converter through FindResource.
 * Either lookup throws KeyNotFoundException when nothing matches. Tap and long-tap commands bind
 * to the chat list's BindingContext, and each command parameter is the cell's own bound item. The
 * item's IsReply, IsDelete, IsSeem and sended values show or hide the parts.
 */
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatingPrivatedView : AppDashBoard.CustomRenderers.KeyboardResizingAwareContentPage
    {
        private sealed partial class OutgoingTextTemplate
        {
            /// <summary>
            /// Each call builds a fresh view tree and returns it as a ViewCell typed as object. The
            /// tree is rootGrid holding the avatar and contentGrid. contentGrid holds the message
            /// or deleted frame in row 0 and statusGrid in row 1.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // chatList is the binding source for every command below, so "BindingContext.X"
                // paths resolve against the list's context rather than the message item. If no
                // name scope in parentValues knows "LvViewChat", the whole template fails here.
                object chatList = FindReference("LvViewChat");

                var avatar = new CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    CacheType = CacheType.All,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 0, 0, 24),
                    LoadingPlaceholder = "profile.png",
                    DownsampleToViewSize = true
                };
                // The image source comes from the item's Avatar property, and profile.png shows
                // while it loads. DownsampleToViewSize decodes at roughly the 35x35 request
                // instead of full size.
                avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
                // Crops the image to a circle with a 3-unit white border, after download and
                // before display.
                avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });

                var replyName = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = 14,
                    Style = (Style)FindResource("LabelBold"),
                    HorizontalTextAlignment = PlatformTextAlignment()
                };
                replyName.SetBinding(Label.TextProperty, "FullNameReply");

                var replyText = new Label
                {
                    FontSize = (double)FindResource("SizeSmall"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalTextAlignment = PlatformTextAlignment()
                };
                replyText.SetBinding(Label.TextProperty, "TextReply");
                // replyText goes to row 1, while replyName keeps the default row 0. Both stay in
                // column 0, the star column, so they take all width except the 4-unit bar column.
                Grid.SetRow(replyText, 1);

                var replyBar = new BoxView
                {
                    BackgroundColor = (Color)FindResource("ColorBlueDetail")
                };
                Grid.SetColumn(replyBar, 1);
                // Spanning both rows makes the coloured bar run the full height of the quoted name
                // and text, at the right edge of the reply grid.
                Grid.SetRowSpan(replyBar, 2);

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
                var replyTap = new TapGestureRecognizer();
                // Tapping the quoted reply runs the view model's TappedViewCell_reply. Binding the
                // parameter to "." passes the whole message item, not just its reply fields.
                replyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell_reply", source: chatList));
                replyTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                replyGrid.GestureRecognizers.Add(replyTap);
                replyGrid.Children.Add(replyName);
                replyGrid.Children.Add(replyText);
                replyGrid.Children.Add(replyBar);

                var replyFrame = new Frame
                {
                    CornerRadius = 10,
                    Padding = new Thickness(5, 5),
                    HasShadow = false,
                    Content = replyGrid
                };
                // The whole quote block hides when IsReply is false, so plain messages show only
                // messageLabel inside messageStack.
                replyFrame.SetBinding(VisualElement.IsVisibleProperty, "IsReply");
                replyFrame.SetBinding(VisualElement.BackgroundColorProperty, "ColorReply_Chat");

                var messageLabel = new Label
                {
                    FontSize = (double)FindResource("SizeNormal"),
                    TextColor = (Color)FindResource("ColorBlack"),
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0)
                };
                messageLabel.SetBinding(Label.TextProperty, "Message");
                // The long-tap command always goes through TappedAndLongTappedEffect on every
                // platform. Only the plain-tap route differs below.
                messageLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: chatList));
                messageLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                // On iOS a plain tap uses a standard TapGestureRecognizer. On other platforms the
                // tap is routed through the same effect's TappedCommand, so one effect handles
                // both gestures there.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var messageTap = new TapGestureRecognizer();
                    messageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: chatList));
                    messageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                    messageLabel.GestureRecognizers.Add(messageTap);
                }
                else
                {
                    messageLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: chatList));
                    messageLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
                }
                // The effect is attached after its attached command properties are bound, so it
                // reads them from the label it is added to.
                messageLabel.Effects.Add(new TappedAndLongTappedEffect());
                // iOS gets End and other platforms get Start. The label inherits the root grid's
                // right-to-left flow, which affects where these sides fall.
                messageLabel.HorizontalTextAlignment = PlatformTextAlignment();

                var messageStack = new StackLayout
                {
                    Spacing = 0,
                    Children = { replyFrame, messageLabel }
                };

                // The 24-unit margin sits on the left in layout terms. Under the inherited
                // right-to-left flow, it keeps the bubble away from the side opposite the avatar.
                var messageFrame = new Frame
                {
                    Margin = new Thickness(24, 0, 0, 0),
                    Padding = new Thickness(10, 5, 15, 5),
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    BackgroundColor = (Color)FindResource("ColorFrameRight_Chat"),
                    CornerRadius = 15,
                    Content = messageStack
                };
                // IsDelete goes through the daoNguocBool converter to decide this frame's
                // visibility. deletedFrame binds the raw IsDelete value, and both frames share row
                // 0 of contentGrid.
                messageFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)FindResource("daoNguocBool")));

                var deletedLabel = new Label
                {
                    Text = "Tin nhắn này đã bị xóa",
                    LineBreakMode = LineBreakMode.NoWrap,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Italic,
                    Style = (Style)FindResource("LabelNormal"),
                    TextColor = Color.Gray
                };

                var deletedFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(5),
                    WidthRequest = 180,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    CornerRadius = 10,
                    Content = deletedLabel
                };
                // Shares row 0 with messageFrame. A deleted message shows this fixed notice, 180
                // wide, in place of the bubble.
                deletedFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDelete");

                var seenLabel = new Label
                {
                    Text = "đã xem",
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromRgb(170, 184, 194),
                    FontSize = 11
                };
                // The seen label appears only while the item's IsSeem is true.
                seenLabel.SetBinding(VisualElement.IsVisibleProperty, "IsSeem");

                // The text "refresh" is drawn with the font family that ChatFont.Name returns for
                // the MaterialIcons resource.
                var refreshLabel = new Label
                {
                    Text = "refresh",
                    FontFamily = ChatFont.Name(FindResource("MaterialIcons")),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 35
                };
                // This column setting is on refreshLabel, which becomes the content of
                // resendAnimation rather than a direct child of statusGrid. So it has no effect on
                // statusGrid's columns.
                Grid.SetColumn(refreshLabel, 1);
                var refreshTap = new TapGestureRecognizer();
                // Tapping the icon runs the view model's SendAgain with the message item as
                // parameter.
                refreshTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: chatList));
                refreshTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                refreshLabel.GestureRecognizers.Add(refreshTap);

                var resendAnimation = new TappedViewAnimation();
                // Visibility follows the item's sended value two-way, the same binding errorLabel
                // uses, so the resend control and the error text appear and hide together.
                resendAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                resendAnimation.SetValue(ContentView.ContentProperty, refreshLabel);

                var errorLabel = new Label
                {
                    TextColor = Color.Red,
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = " Lỗi! Gửi lại."
                };
                errorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                Grid.SetColumn(errorLabel, 2);

                var dateLabel = new Label
                {
                    TextColor = Color.FromRgb(170, 184, 194),
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                dateLabel.SetBinding(Label.TextProperty, "StrDate");
                Grid.SetColumn(dateLabel, 4);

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
                // statusGrid becomes row 1 of contentGrid, below whichever of the message or
                // deleted frames is visible. Its six Auto columns size to their content.
                Grid.SetRow(statusGrid, 1);
                // seenLabel and resendAnimation get no column, so both land in column 0.
                // errorLabel is in column 2 and dateLabel in column 4.
                statusGrid.Children.Add(seenLabel);
                statusGrid.Children.Add(resendAnimation);
                statusGrid.Children.Add(errorLabel);
                statusGrid.Children.Add(dateLabel);

                var contentGrid = new Grid
                {
                    RowSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };
                // This column index matters only inside rootGrid, where column 1 is the Auto
                // column beside the 40-unit avatar column.
                Grid.SetColumn(contentGrid, 1);
                contentGrid.Children.Add(messageFrame);
                contentGrid.Children.Add(deletedFrame);
                contentGrid.Children.Add(statusGrid);

                var rootGrid = new Grid
                {
                    Padding = new Thickness(5, 0, 5, 10),
                    FlowDirection = FlowDirection.RightToLeft,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(40) },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                rootGrid.Children.Add(avatar);
                rootGrid.Children.Add(contentGrid);

                // The finished tree is wrapped in a ViewCell so a list view can host it as a row.
                return new ViewCell { View = rootGrid };
            }

            private static TextAlignment PlatformTextAlignment()
            {
                // Only iOS gets End; every other RuntimePlatform value gets Start.
                return Device.RuntimePlatform == Device.iOS ? TextAlignment.End : TextAlignment.Start;
            }

            /// <summary>
            /// Checks each entry of parentValues in order, skipping entries that are not
            /// BindableObjects or have no name scope. It returns the first non-null FindByName
            /// result.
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
                            return found;
                    }
                }
                // Reached only when no scope in parentValues has an element registered under the
                // name.
                throw new KeyNotFoundException("Can not find the object referenced by " + name);
            }

            /// <summary>
            /// Element-level Resources win, in parentValues order, before the application's
            /// resources are tried. The caller's cast to Style, double, Color or IValueConverter
            /// throws InvalidCastException if the stored value has another type.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object value in parentValues)
                {
                    if (value is VisualElement element && element.Resources.TryGetValue(key, out object resource))
                        return resource;
                }
                // The application-level resources are a fallback, checked only when
                // Application.Current exists.
                if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appResource))
                    return appResource;
                throw new KeyNotFoundException("StaticResource not found for key " + key);
            }
        }
    }
}
