/*
 * Builds in code the list cell for one incoming chat message: an avatar in a fixed 40-wide column
 * and, beside it, a stack holding the message bubble, a deleted-message frame, the sender name and
 * the date. Each visual binds to a property of the cell's own binding context, which is the
 * message item. Every tap command instead binds through LvViewChat's BindingContext, so the
 * page-level object handles the tap and gets the message item as the parameter. The message label
 * is chosen per platform when the template is built.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppDashBoard.CustomCell;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatingPrivatedView : CustomRenderers.KeyboardResizingAwareContentPage
    {

        /// <summary>
        /// Creates a new control tree on every call, so no two cells share views. The result is a
        /// ViewCell returned as object. Resource keys such as daoNguocBool, ColorReply_Chat and
        /// SizeNormal are read with direct casts, so each key must exist in App.Current.Resources
        /// with the matching type.
        /// </summary>
        internal object LoadDataTemplate()
        {

            // Column 0 is a fixed 40 units, enough for the 35-unit avatar. Column 1 is Auto, so it
            // takes the width of the bubble stack. The bottom padding of 10 separates one message
            // from the next.
            Grid grid = new Grid()
            {
                ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(40) },
                        new ColumnDefinition { Width = GridLength.Auto },

                    },
                RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },

                    },
                Padding = new Thickness(5, 0, 5, 10)
            };



            // Add image

            FFImageLoading.Forms.CachedImage img_user = new FFImageLoading.Forms.CachedImage()
            {
                WidthRequest = 35,
                HeightRequest = 35,
                CacheType = FFImageLoading.Cache.CacheType.All,
                Margin = new Thickness(0, 0, 0, 24),
                VerticalOptions = LayoutOptions.End,
                DownsampleToViewSize = true,
            };
            // The placeholder shows until the Avatar source loads. The End alignment and 24-unit
            // bottom margin raise the avatar to roughly the level of the bubble's bottom, above
            // the name and date lines.
            img_user.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "Avatar");
            img_user.LoadingPlaceholder = ImageSource.FromFile("profile.png");
            // Crops the avatar to a circle with a 3-unit white border.
            img_user.Transformations.Add(
                new FFImageLoading.Transformations.CircleTransformation()
                {
                    BorderSize = 3,
                    BorderHexColor = "#FFFFFF",
                });
            // No grid column or row is set, so the avatar lands in column 0, row 0.
            grid.Children.Add(img_user);

            StackLayout stackPicture = new StackLayout()
            {
                Spacing = 0
            };
            stackPicture.SetValue(Grid.ColumnProperty, 1);

            // The 50-unit right margin stops the bubble from reaching the right edge of the row.
            Frame frame_Picture = new Frame()
            {
                Padding = new Thickness(10, 5, 15, 5),
                Margin = new Thickness(0, 0, 50, 0),
                HasShadow = false,
                CornerRadius = 10,
            };
            // Passes IsDelete through the daoNguocBool converter, while frame_Delete below binds
            // the same IsDelete with no converter.
            frame_Picture.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete", converter: (IValueConverter)App.Current.Resources["daoNguocBool"]));

            StackLayout stackReply = new StackLayout()
            {
                Spacing = 0,
            };

            // Add Boxview for StackLayout Reply message
            var frame_backgroudColor = new Frame
            {
                BackgroundColor = (Color)App.Current.Resources["ColorReply_Chat"],
                CornerRadius = 10,
                Padding = new Thickness(5, 5),
                HasShadow = false,
            };
            // The quoted-reply block is shown only when the item's IsReply is true.
            frame_backgroudColor.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsReply"));

            var grid_main = new Grid
            {

            };
            grid_main.RowSpacing = 0;

            var replyTap = new TapGestureRecognizer();
            // The cell's context is the message item, so the command is looked up on LvViewChat's
            // BindingContext. The "." binding on the next line passes the whole item as the
            // parameter.
            replyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell_reply", source: LvViewChat));
            replyTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            grid_main.GestureRecognizers.Add(replyTap);
            // Sets a 4-unit column for the accent bar and a star column that gives all remaining
            // width to the quoted name and text.
            grid_main.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4) });
            grid_main.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            grid_main.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid_main.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });


            var boxview = new Xamarin.Forms.BoxView
            {
                BackgroundColor = (Color)App.Current.Resources["ColorBlueDetail"],

            };
            boxview.SetValue(Grid.ColumnProperty, 0);
            // Spanning both Auto rows makes the accent bar run the full height of the name and
            // quoted text.
            boxview.SetValue(Grid.RowSpanProperty, 2);
            grid_main.Children.Add(boxview);


            Label lbl_FullName = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = 14,
            };
            // The name has no row set, so it sits in row 0 above the quoted text in row 1.
            lbl_FullName.SetBinding(Label.TextProperty, "FullNameReply");
            lbl_FullName.SetValue(Grid.ColumnProperty, 1);
            lbl_FullName.Style = (App.Current.Resources["LabelBold"]) as Style;
            grid_main.Children.Add(lbl_FullName);


            Label lbl_message_Reply = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                LineBreakMode = LineBreakMode.TailTruncation,

            };
            lbl_message_Reply.SetBinding(Label.TextProperty, "TextReply");
            lbl_message_Reply.SetValue(Grid.ColumnProperty, 1);
            lbl_message_Reply.SetValue(Grid.RowProperty, 1);
            lbl_message_Reply.FontSize = (double)App.Current.Resources["SizeSmall"];
            lbl_message_Reply.VerticalOptions = LayoutOptions.CenterAndExpand;
            lbl_message_Reply.LineBreakMode = LineBreakMode.TailTruncation;
            grid_main.Children.Add(lbl_message_Reply);
            // The reply grid goes inside the colored frame, which the IsReply binding shows or
            // hides as a whole.
            frame_backgroudColor.Content = grid_main;

            stackReply.Children.Add(frame_backgroudColor);

            // Add Label View Message
            var label_message = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = (double)App.Current.Resources["SizeNormal"],
            };
            // Android version of the message label: tap and long tap both come from
            // TappedAndLongTappedEffect.
            label_message.SetBinding(Label.TextProperty, "Message");
            label_message.TextColor = (Color)App.Current.Resources["ColorBlack"];

            //********Gestures Tap****//
            label_message.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandProperty, new Binding
            {
                Source = LvViewChat,
                Path = "BindingContext.TappedLongViewCell"
            });
            // The "." path hands the message item to the long-tap command. TappedLongViewCell is
            // bound just above.
            label_message.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandParameterProperty, new Binding
            {
                Path = "."
            });

            // A short tap goes to TappedViewCell on the same page-level context.
            label_message.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.TappedCommandProperty, new Binding
            {
                Source = LvViewChat,
                Path = "BindingContext.TappedViewCell",
            });
            label_message.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding
            {
                Path = "."
            });

            // The effect is attached after its bindings are set, and it reads those attached
            // properties from the label.
            label_message.Effects.Add(new AppDashBoard.Effects.TappedAndLongTappedEffect());




            // iOS version: it has the same text and long-tap bindings, but the short tap goes
            // through a TapGestureRecognizer instead of the effect's tapped command.
            var label_message_iOS = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FontSize = (double)App.Current.Resources["SizeNormal"],
                TextColor = (Color)App.Current.Resources["ColorBlack"],
            };

            label_message_iOS.SetBinding(Label.TextProperty, "Message");

            //********Gestures Tap****//
            label_message_iOS.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandProperty, new Binding
            {
                Source = LvViewChat,
                Path = "BindingContext.TappedLongViewCell",
            });
            label_message_iOS.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandParameterProperty, new Binding
            {
                Path = "."
            });

            var messageTap_iOS = new TapGestureRecognizer();
            messageTap_iOS.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
            messageTap_iOS.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            label_message_iOS.GestureRecognizers.Add(messageTap_iOS);

            label_message_iOS.Effects.Add(new AppDashBoard.Effects.TappedAndLongTappedEffect());

            // Holds both labels keyed by platform name. Only the one matching the current runtime
            // platform is used.
            var label_message_Platform = new OnPlatform<Label>();
            label_message_Platform.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = label_message });
            label_message_Platform.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = label_message_iOS });

            // The cast to Label uses OnPlatform's implicit conversion, which picks the Android or
            // iOS label by Device.RuntimePlatform.
            stackReply.Children.Add((Label)label_message_Platform);

            frame_Picture.Content = stackReply;

            stackPicture.Children.Add(frame_Picture);

            // Placeholder bubble for a removed message: a fixed italic gray text in place of the
            // content.
            Frame frame_Delete = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                HasShadow = false,
                Padding  = new Thickness(5),
                CornerRadius = 10,
                Margin  = new Thickness(0),
                Content = new Label
                {
                    Text = "Tin nhắn này đã bị xóa",
                    FontAttributes = FontAttributes.Italic,
                    TextColor = Color.Gray,
                }
            };
            // Visible when IsDelete is true, paired with frame_Picture's converted binding on the
            // same property.
            frame_Delete.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDelete"));
            stackPicture.Children.Add(frame_Delete);

            Label lbl_FullName_Picture = new Label
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
            };
            // The sender name sits under the bubble in gray at 12 points.
            lbl_FullName_Picture.SetBinding(Label.TextProperty, "FullName");
            lbl_FullName_Picture.Style = (Style)App.Current.Resources["LabelNormal"];
            lbl_FullName_Picture.TextColor = new Color(0.545098066329956, 0.545098066329956, 0.545098066329956, 1);
            lbl_FullName_Picture.FontSize = 12;
            lbl_FullName_Picture.HorizontalTextAlignment = TextAlignment.Start;
            stackPicture.Children.Add(lbl_FullName_Picture);

            // Add StrDate
            var lbl_StrDate = new Label()
            {
                TextColor = new Color(0.6666666865348816, 0.7215686440467834, 0.7607843279838562, 1),
                FontSize = 11,
            };
            // The date's visibility comes from IsGroup passed through the same daoNguocBool
            // converter used for the bubble.
            lbl_StrDate.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsGroup", converter: (IValueConverter)App.Current.Resources["daoNguocBool"]));
            lbl_StrDate.SetBinding(Label.TextProperty, new Binding
            {
                Path = "StrDate",
            });
            stackPicture.Children.Add(lbl_StrDate);
            // The stack is placed in column 1 of the outer grid, which was set on it at creation.
            grid.Children.Add(stackPicture);

            var CircleCell = new ViewCell
            {
                View = grid
            };
            // Gives the cell its own empty NameScope, separate from the page's scope.
            Xamarin.Forms.Internals.NameScope.SetNameScope(CircleCell, new Xamarin.Forms.Internals.NameScope());

            return CircleCell;
        }

    }
}
