/*
 * Builds in code the list cell for an outgoing video message in a chat: a right-aligned grid
 * holding the message body, a deleted-message placeholder, a status row and the sender avatar.
 * LoadDataTemplate assembles each cell and picks the video frame by platform, CreateIosVideoFrame
 * or CreateAndroidVideoFrame, both wrapping the thumbnail from CreateVideoClipLayout. Command
 * bindings point at LvViewChat's BindingContext and pass the cell's own item as parameter, so
 * taps, long taps, resends and viewer lists are handled there. Converters and the icon font come
 * through FindResource.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatCongViecView : KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Looks the key up in the page's resources first, then the application's, and returns null
        /// if neither has it; callers cast with "as", so a missing converter gives a binding with
        /// no converter and a missing font gives a null FontFamily.
        /// </summary>
        object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Reuses the out variable from the page lookup, which failed if control reaches here.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// The thumbnail uses PositionProportional, so 0.5, 0.5 centres it while 80, 80 is an
        /// absolute size; the play overlay uses All, so it is centred at half the layout's width
        /// and height.
        /// </summary>
        AbsoluteLayout CreateVideoClipLayout()
        {
            var layout = new AbsoluteLayout();
            layout.Children.Add(new CachedImage
            {
                Source = "VideoClip.png",
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                CacheType = FFImageLoading.Cache.CacheType.Memory,
            }, new Rectangle(0.5, 0.5, 80, 80), AbsoluteLayoutFlags.PositionProportional);
            layout.Children.Add(new CachedImage
            {
                CacheType = FFImageLoading.Cache.CacheType.All,
                Source = "icon_play_overlay.png",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            }, new Rectangle(0.5, 0.5, 0.5, 0.5), AbsoluteLayoutFlags.All);
            return layout;
        }

        /// <summary>
        /// On iOS the effect on the Frame carries only the long-tap command (TappedLongViewCell),
        /// and an ordinary TapGestureRecognizer on the same Frame supplies the tap command
        /// (TappedViewCell).
        /// </summary>
        Frame CreateIosVideoFrame()
        {
            var frame = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                Padding = new Thickness(5),
                CornerRadius = 5,
                Content = CreateVideoClipLayout()
            };
            // "." binds to the cell's own BindingContext, so the command receives the message item
            // itself.
            frame.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            frame.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            frame.GestureRecognizers.Add(tapGestureRecognizer);
            frame.Effects.Add(new TappedAndLongTappedEffect());
            return frame;
        }

        /// <summary>
        /// On Android the effect is attached to the inner layout rather than the Frame and carries
        /// both the tap and the long-tap commands with their parameters; no gesture recognizer is
        /// added.
        /// </summary>
        Frame CreateAndroidVideoFrame()
        {
            var content = CreateVideoClipLayout();
            content.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
            content.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
            content.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            content.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
            content.Effects.Add(new TappedAndLongTappedEffect());

            return new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                Padding = new Thickness(5),
                CornerRadius = 5,
                Content = content
            };
        }

        /// <summary>
        /// The factory passed to DataTemplate runs for each cell the list creates, so every cell
        /// gets its own view tree, recognizers and bindings against its own item.
        /// </summary>
        DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // Column 0 is a star column for the message and status; column 1 is a fixed 40
                // units for the avatar.
                var dataTemplate = new Grid
                {
                    Padding = new Thickness(5, 0, 5, 10),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition{ Height = GridLength.Auto},
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition{ Width = new GridLength(40, GridUnitType.Absolute) },
                    },
                };

                var activityView = new ActivityView
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                };
                // Running state and visibility both follow IsShowDelete through the same
                // DaoNguocBoolConverter type, so the spinner is shown exactly while it runs.
                activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsShowDelete", converter: new DaoNguocBoolConverter());
                activityView.SetBinding(VisualElement.IsVisibleProperty, "IsShowDelete", converter: new DaoNguocBoolConverter());

                var messageContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        activityView
                    }
                };
                // Bound to IsDelete through the "daoNguocBool" resource, while deletedFrame binds
                // IsDelete directly; both sit in row 0 of the same grid, so these bindings decide
                // which of the two is seen.
                messageContent.SetBinding(VisualElement.IsVisibleProperty, "IsDelete", converter: FindResource("daoNguocBool") as IValueConverter);
                // Only iOS and Android get a video frame; on any other platform this stack holds
                // just the activity view.
                if (Device.RuntimePlatform == Device.iOS)
                    messageContent.Children.Add(CreateIosVideoFrame());
                else if (Device.RuntimePlatform == Device.Android)
                    messageContent.Children.Add(CreateAndroidVideoFrame());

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

                var viewerLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromRgb(170, 184, 194),
                    FontSize = 11,
                };
                // Visibility goes through the "checkCount" resource; the text uses the format
                // string, so ViewerNumber 3 shows "3 người đã xem".
                viewerLabel.SetBinding(VisualElement.IsVisibleProperty, "ViewerNumber", converter: FindResource("checkCount") as IValueConverter);
                viewerLabel.SetBinding(Label.TextProperty, "ViewerNumber", stringFormat: "{0} người đã xem");
                var viewerTapGestureRecognizer = new TapGestureRecognizer();
                viewerTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: LvViewChat));
                viewerTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                // A tap runs both the bound ViewerMessage command and the eventShowListUser
                // handler.
                viewerTapGestureRecognizer.Tapped += eventShowListUser;
                viewerLabel.GestureRecognizers.Add(viewerTapGestureRecognizer);

                var resendIcon = new Label
                {
                    Text = "refresh",
                    FontFamily = FindResource("MaterialIcons") as string,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 35,
                };
                Grid.SetColumn(resendIcon, 1);
                var resendTapGestureRecognizer = new TapGestureRecognizer();
                resendTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: LvViewChat));
                resendTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                resendIcon.GestureRecognizers.Add(resendTapGestureRecognizer);

                // TappedViewAnimation wraps the icon; the gesture recognizer stays on the inner
                // label.
                var resendView = new TappedViewAnimation
                {
                    Content = resendIcon
                };
                // resendView and errorLabel bind to the same "sended" property, so they appear and
                // disappear together.
                resendView.SetBinding(VisualElement.IsVisibleProperty, "sended", BindingMode.TwoWay);

                var errorLabel = new Label
                {
                    TextColor = Color.Red,
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = " Lỗi! Gửi lại.",
                };
                errorLabel.SetBinding(VisualElement.IsVisibleProperty, "sended", BindingMode.TwoWay);
                // errorLabel takes column 2 and dateLabel column 4; views with no column set fall
                // into column 0.
                Grid.SetColumn(errorLabel, 2);

                var dateLabel = new Label
                {
                    TextColor = Color.FromRgb(170, 184, 194),
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                Grid.SetColumn(dateLabel, 4);
                dateLabel.SetBinding(Label.TextProperty, "StrDate");

                // All six columns are Auto, so empty ones take no width and the filled ones sit
                // side by side at their natural sizes.
                var infoGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = GridLength.Auto},
                    },
                    Children =
                    {
                        viewerLabel,
                        resendView,
                        errorLabel,
                        dateLabel
                    }
                };
                // Places the status row under row 0, where messageContent and deletedFrame
                // overlap.
                Grid.SetRow(infoGrid, 1);

                // This inner grid has no column set, so it lands in the star column 0 of the outer
                // grid.
                dataTemplate.Children.Add(new Grid
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition{ Height = GridLength.Auto},
                        new RowDefinition{ Height = GridLength.Auto}
                    },
                    Children =
                    {
                        messageContent,
                        deletedFrame,
                        infoGrid
                    }
                });

                // Shows profile.png until the bound Avatar loads; the circle transformation crops
                // it round with a 3-unit white border, and the 24-unit bottom margin keeps it
                // clear of the bottom edge of the cell.
                var avatar = new CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 0, 24),
                    CacheType = FFImageLoading.Cache.CacheType.Memory,
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    LoadingPlaceholder = "profile.png",
                    Transformations =
                    {
                        new CircleTransformation
                        {
                            BorderSize = 3,
                            BorderHexColor = "#FFFFFF"
                        }
                    }
                };
                // Column 1 is the 40-unit column, so the 35-unit avatar fits with room to spare.
                Grid.SetColumn(avatar, 1);
                avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
                dataTemplate.Children.Add(avatar);

                // The grid is wrapped in a ViewCell so the template can be used for list rows.
                return new ViewCell { View = dataTemplate };
            });
        }
    }

}
