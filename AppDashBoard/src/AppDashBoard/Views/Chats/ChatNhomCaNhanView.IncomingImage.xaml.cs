/*
 * Builds, in code, the list cell for an incoming image message in a chat. A circular avatar sits
 * in the first column. The second column holds a stack with the image and sender name, a
 * deleted-message notice, the date and viewer count, and a second date label. Every displayed
 * value comes from bindings on the cell's item. Tap, long-tap and viewer commands bind to the
 * BindingContext of root.LvViewChat with the item as parameter, so the page's bound object handles
 * them. Converters and styles come from FindResource, which checks the page's resources before the
 * application's.
 */
using System;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Effects;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatNhomCaNhanView : AppDashBoard.CustomRenderers.KeyboardResizingAwareContentPage
    {
        private sealed partial class IncomingImageTemplate
        {
            /// <summary>
            /// Each call builds a new, separate control tree and returns it as a ViewCell, so no
            /// control is shared between rows.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                // Two Auto columns, avatar then content. The bottom padding of 10 spaces one
                // message from the next.
                var rootGrid = new Grid { Padding = new Thickness(5, 0, 5, 10) };
                rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // EndAndExpand pins the avatar to the bottom of its column, and the bottom margin
                // of 24 lifts it by that much. Memory-only caching with DownsampleToViewSize
                // decodes the picture at the 35x35 view size.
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
                avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
                // Crops the loaded avatar to a circle with a 3-unit white border. profile.png
                // shows until the "Avatar" source loads.
                avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });
                rootGrid.Children.Add(avatar);

                var contentStack = new StackLayout();
                Grid.SetColumn(contentStack, 1);

                var messageGrid = new Grid
                {
                    Padding = new Thickness(0, 5, 0, 0),
                    Margin = new Thickness(0, 0, 50, 0),
                    BackgroundColor = Color.Transparent
                };
                // The daoNguocBool converter turns IsDelete into this grid's visibility.
                // deletedFrame below binds the same IsDelete value with no converter.
                messageGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsDelete", converter: (IValueConverter)FindResource("daoNguocBool")));
                messageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                messageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                CachedImage messageImage = null;
                // On iOS the long tap goes through the effect's bound command. The plain tap uses
                // a separate TapGestureRecognizer.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    messageImage = CreateMessageImage();
                    // The "." path passes the whole message item, not one of its properties, as
                    // the command parameter.
                    messageImage.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                    // Setting source to root.LvViewChat makes "BindingContext.TappedLongViewCell"
                    // resolve against the list view's context instead of the message item.
                    messageImage.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                        new Binding("BindingContext.TappedLongViewCell", source: root.LvViewChat));

                    var tapImage = new TapGestureRecognizer();
                    tapImage.SetBinding(TapGestureRecognizer.CommandProperty,
                        new Binding("BindingContext.TappedViewCell", source: root.LvViewChat));
                    tapImage.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                    messageImage.GestureRecognizers.Add(tapImage);
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    // On Android both the tap and the long tap go through effect properties. For
                    // them to act, the effect instance must be added to Effects, as done just
                    // below.
                    messageImage = CreateMessageImage();
                    messageImage.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                    messageImage.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
                    messageImage.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                        new Binding("BindingContext.TappedLongViewCell", source: root.LvViewChat));
                    messageImage.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty,
                        new Binding("BindingContext.TappedViewCell", source: root.LvViewChat));
                    messageImage.Effects.Add(new TappedAndLongTappedEffect());
                }
                // The image goes in row 0 and the name label in row 1 of messageGrid.
                messageGrid.Children.Add(messageImage);

                var nameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindResource("LabelNormal"),
                    TextColor = Color.FromHex("#8B8B8B"),
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                // FullName is truncated at the end, so a long name stays on one line.
                nameLabel.SetBinding(Label.TextProperty, "FullName");
                Grid.SetRow(nameLabel, 1);
                messageGrid.Children.Add(nameLabel);

                contentStack.Children.Add(messageGrid);

                // Fixed notice text, visible when IsDelete is true.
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
                contentStack.Children.Add(deletedFrame);

                // The date goes in column 0 and the viewer count in column 1. Both columns are
                // Auto, so the count sits right after the date.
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

                var viewersLabel = new Label
                {
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11
                };
                // checkCount turns ViewerNumber into visibility. The text uses a format string, so
                // a ViewerNumber of 3 shows as "3 người đã xem".
                viewersLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("ViewerNumber", converter: (IValueConverter)FindResource("checkCount")));
                viewersLabel.SetBinding(Label.TextProperty,
                    new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
                Grid.SetColumn(viewersLabel, 1);

                var tapViewers = new TapGestureRecognizer();
                tapViewers.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.ViewerMessage", source: root.LvViewChat));
                tapViewers.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                // One tap does two things: it runs the bound ViewerMessage command with the item,
                // and it raises root.eventShowListUser.
                tapViewers.Tapped += root.eventShowListUser;
                viewersLabel.GestureRecognizers.Add(tapViewers);
                infoGrid.Children.Add(viewersLabel);

                contentStack.Children.Add(infoGrid);

                var personalDateLabel = new Label
                {
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11
                };
                // Visibility comes from IsGroup through daoNguocBool. This label shows the same
                // StrDate as dateLabel, so both dates can appear at once depending on the
                // converters.
                personalDateLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsGroup", converter: (IValueConverter)FindResource("daoNguocBool")));
                personalDateLabel.SetBinding(Label.TextProperty, "StrDate");
                contentStack.Children.Add(personalDateLabel);

                rootGrid.Children.Add(contentStack);

                cell.View = rootGrid;
                return cell;
            }

            /// <summary>
            /// Shared by both platform branches so the image setup stays the same. The image is
            /// 80x80 AspectFit, starts left, and uses the item's Message as its source, with
            /// img_loading.png as the placeholder.
            /// </summary>
            private static CachedImage CreateMessageImage()
            {
                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 80,
                    HeightRequest = 80,
                    CacheType = CacheType.Memory,
                    DownsampleToViewSize = true,
                    LoadingPlaceholder = ImageSource.FromFile("img_loading.png")
                };
                image.SetBinding(CachedImage.SourceProperty, "Message");
                return image;
            }

            /// <summary>
            /// Looks up the key in root.Resources first, when that dictionary exists. Otherwise it
            /// reads the key from Application.Current.Resources, so a page-level entry overrides an
            /// application-level one with the same key.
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
