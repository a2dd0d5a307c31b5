/*
 * Builds the list-cell template for a file message the current user sent. Each cell is a
 * right-aligned bubble with an avatar beside it. The top row of the bubble shows either a file row
 * or a deleted-message notice, chosen by the item's IsDelete flag. The file row holds a spinner,
 * the file name, and a progress ring or an "Mở" button, and a footer below shows the viewer count,
 * resend controls and the date. Taps and long taps go through bindings to commands on LvViewChat's
 * BindingContext, always with the item itself as the parameter. The file row is built once per
 * platform, and Device.RuntimePlatform decides which one the cell shows.
 */
#pragma warning disable CS0104
using AppDashBoard.CustomCell;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using ProgressBarCustom.Control;
namespace AppDashBoard.Views.Chats
{
    public partial class ChatCongViecView : CustomRenderers.KeyboardResizingAwareContentPage
    {
        /// <summary>Cell for a file message sent by the current user.</summary>
        private DataTemplate CreateOutgoingFileTemplate()
        {
            // The lambda runs once for every cell the list creates, so each cell gets its own
            // controls. Bindings without a Source resolve against the message item the list sets
            // as the cell's BindingContext, while those with Source = LvViewChat capture that
            // field's value at the moment the cell is built.
            return new DataTemplate(() =>
            {
                // The 40-unit left margin and End alignment push the bubble to the right edge.
                // Column 0 (star) holds the message content and column 1 (auto) holds the avatar.
                Grid grid = new Grid() { Padding = new Thickness(5, 0, 5, 10), Margin = new Thickness(40, 0, 0, 0),HorizontalOptions=LayoutOptions.End };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                // Row 0 holds frameDelete and frameDel stacked in the same cell, and row 1 holds
                // the status footer.
                Grid gridContent = new Grid();
                gridContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                gridContent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                Frame frameDelete = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 10f,
                    HeightRequest = 45
                };

                // frameDel binds IsVisible to the same IsDelete path directly, while this frame
                // passes it through DaoNguocBoolConverter, so a single flag on the item decides
                // what occupies row 0.
                frameDelete.SetBinding(Frame.IsVisibleProperty, new Binding { Converter = new Converters.DaoNguocBoolConverter(), Path = "IsDelete" });
                // This indexer reads the colour once per cell and throws if the key is missing or
                // holds a non-Color value. Unlike SetDynamicResource (used for the label text
                // colour), it does not follow later changes to the resource.
                frameDelete.BackgroundColor = (Color)Application.Current.Resources["ColorFrameRight_Chat"];
                frameDelete.Padding = new Thickness(0,5,5,5);


                // This is the iOS file row. A long tap goes through TappedAndLongTappedEffect to
                // TappedLongViewCell, and a plain tap goes through the TapGestureRecognizer below
                // to TappedViewCell.
                Grid gridFooter = new Grid { ColumnSpacing = 3 };
                // Path "." binds the whole message item, so the command receives the item rather
                // than one of its properties.
                gridFooter.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandParameterProperty, new Binding { Path = "." });
                gridFooter.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandProperty, new Binding() { Source = LvViewChat, Path = "BindingContext.TappedLongViewCell" });
                gridFooter.Effects.Add(new Effects.TappedAndLongTappedEffect());

                TapGestureRecognizer tapFooter = new TapGestureRecognizer();
                tapFooter.SetBinding(TapGestureRecognizer.CommandProperty, new Binding() { Source = LvViewChat, Path = "BindingContext.TappedViewCell" });
                tapFooter.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
                gridFooter.GestureRecognizers.Add(tapFooter);

