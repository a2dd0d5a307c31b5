/*
 * Builds the list-view row template for an incoming video message in the private chat page. Each
 * row lays out a circular avatar beside a column holding the message body, a deleted-message
 * notice and a date line, all bound to properties of the row's item. The video thumbnail is built
 * twice, once per platform, and an OnPlatform picks one, so taps and long taps reach the page's
 * commands through different mechanisms on iOS and Android. Commands bind through LvViewChat's
 * BindingContext, while their parameter is the row item itself.
 */
using System.Collections.Generic;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatingPrivatedView : KeyboardResizingAwareContentPage
    {
        private DataTemplate LoadIncomingVideoTemplate()
        {
            // The factory lambda runs once per cell the list creates, so every row gets its own
            // fresh set of controls.
            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                var stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(5, 0, 5, 10)
                };

                // The avatar is a 35x35 circle with a 3-unit white border, cached in memory only,
                // showing profile.png until the Avatar source loads; the 24-unit bottom margin
                // lifts it off the row's bottom edge.
                var image = new CachedImage()
                {
                    Transformations =
                        {
                            new CircleTransformation()
                            {
                                BorderSize = 3,
                                BorderHexColor = "#FFFFFF"
                            }
                        },
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.End,
                    CacheType = FFImageLoading.Cache.CacheType.Memory,
                    Margin = new Thickness(0, 0, 0, 24),
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.Start,
                    LoadingPlaceholder = ImageSource.FromFile("profile.png")
                };
                image.SetBinding(CachedImage.SourceProperty, new Binding("Avatar"));
                stackLayout.Children.Add(image);

                var messageLayout = new StackLayout();

                var grid = new Grid();
                // The media-and-name grid is shown through the daoNguocBool converter applied to
                // IsDelete, while deletedFrame below binds the same IsDelete flag directly.
                grid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)Application.Current.Resources["daoNguocBool"]));
                // Two auto-height rows: the media frame sits in row 0 by default and the name
                // label is placed in row 1.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                // A local function so each platform frame gets its own thumbnail instances, since
                // one view cannot be the child of two parents.
                AbsoluteLayout CreateVideoLayout()
                {
                    var videoLayout = new AbsoluteLayout();

                    var preview = new CachedImage
                    {
                        Source = ImageSource.FromFile("VideoClip.png"),
                        Aspect = Aspect.AspectFill,
                        CacheType = FFImageLoading.Cache.CacheType.All,
                        DownsampleToViewSize = true
                    };
                    AbsoluteLayout.SetLayoutFlags(preview, AbsoluteLayoutFlags.PositionProportional);
                    // PositionProportional centers the preview with x and y of 0.5 but keeps its
                    // size at an absolute 80x80.
                    AbsoluteLayout.SetLayoutBounds(preview, new Rectangle(0.5, .5, 80, 80));
                    videoLayout.Children.Add(preview);

                    var overlay = new CachedImage()
                    {
                        CacheType = FFImageLoading.Cache.CacheType.All,
                        Source = ImageSource.FromFile("icon_play_overlay.png"),
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                    AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
                    // With all flags proportional, the play overlay is half the layout's width and
                    // height, centered; for an 80-wide layout it is 40 wide at x = (80 - 40) * 0.5
                    // = 20.
                    AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0.5, .5, .5, .5));
                    videoLayout.Children.Add(overlay);

                    return videoLayout;
                }

                // iOS
                var iosFrame = new Frame
                {
                    Padding = 5,
                    Margin = new Thickness(0, 0, 50, 0),
                    HasShadow = false,
                    CornerRadius = 5
                };
                // On iOS a plain tap goes through this gesture recognizer on the frame, and the
                // effect inside handles only the long tap.
                var tap = new TapGestureRecognizer();
                // The command is looked up on LvViewChat's BindingContext rather than on the row
                // item, which is the cell's own context.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                // The "." path passes the whole row item as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                iosFrame.GestureRecognizers.Add(tap);

                var iosVideo = CreateVideoLayout();
                iosVideo.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
                iosVideo.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                iosVideo.Effects.Add(new TappedAndLongTappedEffect());
                iosFrame.Content = iosVideo;

                // Android
                var androidFrame = new Frame
                {
                    Padding = 5,
                    Margin = new Thickness(0, 0, 50, 0),
                    HasShadow = false,
                    CornerRadius = 5
                };

                // On Android the effect carries both commands: TappedCommand for a tap and Command
                // for a long tap, each with the row item as parameter.
                var androidVideo = CreateVideoLayout();
                androidVideo.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
                androidVideo.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                androidVideo.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                androidVideo.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                androidVideo.Effects.Add(new TappedAndLongTappedEffect());
                androidFrame.Content = androidVideo;

                // Both frames are built for every row; only the one matching the running platform
                // is used.
                var mediaFrame = new OnPlatform<Frame>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = iosFrame },
                        new On { Platform = new List<string> { Device.Android }, Value = androidFrame }
                    }
                };
                // The cast converts the OnPlatform to the Frame value for the current platform.
                grid.Children.Add((Frame)mediaFrame);

                var nameLabel = new Label
                {
                    Style = (Style)Application.Current.Resources["LabelNormal"],
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromRgb(139, 139, 139),
                    LineBreakMode = LineBreakMode.TailTruncation,
                };
                // FullName is shown in grey, 12-point, truncated at the tail when it does not fit
                // on one line.
                nameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
                Grid.SetRow(nameLabel, 1);
                grid.Children.Add(nameLabel);

                messageLayout.Children.Add(grid);

                var deletedFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = 5,
                    CornerRadius = 10,
                    Content = new Label
                    {
                        Text = "Tin nhắn này đã bị xóa",
                        FontAttributes = FontAttributes.Italic,
                        TextColor = Color.Gray,
                    }
                };
                // Shown directly when IsDelete is true, with fixed italic grey text.
                deletedFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete"));
                messageLayout.Children.Add(deletedFrame);

                var dateLabel = new Label
                {
                    TextColor = Color.FromRgb(170, 184, 194),
                    FontSize = 11
                };
                // Visibility comes from IsGroup passed through the daoNguocBool converter, and the
                // text comes from StrDate.
                dateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup", converter: (IValueConverter)Application.Current.Resources["daoNguocBool"]));
                dateLabel.SetBinding(Label.TextProperty, new Binding("StrDate"));
                messageLayout.Children.Add(dateLabel);

                stackLayout.Children.Add(messageLayout);

                // The whole horizontal row is wrapped in a ViewCell, as a ListView data template
                // requires.
                return new ViewCell() { View = stackLayout };
            });

            return dataTemplate;
        }
    }
}
