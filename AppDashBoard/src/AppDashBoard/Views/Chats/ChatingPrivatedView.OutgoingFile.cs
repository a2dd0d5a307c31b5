/*
 * Builds in code the list row for a file message the user sent, with three parts. The first is an
 * avatar at the right edge. The second is a bubble holding the file name, a spinner, a circular
 * download progress and an "Mở" button, swapped for a deleted-message notice. The third is a
 * status line with the seen mark, a resend icon, an error text and the time. All values come from
 * bindings on the message item. The tap, long-press and resend commands bind to the page view
 * model through LvViewChat's BindingContext, with the item itself as parameter.
 */
using System.Collections.Generic;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatingPrivatedView
    {
        /// <summary>The outgoing file cell, taken from the inline template of ChatingPrivatedView.SendChatConstructor (other app's page, left out).</summary>
        private DataTemplate CreateSentFileTemplate()
        {
            // This factory runs each time the list needs a new cell, so every row gets its own set
            // of controls and nothing built inside is shared between rows.
            DataTemplate item_List = new DataTemplate(() =>
            {
                // With RightToLeft, the Auto column 0 holding the avatar sits at the right edge.
                // The star column 1 holding the bubble fills the width to its left.
                Grid grCellChatLeft = new Grid()
                {
                    Padding = new Thickness(5, 0, 5, 10),
                    Margin = new Thickness(40, 0, 0, 0),
                    FlowDirection = FlowDirection.RightToLeft,
                    ColumnDefinitions = {
                        new ColumnDefinition{ Width = new GridLength(0, GridUnitType.Auto ) },
                        new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                    }
                };

                #region Image Profile

                // A 35×35 circle with a 3-unit white border, kept only in the memory cache and
                // decoded at view size. profile.png shows until the bound Avatar source loads.
                CachedImage avatarChat_Left = new CachedImage
                {
                    Transformations =
                                                    {
                                                        new FFImageLoading.Transformations.CircleTransformation
                                                        {
                                                            BorderSize = 3,
                                                            BorderHexColor = "#FFFFFF"
                                                        }
                                                    },
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    CacheType = FFImageLoading.Cache.CacheType.Memory,
                    Margin = new Thickness(0, 0, 0, 24),
                    DownsampleToViewSize = true,
                    HorizontalOptions = LayoutOptions.End,
                    LoadingPlaceholder = "profile.png",
                };

                avatarChat_Left.SetBinding(CachedImage.SourceProperty, new Binding() { Path = "Avatar" });

                grCellChatLeft.Children.Add(avatarChat_Left);

                #endregion Image Profile

                #region Cell content

                // Two Auto rows. Row 0 holds both the file bubble and the deleted notice, whose
                // visibility comes from the same IsDelete value. Row 1 holds the status line.
                Grid grCellContent = new Grid()
                {
                    RowDefinitions = {
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
                        new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) }
                    }
                };
                Grid.SetColumn(grCellContent, 1);

                // iOS bubble. A long press reaches the page view model's TappedLongViewCell
                // through the effect's Command. A plain tap reaches TappedViewCell through a
                // TapGestureRecognizer. Both pass the message item.
                Grid grFile_iOS = new Grid()
                {
                    ColumnSpacing = 3,
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) }
                    }
                };
                grFile_iOS.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
                grFile_iOS.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                grFile_iOS.Effects.Add(new AppDashBoard.Effects.TappedAndLongTappedEffect());
                TapGestureRecognizer tapFile_iOS = new TapGestureRecognizer();
                tapFile_iOS.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                tapFile_iOS.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grFile_iOS.GestureRecognizers.Add(tapFile_iOS);

                AppDashBoard.Extensions.ActivityView activity_iOS = new AppDashBoard.Extensions.ActivityView
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center
                };
                // Both the spinner's running state and its visibility are bound to IsShowDelete
                // through DaoNguocBoolConverter, each through its own new converter instance.
                activity_iOS.SetBinding(AppDashBoard.Extensions.ActivityView.IsRunningActivityProperty, new Binding()
                {
                    Path = "IsShowDelete",
                    Converter = new Converters.DaoNguocBoolConverter()
                });
                activity_iOS.SetBinding(VisualElement.IsVisibleProperty, new Binding()
                {
                    Path = "IsShowDelete",
                    Converter = new Converters.DaoNguocBoolConverter()
                });
                grFile_iOS.Children.Add(activity_iOS);

                Label lblFileName_iOS = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,
                    TextColor = ((Color)Application.Current.Resources["ColorBlack"]),
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The path "fileName" must match the item's property name exactly, including case.
                // A long name stops after two lines with an ellipsis.
                lblFileName_iOS.SetBinding(Label.TextProperty, new Binding { Path = "fileName" });
                grFile_iOS.Children.Add(lblFileName_iOS);
                Grid.SetColumn(lblFileName_iOS, 1);

                // Column 2 is a fixed 40 units wide and holds both the progress circle and the
                // open frame. The circle's visibility is bound to IsDownloaded through the app's
                // "daoNguocBool" converter; the frame's is bound to IsDownloaded directly.
                ProgressBarCustom.Control.CircleProgressBarControl progress_iOS = new ProgressBarCustom.Control.CircleProgressBarControl
                {
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                progress_iOS.SetBinding(VisualElement.IsVisibleProperty, new Binding()
                {
                    Path = "IsDownloaded",
                    Converter = (Application.Current.Resources["daoNguocBool"] as Converters.DaoNguocBoolConverter)
                });
                progress_iOS.SetBinding(ProgressBarCustom.Control.CircleProgressBarControl.IsDownloadingProperty, new Binding() { Path = "IsDownloading" });
                progress_iOS.SetBinding(ProgressBarCustom.Control.CircleProgressBarControl.ProgressCunrentProperty, new Binding() { Path = "ProccessCurrent" });
                // IsDownloading and ProccessCurrent drive the circle's drawing. A tap on the
                // circle sends the item to TappedViewCell, the same command as a tap on the
                // bubble.
                TapGestureRecognizer tapProgress_iOS = new TapGestureRecognizer();
                tapProgress_iOS.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                tapProgress_iOS.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                progress_iOS.GestureRecognizers.Add(tapProgress_iOS);
                grFile_iOS.Children.Add(progress_iOS);
                Grid.SetColumn(progress_iOS, 2);

                Frame frameOpen_iOS = new Frame
                {
                    Padding = 0,
                    CornerRadius = 10,
                    BorderColor = ((Color)Application.Current.Resources["ColorBlueDetail"]),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HasShadow = false,
                    BackgroundColor = Color.FromRgb(239, 238, 238),
                    Content = new Label
                    {
                        Text = "Mở",
                        TextColor = ((Color)Application.Current.Resources["ColorBlueDetail"]),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    }
                };
                frameOpen_iOS.SetBinding(VisualElement.IsVisibleProperty, new Binding() { Path = "IsDownloaded" });
                grFile_iOS.Children.Add(frameOpen_iOS);
                Grid.SetColumn(frameOpen_iOS, 2);

                // Android bubble with the same children as the iOS one. The difference is that
                // TappedAndLongTappedEffect carries both bindings, TappedCommand for a tap and
                // Command for a long press, so the grid gets no TapGestureRecognizer.
                Grid grFile_Android = new Grid()
                {
                    ColumnSpacing = 3,
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) }
                    }
                };
                grFile_Android.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandParameterProperty, new Binding("."));
                grFile_Android.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                grFile_Android.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                grFile_Android.SetBinding(AppDashBoard.Effects.TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.TappedLongViewCell", source: LvViewChat));
                grFile_Android.Effects.Add(new AppDashBoard.Effects.TappedAndLongTappedEffect());

                AppDashBoard.Extensions.ActivityView activity_Android = new AppDashBoard.Extensions.ActivityView
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    VerticalOptions = LayoutOptions.Center
                };
                activity_Android.SetBinding(AppDashBoard.Extensions.ActivityView.IsRunningActivityProperty, new Binding()
                {
                    Path = "IsShowDelete",
                    Converter = new Converters.DaoNguocBoolConverter()
                });
                activity_Android.SetBinding(VisualElement.IsVisibleProperty, new Binding()
                {
                    Path = "IsShowDelete",
                    Converter = new Converters.DaoNguocBoolConverter()
                });
                grFile_Android.Children.Add(activity_Android);

                Label lblFileName_Android = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    MaxLines = 2,
                    TextColor = ((Color)Application.Current.Resources["ColorBlack"]),
                    FontAttributes = FontAttributes.Bold,
                    VerticalOptions = LayoutOptions.Center
                };
                lblFileName_Android.SetBinding(Label.TextProperty, new Binding { Path = "fileName" });
                grFile_Android.Children.Add(lblFileName_Android);
                Grid.SetColumn(lblFileName_Android, 1);

                ProgressBarCustom.Control.CircleProgressBarControl progress_Android = new ProgressBarCustom.Control.CircleProgressBarControl
                {
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                progress_Android.SetBinding(VisualElement.IsVisibleProperty, new Binding()
                {
                    Path = "IsDownloaded",
                    Converter = (Application.Current.Resources["daoNguocBool"] as Converters.DaoNguocBoolConverter)
                });
                progress_Android.SetBinding(ProgressBarCustom.Control.CircleProgressBarControl.IsDownloadingProperty, new Binding() { Path = "IsDownloading" });
                progress_Android.SetBinding(ProgressBarCustom.Control.CircleProgressBarControl.ProgressCunrentProperty, new Binding() { Path = "ProccessCurrent" });
                TapGestureRecognizer tapProgress_Android = new TapGestureRecognizer();
                tapProgress_Android.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TappedViewCell", source: LvViewChat));
                tapProgress_Android.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                progress_Android.GestureRecognizers.Add(tapProgress_Android);
                grFile_Android.Children.Add(progress_Android);
                Grid.SetColumn(progress_Android, 2);

                Frame frameOpen_Android = new Frame
                {
                    Padding = 0,
                    CornerRadius = 10,
                    BorderColor = ((Color)Application.Current.Resources["ColorBlueDetail"]),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HasShadow = false,
                    BackgroundColor = Color.FromRgb(239, 238, 238),
                    Content = new Label
                    {
                        Text = "Mở",
                        TextColor = ((Color)Application.Current.Resources["ColorBlueDetail"]),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    }
                };
                frameOpen_Android.SetBinding(VisualElement.IsVisibleProperty, new Binding() { Path = "IsDownloaded" });
                grFile_Android.Children.Add(frameOpen_Android);
                Grid.SetColumn(frameOpen_Android, 2);

                // The cast to Grid returns the grid listed for Device.RuntimePlatform. On any
                // other platform it returns the default, null, and the frame below has no content.
                // Both grids are still built for every row.
                OnPlatform<Grid> grFileByPlatform = new OnPlatform<Grid>
                {
                    Platforms =
                    {
                        new On { Platform = new List<string> { Device.iOS }, Value = grFile_iOS },
                        new On { Platform = new List<string> { Device.Android }, Value = grFile_Android }
                    }
                };

                // The bubble is fixed at 45 units high. Its visibility is IsDelete passed through
                // the resource converter, while frameDeleted in the same row binds IsDelete
                // directly.
                Frame frame_BG_right = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 10,
                    HeightRequest = 45,
                    BackgroundColor = ((Color)Application.Current.Resources["ColorFrameRight_Chat"]),
                    Padding = new Thickness(0, 5, 5, 5),
                    Content = (Grid)grFileByPlatform
                };
                frame_BG_right.SetBinding(VisualElement.IsVisibleProperty, new Binding()
                {
                    Path = "IsDelete",
                    Converter = (Application.Current.Resources["daoNguocBool"] as Converters.DaoNguocBoolConverter)
                });
                grCellContent.Children.Add(frame_BG_right);

                Frame frameDeleted = new Frame
                {
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(5),
                    CornerRadius = 10,
                    Content = new Label
                    {
                        Text = "Tin nhắn này đã bị xóa",
                        FontAttributes = FontAttributes.Italic,
                        HorizontalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        TextColor = Color.Gray
                    }
                };
                frameDeleted.SetBinding(VisualElement.IsVisibleProperty, new Binding { Path = "IsDelete" });
                grCellContent.Children.Add(frameDeleted);

                #endregion Cell content

                #region Cheks and icons

                // The status line sits in row 1, under the bubble. Only columns 0, 2 and 4 get
                // children, and an Auto column with no child takes no width.
                Grid grIconsCheck = new Grid
                {
                    ColumnDefinitions = {
                        new ColumnDefinition{ Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition{ Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition{ Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition{ Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition{ Width = new GridLength(0, GridUnitType.Auto) },
                        new ColumnDefinition{ Width = new GridLength(0, GridUnitType.Auto) }
                    }
                };
                Grid.SetRow(grIconsCheck, 1);

                Label iconsSeen = new Label
                {
                    Text = "đã xem",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 11,
                    TextColor = Color.FromRgb(170, 184, 194)
                };
                // IsSeem is the item's property name as written. The label's visibility is bound
                // to it with no converter.
                iconsSeen.SetBinding(Label.IsVisibleProperty, new Binding() { Path = "IsSeem" });
                grIconsCheck.Children.Add(iconsSeen);
                Grid.SetColumn(iconsSeen, 0);

                // ChatFont.Name turns the MaterialIcons resource, stored as an OnPlatform<string>,
                // into the font family name for the running platform.
                Label refreshIcon = new Label()
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Text = "refresh",
                    FontSize = 35,
                    FontFamily = (ChatFont.Name(Application.Current.Resources["MaterialIcons"]))
                };
                Grid.SetColumn(refreshIcon, 1);
                TapGestureRecognizer tapSendAgain = new TapGestureRecognizer();
                // A tap calls the page view model's SendAgain with the message item as parameter.
                tapSendAgain.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SendAgain", source: LvViewChat));
                tapSendAgain.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                refreshIcon.GestureRecognizers.Add(tapSendAgain);

                // The grid receives this wrapper, not the bare icon. Its visibility is bound to
                // sended, the same property as the error label, so the icon and the error text
                // follow one value.
                AppDashBoard.Extensions.TappedViewAnimation tap_anim = new AppDashBoard.Extensions.TappedViewAnimation()
                {
                    Content = refreshIcon
                };
                tap_anim.SetBinding(VisualElement.IsVisibleProperty, new Binding()
                {
                    Path = "sended",
                    Mode = BindingMode.TwoWay
                });
                grIconsCheck.Children.Add(tap_anim);

                Label Errorload = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 11,
                    Text = " Lỗi! Gửi lại.",
                    TextColor = Color.Red
                };
                Errorload.SetBinding(Label.IsVisibleProperty, new Binding
                {
                    Path = "sended",
                    Mode = BindingMode.TwoWay
                });

                grIconsCheck.Children.Add(Errorload);
                Grid.SetColumn(Errorload, 2);
                Label dateLabel = new Label()
                {
                    FontSize = 11,
                    TextColor = Color.FromRgb(170, 184, 194),
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // StrDate is shown exactly as the item provides it; no format is applied here.
                dateLabel.SetBinding(Label.TextProperty, new Binding()
                {
                    Path = "StrDate"
                });
                grIconsCheck.Children.Add(dateLabel);
                Grid.SetColumn(dateLabel, 4);

                #endregion Cheks and icons
                grCellContent.Children.Add(grIconsCheck);

                grCellChatLeft.Children.Add(grCellContent);

                // The finished grid becomes the cell's view. The template is returned unrealised,
                // so nothing is built until a row needs it.
                ViewCell viewCell = new ViewCell
                {
                    View = grCellChatLeft
                };

                return viewCell;
            });
            return item_List;
        }
    }
}