                // Column 0 is auto width for the spinner, column 1 is star width for the file
                // name, and column 2 is a fixed 40 units shared by the progress ring and the open
                // button.
                gridFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                gridFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                gridFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) });

                Extensions.ActivityView activityView = new Extensions.ActivityView
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                };
                // IsRunningActivity and IsVisible share the same source and converter, so the
                // spinner starts and appears together and stops and hides together.
                activityView.SetBinding(Extensions.ActivityView.IsRunningActivityProperty, new Binding { Converter = new Converters.DaoNguocBoolConverter(), Path = "IsShowDelete" });
                activityView.SetBinding(Extensions.ActivityView.IsVisibleProperty, new Binding { Converter = new Converters.DaoNguocBoolConverter(), Path = "IsShowDelete" });

                Label labelDownloaded = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,

                    VerticalOptions=LayoutOptions.CenterAndExpand
                };
                // Placing the name in the star column lets it take the width the spinner and
                // column 2 leave. MaxLines 2 with TailTruncation cuts a long name after two lines.
                Grid.SetColumn(labelDownloaded, 1);
                labelDownloaded.SetDynamicResource(Label.TextColorProperty, "ColorBlack");

                labelDownloaded.SetBinding(Label.TextProperty, new Binding { Path = "fileName" });
                labelDownloaded.FontAttributes = FontAttributes.Bold;

                CircleProgressBarControl circleProgressBar = new CircleProgressBarControl()
                {
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The ring and frameDownload both sit in column 2. IsDownloaded goes straight to
                // the frame's IsVisible and through DaoNguocBoolConverter to the ring's, so that
                // flag selects which one shows.
                Grid.SetColumn(circleProgressBar, 2);
                circleProgressBar.SetBinding(CircleProgressBarControl.IsVisibleProperty, new Binding { Converter = new Converters.DaoNguocBoolConverter(), Path = "IsDownloaded" });
                circleProgressBar.SetBinding(CircleProgressBarControl.IsDownloadingProperty, new Binding { Path = "IsDownloading" });
                // The item's ProccessCurrent value feeds the ring's ProgressCunrent property, and
                // IsDownloading is bound alongside it.
                circleProgressBar.SetBinding(CircleProgressBarControl.ProgressCunrentProperty, new Binding { Path = "ProccessCurrent" });
                // A tap on the ring raises the same TappedViewCell command with the same item as a
                // tap on the row.
                TapGestureRecognizer tapProgress = new TapGestureRecognizer();
                tapProgress.SetBinding(TapGestureRecognizer.CommandProperty, new Binding() { Source = LvViewChat, Path = "BindingContext.TappedViewCell" });
                tapProgress.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
                circleProgressBar.GestureRecognizers.Add(tapProgress);

                gridFooter.Children.Add(activityView);
                gridFooter.Children.Add(labelDownloaded);
                gridFooter.Children.Add(circleProgressBar);

                // frameDownload holds the "Mở" label in the same blue as its border, on a fixed
                // light grey background, with zero padding so the label fills the 40-unit column.
                Frame frameDownload = new Frame() { BorderColor= (Color)Application.Current.Resources["ColorBlueDetail"], VerticalOptions= LayoutOptions.CenterAndExpand, HasShadow = false, BackgroundColor = Color.FromRgb(239, 238, 238) };
                Grid.SetColumn(frameDownload, 2);
                frameDownload.SetBinding(Frame.IsVisibleProperty, new Binding { Path = "IsDownloaded" });
                frameDownload.Padding = new Thickness(0);
                frameDownload.Content = new Label() { Text = "Mở", TextColor = (Color)Application.Current.Resources["ColorBlueDetail"], VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
                frameDownload.CornerRadius = 10f;


                gridFooter.Children.Add(frameDownload);


                // The Android row repeats the iOS layout. It adds no TapGestureRecognizer to the
                // row and instead routes the plain tap through the effect's TappedCommand and
                // TappedCommandParameter next to the long-tap command.
                Grid gridFooterAndroid = new Grid { ColumnSpacing = 3 };
                gridFooterAndroid.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandParameterProperty, new Binding { Path = "." });
                gridFooterAndroid.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding { Path = "." });
                gridFooterAndroid.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.TappedCommandProperty, new Binding() { Source = LvViewChat, Path = "BindingContext.TappedViewCell" });
                gridFooterAndroid.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandProperty, new Binding() { Source = LvViewChat, Path = "BindingContext.TappedLongViewCell" });
                gridFooterAndroid.Effects.Add(new Effects.TappedAndLongTappedEffect());

                // The column layout is the same as the iOS row: auto spinner, star file name, and
                // a fixed 40-unit slot.
                gridFooterAndroid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                gridFooterAndroid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                gridFooterAndroid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) });

                Extensions.ActivityView activityViewAndroid = new Extensions.ActivityView
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                };
                // The bindings match the iOS spinner, so both platform rows react to IsShowDelete
                // in the same way.
                activityViewAndroid.SetBinding(Extensions.ActivityView.IsRunningActivityProperty, new Binding { Converter = new Converters.DaoNguocBoolConverter(), Path = "IsShowDelete" });
                activityViewAndroid.SetBinding(Extensions.ActivityView.IsVisibleProperty, new Binding { Converter = new Converters.DaoNguocBoolConverter(), Path = "IsShowDelete" });
                gridFooterAndroid.Children.Add(activityViewAndroid);

                Label labelDownloadedAndroid = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(labelDownloadedAndroid, 1);
                labelDownloadedAndroid.SetDynamicResource(Label.TextColorProperty, "ColorBlack");
                labelDownloadedAndroid.SetBinding(Label.TextProperty, new Binding { Path = "fileName" });
                labelDownloadedAndroid.FontAttributes = FontAttributes.Bold;
                gridFooterAndroid.Children.Add(labelDownloadedAndroid);

                CircleProgressBarControl circleProgressBarAndroid = new CircleProgressBarControl()
                {
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(circleProgressBarAndroid, 2);
                // The ring and open button swap on IsDownloaded here exactly as they do in the iOS
                // row.
                circleProgressBarAndroid.SetBinding(CircleProgressBarControl.IsVisibleProperty, new Binding { Converter = new Converters.DaoNguocBoolConverter(), Path = "IsDownloaded" });
                circleProgressBarAndroid.SetBinding(CircleProgressBarControl.IsDownloadingProperty, new Binding { Path = "IsDownloading" });
                circleProgressBarAndroid.SetBinding(CircleProgressBarControl.ProgressCunrentProperty, new Binding { Path = "ProccessCurrent" });
                TapGestureRecognizer tapProgressAndroid = new TapGestureRecognizer();
                // The ring keeps its own TapGestureRecognizer on Android as well, even though the
                // Android row itself uses the effect for taps.
                tapProgressAndroid.SetBinding(TapGestureRecognizer.CommandProperty, new Binding() { Source = LvViewChat, Path = "BindingContext.TappedViewCell" });
                tapProgressAndroid.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
                circleProgressBarAndroid.GestureRecognizers.Add(tapProgressAndroid);
                gridFooterAndroid.Children.Add(circleProgressBarAndroid);

                Frame frameDownloadAndroid = new Frame() { BorderColor = (Color)Application.Current.Resources["ColorBlueDetail"], VerticalOptions = LayoutOptions.CenterAndExpand, HasShadow = false, BackgroundColor = Color.FromRgb(239, 238, 238) };
                Grid.SetColumn(frameDownloadAndroid, 2);
                frameDownloadAndroid.SetBinding(Frame.IsVisibleProperty, new Binding { Path = "IsDownloaded" });
                frameDownloadAndroid.Padding = new Thickness(0);
                frameDownloadAndroid.Content = new Label() { Text = "Mở", TextColor = (Color)Application.Current.Resources["ColorBlueDetail"], VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
                frameDownloadAndroid.CornerRadius = 10f;
                gridFooterAndroid.Children.Add(frameDownloadAndroid);

                // Both rows are built for every cell, but only one becomes the frame's content. On
                // any platform other than iOS or Android the content is null and the frame shows
                // empty.
                frameDelete.Content = Device.RuntimePlatform == Device.iOS ? gridFooter : Device.RuntimePlatform == Device.Android ? gridFooterAndroid : null;
                gridContent.Children.Add(frameDelete);

                // frameDel shows the italic grey notice "Tin nhắn này đã bị xóa" when IsDelete is
                // true and sits in row 0 in place of frameDelete.
                Frame frameDel = new Frame
                {
                    HasShadow = false,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = 5,
                    CornerRadius = 10f
                };
                frameDel.SetBinding(Frame.IsVisibleProperty, new Binding { Path = "IsDelete" });

                frameDel.Content = new Label() { Text = "Tin nhắn này đã bị xóa", FontAttributes=FontAttributes.Italic, HorizontalTextAlignment=TextAlignment.Center, HorizontalOptions=LayoutOptions.CenterAndExpand,TextColor=Color.Gray};

                gridContent.Children.Add(frameDel);

                // The footer has six auto-width columns. Children occupy columns 0, 1, 2 and 4,
                // and an auto column with no children takes no width.
                Grid outFooter = new Grid();
                Grid.SetRow(outFooter, 1);


                outFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                outFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                outFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                outFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                outFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                outFooter.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

                Label lbViewCount = new Label();
                // Visibility comes from the "checkCount" resource converter applied to
                // ViewerNumber, and the cast throws if that resource is not an IValueConverter.
                // The text is formatted from the same value, so ViewerNumber 3 shows "3 người đã
                // xem".
                lbViewCount.SetBinding(Label.IsVisibleProperty, new Binding { Converter = (IValueConverter)Application.Current.Resources["checkCount"], Path = "ViewerNumber" });
                lbViewCount.SetBinding(Label.TextProperty, new Binding { StringFormat = "{0} người đã xem", Path = "ViewerNumber" });
                lbViewCount.FontAttributes = FontAttributes.Bold;
                lbViewCount.TextColor = Color.FromRgb(170, 184, 194);
                // ConvertFromInvariantString("11") yields 11.0, the same size failSendRefresh sets
                // directly.
                lbViewCount.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11");
                TapGestureRecognizer tapViewCount = new TapGestureRecognizer();
                // A tap on the count executes the ViewerMessage command with the item and also
                // raises the eventShowListUser handler, so both respond to one tap.
                tapViewCount.SetBinding(TapGestureRecognizer.CommandProperty, new Binding() { Source = LvViewChat, Path = "BindingContext.ViewerMessage" });
                tapViewCount.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
                tapViewCount.Tapped += eventShowListUser;
                lbViewCount.GestureRecognizers.Add(tapViewCount);
                outFooter.Children.Add(lbViewCount);

                Extensions.TappedViewAnimation refreshAnimation = new Extensions.TappedViewAnimation();
                // The refresh icon and failSendRefresh both bind IsVisible to "sended" in TwoWay
                // mode, so they appear and disappear together. Any change to IsVisible made on the
                // view side is also written back to the item's sended property.
                refreshAnimation.SetBinding(Extensions.TappedViewAnimation.IsVisibleProperty, new Binding { Mode = BindingMode.TwoWay, Path = "sended" });

                // The word "refresh" is drawn in the font whose name ChatFont.Name returns for the
                // MaterialIcons resource, at size 35.
                Label refresh = new Label
                {
                    Text = "refresh",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 35,
                    FontFamily = ChatFont.Name(Application.Current.Resources["MaterialIcons"])
                };
                Grid.SetColumn(refresh, 1);

                TapGestureRecognizer tapRefresh = new TapGestureRecognizer();
                // Tapping the icon executes SendAgain with the message item as its parameter.
                tapRefresh.SetBinding(TapGestureRecognizer.CommandProperty, new Binding() { Source = LvViewChat, Path = "BindingContext.SendAgain" });
                tapRefresh.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
                refresh.GestureRecognizers.Add(tapRefresh);

                refreshAnimation.Content = refresh;
                outFooter.Children.Add(refreshAnimation);

                // The label is a plain red text with no tap handler of its own, so only the icon
                // in column 1 triggers the resend.
                Label failSendRefresh = new Label
                {
                    Text = " Lỗi! Gửi lại.",
                    FontSize=11,
                    VerticalOptions= LayoutOptions.CenterAndExpand,
                    TextColor=Color.Red
                };
                Grid.SetColumn(failSendRefresh, 2);
                failSendRefresh.SetBinding(Label.IsVisibleProperty, new Binding { Mode = BindingMode.TwoWay, Path = "sended" });
                outFooter.Children.Add(failSendRefresh);

                Label StrDate = new Label
                {
                    TextColor = Color.FromRgb(170, 184, 194),
                    FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11"),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The date goes in column 4 and is bound straight to the item's StrDate string,
                // with no formatting applied.
                Grid.SetColumn(StrDate, 4);

                StrDate.SetBinding(Label.TextProperty, new Binding { Path = "StrDate" });
                outFooter.Children.Add(StrDate);

                gridContent.Children.Add(outFooter);
                grid.Children.Add(gridContent);

                // The avatar is cached in memory only and downsampled to its 35-unit size, and
                // profile.png shows until Avatar loads. End alignment with a 24-unit bottom margin
                // places it at the bottom of column 1 of the outer grid.
                FFImageLoading.Forms.CachedImage avatar = new FFImageLoading.Forms.CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.End,
                    CacheType = FFImageLoading.Cache.CacheType.Memory,
                    Margin = new Thickness(0, 0, 0, 24),
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.End,
                    LoadingPlaceholder = "profile.png"
                };
                Grid.SetColumn(avatar, 1);
                avatar.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Path = "Avatar" });
                // CircleTransformation crops the image to a circle with a 3-unit white border.
                avatar.Transformations.Add(new FFImageLoading.Transformations.CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });
                grid.Children.Add(avatar);

                // Each call returns a fresh ViewCell wrapping the outer grid, and the list assigns
                // the message item as its BindingContext.
                return new ViewCell { View = grid };
            });
        }
    }   
}
#pragma warning restore CS0104
