/*
 * Builds, in code, the list cell for a video message in the private chat page, with the avatar on
 * one side and the video or a deleted notice plus a status row on the other.
 * CreateSentVideoTemplate returns a DataTemplate whose factory builds that view tree once per
 * cell, binding item properties such as Avatar, IsDelete, IsSeem, sended and StrDate. Tap,
 * long-tap and resend actions bind to commands on the BindingContext of LvViewChat and pass the
 * cell's own item as parameter. FindResource supplies the converter and icon font, and
 * AddVideoThumbnail fills the thumbnail area on both iOS and Android.
 */
using AppDashBoard.Converters;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using AppDashBoard.Utils;
using Autofac;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatingPrivatedView : KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Returns the page-level entry when the page has a Resources dictionary containing the
        /// key; otherwise it falls through to the application dictionary.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The ResourceDictionary indexer throws KeyNotFoundException if the key is also absent
            // at application level, so every key passed here must exist in one of the two
            // dictionaries.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Adds two stacked images to the given layout: a fixed-size thumbnail and a proportionally
        /// sized play overlay drawn above it, because children added later render on top.
        /// </summary>
        private static void AddVideoThumbnail(AbsoluteLayout layout)
        {
            var thumbnail = new CachedImage
            {
                Source = "VideoClip.png",
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true,
                CacheType = CacheType.Memory
            };
            AbsoluteLayout.SetLayoutFlags(thumbnail, AbsoluteLayoutFlags.PositionProportional);
            // PositionProportional makes only x and y proportional, so 0.5, 0.5 centres the image
            // while its size stays a fixed 80 by 80 units.
            AbsoluteLayout.SetLayoutBounds(thumbnail, new Rectangle(0.5, 0.5, 80, 80));
            layout.Children.Add(thumbnail);

            var playOverlay = new CachedImage
            {
                CacheType = CacheType.All,
                Source = "icon_play_overlay.png",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            AbsoluteLayout.SetLayoutFlags(playOverlay, AbsoluteLayoutFlags.All);
            // With All flags the size is proportional too: in an 80 by 80 layout the overlay is 40
            // by 40 and centred.
            AbsoluteLayout.SetLayoutBounds(playOverlay, new Rectangle(0.5, 0.5, 0.5, 0.5));
            layout.Children.Add(playOverlay);
        }

        /// <summary>
        /// The factory lambda runs for each realised cell, so each cell gets its own controls and
        /// its bindings resolve against that cell's item; the platform check below is also made per
        /// cell.
        /// </summary>
        private DataTemplate CreateSentVideoTemplate()
        {
            return new DataTemplate(() =>
            {
                // RightToLeft mirrors the grid, so column 0 (the 40-unit avatar column) is drawn
                // at the right edge and the star column fills the space to its left; children
                // inherit this direction.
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
                    Margin = new Thickness(0, 0, 0, 24),
                    CacheType = CacheType.Memory,
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    LoadingPlaceholder = "profile.png"
                };
                // The avatar is loaded from the item's Avatar value, shows the placeholder until
                // it loads, and is clipped to a circle with a white border.
                avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
                avatar.Transformations.Add(new CircleTransformation { BorderSize = 3, BorderHexColor = "#FFFFFF" });
                rootGrid.Children.Add(avatar);

                var contentGrid = new Grid();
                Grid.SetColumn(contentGrid, 1);
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var videoLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                // The video row's visibility comes from IsDelete through the page's converter
                // resource, while deletedFrame below binds IsDelete directly; both occupy row 0 of
                // contentGrid because neither sets a row.
                videoLayout.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsDelete", converter: (IValueConverter)FindResource("daoNguocBool")));

                var deletingActivity = new ActivityView
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center
                };
                // Running state and visibility both come from IsShowDelete through the same
                // converter type, so the spinner is shown exactly while it spins.
                deletingActivity.SetBinding(ActivityView.IsRunningActivityProperty,
                    new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
                deletingActivity.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
                videoLayout.Children.Add(deletingActivity);

                // On iOS the tap is a TapGestureRecognizer on the frame and the long tap comes
                // from the effect; on Android both go through the effect on the thumbnail layout.
                // On any other platform no thumbnail is added and the row holds only the spinner.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var iosFrame = new Frame
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HasShadow = false,
                        Padding = new Thickness(5),
                        CornerRadius = 5
                    };
                    // The "." path passes the cell's item as the command parameter.
                    iosFrame.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                    // Using LvViewChat as the source makes the path reach the list's
                    // BindingContext, where the commands live, rather than the message item that
                    // is the cell's own context.
                    iosFrame.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                        new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));

                    var tapGesture = new TapGestureRecognizer();
                    tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                        new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                    tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                    iosFrame.GestureRecognizers.Add(tapGesture);
                    iosFrame.Effects.Add(new TappedAndLongTappedEffect());

                    var iosThumbnailLayout = new AbsoluteLayout();
                    AddVideoThumbnail(iosThumbnailLayout);
                    iosFrame.Content = iosThumbnailLayout;
                    videoLayout.Children.Add(iosFrame);
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    var androidFrame = new Frame
                    {
                        VerticalOptions = LayoutOptions.Center,
                        HasShadow = false,
                        Padding = new Thickness(5),
                        CornerRadius = 5
                    };

                    var androidThumbnailLayout = new AbsoluteLayout();
                    // Long-tap and tap each get their own parameter property on the effect, and
                    // both pass the same item.
                    androidThumbnailLayout.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                    androidThumbnailLayout.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
                    androidThumbnailLayout.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty,
                        new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                    androidThumbnailLayout.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                        new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                    androidThumbnailLayout.Effects.Add(new TappedAndLongTappedEffect());
                    AddVideoThumbnail(androidThumbnailLayout);
                    androidFrame.Content = androidThumbnailLayout;
                    videoLayout.Children.Add(androidFrame);
                }

                contentGrid.Children.Add(videoLayout);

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
                // This notice appears in place of the video when the message is marked deleted.
                deletedFrame.SetBinding(VisualElement.IsVisibleProperty, "IsDelete");
                contentGrid.Children.Add(deletedFrame);

                var statusGrid = new Grid();
                // Row 1 puts the status line under the video or the deleted notice.
                Grid.SetRow(statusGrid, 1);
                // Six auto-width columns; the children below occupy columns 0 (seen label, by
                // default), 1 (resend), 2 (error text) and 4 (date).
                for (int column = 0; column < 6; column++)
                    statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var seenLabel = new Label
                {
                    Text = "đã xem",
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11
                };
                seenLabel.SetBinding(VisualElement.IsVisibleProperty, "IsSeem");
                statusGrid.Children.Add(seenLabel);

                // The icon font resource is looked up once per cell and passed to ChatFont.Name to
                // set the resend label's font family.
                var iconFont = FindResource("MaterialIcons");
                var resendLabel = new Label
                {
                    Text = "refresh",
                    FontFamily = ChatFont.Name(iconFont),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 35
                };
                Grid.SetColumn(resendLabel, 1);
                var resendTap = new TapGestureRecognizer();
                resendTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.SendAgain", source: LvViewChat));
                resendTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                resendLabel.GestureRecognizers.Add(resendTap);

                // Visibility is bound on the TappedViewAnimation wrapper rather than on the label,
                // so the wrapper and its content hide together.
                var resendAnimation = new TappedViewAnimation { Content = resendLabel };
                resendAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                statusGrid.Children.Add(resendAnimation);

                var errorLabel = new Label
                {
                    TextColor = Color.Red,
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = " Lỗi! Gửi lại."
                };
                // Bound to the same sended value as the resend wrapper, so the error text and the
                // resend icon are shown and hidden together.
                errorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                Grid.SetColumn(errorLabel, 2);
                statusGrid.Children.Add(errorLabel);

                var dateLabel = new Label
                {
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(dateLabel, 4);
                // The date text comes straight from StrDate without a format or converter.
                dateLabel.SetBinding(Label.TextProperty, "StrDate");
                statusGrid.Children.Add(dateLabel);

                contentGrid.Children.Add(statusGrid);
                rootGrid.Children.Add(contentGrid);

                // The finished tree is wrapped in a ViewCell so the list can host it.
                return new ViewCell { View = rootGrid };
            });
        }
    }
}
