/*
 * Builds, in code, the list row for an incoming image message: a round avatar on the left and,
 * beside it, the image with the sender's name, a "deleted" notice, the date, a viewer count and a
 * second date line. Data bindings read properties of each row's item, such as Avatar, Message,
 * IsDelete, StrDate and ViewerNumber. Tap, long-press and viewer commands come from the
 * BindingContext of LvViewChat. Converters and styles are fetched through LookupResource, which
 * checks the page's own resources before the application's.
 */
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatCongViecView : KeyboardResizingAwareContentPage
    {
        public ChatCongViecView()
        {
            InitializeComponent();
            LoadTemplates();
        }

        /// <summary>
        /// Looks in the page's dictionary first, so a key defined on the page wins over the same
        /// key at application level; only when the page lacks it does the application-wide
        /// dictionary answer.
        /// </summary>
        private object LookupResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Each call creates a new cell with its own controls. All values come from bindings, so a
        /// single layout serves every incoming image row.
        /// </summary>
        private ViewCell CreateImageMessageCell()
        {
            var cell = new ViewCell();

            var rootGrid = new Grid
            {
                Padding = new Thickness(5, 0, 5, 10)
            };
            // Column 0 holds the avatar; column 1 holds the content stack, placed there by
            // Grid.SetColumn below. Both columns are Auto, so each is only as wide as its content.
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var avatar = new CachedImage
            {
                WidthRequest = 35,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.EndAndExpand,
                CacheType = CacheType.Memory,
                Margin = new Thickness(0, 0, 0, 24),
                DownsampleToViewSize = true,
                LoadingPlaceholder = ImageSource.FromFile("profile.png")
            };
            // While the Avatar URL or file loads, profile.png is shown. CircleTransformation then
            // crops the result into a circle with a 3-unit white border.
            avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
            avatar.Transformations.Add(new CircleTransformation
            {
                BorderSize = 3,
                BorderHexColor = "#FFFFFF"
            });
            rootGrid.Children.Add(avatar);

            var contentStack = new StackLayout();
            Grid.SetColumn(contentStack, 1);

            var messageGrid = new Grid
            {
                Padding = new Thickness(0, 5, 0, 0),
                Margin = new Thickness(0, 0, 50, 0),
                BackgroundColor = Color.Transparent
            };
            // Uses the same IsDelete flag, passed through the daoNguocBool converter. The
            // deleted-notice frame further down binds IsDelete directly, so both parts switch on
            // one flag.
            messageGrid.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsDelete", converter: (IValueConverter)LookupResource("daoNguocBool")));
            messageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            messageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // On iOS the tap goes through a TapGestureRecognizer, and the effect carries only the
            // long-press command.
            var iosImage = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 80,
                HeightRequest = 80,
                CacheType = CacheType.Memory,
                DownsampleToViewSize = true,
                LoadingPlaceholder = ImageSource.FromFile("img_loading.png")
            };
            iosImage.SetBinding(CachedImage.SourceProperty, "Message");
            // "." passes the whole row item as the parameter, so the command knows which message
            // was pressed.
            iosImage.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            // The source is the list, not the row. This makes the path resolve against the list's
            // BindingContext, where the commands live, instead of against the message item.
            iosImage.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
            var iosTap = new TapGestureRecognizer();
            iosTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            iosTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            iosImage.GestureRecognizers.Add(iosTap);
            iosImage.Effects.Add(new TappedAndLongTappedEffect());

            // On Android no TapGestureRecognizer is added. The effect carries both commands:
            // Command and CommandParameter for long-press, and TappedCommand and
            // TappedCommandParameter for a plain tap.
            var androidImage = new CachedImage
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 80,
                HeightRequest = 80,
                CacheType = CacheType.Memory,
                DownsampleToViewSize = true,
                LoadingPlaceholder = ImageSource.FromFile("img_loading.png")
            };
            androidImage.SetBinding(CachedImage.SourceProperty, "Message");
            androidImage.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            androidImage.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
            androidImage.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
            androidImage.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty,
                new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            androidImage.Effects.Add(new TappedAndLongTappedEffect());

            var messageImage = new OnPlatform<CachedImage>
            {
                Platforms =
                {
                    new On { Platform = new List<string> { "iOS" }, Value = iosImage },
                    new On { Platform = new List<string> { "Android" }, Value = androidImage }
                }
            };
            // The cast picks the image whose platform matches the running one, so only one of the
            // two images ends up in the grid.
            messageGrid.Children.Add((CachedImage)messageImage);

            var fullNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)LookupResource("LabelNormal"),
                TextColor = Color.FromHex("#8B8B8B"),
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Start
            };
            fullNameLabel.SetBinding(Label.TextProperty, "FullName");
            // Row 1 puts the sender's name under the image, which sits in row 0 by default.
            Grid.SetRow(fullNameLabel, 1);
            messageGrid.Children.Add(fullNameLabel);

            contentStack.Children.Add(messageGrid);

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
            // Shown when IsDelete is true. It takes the place of the image and name grid, so a
            // removed message still keeps its row.
            deletedFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDelete");
            contentStack.Children.Add(deletedFrame);

            var infoGrid = new Grid();
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var dateLabel = new Label
            {
                TextColor = Color.FromHex("#AAB8C2"),
                FontSize = 11
            };
            dateLabel.SetBinding(Label.TextProperty, "StrDate");
            infoGrid.Children.Add(dateLabel);

            var viewerLabel = new Label
            {
                TextColor = Color.FromHex("#AAB8C2"),
                FontSize = 11
            };
            // Whether the viewer count appears is left to the checkCount converter applied to
            // ViewerNumber.
            viewerLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("ViewerNumber", converter: (IValueConverter)LookupResource("checkCount")));
            Grid.SetColumn(viewerLabel, 1);
            // The count is inserted into the format string. For example, a ViewerNumber of 3 gives
            // "3 người đã xem".
            viewerLabel.SetBinding(Label.TextProperty,
                new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
            var viewerTap = new TapGestureRecognizer();
            viewerTap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.ViewerMessage", source: LvViewChat));
            viewerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            // One tap does two things: it runs the ViewerMessage command with the row item as
            // parameter, and it raises eventShowListUser.
            viewerTap.Tapped += eventShowListUser;
            viewerLabel.GestureRecognizers.Add(viewerTap);
            infoGrid.Children.Add(viewerLabel);

            contentStack.Children.Add(infoGrid);

            var singleDateLabel = new Label
            {
                TextColor = Color.FromHex("#AAB8C2"),
                FontSize = 11
            };
            // This is a second date label, bound to the same StrDate as dateLabel. Its visibility
            // depends on IsGroup through the daoNguocBool converter, while infoGrid's date shows
            // regardless of IsGroup.
            singleDateLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsGroup", converter: (IValueConverter)LookupResource("daoNguocBool")));
            singleDateLabel.SetBinding(Label.TextProperty, "StrDate");
            contentStack.Children.Add(singleDateLabel);

            rootGrid.Children.Add(contentStack);

            // The whole tree hangs from rootGrid, which becomes the cell's single view.
            cell.View = rootGrid;
            return cell;
        }
    }
}
