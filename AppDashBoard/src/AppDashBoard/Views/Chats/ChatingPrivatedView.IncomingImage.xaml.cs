/*
 * Builds, in code, the list cell template for an incoming image message in a private chat, and
 * gives it a helper that looks up resources. Each cell shows a round avatar beside a stack that
 * holds the image with the sender name, a frame for deleted messages and a date label, all bound
 * to the message item by property name. Image taps and long presses are bound to commands on the
 * LvViewChat binding context, so the handlers run outside the cell and receive the item itself.
 * Both helpers use the page's Resources and LvViewChat, so they need the page to be built first.
 */
using System;
using System.Collections.Generic;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using AppDashBoard.Models;
using AppDashBoard.Services;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Plugin.FirebasePushNotification;
using Plugin.Settings;
using Realms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatingPrivatedView : KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Looks in the page's own Resources first, and only when that has no entry for the key
        /// reads Application.Current.Resources, so a page-level entry wins over an app-wide one.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// The factory runs once for each cell the list creates, so every cell gets its own
        /// controls and bindings, and the bindings resolve against that cell's message item.
        /// </summary>
        private DataTemplate CreateReceivedImageTemplate()
        {
            return new DataTemplate(() =>
            {
                // Two Auto columns: the avatar sits in column 0 and the message stack in column 1,
                // so each is only as wide as its content.
                var layout = new Grid
                {
                    Padding = new Thickness(5, 0, 5, 10),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                // The bottom margin of 24 lifts the avatar off the cell's bottom edge, and
                // EndAndExpand keeps it at the bottom of a tall message.
                var avatar = new CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    CacheType = CacheType.Memory,
                    Margin = new Thickness(0, 0, 0, 24),
                    DownsampleToViewSize = true,
                    LoadingPlaceholder = "profile.png"
                };
                avatar.SetBinding(CachedImage.SourceProperty, "Avatar");
                // Crops the loaded avatar to a circle with a 3-unit white border. The placeholder
                // image is not part of the bound source.
                avatar.Transformations.Add(new CircleTransformation
                {
                    BorderSize = 3,
                    BorderHexColor = "#FFFFFF"
                });
                layout.Children.Add(avatar);

                var messageStack = new StackLayout();
                Grid.SetColumn(messageStack, 1);

                var imageGrid = new Grid
                {
                    Padding = new Thickness(0, 5, 0, 0),
                    Margin = new Thickness(0, 0, 50, 0),
                    BackgroundColor = Color.Transparent,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };
                // The image part's visibility comes from IsDelete passed through the daoNguocBool
                // converter, while the deleted frame further down binds IsDelete directly.
                imageGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsDelete", converter: (IValueConverter)FindStaticResource("daoNguocBool")));

                var iosMessageImage = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 80,
                    HeightRequest = 80,
                    CacheType = CacheType.Memory,
                    DownsampleToViewSize = true,
                    LoadingPlaceholder = "img_loading.png"
                };
                iosMessageImage.SetBinding(CachedImage.SourceProperty, "Message");
                // Binding "." passes the whole message item as the parameter. The command path is
                // resolved on the list view's binding context rather than on the item.
                iosMessageImage.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                iosMessageImage.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                    new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                // On iOS a plain tap goes through a gesture recognizer while the effect carries
                // the long-press command.
                var iosTap = new TapGestureRecognizer();
                iosTap.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                iosTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                iosMessageImage.GestureRecognizers.Add(iosTap);
                iosMessageImage.Effects.Add(new TappedAndLongTappedEffect());

                // This Android variant sends both tap and long press through the effect, using its
                // extra tapped-command properties instead of a gesture recognizer.
                var androidMessageImage = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    WidthRequest = 80,
                    HeightRequest = 80,
                    CacheType = CacheType.Memory,
                    DownsampleToViewSize = true,
                    LoadingPlaceholder = "img_loading.png"
                };
                androidMessageImage.SetBinding(CachedImage.SourceProperty, "Message");
                androidMessageImage.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, ".");
                androidMessageImage.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");
                androidMessageImage.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                    new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                androidMessageImage.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty,
                    new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                androidMessageImage.Effects.Add(new TappedAndLongTappedEffect());

                // Both images are created on every platform, but the cast below uses only the one
                // registered for the platform the app is running on.
                var messageImage = new OnPlatform<CachedImage>();
                messageImage.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosMessageImage });
                messageImage.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidMessageImage });
                imageGrid.Children.Add((CachedImage)messageImage);

                var nameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)FindStaticResource("LabelNormal"),
                    TextColor = Color.FromHex("#8B8B8B"),
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                nameLabel.SetBinding(Label.TextProperty, "FullName");
                // Row 1 of the image grid places the sender name under the image in row 0.
                Grid.SetRow(nameLabel, 1);
                imageGrid.Children.Add(nameLabel);

                messageStack.Children.Add(imageGrid);

                // The stack order is image grid, then deleted frame, then date, so a deleted
                // message shows its frame where the image would be.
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
                messageStack.Children.Add(deletedFrame);

                var dateLabel = new Label
                {
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11
                };
                // The date's visibility comes from IsGroup through the same daoNguocBool converter
                // used for the image grid.
                dateLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsGroup", converter: (IValueConverter)FindStaticResource("daoNguocBool")));
                dateLabel.SetBinding(Label.TextProperty, "StrDate");
                messageStack.Children.Add(dateLabel);

                layout.Children.Add(messageStack);

                // The outer grid is wrapped in a ViewCell because the list view needs cells rather
                // than bare views.
                return new ViewCell { View = layout };
            });
        }
    }
}
