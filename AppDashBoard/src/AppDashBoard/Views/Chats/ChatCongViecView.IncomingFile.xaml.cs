/*
 * Builds, in code, the list row for a file message from another user: an avatar, then the file
 * card or a deleted notice, then a date line that differs for group and single chats.
 * LoadDataTemplate assembles the row and calls CreateFileGrid once per platform, and OnPlatform
 * keeps one of the two cards. Data bindings resolve against the row's message item. Command
 * bindings instead reach into the BindingContext of the element named LvViewChat found on root.
 * Resources are looked up in root's dictionary first, then in the application's.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using AppDashBoard.Services;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Plugin.Clipboard;
using Plugin.FileManager;
using Plugin.Media;
using ProgressBarCustom.Control;
using Realms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatCongViecView : KeyboardResizingAwareContentPage
    {
        private sealed partial class IncomingFileTemplate
        {
            /// <summary>
            /// Fixed colours shared by every row: SubTextColor for the sender name, InfoTextColor
            /// for the date and viewer labels, OpenButtonColor for the open button fill.
            /// </summary>
            private static readonly Color SubTextColor = Color.FromHex("#8B8B8B");
            private static readonly Color InfoTextColor = Color.FromHex("#AAB8C2");
            private static readonly Color OpenButtonColor = Color.FromHex("#EFEEEE");

            /// <summary>
            /// Creates a fresh ViewCell and control tree on every call, so no control is shared
            /// between rows; the result is typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // Looked up once per cell and passed as the binding source for every command, so
                // commands come from that element's BindingContext rather than from the message
                // item.
                object listView = root.FindByName("LvViewChat");

                var rowLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 0, 5, 10)
                };

                var avatar = new CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 0, 24),
                    CacheType = CacheType.All,
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.Start,
                    LoadingPlaceholder = ImageSource.FromFile("profile.png")
                };
                // The image source comes from the message's Avatar; profile.png shows while it
                // loads.
                avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
                // Crops the avatar to a circle with a 3-unit white border.
                avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });
                rowLayout.Children.Add(avatar);

                var contentLayout = new StackLayout();

                // File message (hidden once the message is deleted)
                var fileFrame = new Frame
                {
                    Padding = new Thickness(0, 0, 5, 0),
                    Margin = new Thickness(0, 0, 50, 0),
                    HasShadow = false,
                    CornerRadius = 10
                };
                // Bound to IsDelete through the daoNguocBool resource, while deletedFrame below
                // binds to IsDelete directly, so the same flag drives both frames.
                fileFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)FindResource("daoNguocBool")));

                var platformGrid = new OnPlatform<Grid>();
                // Both variants are built up front, so CreateFileGrid runs twice per cell even
                // though only one grid is displayed.
                platformGrid.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = CreateFileGrid(listView, false) });
                platformGrid.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = CreateFileGrid(listView, true) });
                // The implicit conversion picks the value whose platform list matches the running
                // platform.
                fileFrame.Content = (Grid)platformGrid;
                contentLayout.Children.Add(fileFrame);

                // Deleted message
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
                contentLayout.Children.Add(deletedFrame);

                // Group info: date and viewers
                var groupGrid = new Grid();
                // The whole group row follows IsGroup; dateLabel below covers single chats with
                // the same StrDate text.
                groupGrid.SetBinding(VisualElement.IsVisibleProperty, "IsGroup");
                groupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                groupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var groupDateLabel = new Label { TextColor = InfoTextColor, FontSize = 11 };
                groupDateLabel.SetBinding(Label.TextProperty, "StrDate");
                groupGrid.Children.Add(groupDateLabel);

                var viewerLabel = new Label { TextColor = InfoTextColor, FontSize = 11 };
                // Visibility comes from ViewerNumber through the checkCount resource, and the text
                // from the same value formatted into the phrase, e.g. ViewerNumber 3 fills {0}
                // with 3.
                viewerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewerNumber", converter: (IValueConverter)FindResource("checkCount")));
                // Column 1 places the viewer count beside the date, which stays in the default
                // column 0.
                Grid.SetColumn(viewerLabel, 1);
                viewerLabel.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
                var viewerTap = new TapGestureRecognizer();
                // The command comes from the list's BindingContext, with the message item as
                // parameter ("." binds the whole context). The Tapped handler on root is also
                // attached, so one tap runs both.
                viewerTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: listView));
                viewerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                viewerTap.Tapped += root.eventShowListUser;
                viewerLabel.GestureRecognizers.Add(viewerTap);
                groupGrid.Children.Add(viewerLabel);
                contentLayout.Children.Add(groupGrid);

                // Date for single chats
                var dateLabel = new Label { TextColor = InfoTextColor, FontSize = 11 };
                // Single-chat date, shown through daoNguocBool on IsGroup and bound to the same
                // StrDate as the group date label.
                dateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup", converter: (IValueConverter)FindResource("daoNguocBool")));
                dateLabel.SetBinding(Label.TextProperty, "StrDate");
                contentLayout.Children.Add(dateLabel);

                rowLayout.Children.Add(contentLayout);
                cell.View = rowLayout;
                return cell;
            }

            /// <summary>
            /// Builds the file card: an icon, the file name over the sender, and a 40-wide column
            /// holding the progress ring or the open button. isAndroid selects how plain taps
            /// arrive. On Android both tap and long tap go through TappedAndLongTappedEffect.
            /// Otherwise the effect carries only the long tap, and a TapGestureRecognizer on the
            /// grid handles the plain tap.
            /// </summary>
            private Grid CreateFileGrid(object listView, bool isAndroid)
            {
                var grid = new Grid();
                // The long-tap parameter is the message item itself, sent to TappedLongViewCell on
                // the list's BindingContext.
                grid.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                grid.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: listView));
                if (isAndroid)
                {
                    grid.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
                    grid.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: listView));
                }
                grid.Effects.Add(new TappedAndLongTappedEffect());

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // A fixed width of 40 matches the progress ring's HeightRequest of 40. The open
                // button shares this cell.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

                if (!isAndroid)
                {
                    grid.GestureRecognizers.Add(CreateTappedViewCellGesture(listView));
                }

                // The glyph is drawn with the font that ChatFont.Name resolves from the Themify
                // resource.
                var iconLabel = new Label
                {
                    Text = "\uE647",
                    FontFamily = ChatFont.Name(FindResource("Themify")),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 25
                };
                grid.Children.Add(iconLabel);

                var infoGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(0, 5)
                };
                Grid.SetColumn(infoGrid, 1);
                infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var fileNameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontAttributes = FontAttributes.Bold,
                    MaxLines = 2,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                // Binds to the lowercase fileName property; long names are cut at the end after
                // two lines.
                fileNameLabel.SetBinding(Label.TextProperty, "fileName");
                fileNameLabel.SetDynamicResource(Label.TextColorProperty, "ColorBlack");
                infoGrid.Children.Add(fileNameLabel);

                var senderLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = SubTextColor,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 12
                };
                // Row 1 puts the sender name under the file name in row 0.
                Grid.SetRow(senderLabel, 1);
                senderLabel.SetBinding(Label.TextProperty, "FullName");
                infoGrid.Children.Add(senderLabel);
                grid.Children.Add(infoGrid);

                var progressBar = new CircleProgressBarControl
                {
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(progressBar, 2);
                // The ring's visibility comes from IsDownloaded through daoNguocBool, while
                // openFrame binds IsDownloaded directly. Both sit in column 2, and that flag
                // decides which one shows.
                progressBar.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloaded", converter: (IValueConverter)FindResource("daoNguocBool")));
                progressBar.SetBinding(CircleProgressBarControl.IsDownloadingProperty, "IsDownloading");
                // IsDownloading and ProccessCurrent from the message drive the ring's state and
                // progress value.
                progressBar.SetBinding(CircleProgressBarControl.ProgressCunrentProperty, "ProccessCurrent");
                // The ring has its own tap gesture on both platforms, so tapping it sends
                // TappedViewCell with the item even on Android, where the grid's taps go through
                // the effect.
                progressBar.GestureRecognizers.Add(CreateTappedViewCellGesture(listView));
                grid.Children.Add(progressBar);

                var openFrame = new Frame
                {
                    Padding = new Thickness(0),
                    CornerRadius = 10,
                    BorderColor = (Color)FindResource("ColorBlueDetail"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HasShadow = false,
                    BackgroundColor = OpenButtonColor,
                    Content = new Label
                    {
                        Text = "Mở",
                        TextColor = (Color)FindResource("ColorBlueDetail"),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    }
                };
                openFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDownloaded");
                Grid.SetColumn(openFrame, 2);
                grid.Children.Add(openFrame);

                return grid;
            }

            /// <summary>
            /// Returns a new recognizer on each call, bound to TappedViewCell on the list's
            /// BindingContext with the row's item as parameter. The grid on non-Android platforms
            /// and the progress ring each get their own.
            /// </summary>
            private static TapGestureRecognizer CreateTappedViewCellGesture(object listView)
            {
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: listView));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                return tap;
            }

            /// <summary>
            /// root's dictionary is consulted only when it is non-null and holds the key. Otherwise
            /// the application dictionary's indexer is used with no further check, so a key missing
            /// from both is not handled here. Callers cast the result to Color or IValueConverter,
            /// which assumes the resource has that type.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
