/*
 * Builds the list-view cell template for an image message sent by the current user, with the image
 * or a deleted-message notice, a status row and a round avatar on the right. Converters and the
 * icon font are looked up by key through FindTemplateResource, first in the page's resources and
 * then in the application's. Each cell binds to its message item, and its taps are routed to
 * commands on LvViewChat's BindingContext, with the item itself as the command parameter. The
 * template builds a fresh set of views for every cell it creates.
 */
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.Chats;
using Plugin.Media;
using Plugin.Media.Abstractions;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Plugin.FilePicker.Abstractions;
using Plugin.FilePicker;
using AppDashBoard.CustomRenderers;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using System.Reactive.Linq;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatNhomCaNhanView : KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Looks a key up in the page's own Resources first, then in Application.Current.Resources,
        /// so a page-level entry overrides an app-wide one with the same key. It returns null when
        /// neither dictionary has the key or both are null. The callers cast the result to
        /// IValueConverter, and a null cast gives a Binding with no converter.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        // Cell for an image message sent by the current user
        private DataTemplate CreateOwnImageMessageTemplate()
        {
            // The factory runs once for each cell the list view creates, so no view, gesture
            // recognizer or converter instance below is shared between cells.
            return new DataTemplate(() =>
            {
                var cellGrid = new Grid
                {
                    Padding = new Thickness(5, 0, 5, 10),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The star column takes the message content and the fixed 40-unit column holds the
                // 35-unit avatar.
                cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

                // Row 0 holds the image stack and the deleted notice, which overlap and are
                // toggled through IsDelete. Row 1 holds the status line.
                var messageGrid = new Grid { HorizontalOptions = LayoutOptions.EndAndExpand };
                messageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                messageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Image content
                var imageStack = new StackLayout();
                // Visibility comes from IsDelete passed through the "daoNguocBool" resource
                // converter. If that key is missing, the raw IsDelete value is used.
                imageStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)FindTemplateResource("daoNguocBool")));
                imageStack.Orientation = StackOrientation.Horizontal;
                // "." binds the whole message item, so both the long-tap and tap commands receive
                // the item rather than a single property.
                imageStack.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                imageStack.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
                // The cell's BindingContext is the message item, so the commands are read from the
                // list view's BindingContext by naming LvViewChat as the binding source.
                imageStack.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                imageStack.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                imageStack.Effects.Add(new TappedAndLongTappedEffect());

                var deletingIndicator = new ActivityView
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center
                };
                // Both the spinner's running state and its visibility follow IsShowDelete through
                // a new DaoNguocBoolConverter per binding.
                deletingIndicator.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
                deletingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
                imageStack.Children.Add(deletingIndicator);

                var imageFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(0),
                    CornerRadius = 5
                };
                // On iOS an extra tap recognizer on the image frame runs the same TappedViewCell
                // command with the item as parameter.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var imageTap = new TapGestureRecognizer();
                    imageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                    imageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                    imageFrame.GestureRecognizers.Add(imageTap);
                }
                // The image is 80×80 with AspectFill, which crops it to fill the square. It is
                // decoded at view size and cached in memory and on disk. img_loading.png shows
                // until the source loads.
                var messageImage = new CachedImage
                {
                    WidthRequest = 80,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 80,
                    CacheType = CacheType.All,
                    DownsampleToViewSize = true,
                    LoadingPlaceholder = ImageSource.FromFile("img_loading.png")
                };
                // For this template the item's Message property is the image source, not text.
                messageImage.SetBinding(CachedImage.SourceProperty, "Message");
                imageFrame.Content = messageImage;
                imageStack.Children.Add(imageFrame);
                messageGrid.Children.Add(imageStack);

                // Deleted message
                var deletedFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(5),
                    CornerRadius = 10
                };
                // This frame is bound to IsDelete directly, while the image stack above goes
                // through a converter on the same property.
                deletedFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDelete");
                deletedFrame.Content = new Label
                {
                    Text = "Tin nhắn này đã bị xóa",
                    FontAttributes = FontAttributes.Italic,
                    TextColor = Color.Gray
                };
                messageGrid.Children.Add(deletedFrame);

                // Status line
                var statusGrid = new Grid();
                Grid.SetRow(statusGrid, 1);
                // The status row gets six auto-width columns. Children without Grid.SetColumn land
                // in column 0.
                for (int i = 0; i < 6; i++)
                    statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var viewersLabel = new Label();
                // The "checkCount" resource converter turns ViewerNumber into visibility, and the
                // text formats it into the viewer string, e.g. 3 becomes "3 người đã xem".
                viewersLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewerNumber", converter: (IValueConverter)FindTemplateResource("checkCount")));
                viewersLabel.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
                viewersLabel.FontAttributes = FontAttributes.Bold;
                viewersLabel.TextColor = Color.FromHex("#AAB8C2");
                viewersLabel.FontSize = 11;
                var viewersTap = new TapGestureRecognizer();
                viewersTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: LvViewChat));
                viewersTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                // A tap runs the ViewerMessage command and also raises the eventShowListUser
                // handler, so both react to the same tap.
                viewersTap.Tapped += eventShowListUser;
                viewersLabel.GestureRecognizers.Add(viewersTap);
                statusGrid.Children.Add(viewersLabel);

                var resendAnimation = new TappedViewAnimation();
                // The resend icon and the error label share the same binding to the item's sended
                // property, so they always show and hide together.
                resendAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                var resendLabel = new Label
                {
                    Text = "refresh",
                    FontFamily = ChatFont.Name(FindTemplateResource("MaterialIcons")),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 35
                };
                var resendTap = new TapGestureRecognizer();
                // The refresh glyph uses the font resolved from the "MaterialIcons" resource.
                // Tapping it passes the item to the SendAgain command on the list view's context.
                resendTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: LvViewChat));
                resendTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                resendLabel.GestureRecognizers.Add(resendTap);
                resendAnimation.Content = resendLabel;
                statusGrid.Children.Add(resendAnimation);

                var errorLabel = new Label { TextColor = Color.Red };
                errorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                Grid.SetColumn(errorLabel, 2);
                errorLabel.FontSize = 11;
                errorLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                errorLabel.Text = " Lỗi! Gửi lại.";
                statusGrid.Children.Add(errorLabel);

                var dateLabel = new Label { TextColor = Color.FromHex("#AAB8C2") };
                // The date sits in column 4 of the status row and shows the item's StrDate text as
                // given, with no format applied here.
                Grid.SetColumn(dateLabel, 4);
                dateLabel.FontSize = 11;
                dateLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                dateLabel.SetBinding(Label.TextProperty, "StrDate");
                statusGrid.Children.Add(dateLabel);

                messageGrid.Children.Add(statusGrid);
                cellGrid.Children.Add(messageGrid);

                // Avatar
                var avatarImage = new CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.End,
                    CacheType = CacheType.All,
                    Margin = new Thickness(0, 0, 0, 24),
                    DownsampleToViewSize = true,
                    LoadingPlaceholder = ImageSource.FromFile("profile.png"),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The avatar goes in the fixed right-hand column. Its bottom margin of 24 lifts it
                // off the cell's bottom edge, and profile.png shows while it loads.
                Grid.SetColumn(avatarImage, 1);
                avatarImage.SetBinding(CachedImage.SourceProperty, "Avatar");
                // The circle transformation crops the avatar round with a 3-unit white border.
                avatarImage.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });
                cellGrid.Children.Add(avatarImage);

                // A plain ViewCell wraps the grid, so the grid's row heights decide the cell
                // height.
                return new ViewCell { View = cellGrid };
            });
        }
    }
}
