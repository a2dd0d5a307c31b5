/*
 * Builds, in code, the view cell used as the item template for the task list on this page.
 * CreateGiaoViecCell composes a framed card from small helpers: CreateInfoLabel pairs a bold title
 * span with a bound value span, CreateFileSection adds collapsible attachment lists, and
 * CreateActionFrame adds bordered command buttons. Values bind to the row item, while commands
 * bind through the page's listGiaoViec element to its BindingContext, so one page-level view model
 * serves every row. Styles, colors and fonts come from GetCellResource, which looks in the page
 * resources first and then in the application resources.
 */
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class GiaoViec_CV_ListView : ContentPage
    {
        /// <summary>
        /// Each call returns a new, independent cell whose controls take the row item as their
        /// BindingContext, so it fits being passed to a DataTemplate factory.
        /// </summary>
        private ViewCell CreateGiaoViecCell()
        {
            var cell = new ViewCell();
            // A name scope on the cell lets the two file sections registered below be found by
            // name within this cell, separately from the page's own names.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);

            var boxFrame = new Frame { Style = GetCellResource<Style>("BoxStyle") };
            var cellLayout = new StackLayout { Spacing = 0 };
            var contentLayout = new StackLayout { Padding = new Thickness(10, 0) };

            // The content label exists only on Android and iOS; on any other platform it stays
            // null and the card starts with the date rows.
            Label noiDungLabel = null;
            if (Device.RuntimePlatform == Device.Android)
            {
                noiDungLabel = new Label();
                // On Android, tapping and the effect's command are both wired through the effect,
                // with the tap passing the whole row item and the other passing the content text.
                noiDungLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
                noiDungLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, new Binding("."));
                noiDungLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
                noiDungLabel.FormattedText = CreateNoiDungText();
                noiDungLabel.Effects.Add(new TappedAndLongTappedEffect());
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                noiDungLabel = new Label();
                noiDungLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                noiDungLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
                noiDungLabel.FormattedText = CreateNoiDungText();
                noiDungLabel.Effects.Add(new TappedAndLongTappedEffect());

                // On iOS the effect carries only the copy command, and tapping goes through a
                // gesture recognizer whose Tapped handler also runs forceUpdateLabel.
                var xemThemTap = new TapGestureRecognizer();
                xemThemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
                xemThemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                xemThemTap.Tapped += forceUpdateLabel;
                noiDungLabel.GestureRecognizers.Add(xemThemTap);
            }
            if (noiDungLabel != null)
            {
                contentLayout.Children.Add(noiDungLabel);
            }

            // The format string keeps the space after the colon as a literal, so the shown value
            // begins with a space after the bold title.
            var ngayGiaoSpan = CreateBoundSpan("NgayGiaoViec", "{0: HH:mm dd/MM/yyyy}");
            // The dynamic resource reference lets the span's color follow later changes to that
            // resource, unlike the fixed lookup used for the deadline color.
            ngayGiaoSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            var ngayGiaoLabel = CreateInfoLabel("Ngày giao: ", ngayGiaoSpan);
            // Each optional date row has its visibility bound to the same property through
            // CheckNullConverter, so whether it shows depends on that value.
            ngayGiaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayGiaoViec", converter: new CheckNullConverter()));
            contentLayout.Children.Add(ngayGiaoLabel);

            contentLayout.Children.Add(CreateInfoLabel("Người giao: ", CreateBoundSpan("TenNguoiGiaoViec")));

            contentLayout.Children.Add(CreateInfoLabel("Giao cho: ", CreateBoundSpan("TenNguoiThucHien")));

            var hanXuLySpan = CreateBoundSpan("HanXuLy", "{0: HH:mm dd/MM/yyyy}");
            // Looked up once when the cell is built, so a later change to this resource does not
            // reach existing cells.
            hanXuLySpan.TextColor = GetCellResource<Color>("ColorRed");
            var hanXuLyLabel = CreateInfoLabel("Hạn xử lý: ", hanXuLySpan);
            hanXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HanXuLy", converter: new CheckNullConverter()));
            contentLayout.Children.Add(hanXuLyLabel);

            var ngayBaoCaoSpan = CreateBoundSpan("NgayBaoCao", "{0: HH:mm dd/MM/yyyy}");
            ngayBaoCaoSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            var ngayBaoCaoLabel = CreateInfoLabel("Ngày báo cáo: ", ngayBaoCaoSpan);
            ngayBaoCaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayBaoCao", converter: new CheckNullConverter()));
            contentLayout.Children.Add(ngayBaoCaoLabel);

            var noiDungBaoCaoLabel = CreateInfoLabel("Nội dung báo cáo: ", CreateBoundSpan("NoiDungBaoCao"));
            noiDungBaoCaoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoiDungBaoCao", converter: new CheckNullConverter()));
            // The report text label also opens the copy modal, passing its own text rather than
            // the row item.
            noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
            noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungBaoCao"));
            noiDungBaoCaoLabel.Effects.Add(new TappedAndLongTappedEffect());
            contentLayout.Children.Add(noiDungBaoCaoLabel);

            var noiDungTraLaiLabel = CreateInfoLabel("Nội dung trả lại: ", CreateBoundSpan("NoiDungTraLai"));
            // Visibility here comes from the status ID through a dedicated converter, not from
            // whether the returned text is empty.
            noiDungTraLaiLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("TinhTrangID", converter: new CheckTTTraLaiGiaoViecConverter()));
            noiDungTraLaiLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
            noiDungTraLaiLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungTraLai"));
            noiDungTraLaiLabel.Effects.Add(new TappedAndLongTappedEffect());
            contentLayout.Children.Add(noiDungTraLaiLabel);

            // Both file sections share one item template, and the same CreateAttachmentItemView
            // factory builds each attachment row.
            var fileGiaoViec = CreateFileSection("fileGiaoViec", "IsListFile", "BindingContext.ShowCommand", "Tệp giao việc",
                "attachFileEntrys", "IsShow", new DataTemplate(CreateAttachmentItemView));
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("fileGiaoViec", fileGiaoViec);
            contentLayout.Children.Add(fileGiaoViec);

            var fileBaoCao = CreateFileSection("fileBaoCao", "IsListFileBaoCao", "BindingContext.ShowCommand_BC", "Tệp báo cáo",
                "attachFileBaoCao", "IsShow_BC", new DataTemplate(CreateAttachmentItemView));
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("fileBaoCao", fileBaoCao);
            contentLayout.Children.Add(fileBaoCao);

            var duyetBaoCaoLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = GetCellResource<Style>("LabelBold")
            };
            // Text comes from the item's DuyetBaoCao value, while the color is worked out
            // separately from TinhTrangID.
            duyetBaoCaoLabel.SetBinding(Label.TextProperty, "DuyetBaoCao");
            duyetBaoCaoLabel.SetBinding(Label.TextColorProperty, new Binding("TinhTrangID", converter: new TrangThaiGVConverter()));
            contentLayout.Children.Add(duyetBaoCaoLabel);

            cellLayout.Children.Add(contentLayout);

            // Right-aligned horizontal row below the content that holds the two fixed-size action
            // buttons.
            var buttonLayout = new StackLayout
            {
                Margin = new Thickness(0, 6, 10, 4),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            buttonLayout.Children.Add(CreateActionFrame("Báo cáo", "BindingContext.GoBaoCao"));
            buttonLayout.Children.Add(CreateActionFrame("Trao đổi", "BindingContext.GoChat"));
            cellLayout.Children.Add(buttonLayout);

            boxFrame.Content = cellLayout;
            cell.View = boxFrame;
            return cell;
        }

        /// <summary>
        /// Builds the content text from three spans: a bold title, the shortened content, and a
        /// bound "see more" text colored through a dynamic resource.
        /// </summary>
        private FormattedString CreateNoiDungText()
        {
            var text = new FormattedString();
            text.Spans.Add(CreateBoldSpan("Nội dung: "));
            text.Spans.Add(CreateBoundSpan("noiDungRutGon"));
            var xemThemSpan = CreateBoundSpan("TextXemThem");
            xemThemSpan.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
            text.Spans.Add(xemThemSpan);
            return text;
        }

        /// <summary>
        /// Each call makes a new FormattedString holding exactly two spans, the bold title and then
        /// the given value span.
        /// </summary>
        private Label CreateInfoLabel(string title, Span valueSpan)
        {
            var text = new FormattedString();
            text.Spans.Add(CreateBoldSpan(title));
            text.Spans.Add(valueSpan);
            return new Label { FormattedText = text };
        }

        private Span CreateBoldSpan(string text)
        {
            return new Span { Text = text, Style = GetCellResource<Style>("SpanBold") };
        }

        /// <summary>
        /// With no format given the binding shows the value's default string; a format is applied
        /// only to the bound value.
        /// </summary>
        private Span CreateBoundSpan(string path, string stringFormat = null)
        {
            var span = new Span();
            span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
            return span;
        }

        /// <summary>
        /// Makes one attachment section: a header row that the user taps to toggle it, and a list
        /// of files built from a bindable items source.
        /// </summary>
        private StackLayout CreateFileSection(string name, string isVisiblePath, string showCommandPath, string title,
            string itemsSourcePath, string isShowPath, DataTemplate itemTemplate)
        {
            var section = new StackLayout { StyleId = name };
            // The whole section is shown or hidden by one item property, while the file list
            // inside has its own visibility binding.
            section.SetBinding(VisualElement.IsVisibleProperty, isVisiblePath);

            var headerGrid = new Grid { Margin = new Thickness(0, 3) };
            // A single 25-unit row with a 14-unit icon column and a star column that takes the
            // rest of the width for the title.
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(25) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var showTap = new TapGestureRecognizer();
            showTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(showCommandPath, source: listGiaoViec));
            showTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // The tap both runs the bound show command with the row item and calls
            // forceUpdateGrid.
            showTap.Tapped += forceUpdateGrid;
            headerGrid.GestureRecognizers.Add(showTap);

            headerGrid.Children.Add(new Label
            {
                Text = "attach_file",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Gray,
                FontSize = 18,
                FontFamily = GetCellResource<string>("MaterialIcons")
            });

            var titleLabel = new Label
            {
                Text = title,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = GetCellResource<Color>("ColorBlue")
            };
            // The icon stays in column 0 by default; only the title needs an explicit column.
            Grid.SetColumn(titleLabel, 1);
            headerGrid.Children.Add(titleLabel);
            section.Children.Add(headerGrid);

            var filesLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            // BindableLayout adds one child per item of the bound collection using the given
            // template, and re-creates children when that collection changes.
            filesLayout.SetBinding(BindableLayout.ItemsSourceProperty, itemsSourcePath);
            filesLayout.SetBinding(VisualElement.IsVisibleProperty, isShowPath);
            BindableLayout.SetItemTemplate(filesLayout, itemTemplate);
            section.Children.Add(filesLayout);

            return section;
        }

        /// <summary>
        /// Returns a 100 by 35 bordered button frame with no padding, so the centered label alone
        /// fills it.
        /// </summary>
        private Frame CreateActionFrame(string text, string commandPath)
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
            // The command path is resolved against listGiaoViec, so paths start with
            // BindingContext to reach the page's view model, and the parameter passes the row
            // item.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(commandPath, source: listGiaoViec));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            frame.GestureRecognizers.Add(tap);

            frame.Content = new Label
            {
                Text = text,
                Style = GetCellResource<Style>("LabelBold"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            return frame;
        }

        /// <summary>
        /// Finds a resource by key for the cell's controls and casts the result to T.
        /// </summary>
        private T GetCellResource<T>(string key)
        {
            // A key missing from the page resources falls through to the application resources,
            // whose indexer throws if the key is absent there as well.
            if (Resources == null || !Resources.TryGetValue(key, out object value))
                value = Application.Current.Resources[key];
            // The found value passes through ChatFont.Value before the cast, so T must match the
            // type that call returns.
            return (T)AppDashBoard.Views.Chats.ChatFont.Value(value);
        }
    }
}
