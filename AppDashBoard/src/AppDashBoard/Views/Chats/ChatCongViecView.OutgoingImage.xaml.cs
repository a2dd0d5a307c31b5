/*
 * Builds in code the chat list cell for an outgoing image message, plus a helper that inserts
 * several items into an observable collection. CreateOutgoingImageMessageTemplate returns a
 * DataTemplate whose factory builds a fresh view tree for each cell: an image bubble with a
 * deleting spinner, a deleted-message placeholder, a status row with viewers, resend, error and
 * date, and a round avatar. Message fields bind to the cell's item, while commands bind to
 * LvViewChat's BindingContext, so LvViewChat must already exist whenever a cell is built.
 * FindStaticResource and CreateMessageImage are helpers that this factory calls. BulkInsert places
 * a list at consecutive positions of an ObservableCollection.
 */
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using AppDashBoard.Models;
using AppDashBoard.Services;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Realms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Concurrency;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatCongViecView : AppDashBoard.CustomRenderers.KeyboardResizingAwareContentPage
    {
        /// <summary>
        /// Checks the page's own dictionary first and then the application dictionary. The
        /// application lookup uses the ResourceDictionary indexer, so a key missing from both
        /// places throws instead of returning null.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds an 80x80 thumbnail cropped to fill its box. DownsampleToViewSize decodes the
        /// picture at view size rather than full size, and CacheType.All keeps it in both the
        /// memory and disk caches of FFImageLoading.
        /// </summary>
        private CachedImage CreateMessageImage()
        {
            var image = new CachedImage
            {
                WidthRequest = 80,
                Aspect = Aspect.AspectFill,
                HeightRequest = 80,
                CacheType = CacheType.All,
                DownsampleToViewSize = true,
                LoadingPlaceholder = "img_loading.png"
            };
            // The item's Message property supplies the image source for this kind of message.
            image.SetBinding(CachedImage.SourceProperty, new Binding("Message"));

            return image;
        }

        private DataTemplate CreateOutgoingImageMessageTemplate()
        {
            // The factory runs once per realized cell, so every cell gets its own views and
            // bindings rather than sharing instances.
            return new DataTemplate(() =>
            {
                // The star column takes the message content and the fixed 40-unit column holds the
                // avatar.
                var rootGrid = new Grid
                {
                    Padding = new Thickness(5, 0, 5, 10),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(40) }
                    }
                };

                var contentGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                // Image message with the deleting indicator
                var messageStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                // The bubble's visibility comes from IsDelete passed through the looked-up
                // converter, whereas the deleted placeholder below binds IsDelete directly.
                messageStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)FindStaticResource("daoNguocBool")));
                // "." passes the whole message item as the parameter to both the long-tap and tap
                // commands.
                messageStack.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
                messageStack.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                // The cell's BindingContext is the message, so the page-level commands are reached
                // through LvViewChat's BindingContext instead.
                messageStack.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                messageStack.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                // The effect is attached only after its attached properties are bound, so it
                // starts with command and parameter values already in place.
                messageStack.Effects.Add(new TappedAndLongTappedEffect());

                var deletingIndicator = new ActivityView
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center
                };
                // Both the spinner state and its visibility read IsShowDelete through a new
                // DaoNguocBoolConverter instance, so the two always change together.
                deletingIndicator.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
                deletingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowDelete", converter: new DaoNguocBoolConverter()));
                messageStack.Children.Add(deletingIndicator);

                var imageFrame = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(0),
                    CornerRadius = 5,
                    Content = CreateMessageImage()
                };

                // Only iOS gets a tap recognizer on the image frame. It invokes the same
                // TappedViewCell command with the item as the tap effect does.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var imageTap = new TapGestureRecognizer();
                    imageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                    imageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    imageFrame.GestureRecognizers.Add(imageTap);
                }

                messageStack.Children.Add(imageFrame);
                contentGrid.Children.Add(messageStack);

                // Placeholder for a deleted message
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
                // This frame and messageStack both sit in row 0 of contentGrid, so their bindings
                // decide which one is showing.
                deletedFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete"));
                contentGrid.Children.Add(deletedFrame);

                // Viewers, resend and date
                var statusGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };
                // The status row goes under the message in contentGrid's second auto-height row.
                Grid.SetRow(statusGrid, 1);

                var viewerLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11
                };
                // The checkCount converter decides from ViewerNumber whether the label shows. For
                // example, ViewerNumber 3 renders "3 người đã xem".
                viewerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ViewerNumber", converter: (IValueConverter)FindStaticResource("checkCount")));
                viewerLabel.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));

                var viewerTap = new TapGestureRecognizer();
                viewerTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewerMessage", source: LvViewChat));
                viewerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // A tap runs both the bound ViewerMessage command and the eventShowListUser
                // handler.
                viewerTap.Tapped += eventShowListUser;
                viewerLabel.GestureRecognizers.Add(viewerTap);
                statusGrid.Children.Add(viewerLabel);

                var resendIcon = new Label
                {
                    Text = "refresh",
                    FontFamily = ChatFont.Name(FindStaticResource("MaterialIcons")),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 35
                };
                Grid.SetColumn(resendIcon, 1);

                var resendTap = new TapGestureRecognizer();
                resendTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: LvViewChat));
                resendTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                resendIcon.GestureRecognizers.Add(resendTap);

                // TappedViewAnimation wraps the icon, and the wrapper is the element added to
                // statusGrid.
                var resendAnimation = new TappedViewAnimation { Content = resendIcon };
                // Visibility reads "sended" with no converter. The error label below uses the same
                // binding, so the resend icon and the error text appear and disappear together.
                resendAnimation.SetBinding(VisualElement.IsVisibleProperty, new Binding("sended", BindingMode.TwoWay));
                statusGrid.Children.Add(resendAnimation);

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
                    TextColor = Color.FromHex("#AAB8C2"),
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(dateLabel, 4);
                // StrDate is shown as given, with no string format or converter.
                dateLabel.SetBinding(Label.TextProperty, new Binding("StrDate"));
                statusGrid.Children.Add(dateLabel);

                contentGrid.Children.Add(statusGrid);
                rootGrid.Children.Add(contentGrid);

                // Avatar
                var avatar = new CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.End,
                    CacheType = CacheType.All,
                    Margin = new Thickness(0, 0, 0, 24),
                    DownsampleToViewSize = true,
                    LoadingPlaceholder = "profile.png",
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetColumn(avatar, 1);
                avatar.SetBinding(CachedImage.SourceProperty, new Binding("Avatar"));
                // Crops the avatar to a circle with a 3-pixel white border.
                avatar.Transformations.Add(new CircleTransformation
                {
                    BorderSize = 3,
                    BorderHexColor = "#FFFFFF"
                });
                rootGrid.Children.Add(avatar);

                // Each factory call returns a new ViewCell that wraps the whole tree.
                return new ViewCell { View = rootGrid };
            });
        }
    }

    /// <summary>
    /// Holds extension methods for Xamarin collection types.
    /// </summary>
    public static class XamarinExtensions
    {
        /// <summary>
        /// Inserts items to the ObservableCollection starting at the specified index.
        /// If index is equal to Count, the items are added at the end of the collection.
        /// If index is larger than Count or less then 0
        /// an ArgumentOutOfRangeException is thrown.
        /// </summary>
        public static void BulkInsert<T>(this ObservableCollection<T> collection, IList<T> elements, int index)
        {
            // An index equal to Count is allowed and appends the items. Validation happens before
            // any insert, so a bad index leaves the collection unchanged.
            if (index < 0 || index > collection.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            // Each Insert raises its own CollectionChanged event, one per element. For example,
            // [a,b] with elements [x,y] and index 1 gives [a,x,b] and then [a,x,y,b]. An empty
            // list changes nothing, and a null list throws on enumeration.
            foreach (var item in elements)
            {
                collection.Insert(index, item);
                // Advancing the index keeps the inserted items in their original order instead of
                // reversing them.
                index++;
            }
        }
    }
}
