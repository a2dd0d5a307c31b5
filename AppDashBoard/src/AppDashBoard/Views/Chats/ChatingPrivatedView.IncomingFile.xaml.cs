/*
 * Builds, in code, the list cell for a file message shown with the sender's avatar at the left, a
 * file card, a deleted-message notice and a date. CreateReceivedFileTemplate wraps the cell
 * factory in a DataTemplate, and the cell gets its file card from CreateFileContent, which picks a
 * platform grid built on CreateFileGrid and CreateFileInfoGrid. Bindings without an explicit
 * source read the message item that is the cell's context. Tap and long-tap commands are read from
 * the BindingContext of LvViewChat and receive that item as their parameter. Resources are looked
 * up through GetStaticResource, page first and then application.
 */
using System.Linq;
using System.Reactive.Linq;
using AppDashBoard.Commons;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.Chats;
using Autofac;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Microsoft.AppCenter.Crashes;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using ProgressBarCustom.Control;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Views.Chats
{
    public partial class ChatingPrivatedView : KeyboardResizingAwareContentPage
    {
        private DataTemplate CreateReceivedFileTemplate()
        {
            // Passing the factory method rather than a built cell makes the template call it once
            // per realized cell, so no two cells share views or bindings.
            return new DataTemplate(CreateReceivedFileCell);
        }

        private ViewCell CreateReceivedFileCell()
        {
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
            // Source comes from the item's Avatar, while profile.png is shown as the placeholder
            // until that image loads.
            avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
            // The circle transformation crops the avatar round, with a 3-unit white border.
            avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });

            // The 50-unit right margin keeps the card from reaching the right edge of the row.
            var messageFrame = new Frame
            {
                Padding = new Thickness(0, 0, 5, 0),
                Margin = new Thickness(0, 0, 50, 0),
                HasShadow = false,
                CornerRadius = 10,
                Content = CreateFileContent()
            };
            // The card and the deleted notice both follow IsDelete, the card through the
            // daoNguocBool converter and the notice directly, so which one shows is decided per
            // item.
            messageFrame.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsDelete", converter: (IValueConverter)GetStaticResource("daoNguocBool")));

            // A fixed italic gray notice that replaces the file card for deleted messages.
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

            var dateLabel = new Label
            {
                TextColor = Color.FromHex("#AAB8C2"),
                FontSize = 11
            };
            // The date is shown or hidden from the item's IsGroup through the daoNguocBool
            // converter, and its text is the preformatted StrDate.
            dateLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsGroup", converter: (IValueConverter)GetStaticResource("daoNguocBool")));
            dateLabel.SetBinding(Label.TextProperty, "StrDate");

            var messageStack = new StackLayout
            {
                Children = { messageFrame, deletedFrame, dateLabel }
            };

            var root = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 5, 10),
                Children = { avatar, messageStack }
            };

            return new ViewCell { View = root };
        }

        private Grid CreateFileContent()
        {
            // On iOS and Android the card gets a grid wired for taps. On any other platform this
            // returns null and the frame has no content.
            if (Device.RuntimePlatform == Device.iOS)
                return CreateIosFileGrid();
            if (Device.RuntimePlatform == Device.Android)
                return CreateAndroidFileGrid();
            return null;
        }

        private Grid CreateIosFileGrid()
        {
            var grid = CreateFileGrid();
            // The "." binding passes the whole message item as the command parameter.
            grid.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            // The command lives on the list view's BindingContext, not on the item, so the
            // binding's source is LvViewChat.
            grid.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
            grid.Effects.Add(new TappedAndLongTappedEffect());
            // On iOS the effect only handles the long tap, and an ordinary tap reaches
            // TappedViewCell through a gesture recognizer.
            grid.GestureRecognizers.Add(CreateTappedViewCellGesture());
            return grid;
        }

        private Grid CreateAndroidFileGrid()
        {
            var grid = CreateFileGrid();
            grid.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            grid.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
            // On Android the same effect carries both commands: TappedViewCell for a tap and
            // TappedLongViewCell for a long tap, each with the item as parameter.
            grid.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
            grid.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty,
                new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            grid.Effects.Add(new TappedAndLongTappedEffect());
            return grid;
        }

        private Grid CreateFileGrid()
        {
            // Three columns: the icon in column 0 sized to content, the file info in column 1
            // taking the remaining width, and a fixed 40-unit column 2 for the progress ring or
            // the open button.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 40 }
                }
            };

            var fileIcon = new Label
            {
                Text = "\uE647",
                FontFamily = ChatFont.Name(GetStaticResource("Themify")),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 25
            };
            // With no column set, the icon stays in column 0.
            grid.Children.Add(fileIcon);

            grid.Children.Add(CreateFileInfoGrid());

            var progress = new CircleProgressBarControl
            {
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The progress ring and the open button share column 2. Their visibility depends on
            // IsDownloaded, the ring through daoNguocBool and the button directly.
            Grid.SetColumn(progress, 2);
            progress.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsDownloaded", converter: (IValueConverter)GetStaticResource("daoNguocBool")));
            // IsDownloading and ProccessCurrent drive the ring's state and current progress as the
            // item updates them.
            progress.SetBinding(CircleProgressBarControl.IsDownloadingProperty, "IsDownloading");
            progress.SetBinding(CircleProgressBarControl.ProgressCunrentProperty, "ProccessCurrent");
            // The ring gets its own tap recognizer, so on both platforms tapping it runs
            // TappedViewCell with the item.
            progress.GestureRecognizers.Add(CreateTappedViewCellGesture());
            grid.Children.Add(progress);

            // The open button has no gesture of its own, so a tap on it goes to whatever the
            // enclosing grid handles.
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
            openFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDownloaded");
            grid.Children.Add(openFrame);

            return grid;
        }

        private Grid CreateFileInfoGrid()
        {
            // The two auto-height rows stack the file name above the sender's name, each row sized
            // to its content.
            var infoGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 5),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            Grid.SetColumn(infoGrid, 1);

            // The bold file name wraps to at most 2 lines and is cut at the end if it is longer.
            var fileNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontAttributes = FontAttributes.Bold,
                MaxLines = 2,
                TextColor = (Color)GetStaticResource("ColorBlack"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            // The path "fileName" is lowercase, unlike the other bindings, and must match the
            // item's property name exactly or the label stays empty.
            fileNameLabel.SetBinding(Label.TextProperty, "fileName");
            infoGrid.Children.Add(fileNameLabel);

            var senderNameLabel = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.FromHex("#8B8B8B"),
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 12
            };
            Grid.SetRow(senderNameLabel, 1);
            // The second row shows the item's FullName on one truncated line in smaller gray text.
            senderNameLabel.SetBinding(Label.TextProperty, "FullName");
            infoGrid.Children.Add(senderNameLabel);

            return infoGrid;
        }

        private TapGestureRecognizer CreateTappedViewCellGesture()
        {
            var tap = new TapGestureRecognizer();
            // Each call builds a new recognizer, because one recognizer instance cannot be
            // attached to more than one view.
            tap.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            return tap;
        }

        private object GetStaticResource(string key)
        {
            // The page's own Resources are checked first, so a page-level key overrides an
            // application-level key with the same name. Otherwise the lookup falls through to
            // Application.Current.Resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
