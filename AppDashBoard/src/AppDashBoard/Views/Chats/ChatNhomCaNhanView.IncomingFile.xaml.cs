/*
 * Builds, in code, the list cell for an incoming file message in a chat page. The cell has a
 * circular sender avatar beside a stack that shows either the file card or a deleted-message
 * placeholder, followed by date or viewer-count details. CreateFileGrid lays out the file card and
 * wires tap and long-tap commands differently on iOS and Android. All commands are resolved
 * through the chat list's BindingContext and receive the cell's own message item as their
 * parameter. Resources are looked up first on the page and then on the application.
 */
using System;
using AppDashBoard.Effects;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using ProgressBarCustom.Control;
using Xamarin.Forms;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatNhomCaNhanView : CustomRenderers.KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Returns a new ViewCell whose bindings resolve against each message item. Paired views
        /// bind the same flag with opposite sense, so only one of each pair is visible at a time.
        /// </summary>
        private ViewCell LoadFileMessageTemplate()
        {
            // The bindings that use the list as a source reach the page's view model through its
            // BindingContext.
            var chatList = LvViewChat;
            // This converter flips a bool. It pairs the file frame with the deleted frame through
            // IsDelete, and the group details with the private date through IsGroup.
            var inverseBool = (IValueConverter)FindStaticResource("daoNguocBool");
            var detailColor = Color.FromHex("#AAB8C2");

            var avatar = new CachedImage
            {
                WidthRequest = 35,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 24),
                CacheType = CacheType.All,
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.Start,
                LoadingPlaceholder = "profile.png"
            };
            // The avatar source comes from the item's Avatar. The placeholder image shows until
            // loading finishes, and a white-bordered circle transformation is applied to the
            // result.
            avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
            avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });

            // fileGrid stays null on any platform other than iOS or Android, which leaves the file
            // frame with no content.
            Grid fileGrid = null;
            if (Device.RuntimePlatform == Device.iOS)
            {
                fileGrid = CreateFileGrid(chatList, true);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                fileGrid = CreateFileGrid(chatList, false);
            }

            var fileFrame = new Frame
            {
                Padding = new Thickness(0, 0, 5, 0),
                Margin = new Thickness(0, 0, 50, 0),
                HasShadow = false,
                CornerRadius = 10,
                Content = fileGrid
            };
            // This frame is visible when IsDelete is false, and the frame below is visible when it
            // is true.
            fileFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: inverseBool));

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
            deletedFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDelete");

            // This grid shows only for group chats. It has two auto-width columns: the date sits
            // in the default column 0 and the viewer count in column 1.
            var groupInfo = new Grid();
            groupInfo.SetBinding(VisualElement.IsVisibleProperty, "IsGroup");
            groupInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            groupInfo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var groupDate = new Label { TextColor = detailColor, FontSize = 11 };
            groupDate.SetBinding(Label.TextProperty, "StrDate");
            groupInfo.Children.Add(groupDate);

            var viewers = new Label { TextColor = detailColor, FontSize = 11 };
            // The checkCount converter decides from ViewerNumber whether the count is shown. For
            // example, a value of 3 renders as "3 người đã xem" through the string format below.
            viewers.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewerNumber", converter: (IValueConverter)FindStaticResource("checkCount")));
            Grid.SetColumn(viewers, 1);
            viewers.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
            // A single tap both runs the ViewerMessage command with the message as its parameter
            // and raises eventShowListUser, because the handler is attached to the same
            // recognizer.
            var viewersTap = CreateCommandGesture(chatList, "BindingContext.ViewerMessage");
            viewersTap.Tapped += eventShowListUser;
            viewers.GestureRecognizers.Add(viewersTap);
            groupInfo.Children.Add(viewers);

            // In private chats only the date is shown, with no viewer count.
            var privateDate = new Label { TextColor = detailColor, FontSize = 11 };
            privateDate.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup", converter: inverseBool));
            privateDate.SetBinding(Label.TextProperty, "StrDate");

            // The order of the children fixes the vertical order: file card or placeholder first,
            // then the details line.
            var content = new StackLayout
            {
                Children = { fileFrame, deletedFrame, groupInfo, privateDate }
            };

            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 5, 10),
                Children = { avatar, content }
            };

            return new ViewCell { View = row };
        }

        /// <summary>
        /// Builds the three-column file card. Column 0 holds the icon, column 1 holds the file and
        /// sender names, and the fixed 40-unit column 2 holds either the download progress or the
        /// open button.
        /// </summary>
        private Grid CreateFileGrid(BindableObject chatList, bool isIos)
        {
            var inverseBool = (IValueConverter)FindStaticResource("daoNguocBool");

            var grid = new Grid();
            // Long taps go through the effect on both platforms, calling TappedLongViewCell with
            // the message item.
            grid.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
            grid.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: chatList));
            // On Android, plain taps are also routed through the effect. On iOS, they go through a
            // tap gesture added after the columns instead.
            if (!isIos)
            {
                grid.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                grid.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: chatList));
            }
            grid.Effects.Add(new TappedAndLongTappedEffect());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            if (isIos)
            {
                grid.GestureRecognizers.Add(CreateCommandGesture(chatList, "BindingContext.TappedViewCell"));
            }

            var icon = new Label
            {
                Text = "\uE647",
                FontFamily = ChatFont.Name(FindStaticResource("Themify")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 25
            };
            grid.Children.Add(icon);

            var info = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 5)
            };
            Grid.SetColumn(info, 1);
            // There are two auto-height rows: the file name in row 0 and the sender name in row 1.
            info.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            info.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var fileName = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.Bold,
                MaxLines = 2,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            fileName.SetBinding(Label.TextProperty, "fileName");
            // A dynamic resource lets the text color follow later changes to ColorBlack.
            fileName.SetDynamicResource(Label.TextColorProperty, "ColorBlack");
            info.Children.Add(fileName);

            var senderName = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.FromHex("#8B8B8B"),
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 12
            };
            Grid.SetRow(senderName, 1);
            senderName.SetBinding(Label.TextProperty, "FullName");
            info.Children.Add(senderName);
            grid.Children.Add(info);

            var progress = new CircleProgressBarControl
            {
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(progress, 2);
            // The progress circle and the open frame both sit in column 2, and IsDownloaded
            // decides which one is visible. The circle shows while the file is not yet downloaded,
            // reading its state from IsDownloading and ProccessCurrent.
            progress.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloaded", converter: inverseBool));
            progress.SetBinding(CircleProgressBarControl.IsDownloadingProperty, "IsDownloading");
            progress.SetBinding(CircleProgressBarControl.ProgressCunrentProperty, "ProccessCurrent");
            // Tapping the progress circle runs the same TappedViewCell command as tapping the
            // card.
            progress.GestureRecognizers.Add(CreateCommandGesture(chatList, "BindingContext.TappedViewCell"));
            grid.Children.Add(progress);

            // FindStaticResource returns null when the key is absent, and unboxing null to Color
            // throws, so this resource must exist.
            var blueDetail = (Color)FindStaticResource("ColorBlueDetail");
            var openFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 10,
                BorderColor = blueDetail,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                BackgroundColor = Color.FromHex("#EFEEEE"),
                Content = new Label
                {
                    Text = "Mở",
                    TextColor = blueDetail,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                }
            };
            Grid.SetColumn(openFrame, 2);
            // The open button appears only once IsDownloaded is true.
            openFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDownloaded");
            grid.Children.Add(openFrame);

            return grid;
        }

        /// <summary>
        /// Creates a tap recognizer whose command is read from commandPath on the chat list. The
        /// "." path passes the cell's own item as the parameter, so each cell sends its own
        /// message.
        /// </summary>
        private TapGestureRecognizer CreateCommandGesture(BindableObject chatList, string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: chatList));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            return tap;
        }

        /// <summary>
        /// Looks up the page's Resources first, then the application's. It returns null when
        /// neither has the key.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            object appValue = null;
            // The null-conditional calls leave appValue as null when there is no current
            // application or it has no resources.
            Application.Current?.Resources?.TryGetValue(key, out appValue);
            return appValue;
        }
    }
}
