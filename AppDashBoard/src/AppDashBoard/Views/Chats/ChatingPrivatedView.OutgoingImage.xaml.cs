/*
 * Builds, in code, the list cell for an outgoing image message in the private chat page.
 * LoadOwnImageMessageCell lays out a right-to-left grid with an avatar and either the image bubble
 * or a deleted-message notice. Below them sits a status row with a seen mark, a retry control,
 * error text and the date, all bound to properties of the message item the cell shows. Converters
 * and the icon font come from FindCellResource, which checks the page first and then the
 * application. Tap, long-tap and resend actions bind to commands on the BindingContext of
 * LvViewChat with the message item as parameter, so LvViewChat must be set before a cell is built.
 */
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Models;
using System.Net.Http;
using System.Net.Http.Headers;
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatingPrivatedView : CustomRenderers.KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Shared by the seen label and the date label so both status texts keep one muted color.
        /// </summary>
        private static readonly Color StatusTextColor = Color.FromHex("#AAB8C2");

        /// <summary>
        /// Looks the key up in the page's own dictionary first, falling back to the application
        /// dictionary when the page has none or lacks the key.
        /// </summary>
        private object FindCellResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The fallback indexes the application dictionary with no existence check, so a key
            // found in neither place fails here rather than returning null.
            return Application.Current.Resources[key];
        }

        private ViewCell LoadOwnImageMessageCell()
        {
            // RightToLeft mirrors the columns: column 0 (the 40-wide avatar) ends up on the right
            // and the star column with the bubble fills the rest to its left, which places the
            // sender's own messages on the right.
            var rootGrid = new Grid
            {
                Padding = new Thickness(5, 0, 5, 10),
                FlowDirection = FlowDirection.RightToLeft
            };
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var avatar = new CachedImage
            {
                WidthRequest = 35,
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.End,
                CacheType = FFImageLoading.Cache.CacheType.All,
                Margin = new Thickness(0, 0, 0, 24),
                DownsampleToViewSize = true,
                LoadingPlaceholder = ImageSource.FromFile("profile.png"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // The cell's BindingContext is the message item, so Avatar, Message, IsDelete, IsSeem,
            // sended and StrDate below are all read from it.
            avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
            avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });
            rootGrid.Children.Add(avatar);

            // Row 0 holds the image stack and the deleted notice in the same cell; only one is
            // meant to show, chosen by IsDelete. Row 1 holds the status grid.
            var contentGrid = new Grid();
            Grid.SetColumn(contentGrid, 1);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var messageStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Hides the image stack when IsDelete is set, via the converter fetched under this
            // key; deletedFrame binds the same flag directly, so the two swap places.
            messageStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)FindCellResource("daoNguocBool")));
            // "." passes the whole message item to both the long-tap and tap commands.
            messageStack.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            messageStack.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
            // The commands live on the list view's BindingContext, not on the message item, so the
            // binding source is LvViewChat rather than the cell's own context.
            messageStack.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            messageStack.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
            messageStack.Effects.Add(new TappedAndLongTappedEffect());

            var deletingIndicator = new ActivityView
            {
                HeightRequest = 40,
                WidthRequest = 40,
                VerticalOptions = LayoutOptions.Center
            };
            // Both the spinner's running state and its visibility come from IsShowDelete through
            // the same converter, so it spins exactly when it is shown.
            deletingIndicator.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
            deletingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
            messageStack.Children.Add(deletingIndicator);

            var imageFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                Padding = new Thickness(0),
                CornerRadius = 5
            };
            // Only on iOS does the image frame get its own tap recognizer, which calls the same
            // TappedViewCell command with the same item as the stack's effect.
            if (Device.RuntimePlatform == Device.iOS)
            {
                var imageTap = new TapGestureRecognizer();
                imageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                imageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                imageFrame.GestureRecognizers.Add(imageTap);
            }
            var messageImage = new CachedImage
            {
                WidthRequest = 80,
                Aspect = Aspect.AspectFill,
                HeightRequest = 80,
                CacheType = FFImageLoading.Cache.CacheType.All,
                DownsampleToViewSize = true,
                LoadingPlaceholder = ImageSource.FromFile("img_loading.png")
            };
            // Message holds the image source for this kind of message; the 80x80 AspectFill view
            // crops it to a square thumbnail.
            messageImage.SetBinding(CachedImage.SourceProperty, "Message");
            imageFrame.Content = messageImage;
            messageStack.Children.Add(imageFrame);
            contentGrid.Children.Add(messageStack);

            var deletedFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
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
            // Bound directly to IsDelete, the reverse of the image stack above.
            deletedFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDelete");
            contentGrid.Children.Add(deletedFrame);

            var statusGrid = new Grid();
            Grid.SetRow(statusGrid, 1);
            // Six auto-width columns; children are placed by Grid.SetColumn, and the seen label
            // stays in column 0 because it never sets one.
            for (int column = 0; column < 6; column++)
                statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var seenLabel = new Label
            {
                Text = "đã xem",
                FontAttributes = FontAttributes.Bold,
                TextColor = StatusTextColor,
                FontSize = 11
            };
            seenLabel.SetBinding(VisualElement.IsVisibleProperty, "IsSeem");
            statusGrid.Children.Add(seenLabel);

            var retryIcon = new Label
            {
                Text = "refresh",
                FontFamily = ChatFont.Name(FindCellResource("MaterialIcons")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 35
            };
            Grid.SetColumn(retryIcon, 1);
            var retryTap = new TapGestureRecognizer();
            // SendAgain on the list's view model receives the message item to resend it.
            retryTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: LvViewChat));
            retryTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            retryIcon.GestureRecognizers.Add(retryTap);
            var retryView = new TappedViewAnimation { Content = retryIcon };
            // The retry icon and the error label both take their visibility from sended, so they
            // appear and disappear together.
            retryView.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
            statusGrid.Children.Add(retryView);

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
                TextColor = StatusTextColor,
                FontSize = 11,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The date sits in column 4, after the retry icon (1) and error text (2).
            Grid.SetColumn(dateLabel, 4);
            dateLabel.SetBinding(Label.TextProperty, "StrDate");
            statusGrid.Children.Add(dateLabel);

            contentGrid.Children.Add(statusGrid);
            rootGrid.Children.Add(contentGrid);

            // Each call returns a fresh cell with its own tree of views, so nothing is shared
            // between rows except the static color.
            return new ViewCell { View = rootGrid };
        }
    }
}
