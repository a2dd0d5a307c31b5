/*
 * Builds, in code, the list cell template for incoming text messages in the chat page.
 * LoadDataTemplate returns a DataTemplate whose factory creates a fresh view tree for each cell:
 * an avatar column and a message column holding an optional quoted reply, the message text, a
 * deleted-message notice, the sender name, and date or viewer-count lines. Plain bindings read the
 * message item set as the cell's BindingContext. Bindings sourced from LvViewChat reach that
 * list's BindingContext to fetch commands and pass the item itself as the parameter. Colors,
 * styles, sizes and converters come through findResource, so those keys must resolve before any
 * cell is built.
 */
using System.Collections.Generic;
using AppDashBoard.Effects;
using AppDashBoard.ViewModels.Chats;
using FFImageLoading.Cache;
using Xamarin.Forms;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatNhomCaNhanView : CustomRenderers.KeyboardResizingAwareContentPage
    {

        #region template

        /// <summary>
        /// Looks in the page's own Resources first, so a page-level entry overrides an application
        /// entry with the same key. Only on a miss does it fall back to the
        /// Application.Current.Resources indexer, which throws when the key is absent there too.
        /// Callers cast the result directly, so a resource of the wrong type fails with an
        /// InvalidCastException while the cell is being created.
        /// </summary>
        private object findResource(string key)
        {
            if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private DataTemplate LoadDataTemplate()
        {
            // The lambda runs once for every cell the list creates, so each row gets its own
            // controls, bindings and gesture recognizers.
            return new DataTemplate(() =>
            {
                var grid = new Grid() { Padding = new Thickness(5, 0, 5, 10) };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Column 0 is fixed at 40 units to fit the 35-unit avatar, and column 1 sizes
                // itself to the message content.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                #region Avatar
                // No column is set on the avatar, so it lands in column 0. End alignment with the
                // 24-unit bottom margin keeps its bottom edge 24 units above the bottom of the
                // row.
                var avatar = new FFImageLoading.Forms.CachedImage
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    CacheType = CacheType.All,
                    Margin = new Thickness(0, 0, 0, 24),
                    VerticalOptions = LayoutOptions.End,
                    DownsampleToViewSize = true,
                    LoadingPlaceholder = (Xamarin.Forms.ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("profile.png"),
                    Transformations =
                {
                    new FFImageLoading.Transformations.CircleTransformation()
                    {
                        BorderSize = 3,
                        BorderHexColor = "#FFFFFF",
                    },

                }
                };
                // The image source comes from the item's Avatar. Until it loads, profile.png is
                // shown, and the transformation crops the image to a circle with a 3-unit white
                // border.
                avatar.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("Avatar"));
                grid.Children.Add(avatar);
                #endregion

                #region message

                //Message text
                var verMessageSend = new StackLayout { Spacing = 0 };
                Grid.SetColumn(verMessageSend, 1);
                // The 50-unit right margin keeps the bubble from reaching the right edge of its
                // column.
                var messsageSendFrame = new Frame
                {
                    Padding = new Thickness(10, 5, 15, 5),
                    Margin = new Thickness(0, 0, 50, 0),
                    HasShadow = false,
                    CornerRadius = 10,
                };
                // Both the bubble and the deleted-message notice depend on IsDelete. The notice
                // binds IsDelete directly, while the bubble passes it through the daoNguocBool
                // converter, so a change to that converter changes what a deleted message shows.
                messsageSendFrame.SetBinding(IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)this.findResource("daoNguocBool")));


                var verReply = new StackLayout { Spacing = 0 };
                var gridReply = new Frame
                {
                    BackgroundColor = (Color)this.findResource("ColorReply_Chat"),
                    CornerRadius = 10,
                    Padding = new Thickness(5, 5),
                    HasShadow = false,
                };
                // The quoted block appears only when IsReply is true. It sits above the message
                // text inside verReply, so when it is hidden the text stands alone in the bubble.
                gridReply.SetBinding(IsVisibleProperty, new Binding("IsReply"));

                var grid1Reply = new Grid() { RowSpacing = 0 };
                // Source is the list, not the cell, so the path finds TappedViewCell_reply on the
                // list's context. The Binding(".") parameter below hands that command the whole
                // message item.
                var replyTappedBinding = new Binding
                {
                    Source = this.LvViewChat,
                    Path = "BindingContext.TappedViewCell_reply"
                };

                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, replyTappedBinding);
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid1Reply.GestureRecognizers.Add(tapGestureRecognizer);

                // The 4-unit column holds the accent bar, which spans both rows. The star column
                // takes the remaining width for the quoted sender name in row 0 and the quoted
                // text in row 1, both truncated at the tail.
                grid1Reply.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4) });
                grid1Reply.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                grid1Reply.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid1Reply.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });


                var replyBar = new BoxView
                {
                    BackgroundColor = (Color)this.findResource("ColorBlueDetail"),
                };
                Grid.SetColumn(replyBar, 0);
                Grid.SetRowSpan(replyBar, 2);
                grid1Reply.Children.Add(replyBar);

                var labelFullName = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = 14,
                    Style = (Style)this.findResource("LabelBold"),
                };
                labelFullName.SetBinding(Label.TextProperty, "FullNameReply");
                Grid.SetColumn(labelFullName, 1);

                grid1Reply.Children.Add(labelFullName);

                var labelTextReply = new Label { LineBreakMode = LineBreakMode.TailTruncation };
                labelTextReply.SetBinding(Label.TextProperty, "TextReply");
                Grid.SetColumn(labelTextReply, 1);
                Grid.SetRow(labelTextReply, 1);
                labelTextReply.FontSize = (double)this.findResource("SizeSmall");
                labelTextReply.VerticalOptions = LayoutOptions.CenterAndExpand;

                grid1Reply.Children.Add(labelTextReply);
                gridReply.Content = grid1Reply;
                verReply.Children.Add(gridReply);
                #endregion


                // Two message labels are built because tap handling differs by platform. This
                // Android label sends both the long tap and the plain tap through
                // TappedAndLongTappedEffect, using its Command and TappedCommand properties.
                var labelMessageandroid = new Label { HorizontalOptions = LayoutOptions.Start };
                labelMessageandroid.SetBinding(Label.TextProperty, "Message");
                labelMessageandroid.FontSize = (double)this.findResource("SizeNormal");
                labelMessageandroid.SetDynamicResource(Label.TextColorProperty, "ColorBlack");
                var ReplyMessage = new Binding
                {
                    Source = this.LvViewChat,
                    Path = "BindingContext.TappedLongViewCell"
                };
                labelMessageandroid.SetBinding(TappedAndLongTappedEffect.CommandProperty, ReplyMessage);
                labelMessageandroid.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
                var ReplyMessage1 = new Binding
                {
                    Source = this.LvViewChat,
                    Path = "BindingContext.TappedViewCell"
                };
                labelMessageandroid.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, ReplyMessage1);
                labelMessageandroid.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                labelMessageandroid.Effects.Add(new TappedAndLongTappedEffect());

                // The iOS label uses the effect only for the long tap. The plain tap goes through
                // a TapGestureRecognizer bound to the same TappedViewCell command, again with the
                // item as the parameter.
                var labelMessageiOS = new Label { HorizontalOptions = LayoutOptions.Start };
                labelMessageiOS.SetBinding(Label.TextProperty, "Message");
                labelMessageiOS.FontSize = (double)this.findResource("SizeNormal");
                labelMessageiOS.SetDynamicResource(Label.TextColorProperty, "ColorBlack");
                var longTappedBinding = new Binding
                {
                    Source = this.LvViewChat,
                    Path = "BindingContext.TappedLongViewCell"
                };
                labelMessageiOS.SetBinding(TappedAndLongTappedEffect.CommandProperty, longTappedBinding);
                labelMessageiOS.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));

                var tappedBinding = new Binding
                {
                    Source = this.LvViewChat,
                    Path = "BindingContext.TappedViewCell"
                };
                var messageTap = new TapGestureRecognizer();
                messageTap.SetBinding(TapGestureRecognizer.CommandProperty, tappedBinding);
                messageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                labelMessageiOS.GestureRecognizers.Add(messageTap);
                labelMessageiOS.Effects.Add(new TappedAndLongTappedEffect());

                // The cast to Label picks the value registered for the platform the app runs on,
                // so only one of the two labels is placed in the cell.
                var messageReply = new OnPlatform<Label>();
                messageReply.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = labelMessageandroid });
                messageReply.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = labelMessageiOS });

                verReply.Children.Add((Label)messageReply);
                messsageSendFrame.Content = verReply;
                verMessageSend.Children.Add(messsageSendFrame);

                // message delete
                var messageDelete = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Padding = new Thickness(5),
                    CornerRadius = 10,

                    Content = new Label
                    {
                        Text = "Tin nhắn này đã bị xóa",
                        FontAttributes = FontAttributes.Italic,
                        TextColor = Color.Gray,
                    }
                };
                // The notice text is fixed and does not come from the item; only its visibility
                // follows IsDelete.
                messageDelete.SetBinding(IsVisibleProperty, new Binding("IsDelete"));

                verMessageSend.Children.Add(messageDelete);

                // The sender's name is placed under the bubble and truncated at the tail.
                var fullName = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = (Style)this.findResource("LabelNormal"),
                    TextColor = new Color(0.545098066329956, 0.545098066329956, 0.545098066329956, 1),
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                fullName.SetBinding(Label.TextProperty, "FullName");
                verMessageSend.Children.Add(fullName);

                // This read-receipt row is visible only when IsGroup is true. Its first column
                // repeats StrDate and its second shows the viewer count. labelDate further down
                // shows StrDate as well, with visibility taken from IsGroup through daoNguocBool.
                var gridCheckCount = new Grid();
                gridCheckCount.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                gridCheckCount.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                gridCheckCount.SetBinding(IsVisibleProperty, new Binding("IsGroup"));
                #region checkCoint
                var checkCount = new Label();
                checkCount.FontSize = 11;
                checkCount.TextColor = new Color(0.6666666865348816, 0.7215686440467834, 0.7607843279838562, 1);
                checkCount.SetBinding(Label.TextProperty, new Binding("StrDate"));
                gridCheckCount.Children.Add(checkCount);

                var checkCountTime = new Label();
                // stringFormat puts ViewerNumber into the {0} slot, so a value of 3 renders as 3
                // followed by the fixed suffix.
                checkCountTime.SetBinding(Label.TextProperty, new Binding("ViewerNumber", stringFormat: "{0} người đã xem"));
                checkCountTime.FontSize = 11;
                checkCountTime.TextColor = new Color(0.6666666865348816, 0.7215686440467834, 0.7607843279838562, 1);
                Grid.SetColumn(checkCountTime, 1);

                #region check hide message
                // The checkCount converter, applied to ViewerNumber, decides whether the count
                // label is shown at all.
                checkCountTime.SetBinding(Label.IsVisibleProperty, new Binding("ViewerNumber", converter: (IValueConverter)this.findResource("checkCount")));
                Binding count = new Binding();

                count.Source = this.LvViewChat;
                // nameof yields "ViewerMessage", so the path becomes BindingContext.ViewerMessage.
                // Renaming that view model property then updates this path at compile time instead
                // of leaving a stale string.
                count.Path = $@"BindingContext.{nameof(ChatNhomCaNhanViewModel.ViewerMessage)}";
                var viewerTap = new TapGestureRecognizer();
                viewerTap.SetBinding(TapGestureRecognizer.CommandProperty, count);
                viewerTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // A tap on the count runs both the bound ViewerMessage command, with the message
                // item, and the page's eventShowListUser handler. A change to either must allow
                // for the other.
                viewerTap.Tapped += this.eventShowListUser;
                checkCountTime.GestureRecognizers.Add(viewerTap);

                gridCheckCount.Children.Add(checkCountTime);
                #endregion

                verMessageSend.Children.Add(gridCheckCount);
                #endregion

                var labelDate = new Label();
                labelDate.SetBinding(Label.IsVisibleProperty, new Binding("IsGroup", converter: (IValueConverter)this.findResource("daoNguocBool")));
                labelDate.TextColor = new Color(0.6666666865348816, 0.7215686440467834, 0.7607843279838562, 1);
                labelDate.FontSize = 11;
                labelDate.SetBinding(Label.TextProperty, new Binding("StrDate"));
                // The date comes last in the column, below the name and the group-only receipt
                // row.
                verMessageSend.Children.Add(labelDate);

                grid.Children.Add(verMessageSend);

                // The grid is wrapped in a ViewCell because list templates produce cells. The list
                // sets each cell's BindingContext to its item, and that context feeds every
                // item-relative binding above.
                return new ViewCell
                {
                    View = grid
                };
            });
        }

        #endregion

    }
}
