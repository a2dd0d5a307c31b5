/*
 * Builds, in code, a right-aligned chat list cell for a file message, with the page's own
 * resources taking priority over application-wide ones. BuildFileRightCell is the entry point: it
 * asks BuildFileRow for the platform-specific row, wraps it in a bubble, and adds a
 * deleted-message placeholder, a status line and an avatar. Every element binds to properties of
 * the message item that is the cell's binding context. Commands are read from the BindingContext
 * of LvViewChat, so that list and its context must be set before taps fire, and "." passes the
 * tapped message item as the parameter.
 */
using System;
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using AppDashBoard.ViewModels.Chats;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Plugin.Media.Abstractions;
using ProgressBarCustom.Control;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatNhomCaNhanView : CustomRenderers.KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Looks the key up in the page's Resources first and falls back to
        /// Application.Current.Resources, whose indexer throws KeyNotFoundException when the key is
        /// in neither dictionary.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Returns a new recognizer on each call because a recognizer is added to one view's
        /// GestureRecognizers; BuildFileRow adds one to the row on iOS and one to the progress
        /// control.
        /// </summary>
        private TapGestureRecognizer CreateTappedViewCellGesture()
        {
            var tap = new TapGestureRecognizer();
            // The cell's binding context is the message item, so the command is read from the
            // list's BindingContext instead.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            return tap;
        }

        /// <summary>
        /// Lays out three columns: an Auto column for the activity spinner, a Star column for the
        /// file name, and a fixed 40-unit column shared by the progress control and the open
        /// button.
        /// </summary>
        private Grid BuildFileRow(bool isIos)
        {
            var row = new Grid
            {
                ColumnSpacing = 3,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(40) }
                }
            };
            row.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
            // On iOS the effect handles only the long tap, and a plain TapGestureRecognizer
            // handles the short tap. On Android the same effect handles both, through its
            // TappedCommand properties.
            if (isIos)
            {
                row.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                row.Effects.Add(new TappedAndLongTappedEffect());
                row.GestureRecognizers.Add(CreateTappedViewCellGesture());
            }
            else
            {
                row.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                row.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                row.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                row.Effects.Add(new TappedAndLongTappedEffect());
            }

            var activity = new ActivityView
            {
                HeightRequest = 40,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.Center
            };
            // Running state and visibility both come from IsShowDelete through the same converter
            // type, so the spinner's activity and its visibility change together.
            activity.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
            activity.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
            row.Children.Add(activity);

            // At most two lines, with the tail cut off, so long file names keep the row height
            // bounded.
            var fileNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = isIos ? LayoutOptions.CenterAndExpand : LayoutOptions.Center
            };
            Grid.SetColumn(fileNameLabel, 1);
            // Dynamic resource, so the colour follows later changes to the "ColorBlack" entry,
            // unlike the colours fetched once through GetStaticResource.
            fileNameLabel.SetDynamicResource(Label.TextColorProperty, "ColorBlack");
            fileNameLabel.SetBinding(Label.TextProperty, new Binding("fileName"));
            row.Children.Add(fileNameLabel);

            var progress = new CircleProgressBarControl
            {
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Shares column 2 with openFrame. Its visibility comes from IsDownloaded through the
            // "daoNguocBool" resource, while openFrame binds IsDownloaded directly, so the
            // downloaded state decides which of the two is shown.
            Grid.SetColumn(progress, 2);
            progress.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloaded", converter: (IValueConverter)GetStaticResource("daoNguocBool")));
            progress.SetBinding(CircleProgressBarControl.IsDownloadingProperty, new Binding("IsDownloading"));
            progress.SetBinding(CircleProgressBarControl.ProgressCunrentProperty, new Binding("ProccessCurrent"));
            // A tap on the progress control runs the same TappedViewCell command as a tap on the
            // row.
            progress.GestureRecognizers.Add(CreateTappedViewCellGesture());
            row.Children.Add(progress);

            var openFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 10,
                BorderColor = (Color)GetStaticResource("ColorBlueDetail"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HasShadow = false,
                BackgroundColor = Color.FromHex("#EFEEEE"),
                Content = new Label
                {
                    Text = "Mở",
                    TextColor = (Color)GetStaticResource("ColorBlueDetail"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                }
            };
            Grid.SetColumn(openFrame, 2);
            openFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloaded"));
            row.Children.Add(openFrame);

            return row;
        }

        /// <summary>
        /// If the platform is neither iOS nor Android, platformRow stays null and the bubble is
        /// built with no content.
        /// </summary>
        private ViewCell BuildFileRightCell()
        {
            Grid platformRow = null;
            if (Device.RuntimePlatform == Device.iOS)
                platformRow = BuildFileRow(true);
            else if (Device.RuntimePlatform == Device.Android)
                platformRow = BuildFileRow(false);

            var fileFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 10,
                HeightRequest = 45,
                BackgroundColor = (Color)GetStaticResource("ColorFrameRight_Chat"),
                Padding = new Thickness(0, 5, 5, 5),
                Content = platformRow
            };
            // The file bubble and deletedFrame both sit in row 0, column 0 of messageGrid. One is
            // bound to IsDelete directly and the other through the "daoNguocBool" converter, so
            // IsDelete decides which one shows.
            fileFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)GetStaticResource("daoNguocBool")));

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
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Gray
                }
            };
            deletedFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete"));

            var viewerLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#AAB8C2"),
                FontSize = 11
            };
            // Visibility comes from ViewerNumber through the "checkCount" resource, and the text
            // fills the same number into the format string.
            viewerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewerNumber", converter: (IValueConverter)GetStaticResource("checkCount")));
            viewerLabel.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
            var viewerTap = new TapGestureRecognizer();
            viewerTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: LvViewChat));
            viewerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // One tap both runs the bound ViewerMessage command and raises eventShowListUser.
            viewerTap.Tapped += eventShowListUser;
            viewerLabel.GestureRecognizers.Add(viewerTap);

            var resendIcon = new Label
            {
                Text = "refresh",
                FontFamily = ChatFont.Name(GetStaticResource("MaterialIcons")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 35
            };
            var resendTap = new TapGestureRecognizer();
            resendTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: LvViewChat));
            resendTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            resendIcon.GestureRecognizers.Add(resendTap);

            var resendView = new TappedViewAnimation { Content = resendIcon };
            // The resend icon and errorLabel are both bound to "sended", so they appear and
            // disappear together.
            resendView.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));

            var errorLabel = new Label
            {
                TextColor = Color.Red,
                FontSize = 11,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = " Lỗi! Gửi lại."
            };
            errorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
            // Placed in column 2 of statusGrid, and dateLabel in column 4. The other elements
            // added to statusGrid get no column set and stay in column 0.
            Grid.SetColumn(errorLabel, 2);

            var dateLabel = new Label
            {
                TextColor = Color.FromHex("#AAB8C2"),
                FontSize = 11,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(dateLabel, 4);
            dateLabel.SetBinding(Label.TextProperty, new Binding("StrDate"));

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
            // Row 1 puts the status line under the file bubble and the deleted placeholder in row
            // 0.
            Grid.SetRow(statusGrid, 1);
            statusGrid.Children.Add(viewerLabel);
            statusGrid.Children.Add(resendView);
            statusGrid.Children.Add(errorLabel);
            statusGrid.Children.Add(dateLabel);

            var messageGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            messageGrid.Children.Add(fileFrame);
            messageGrid.Children.Add(deletedFrame);
            messageGrid.Children.Add(statusGrid);

            // Kept in memory cache only and downsampled to its 35-unit size. "profile.png" is
            // shown until the Avatar source loads.
            var avatar = new CachedImage
            {
                WidthRequest = 35,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.End,
                CacheType = CacheType.Memory,
                Margin = new Thickness(0, 0, 0, 24),
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.End,
                LoadingPlaceholder = ImageSource.FromFile("profile.png")
            };
            Grid.SetColumn(avatar, 1);
            avatar.SetBinding(CachedImage.SourceProperty, new Binding("Avatar"));
            // Crops the image to a circle with a 3-unit white border.
            avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });

            // HorizontalOptions End and a 40-unit left margin push the cell to the right edge and
            // keep it from spanning the full width. The message takes the Star column and the
            // avatar the Auto column on its right.
            var rootGrid = new Grid
            {
                Padding = new Thickness(5, 0, 5, 10),
                Margin = new Thickness(40, 0, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            rootGrid.Children.Add(messageGrid);
            rootGrid.Children.Add(avatar);

            // The returned ViewCell holds one new set of views per call, so each call yields an
            // independent cell.
            return new ViewCell { View = rootGrid };
        }
    }
}
