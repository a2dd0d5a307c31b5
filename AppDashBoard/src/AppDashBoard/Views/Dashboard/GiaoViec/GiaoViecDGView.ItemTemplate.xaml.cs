/*
 * Builds, in code, the cell used for each assigned-work item in the list: a styled frame with
 * stacked detail labels, two collapsible attachment sections and two action buttons. Each cell's
 * own bindings read the item, while every command is bound through root.listGiaoViec to that
 * list's BindingContext, with the item itself passed as the command parameter. Helper methods
 * build the repeated pieces: bold caption spans, bound value spans, attachment headers and action
 * frames. Nested templates for the attachment rows receive the same root before their DataTemplate
 * is created, so their cells can reach the same page-level objects.
 */
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecDGView : Controls.SearchPage
    {
        private sealed partial class GiaoViecItemTemplate
        {
            /// <summary>
            /// Composite format applied through Binding.StringFormat; the space after the colon is
            /// part of the format, so a value at 9:05 renders as " 09:05 dd/MM/yyyy" with a leading
            /// space and a 24-hour clock.
            /// </summary>
            private const string DateFormat = "{0: HH:mm dd/MM/yyyy}";

            /// <summary>
            /// Called by a DataTemplate once per list item, so every call builds a fresh, unshared
            /// tree; the returned ViewCell gets the item as BindingContext from the list, which all
            /// relative bindings below depend on.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();
                // A name scope on the cell lets the two attachment stacks registered below be
                // looked up by name within this cell, kept apart from the same names in other
                // cells.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(viewCell, nameScope);

                // Every command binding below uses this list as its Source, so paths like
                // BindingContext.XemThemCommand resolve on the list's BindingContext rather than
                // on the item.
                var listGiaoViec = root.listGiaoViec;

                var boxFrame = new Frame();
                boxFrame.SetDynamicResource(VisualElement.StyleProperty, "BoxStyle");

                var boxStack = new StackLayout { Spacing = 0 };
                var infoStack = new StackLayout { Padding = new Thickness(10, 0) };

                var noiDungAndroid = new Label();
                // The Android label gets both commands through the effect: the tapped command
                // receives the whole item, and the second command receives only the
                // NoiDungGiaoViec text.
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
                noiDungAndroid.FormattedText = CreateNoiDungText();
                noiDungAndroid.Effects.Add(new TappedAndLongTappedEffect());

                // The iOS label attaches only the NoiDungGiaoViec command to the effect; the
                // item-level command comes from a TapGestureRecognizer instead, which also raises
                // root.forceUpdateLabel through its Tapped event.
                var noiDungIOS = new Label();
                noiDungIOS.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungIOS.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
                // Each label calls CreateNoiDungText separately so the two labels never share a
                // FormattedString or its spans.
                noiDungIOS.FormattedText = CreateNoiDungText();
                noiDungIOS.Effects.Add(new TappedAndLongTappedEffect());
                var xemThemTap = new TapGestureRecognizer();
                xemThemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
                xemThemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                xemThemTap.Tapped += root.forceUpdateLabel;
                noiDungIOS.GestureRecognizers.Add(xemThemTap);

                // Both labels are always built, but only the one whose platform matches the
                // running platform is converted out and added to the layout.
                var noiDungOnPlatform = new OnPlatform<Label>();
                noiDungOnPlatform.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = noiDungAndroid });
                noiDungOnPlatform.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = noiDungIOS });
                Label noiDungLabel = noiDungOnPlatform;
                infoStack.Children.Add(noiDungLabel);

                var ngayGiaoLabel = new Label();
                // Visibility follows NgayGiaoViec through CheckNullConverter; the same pattern is
                // used for HanXuLy, NgayBaoCao and NoiDungBaoCao below.
                ngayGiaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayGiaoViec", converter: new CheckNullConverter()));
                ngayGiaoLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        CreateBoldSpan("Ngày giao: "),
                        CreateBoundSpan("NgayGiaoViec", DateFormat, "ColorNgayNhan_ThongKe")
                    }
                };
                infoStack.Children.Add(ngayGiaoLabel);

                var nguoiGiaoLabel = new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            CreateBoldSpan("Người giao: "),
                            CreateBoundSpan("TenNguoiGiaoViec")
                        }
                    }
                };
                infoStack.Children.Add(nguoiGiaoLabel);

                var giaoChoLabel = new Label
                {
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            CreateBoldSpan("Giao cho: "),
                            CreateBoundSpan("TenNguoiThucHien")
                        }
                    }
                };
                infoStack.Children.Add(giaoChoLabel);

                var hanXuLyLabel = new Label();
                // Same visibility pattern as the assignment date, but the value span uses the
                // ColorRed resource instead.
                hanXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HanXuLy", converter: new CheckNullConverter()));
                hanXuLyLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        CreateBoldSpan("Hạn xử lý: "),
                        CreateBoundSpan("HanXuLy", DateFormat, "ColorRed")
                    }
                };
                infoStack.Children.Add(hanXuLyLabel);

                var ngayBaoCaoLabel = new Label();
                ngayBaoCaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayBaoCao", converter: new CheckNullConverter()));
                ngayBaoCaoLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        CreateBoldSpan("Ngày báo cáo: "),
                        CreateBoundSpan("NgayBaoCao", DateFormat, "ColorNgayNhan_ThongKe")
                    }
                };
                infoStack.Children.Add(ngayBaoCaoLabel);

                var noiDungBaoCaoLabel = new Label();
                noiDungBaoCaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoiDungBaoCao", converter: new CheckNullConverter()));
                // Like the content label, this label's effect sends only the report text
                // (NoiDungBaoCao) to ClickOpenModalCopy, not the whole item.
                noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungBaoCao"));
                noiDungBaoCaoLabel.Effects.Add(new TappedAndLongTappedEffect());
                noiDungBaoCaoLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        CreateBoldSpan("Nội dung báo cáo: "),
                        CreateBoundSpan("NoiDungBaoCao")
                    }
                };
                infoStack.Children.Add(noiDungBaoCaoLabel);

                var noiDungTraLaiLabel = new Label();
                // Unlike the other optional rows, visibility here is decided from the status ID
                // through CheckTTTraLaiGiaoViecConverter, not from whether NoiDungTraLai has a
                // value.
                noiDungTraLaiLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("TinhTrangID", converter: new CheckTTTraLaiGiaoViecConverter()));
                noiDungTraLaiLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungTraLaiLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungTraLai"));
                noiDungTraLaiLabel.Effects.Add(new TappedAndLongTappedEffect());
                noiDungTraLaiLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        CreateBoldSpan("Nội dung trả lại: "),
                        CreateBoundSpan("NoiDungTraLai")
                    }
                };
                infoStack.Children.Add(noiDungTraLaiLabel);

                // The section as a whole shows only when IsListFile is true; its file rows are
                // hidden separately by IsShow, which the header's ShowCommand is bound to toggle.
                var fileGiaoViec = new StackLayout { StyleId = "fileGiaoViec" };
                nameScope.RegisterName("fileGiaoViec", fileGiaoViec);
                fileGiaoViec.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListFile"));
                fileGiaoViec.Children.Add(CreateFileHeader("Tệp giao việc", "BindingContext.ShowCommand", listGiaoViec));
                var fileGiaoViecItems = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                // BindableLayout creates one child per entry in attachFileEntrys, using the nested
                // template's LoadDataTemplate as the factory.
                fileGiaoViecItems.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("attachFileEntrys"));
                fileGiaoViecItems.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShow"));
                var fileGiaoViecTemplate = new FileGiaoViecItemTemplate();
                // root must be assigned before the DataTemplate is created, because the nested
                // template's LoadDataTemplate runs later, once per file, and may read it then.
                fileGiaoViecTemplate.root = root;
                BindableLayout.SetItemTemplate(fileGiaoViecItems, new DataTemplate(fileGiaoViecTemplate.LoadDataTemplate));
                fileGiaoViec.Children.Add(fileGiaoViecItems);
                infoStack.Children.Add(fileGiaoViec);

                var fileBaoCao = new StackLayout { StyleId = "fileBaoCao" };
                nameScope.RegisterName("fileBaoCao", fileBaoCao);
                // Mirrors the assignment-file section with the report's properties:
                // IsListFileBaoCao, attachFileBaoCao, IsShow_BC and ShowCommand_BC.
                fileBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsListFileBaoCao"));
                fileBaoCao.Children.Add(CreateFileHeader("Tệp báo cáo", "BindingContext.ShowCommand_BC", listGiaoViec));
                var fileBaoCaoItems = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                fileBaoCaoItems.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("attachFileBaoCao"));
                fileBaoCaoItems.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShow_BC"));
                var fileBaoCaoTemplate = new FileBaoCaoItemTemplate();
                fileBaoCaoTemplate.root = root;
                BindableLayout.SetItemTemplate(fileBaoCaoItems, new DataTemplate(fileBaoCaoTemplate.LoadDataTemplate));
                fileBaoCao.Children.Add(fileBaoCaoItems);
                infoStack.Children.Add(fileBaoCao);

                var duyetBaoCaoLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // Text comes from DuyetBaoCao, while the text color comes from the status ID
                // through TrangThaiGVConverter, so both must be kept in step on the item.
                duyetBaoCaoLabel.SetBinding(Label.TextProperty, new Binding("DuyetBaoCao"));
                duyetBaoCaoLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelBold");
                duyetBaoCaoLabel.SetBinding(Label.TextColorProperty, new Binding("TinhTrangID", converter: new TrangThaiGVConverter()));
                infoStack.Children.Add(duyetBaoCaoLabel);

                boxStack.Children.Add(infoStack);

                // Right-aligned row of action buttons placed under the detail stack inside the
                // same frame.
                var buttonStack = new StackLayout
                {
                    Margin = new Thickness(0, 6, 10, 4),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // The chat button is set to fill the remaining width, while the detail button
                // keeps the fixed 100-unit width set by CreateActionFrame.
                var chatFrame = CreateActionFrame("Trao đổi", "BindingContext.GoChat", listGiaoViec);
                chatFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
                buttonStack.Children.Add(chatFrame);
                buttonStack.Children.Add(CreateActionFrame("Chi tiết", "BindingContext.GoDetail", listGiaoViec));
                boxStack.Children.Add(buttonStack);

                boxFrame.Content = boxStack;
                viewCell.View = boxFrame;
                return viewCell;
            }

            /// <summary>
            /// Instance method rather than static because the tap handler is wired to
            /// root.forceUpdateGrid; returns a one-row grid with a 14-wide icon column and a
            /// star-sized title column.
            /// </summary>
            private Grid CreateFileHeader(string title, string showCommandPath, object listGiaoViec)
            {
                var header = new Grid
                {
                    Margin = new Thickness(0, 3),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(25) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(14) },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var showTap = new TapGestureRecognizer();
                // The command path is passed in so one header builder can serve both the
                // assignment and the report file sections; the parameter "." passes the item whose
                // section was tapped.
                showTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(showCommandPath, source: listGiaoViec));
                showTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // The Tapped event fires on the same tap as the bound command, so
                // root.forceUpdateGrid runs on every toggle of the section.
                showTap.Tapped += root.forceUpdateGrid;
                header.GestureRecognizers.Add(showTap);

                var icon = new Label
                {
                    Text = "attach_file",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Gray,
                    FontSize = 18
                };
                icon.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
                header.Children.Add(icon);

                var titleLabel = new Label
                {
                    Text = title,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(titleLabel, 1);
                titleLabel.SetDynamicResource(Label.TextColorProperty, "ColorBlue");
                header.Children.Add(titleLabel);

                return header;
            }

            /// <summary>
            /// Static helper: returns a transparent, gray-bordered 100x35 frame whose tap runs the
            /// command found at commandPath on the list's BindingContext, with the item as
            /// parameter.
            /// </summary>
            private static Frame CreateActionFrame(string text, string commandPath, object listGiaoViec)
            {
                var frame = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 5,
                    BorderColor = Color.Gray,
                    HeightRequest = 35,
                    WidthRequest = 100,
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(0)
                };

                var tap = new TapGestureRecognizer();
                // Binding rather than assignment so the command is picked up whenever the list's
                // BindingContext is set or replaced.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: listGiaoViec));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                var label = new Label { Text = text };
                label.SetDynamicResource(VisualElement.StyleProperty, "LabelBold");
                label.VerticalOptions = LayoutOptions.CenterAndExpand;
                label.HorizontalOptions = LayoutOptions.CenterAndExpand;
                frame.Content = label;

                return frame;
            }

            /// <summary>
            /// Builds a new instance on each call; the value spans show noiDungRutGon followed by
            /// TextXemThem in blue, both read from the item.
            /// </summary>
            private static FormattedString CreateNoiDungText()
            {
                return new FormattedString
                {
                    Spans =
                    {
                        CreateBoldSpan("Nội dung: "),
                        CreateBoundSpan("noiDungRutGon"),
                        CreateBoundSpan("TextXemThem", textColorKey: "ColorBlue")
                    }
                };
            }

            /// <summary>
            /// Static caption span styled through the SpanBold dynamic resource, so it follows
            /// later changes to that resource.
            /// </summary>
            private static Span CreateBoldSpan(string text)
            {
                var span = new Span { Text = text };
                span.SetDynamicResource(Span.StyleProperty, "SpanBold");
                return span;
            }

            /// <summary>
            /// Binds the span's text to a property of the item; with no stringFormat the value is
            /// shown unformatted.
            /// </summary>
            private static Span CreateBoundSpan(string path, string stringFormat = null, string textColorKey = null)
            {
                var span = new Span();
                span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
                // When no color key is passed, the span's text color is left untouched and the
                // label's own color applies.
                if (textColorKey != null)
                {
                    span.SetDynamicResource(Span.TextColorProperty, textColorKey);
                }
                return span;
            }
        }
    }
}
