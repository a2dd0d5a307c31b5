/*
 * Builds in code the ViewCell that shows one item of the GiaoViecListView list, returned as object
 * from LoadDataTemplate. The cell is a styled Frame holding a column of item fields and a row of
 * two action buttons, put together with helpers for spans, titled labels, attachment sections and
 * action frames. Field text binds to the row's item through the inherited BindingContext, while
 * commands bind with root.listGiaoViec as source, so they run on the list's BindingContext with
 * the item as parameter. Styles and colors come from GetStaticResource, which checks the page's
 * resources before the application's. root must be assigned before any cell is built.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using FFImageLoading;
using FFImageLoading.Forms;
using Acr.UserDialogs;
using AppDashBoard.Models;
using AppDashBoard.Converters;
using AppDashBoard.Effects;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViecListView : ContentPage
    {
       





        // Item cell of the task list
        private sealed partial class GiaoViecItemTemplate
        {
            /// <summary>
            /// Composite format passed as StringFormat to the date spans: 24-hour time, then
            /// day/month/year. The space after the colon is part of the format, so it is written
            /// out before the time.
            /// </summary>
            private const string DateFormat = "{0: HH:mm dd/MM/yyyy}";

            /// <summary>
            /// Owning page; must be set before LoadDataTemplate, because the cell uses its list as
            /// binding source, its resources, its tap handlers and its attachment template.
            /// </summary>
            internal GiaoViecListView root;

            /// <summary>
            /// Each call builds a fresh tree and name scope, so no control is shared between the
            /// cells it produces.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                var nameScope = new NameScope();
                // A scope per cell lets the names registered below resolve inside this cell, and
                // lets the same names repeat in other cells without clashing.
                NameScope.SetNameScope(cell, nameScope);

                // Bindings with this source and a "BindingContext.X" path reach commands on the
                // list's context; a "." path still yields the row's item.
                var listSource = root.listGiaoViec;

                var frame = new Frame();
                frame.Style = (Style)GetStaticResource("BoxStyle");

                var content = new StackLayout { Spacing = 0 };
                var info = new StackLayout { Padding = new Thickness(10, 0) };

                // Task text: Android uses the tap effect, iOS a tap gesture
                var noiDungAndroid = new Label();
                // Android wiring goes through the effect alone: its tapped command opens more text
                // for the item passed as parameter, while its CommandProperty carries the copy
                // command with the full NoiDungGiaoViec text.
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listSource));
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listSource));
                noiDungAndroid.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
                noiDungAndroid.FormattedText = CreateNoiDungText();
                noiDungAndroid.Effects.Add(new TappedAndLongTappedEffect());

                var noiDungIOS = new Label();
                noiDungIOS.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listSource));
                noiDungIOS.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
                // A second call, rather than reusing the Android label's text, gives each label
                // its own spans.
                noiDungIOS.FormattedText = CreateNoiDungText();
                noiDungIOS.Effects.Add(new TappedAndLongTappedEffect());
                var xemThemTap = new TapGestureRecognizer();
                xemThemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listSource));
                xemThemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // Besides running XemThemCommand, a tap also raises root.forceUpdateLabel on the
                // page.
                xemThemTap.Tapped += root.forceUpdateLabel;
                noiDungIOS.GestureRecognizers.Add(xemThemTap);

                var noiDungLabel = new OnPlatform<Label>();
                noiDungLabel.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = noiDungAndroid });
                noiDungLabel.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = noiDungIOS });
                // The implicit cast picks the entry for the running platform, so only one of the
                // two labels built above enters the tree.
                info.Children.Add((Label)noiDungLabel);

                var ngayGiao = new Label();
                // Visibility depends on CheckNullConverter applied to the same value the span
                // shows, so the row's visibility follows the data.
                ngayGiao.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayGiaoViec", converter: new CheckNullConverter()));
                var ngayGiaoText = new FormattedString();
                ngayGiaoText.Spans.Add(CreateBoldSpan("Ngày giao: "));
                var ngayGiaoValue = CreateBoundSpan("NgayGiaoViec", DateFormat);
                // A dynamic resource follows later replacement of that dictionary entry; the
                // deadline color below is read once, when the cell is built.
                ngayGiaoValue.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
                ngayGiaoText.Spans.Add(ngayGiaoValue);
                ngayGiao.FormattedText = ngayGiaoText;
                info.Children.Add(ngayGiao);

                info.Children.Add(CreateTitledLabel("Người giao: ", "TenNguoiGiaoViec"));
                info.Children.Add(CreateTitledLabel("Giao cho: ", "TenNguoiThucHien"));

                var hanXuLy = new Label();
                hanXuLy.SetBinding(VisualElement.IsVisibleProperty, new Binding("HanXuLy", converter: new CheckNullConverter()));
                var hanXuLyText = new FormattedString();
                hanXuLyText.Spans.Add(CreateBoldSpan("Hạn xử lý: "));
                var hanXuLyValue = CreateBoundSpan("HanXuLy", DateFormat);
                hanXuLyValue.TextColor = (Color)GetStaticResource("ColorRed");
                hanXuLyText.Spans.Add(hanXuLyValue);
                hanXuLy.FormattedText = hanXuLyText;
                info.Children.Add(hanXuLy);

                var ngayBaoCao = new Label();
                ngayBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayBaoCao", converter: new CheckNullConverter()));
                var ngayBaoCaoText = new FormattedString();
                ngayBaoCaoText.Spans.Add(CreateBoldSpan("Ngày báo cáo: "));
                var ngayBaoCaoValue = CreateBoundSpan("NgayBaoCao", DateFormat);
                ngayBaoCaoValue.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
                ngayBaoCaoText.Spans.Add(ngayBaoCaoValue);
                ngayBaoCao.FormattedText = ngayBaoCaoText;
                info.Children.Add(ngayBaoCao);

                // The helper supplies the title and bound text; visibility and the copy command
                // are then added on top.
                var noiDungBaoCao = CreateTitledLabel("Nội dung báo cáo: ", "NoiDungBaoCao");
                noiDungBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoiDungBaoCao", converter: new CheckNullConverter()));
                noiDungBaoCao.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listSource));
                noiDungBaoCao.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungBaoCao"));
                noiDungBaoCao.Effects.Add(new TappedAndLongTappedEffect());
                info.Children.Add(noiDungBaoCao);

                var noiDungTraLai = CreateTitledLabel("Nội dung trả lại: ", "NoiDungTraLai");
                // Visibility here is driven by TinhTrangID through CheckTTTraLaiGiaoViecConverter,
                // not by whether NoiDungTraLai has text.
                noiDungTraLai.SetBinding(VisualElement.IsVisibleProperty, new Binding("TinhTrangID", converter: new CheckTTTraLaiGiaoViecConverter()));
                noiDungTraLai.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listSource));
                noiDungTraLai.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungTraLai"));
                noiDungTraLai.Effects.Add(new TappedAndLongTappedEffect());
                info.Children.Add(noiDungTraLai);

                // Each attachment section gets its own template from root.LoadDataTemplate(); the
                // two sections differ only in the item paths and the page command they bind to.
                var fileGiaoViec = CreateFileSection("IsListFile", "Tệp giao việc", "BindingContext.ShowCommand",
                    "attachFileEntrys", "IsShow", root.LoadDataTemplate());
                ((INameScope)nameScope).RegisterName("fileGiaoViec", fileGiaoViec);
                // The section is both registered in the cell's scope and given a StyleId, so it
                // can be found by either name.
                fileGiaoViec.StyleId = "fileGiaoViec";
                info.Children.Add(fileGiaoViec);

                var fileBaoCao = CreateFileSection("IsListFileBaoCao", "Tệp báo cáo", "BindingContext.ShowCommand_BC",
                    "attachFileBaoCao", "IsShow_BC", root.LoadDataTemplate());
                ((INameScope)nameScope).RegisterName("fileBaoCao", fileBaoCao);
                fileBaoCao.StyleId = "fileBaoCao";
                info.Children.Add(fileBaoCao);

                var duyetBaoCao = new Label
                {
                    HorizontalTextAlignment = TextAlignment.End,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                duyetBaoCao.SetBinding(Label.TextProperty, new Binding("DuyetBaoCao"));
                duyetBaoCao.Style = (Style)GetStaticResource("LabelBold");
                // The color binding takes precedence over any text color the LabelBold style sets,
                // because style setters yield to values set on the label itself.
                duyetBaoCao.SetBinding(Label.TextColorProperty, new Binding("TinhTrangID", converter: new TrangThaiGVConverter()));
                info.Children.Add(duyetBaoCao);

                content.Children.Add(info);

                var actions = new StackLayout
                {
                    Margin = new Thickness(0, 6, 10, 4),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                var traoDoi = CreateActionFrame("Trao đổi", "BindingContext.GoChat");
                // Only this button expands; the other keeps its default layout options.
                traoDoi.HorizontalOptions = LayoutOptions.FillAndExpand;
                actions.Children.Add(traoDoi);
                actions.Children.Add(CreateActionFrame("Chi tiết", "BindingContext.GoDetail"));
                content.Children.Add(actions);

                frame.Content = content;
                cell.View = frame;
                // The returned ViewCell is typed as object, so callers must treat the result as a
                // cell.
                return cell;
            }

            private FormattedString CreateNoiDungText()
            {
                var text = new FormattedString();
                text.Spans.Add(CreateBoldSpan("Nội dung: "));
                text.Spans.Add(CreateBoundSpan("noiDungRutGon"));
                var xemThem = CreateBoundSpan("TextXemThem");
                xemThem.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
                text.Spans.Add(xemThem);
                return text;
            }

            private Label CreateTitledLabel(string title, string path)
            {
                var label = new Label();
                var text = new FormattedString();
                text.Spans.Add(CreateBoldSpan(title));
                text.Spans.Add(CreateBoundSpan(path));
                label.FormattedText = text;
                return label;
            }

            private StackLayout CreateFileSection(string visiblePath, string title, string commandPath,
                string itemsPath, string showPath, DataTemplate itemTemplate)
            {
                var section = new StackLayout();
                // Whether the section shows depends on visiblePath; the file list inside has its
                // own visibility on showPath, so it needs both to be true.
                section.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath));

                var header = new Grid { Margin = new Thickness(0, 3) };
                // Header is one 25-unit row, with a 14-unit icon column and a title column taking
                // the remaining width.
                header.RowDefinitions.Add(new RowDefinition { Height = 25 });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = 14 });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var tap = new TapGestureRecognizer();
                // The header tap runs the page-level command with the item, then
                // root.forceUpdateGrid is raised through Tapped.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: root.listGiaoViec));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                tap.Tapped += root.forceUpdateGrid;
                header.GestureRecognizers.Add(tap);

                var icon = new Label
                {
                    Text = "attach_file",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Gray,
                    FontSize = 18
                };
                // With the MaterialIcons font, the text "attach_file" renders as that icon's glyph
                // through the font's ligatures.
                icon.SetDynamicResource(Label.FontFamilyProperty, "MaterialIcons");
                header.Children.Add(icon);

                var titleLabel = new Label
                {
                    Text = title,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(titleLabel, 1);
                titleLabel.TextColor = (Color)GetStaticResource("ColorBlue");
                header.Children.Add(titleLabel);

                section.Children.Add(header);

                var files = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
                // BindableLayout creates one child per element of the item's collection at
                // itemsPath, using itemTemplate.
                files.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(itemsPath));
                files.SetBinding(VisualElement.IsVisibleProperty, new Binding(showPath));
                BindableLayout.SetItemTemplate(files, itemTemplate);
                section.Children.Add(files);

                return section;
            }

            private Frame CreateActionFrame(string title, string commandPath)
            {
                // Fixed 100 by 35 size with zero padding, so the centered label fills a bordered,
                // transparent button.
                var frame = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 5f,
                    BorderColor = Color.Gray,
                    HeightRequest = 35,
                    WidthRequest = 100,
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(0)
                };

                var tap = new TapGestureRecognizer();
                // Binds to the list, so GoChat or GoDetail run on the page context with the row's
                // item as parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: root.listGiaoViec));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tap);

                var label = new Label { Text = title };
                label.Style = (Style)GetStaticResource("LabelBold");
                label.VerticalOptions = LayoutOptions.CenterAndExpand;
                label.HorizontalOptions = LayoutOptions.CenterAndExpand;
                frame.Content = label;

                return frame;
            }

            /// <summary>
            /// Needs root for the SpanBold style lookup, which is why it is an instance method,
            /// unlike CreateBoundSpan.
            /// </summary>
            private Span CreateBoldSpan(string text)
            {
                var span = new Span();
                span.Style = (Style)GetStaticResource("SpanBold");
                span.Text = text;
                return span;
            }

            private static Span CreateBoundSpan(string path, string stringFormat = null)
            {
                var span = new Span();
                // With a null stringFormat the bound value is shown as is; the binding resolves
                // against the item the span inherits.
                span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
                return span;
            }

            private object GetStaticResource(string key)
            {
                object value;
                // Page resources come first, so a key defined on the page shadows the same key in
                // the application dictionary.
                if (root.Resources != null && root.Resources.TryGetValue(key, out value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
