/*
 * Builds the task report page in code. The top frame shows the bound GiaoViecItem; its optional
 * date and report lines hide when their value is null, and its task-file list starts hidden. Below
 * it sit a report editor, an attachment list and a send button, all bound to page-level commands.
 * A copy overlay covers everything from an absolute layout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using AppDashBoard.ViewModels;
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using AppDashBoard.Views.Modal;
using ShareXayDung;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class BaoCaoView : ContentPage
    {
        private Frame listGiaoViec;
        private StackLayout lstFileGV;
        private CustomEditor TextMessage;
        private StackLayout listfile;
        private ModalTapTin_GiaoViec mdl_taptin;

        public BaoCaoView()
        {
            InitializeComponent();
            // Runs after InitializeComponent creates TextMessage, overriding the 150 height set
            // there.
            TextMessage.HeightRequest = 95;
        }

        private object GetResource(string key)
        {
            if (Resources == null || !Resources.TryGetValue(key, out var value))
                value = Application.Current.Resources[key];
            // Both page and application lookups pass through ChatFont.Value before returning.
            return AppDashBoard.Views.Chats.ChatFont.Value(value);
        }

        private Span BoldSpan(string text)
        {
            return new Span { Text = text, Style = (Style)GetResource("SpanBold") };
        }

        private Label CreateNoiDungLabel()
        {
            var label = new Label();
            // Rebinding BindingContext to GiaoViecItem makes the later relative paths resolve
            // against the item.
            label.SetBinding(BindingContextProperty, "GiaoViecItem");
            // Page commands are reached through listGiaoViec's BindingContext, so listGiaoViec
            // must exist before this runs.
            label.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
            label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "NoiDungGiaoViec");

            var noiDungSpan = new Span();
            noiDungSpan.SetBinding(Span.TextProperty, "noiDungRutGon");
            var xemThemSpan = new Span();
            xemThemSpan.SetBinding(Span.TextProperty, "TextXemThem");
            xemThemSpan.SetDynamicResource(Span.TextColorProperty, "ColorBlue");

            label.FormattedText = new FormattedString { Spans = { BoldSpan("Nội dung: "), noiDungSpan, xemThemSpan } };
            label.Effects.Add(new TappedAndLongTappedEffect());
            return label;
        }

        private void InitializeComponent()
        {
            var titleLabelStyle = new Style(typeof(Label));
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            titleLabelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            var titleSpanStyle = new Style(typeof(Span));
            titleSpanStyle.Setters.Add(new Setter { Property = Span.FontSizeProperty, Value = 18d });
            titleSpanStyle.Setters.Add(new Setter { Property = Span.FontAttributesProperty, Value = FontAttributes.Bold });
            Resources = new ResourceDictionary();
            Resources.Add("TitleLabel", titleLabelStyle);
            Resources.Add("TitleSpan", titleSpanStyle);

            Title = "Báo Cáo Giao Việc";

            // Task information
            listGiaoViec = new Frame { Style = (Style)GetResource("BoxStyle") };
            var infoLayout = new StackLayout { Padding = new Thickness(10, 0) };

            var androidLabel = CreateNoiDungLabel();
            androidLabel.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
            var iosLabel = CreateNoiDungLabel();
            var xemThemTap = new TapGestureRecognizer();
            xemThemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
            iosLabel.GestureRecognizers.Add(xemThemTap);
            var noiDungLabel = new OnPlatform<Label>();
            noiDungLabel.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = androidLabel });
            noiDungLabel.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = iosLabel });
            infoLayout.Children.Add((Label)noiDungLabel);

            var ngayGiaoLabel = new Label();
            ngayGiaoLabel.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.NgayGiaoViec", converter: new CheckNullConverter()));
            var ngayGiaoSpan = new Span();
            ngayGiaoSpan.SetBinding(Span.TextProperty, new Binding("GiaoViecItem.NgayGiaoViec", stringFormat: "{0: HH:mm dd/MM/yyyy}"));
            ngayGiaoSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            ngayGiaoLabel.FormattedText = new FormattedString { Spans = { BoldSpan("Ngày giao: "), ngayGiaoSpan } };
            infoLayout.Children.Add(ngayGiaoLabel);

            var nguoiGiaoSpan = new Span();
            nguoiGiaoSpan.SetBinding(Span.TextProperty, "GiaoViecItem.TenNguoiGiaoViec");
            infoLayout.Children.Add(new Label { FormattedText = new FormattedString { Spans = { BoldSpan("Người giao: "), nguoiGiaoSpan } } });

            var nguoiThucHienSpan = new Span();
            nguoiThucHienSpan.SetBinding(Span.TextProperty, "GiaoViecItem.TenNguoiThucHien");
            infoLayout.Children.Add(new Label { FormattedText = new FormattedString { Spans = { BoldSpan("Giao cho: "), nguoiThucHienSpan } } });

            var hanXuLyLabel = new Label();
            hanXuLyLabel.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.HanXuLy", converter: new CheckNullConverter()));
            var hanXuLySpan = new Span { TextColor = (Color)GetResource("ColorRed") };
            hanXuLySpan.SetBinding(Span.TextProperty, new Binding("GiaoViecItem.HanXuLy", stringFormat: "{0: HH:mm dd/MM/yyyy}"));
            hanXuLyLabel.FormattedText = new FormattedString { Spans = { BoldSpan("Hạn xử lý: "), hanXuLySpan } };
            infoLayout.Children.Add(hanXuLyLabel);

            var ngayBaoCaoLabel = new Label();
            ngayBaoCaoLabel.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.NgayBaoCao", converter: new CheckNullConverter()));
            var ngayBaoCaoSpan = new Span();
            ngayBaoCaoSpan.SetBinding(Span.TextProperty, new Binding("GiaoViecItem.NgayBaoCao", stringFormat: "{0: HH:mm dd/MM/yyyy}"));
            ngayBaoCaoSpan.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            ngayBaoCaoLabel.FormattedText = new FormattedString { Spans = { BoldSpan("Ngày báo cáo: "), ngayBaoCaoSpan } };
            infoLayout.Children.Add(ngayBaoCaoLabel);

            var noiDungBaoCaoLabel = new Label();
            noiDungBaoCaoLabel.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.NoiDungBaoCao", converter: new CheckNullConverter()));
            noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, "ClickOpenModalCopy");
            noiDungBaoCaoLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "GiaoViecItem.NoiDungBaoCao");
            noiDungBaoCaoLabel.Effects.Add(new TappedAndLongTappedEffect());
            var noiDungBaoCaoSpan = new Span();
            noiDungBaoCaoSpan.SetBinding(Span.TextProperty, "GiaoViecItem.NoiDungBaoCao");
            noiDungBaoCaoLabel.FormattedText = new FormattedString { Spans = { BoldSpan("Nội dung báo cáo: "), noiDungBaoCaoSpan } };
            infoLayout.Children.Add(noiDungBaoCaoLabel);

            // Files attached to the task
            var fileGiaoViecLayout = new StackLayout();
            fileGiaoViecLayout.SetBinding(IsVisibleProperty, new Binding("GiaoViecItem.attachFileEntrys", converter: new CheckNullListObjConverter()));
            var fileHeader = new Grid { Margin = new Thickness(0, 3) };
            fileHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
            fileHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            fileHeader.Children.Add(new Label
            {
                Text = "attach_file",
                TextColor = Color.Gray,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)GetResource("MaterialIcons")
            });
            var fileGiaoViecLabel = new Label { Text = "Tệp giao việc", TextColor = (Color)GetResource("ColorBlue") };
            Grid.SetColumn(fileGiaoViecLabel, 1);
            var showListTap = new TapGestureRecognizer();
            showListTap.Tapped += ShowListGV_Tapped;
            fileGiaoViecLabel.GestureRecognizers.Add(showListTap);
            fileHeader.Children.Add(fileGiaoViecLabel);
            fileGiaoViecLayout.Children.Add(fileHeader);

            lstFileGV = new StackLayout { IsVisible = false, HorizontalOptions = LayoutOptions.FillAndExpand };
            lstFileGV.SetBinding(BindableLayout.ItemsSourceProperty, "GiaoViecItem.attachFileEntrys");
            BindableLayout.SetItemTemplate(lstFileGV, CreateTapTinTemplate());
            fileGiaoViecLayout.Children.Add(lstFileGV);
            infoLayout.Children.Add(fileGiaoViecLayout);

            var duyetBaoCaoLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = (Style)GetResource("LabelBold")
            };
            duyetBaoCaoLabel.SetBinding(Label.TextProperty, "GiaoViecItem.DuyetBaoCao");
            duyetBaoCaoLabel.SetBinding(Label.TextColorProperty, new Binding("GiaoViecItem.TinhTrangID", converter: new TrangThaiGVConverter()));
            infoLayout.Children.Add(duyetBaoCaoLabel);

            var infoOuter = new StackLayout { Spacing = 0 };
            infoOuter.Children.Add(infoLayout);
            listGiaoViec.Content = infoOuter;

            // Report input
            var reportLayout = new StackLayout();
            reportLayout.Children.Add(new Label { Text = "Nội dung báo cáo", Style = (Style)GetResource("TitleLabel") });

            TextMessage = new CustomEditor
            {
                HorizontalOptions = LayoutOptions.Fill,
                Placeholder = "Nhập nội dung giao việc ...",
                PlaceholderColor = Color.FromRgb(139, 139, 139),
                HeightRequest = 150
            };
            TextMessage.SetBinding(Editor.TextProperty, "GiaoViecParams.NoiDungGiaoViec");
            reportLayout.Children.Add(TextMessage);

            var attachLayout = new StackLayout();
            var attachHeader = new StackLayout { Orientation = StackOrientation.Horizontal };

            var addFileButton = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = (Color)GetResource("ColorPrimaryHome"),
                WidthRequest = 36,
                HeightRequest = 36,
                CornerRadius = 18f,
                HasShadow = Device.RuntimePlatform == Device.Android
            };
            var addFileTap = new TapGestureRecognizer();
            addFileTap.Tapped += click_Chonfile;
            addFileButton.GestureRecognizers.Add(addFileTap);
            addFileButton.Content = new Image
            {
                Source = "ic_plus_white.png",
                WidthRequest = 24,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center
            };
            attachHeader.Children.Add(addFileButton);

            var attachLabel = new Label
            {
                Text = "Tệp đính kèm: ",
                Style = (Style)GetResource("TitleLabel"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var attachLabelTap = new TapGestureRecognizer();
            attachLabelTap.Tapped += click_Chonfile;
            attachLabel.GestureRecognizers.Add(attachLabelTap);
            attachHeader.Children.Add(attachLabel);

            var helpImage = new Image { Source = "question.png", WidthRequest = 24, HeightRequest = 24 };
            var helpTap = new TapGestureRecognizer();
            helpTap.SetBinding(TapGestureRecognizer.CommandProperty, "CommandHelp");
            helpImage.GestureRecognizers.Add(helpTap);
            attachHeader.Children.Add(helpImage);
            attachLayout.Children.Add(attachHeader);

            listfile = new StackLayout { Margin = new Thickness(10, 0) };
            listfile.SetBinding(BindableLayout.ItemsSourceProperty, "ListFileUpLoad");
            BindableLayout.SetItemTemplate(listfile, new DataTemplate(LoadFileItemTemplate));
            attachLayout.Children.Add(listfile);

            var sendButton = new Button
            {
                Text = "Gửi Báo Cáo",
                TextColor = Color.White,
                CornerRadius = 10,
                BackgroundColor = Color.FromRgb(17, 185, 9),
                Padding = new Thickness(2)
            };
            sendButton.SetBinding(Button.CommandProperty, "GuiBaoCaoCommand");
            attachLayout.Children.Add(sendButton);
            reportLayout.Children.Add(attachLayout);

            var reportFrame = new Frame { HasShadow = false, Padding = new Thickness(5), Content = reportLayout };
            Grid.SetRow(reportFrame, 1);

            var scrollGrid = new Grid();
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            scrollGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            scrollGrid.Children.Add(listGiaoViec);
            scrollGrid.Children.Add(reportFrame);

            var mainGrid = new Grid();
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.Children.Add(new ScrollView { Content = scrollGrid });

            mdl_taptin = new ModalTapTin_GiaoViec { IsVisible = false };
            Grid.SetRow(mdl_taptin, 1);
            mdl_taptin.HideModalFile += click_HideModalFile;
            mainGrid.Children.Add(mdl_taptin);

            // Copy overlay
            var modalCopy = new ModalCopy { BackgroundColor = Color.FromRgba(144, 144, 144, 192) };
            modalCopy.SetBinding(IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var closeCopyTap = new TapGestureRecognizer();
            closeCopyTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeCopyTap);

            var root = new AbsoluteLayout();
            root.Children.Add(mainGrid);
            root.Children.Add(modalCopy);
            Content = root;
        }
    }
}
