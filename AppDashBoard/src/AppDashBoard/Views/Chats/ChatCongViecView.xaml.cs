/*
 * Builds and drives a chat screen's message list. LoadTemplates fills the page's template selector
 * with incoming and outgoing cells for text, image, video and file messages; some are built in
 * code here and some by nested partial template classes that hold a root reference to the page.
 * OnAppearing takes the view model from BindingContext and gives it a GoBottom command so it can
 * scroll the list to a given message. Item-appearing events and the scroll button share the
 * showScroll and txtNumber controls to offer a jump to the newest message. Cells bind their
 * commands through LvViewChat's BindingContext, so taps, long taps, reply taps and viewer taps
 * reach the view model with the tapped message as the parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Chats;
using AppDashBoard.ViewModels.Chats;
using System.Reactive.Linq;
using AppDashBoard.Converters;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Clipboard;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatCongViecView : KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Set on every OnAppearing from BindingContext; it becomes null when the context is not a
        /// ChatCongViecViewModel.
        /// </summary>
        private ChatCongViecViewModel viewmodel;
        /// <summary>
        /// Position of the most recently appearing item within a fresh snapshot of ItemsSource, or
        /// -1 when the item is not found in it.
        /// </summary>
        private int _lastItemAppearedIdx;

        private sealed partial class OutgoingTextTemplate { internal ChatCongViecView root; }
        private sealed partial class IncomingVideoTemplate { internal ChatCongViecView root; }
        private sealed partial class IncomingFileTemplate { internal ChatCongViecView root; }

        /// <summary>Puts the message cells built in code into the page's template selector.</summary>
        private void LoadTemplates()
        {
            // The selector must already be declared in the page's Resources under this key; the
            // cast fails if it is missing or of another type.
            var selector = (CustomCell.ChatTemplateSelector)Resources["MessageTemplateSelector"];
            // Entries wrapped in a lambda build a new cell each time the template is used.
            selector.incomingDataTemplate = new DataTemplate(() => CreateOtherMessageCell());
            selector.outgoingDataTemplate = new DataTemplate(() => new OutgoingTextTemplate { root = this }.LoadDataTemplate());
            selector.incomingDataTemplate_img = new DataTemplate(() => CreateImageMessageCell());
            // Unlike the lambda-wrapped entries, this one and the outgoing video and file entries
            // take a DataTemplate returned by a single call made when LoadTemplates runs.
            selector.outgoingDataTemplate_img = CreateOutgoingImageMessageTemplate();
            selector.incomingDataTemplate_video = new DataTemplate(() => new IncomingVideoTemplate { root = this }.LoadDataTemplate());
            selector.outgoingDataTemplate_video = LoadDataTemplate();
            selector.incomingDataTemplate_file = new DataTemplate(() => new IncomingFileTemplate { root = this }.LoadDataTemplate());
            selector.outgoingDataTemplate_file = CreateOutgoingFileTemplate();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reassigned on each appearance, so a BindingContext changed while the page was hidden
            // is picked up here.
            viewmodel = BindingContext as ChatCongViecViewModel;
            if (viewmodel != null)
            {
                // The view model calls this command with a message to scroll to; a null message is
                // ignored.
                viewmodel.GoBottom = new Command<ListMessageDetail>(item =>
                {
                    if (item != null)
                        Device.BeginInvokeOnMainThread(() => LvViewChat.ScrollTo(item, ScrollToPosition.End, false));
                });
            }
        }

        private void LvViewChat_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // The list is copied on every appearing event so that IndexOf and Count come from the
            // same snapshot.
            var ls = (LvViewChat?.ItemsSource as IEnumerable<ListMessageDetail>)?.ToList();
            if (ls != null)
            {
                _lastItemAppearedIdx = ls.IndexOf((ListMessageDetail)e.Item);
                // The thresholds leave a gap between them. With 50 items, index 36 or lower shows
                // the button, index 47 or higher hides it and resets the counter, and indices 37
                // to 46 leave the state unchanged, which keeps the button from flickering near the
                // end.
                if (_lastItemAppearedIdx < ls.Count - 13)
                {
                    showScroll.IsVisible = true;
                }
                else if (_lastItemAppearedIdx >= ls.Count - 3)
                {
                    showScroll.IsVisible = false;
                    txtNumber.IsVisible = false;
                    // The counter is reset together with its visibility, so it restarts at zero
                    // the next time it is shown.
                    txtNumber.Text = "0";
                }
            }
        }

        private void GoScrollBottom(object sender, EventArgs e)
        {
            var ls = (LvViewChat.ItemsSource as IEnumerable<ListMessageDetail>)?.ToList();
            // An empty or null source skips the scroll, but the button and counter are still
            // hidden and reset below.
            if (ls?.Count > 0)
            {
                LvViewChat.ScrollTo(ls[ls.Count - 1], ScrollToPosition.End, false);
            }
            showScroll.IsVisible = false;
            txtNumber.IsVisible = false;
            txtNumber.Text = "0";
        }

        private void click_Chonfile(object sender, EventArgs e)
        {
            // Toggles the file-choice panel, so a second tap on the same button closes it.
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }

        private void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }

        private void LvViewChat_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap on any list row closes the file and viewer panels and dismisses the keyboard.
            Hide_KeyBoard(sender, e);
        }

        private void Hide_KeyBoard(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
            frameViewer.IsVisible = false;
            // If no platform implementation of IHideKeyboard is registered, Get returns null and
            // the keyboard is left as it is.
            DependencyService.Get<IHideKeyboard>()?.OnHide(true);
        }

        /// <summary>Shows or hides the list of who has seen a message (the view model fills it on ViewerMessage).</summary>
        private void eventShowListUser(object sender, EventArgs e)
        {
            frameViewer.IsVisible = !frameViewer.IsVisible;
        }

        private object GetResource(string key)
        {
            // Looks in the page's resources first, then in the application's; the application
            // indexer throws KeyNotFoundException when the key is in neither.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private ViewCell CreateOtherMessageCell()
        {
            // The avatar is cached on disk, downsampled to its 35-unit size, and shows profile.png
            // while loading; the bottom margin and End alignment place it near the bottom of the
            // message column.
            var avatar = new CachedImage
            {
                WidthRequest = 35,
                HeightRequest = 35,
                CacheType = CacheType.Disk,
                Margin = new Thickness(0, 0, 0, 24),
                VerticalOptions = LayoutOptions.End,
                DownsampleToViewSize = true,
                LoadingPlaceholder = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("profile.png")
            };
            avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
            // Crops the avatar to a circle with a white border of 3.
            avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });

            // Draws a narrow accent bar down the 4-unit first column, spanning both reply rows.
            var replyLine = new BoxView
            {
                BackgroundColor = (Color)GetResource("ColorBlueDetail")
            };
            Grid.SetColumn(replyLine, 0);
            Grid.SetRowSpan(replyLine, 2);

            var replyName = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 14,
                Style = (Style)GetResource("LabelBold")
            };
            replyName.SetBinding(Label.TextProperty, "FullNameReply");
            Grid.SetColumn(replyName, 1);

            var replyText = new Label
            {
                FontSize = (double)GetResource("SizeSmall"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            replyText.SetBinding(Label.TextProperty, "TextReply");
            Grid.SetColumn(replyText, 1);
            Grid.SetRow(replyText, 1);

            var replyGrid = new Grid
            {
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(4) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            var replyTap = new TapGestureRecognizer();
            // The cell's own BindingContext is the message, so the command is taken from the
            // list's BindingContext and the "." parameter passes the message itself.
            replyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell_reply", source: LvViewChat));
            replyTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            replyGrid.GestureRecognizers.Add(replyTap);
            replyGrid.Children.Add(replyLine);
            replyGrid.Children.Add(replyName);
            replyGrid.Children.Add(replyText);

            var replyFrame = new Frame
            {
                BackgroundColor = (Color)GetResource("ColorReply_Chat"),
                CornerRadius = 10,
                Padding = new Thickness(5, 5),
                HasShadow = false,
                Content = replyGrid
            };
            // The whole quoted-reply block is visible only when the message's IsReply is true.
            replyFrame.SetBinding(IsVisibleProperty, "IsReply");

            // Android uses the effect's tap command, while iOS below uses a TapGestureRecognizer;
            // both labels keep the long-tap binding set in CreateMessageLabel.
            var androidMessage = CreateMessageLabel();
            androidMessage.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            androidMessage.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
            androidMessage.Effects.Add(new TappedAndLongTappedEffect());

            var iosMessage = CreateMessageLabel();
            var messageTap = new TapGestureRecognizer();
            messageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            messageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            iosMessage.GestureRecognizers.Add(messageTap);
            iosMessage.Effects.Add(new TappedAndLongTappedEffect());

            // The two labels are separate instances because a view can have only one parent; the
            // cast to Label picks the one matching the running platform.
            var messageLabel = new OnPlatform<Label>
            {
                Platforms =
                {
                    new On { Platform = new List<string> { "Android" }, Value = androidMessage },
                    new On { Platform = new List<string> { "iOS" }, Value = iosMessage }
                }
            };

            var bubbleContent = new StackLayout { Spacing = 0 };
            bubbleContent.Children.Add(replyFrame);
            bubbleContent.Children.Add((Label)messageLabel);

            var bubble = new Frame
            {
                Padding = new Thickness(10, 5, 15, 5),
                Margin = new Thickness(0, 0, 50, 0),
                HasShadow = false,
                CornerRadius = 10,
                Content = bubbleContent
            };
            // The bubble and the deleted-message frame both follow IsDelete, the bubble through
            // the daoNguocBool converter and the frame directly.
            bubble.SetBinding(IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)GetResource("daoNguocBool")));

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
            deletedFrame.SetBinding(IsVisibleProperty, "IsDelete");

            var senderName = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)GetResource("LabelNormal"),
                TextColor = Color.FromHex("#8B8B8B"),
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Start
            };
            senderName.SetBinding(Label.TextProperty, "FullName");

            var dateLabel = new Label
            {
                TextColor = Color.FromHex("#AAB8C2"),
                FontSize = 11
            };
            dateLabel.SetBinding(Label.TextProperty, "StrDate");

            var viewerLabel = new Label
            {
                TextColor = Color.FromHex("#AAB8C2"),
                FontSize = 11
            };
            // ViewerNumber drives both visibility, through the checkCount converter, and the text,
            // formatted into the viewer count string.
            viewerLabel.SetBinding(IsVisibleProperty, new Binding("ViewerNumber", converter: (IValueConverter)GetResource("checkCount")));
            Grid.SetColumn(viewerLabel, 1);
            viewerLabel.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
            var viewerTap = new TapGestureRecognizer();
            viewerTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: LvViewChat));
            viewerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            // A tap both runs the view model's ViewerMessage command and toggles frameViewer
            // through eventShowListUser.
            viewerTap.Tapped += eventShowListUser;
            viewerLabel.GestureRecognizers.Add(viewerTap);

            var infoGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            // The date sits in the default first column and the viewer count in the second, side
            // by side under the sender name.
            infoGrid.Children.Add(dateLabel);
            infoGrid.Children.Add(viewerLabel);

            var messageColumn = new StackLayout { Spacing = 0 };
            Grid.SetColumn(messageColumn, 1);
            // Top-to-bottom order: the bubble or the deleted notice, then the sender name, then
            // the date and viewer row.
            messageColumn.Children.Add(bubble);
            messageColumn.Children.Add(deletedFrame);
            messageColumn.Children.Add(senderName);
            messageColumn.Children.Add(infoGrid);

            var rootGrid = new Grid
            {
                Padding = new Thickness(5, 0, 5, 10),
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
            rootGrid.Children.Add(messageColumn);

            return new ViewCell { View = rootGrid };
        }

        private Label CreateMessageLabel()
        {
            // The SizeNormal resource must hold a double, or the unboxing cast throws.
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = (double)GetResource("SizeNormal")
            };
            label.SetBinding(Label.TextProperty, "Message");
            // A dynamic resource, so the text colour follows later changes to ColorBlack.
            label.SetDynamicResource(Label.TextColorProperty, "ColorBlack");
            // Long taps go to TappedLongViewCell on the list's view model, with the message as the
            // parameter.
            label.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
            label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            return label;
        }
    }
}
