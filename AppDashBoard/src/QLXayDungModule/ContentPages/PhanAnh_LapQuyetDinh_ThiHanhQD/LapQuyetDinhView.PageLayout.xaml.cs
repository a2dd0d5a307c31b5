/*
 * Builds the decision page in code: a scrolling form for report details, decision fields and
 * attachments bound to the binding context, with a tap-to-close overlay and a decision detail
 * frame layered above it.
 */
using AppDashBoard.Extensions;
using Plugin.Media.Abstractions;
using QLXayDungModule.CommonsView;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    public partial class LapQuyetDinhView : ContentPage
    {
        private ContentPage contentpage;
        private Label lblIconViPham, lblIconXuLy, lblSoQD, lblNgayQD, lblLoaiQD, lblNoiDung;
        /// <summary>
        /// detailXuLy starts hidden at scale zero and is registered in the page's name scope as
        /// "detailXuLy" so it can be looked up by name.
        /// </summary>
        private Frame viphamview, detailXuLy;
        private Grid xulyview;
        private StackLayout viewTapTin, listmedia, viewXuLyQD, stackContainFilter, listFileQD;
        private FlexLayout viewButton;

        private static object StaticResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            contentpage = this;
            Title = "Lập quyết định";

            var relativeLayout = new RelativeLayout();

            var mainStack = new StackLayout { Spacing = 0 };
            RelativeLayout.SetWidthConstraint(mainStack, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(mainStack, Constraint.RelativeToParent(parent => parent.Height));

            var scrollView = new ScrollView();
            var contentStack = new StackLayout { Padding = new Thickness(5) };

            // Thông tin phản ánh
            var viPhamFrame = new Frame
            {
                CornerRadius = 0,
                BorderColor = (Color)StaticResource("MainXuLyVPXDColor"),
                Padding = new Thickness(0)
            };
            var viPhamStack = new StackLayout { Spacing = 0 };

            var viPhamTitle = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceBetween,
                AlignContent = FlexAlignContent.Center,
                Direction = FlexDirection.Row,
                Padding = new Thickness(5, 2),
                BackgroundColor = (Color)StaticResource("MainXuLyVPXDColor")
            };
            var viPhamTap = new TapGestureRecognizer();
            viPhamTap.Tapped += TitleThongTinViPham_Tapped;
            viPhamTitle.GestureRecognizers.Add(viPhamTap);
            viPhamTitle.Children.Add(new Label
            {
                Margin = new Thickness(0),
                Text = "Thông tin phản ánh",
                TextColor = Color.White,
                Style = (Style)StaticResource("LabelTitleQLXayDung")
            });
            lblIconViPham = new Label
            {
                FontFamily = (OnPlatform<string>)StaticResource("MaterialIcons"),
                Text = "\uE148",
                TextColor = Color.White,
                FontSize = 28
            };
            viPhamTitle.Children.Add(lblIconViPham);
            viPhamStack.Children.Add(viPhamTitle);

            viphamview = new Frame
            {
                BackgroundColor = Color.White,
                CornerRadius = 0,
                Padding = new Thickness(0),
                HasShadow = false,
                BorderColor = Color.FromHex("#BDBDBD")
            };
            var chiTietPhanAnh = new ChiTietPhanAnhVPXD { Margin = new Thickness(1) };
            chiTietPhanAnh.SetBinding(ChiTietPhanAnhVPXD.ItemVPTTSourceProperty, "ChiTietViPham");
            chiTietPhanAnh.SetBinding(ChiTietPhanAnhVPXD.XemTapTinTappedProperty, "XemTapTinCommand");
            chiTietPhanAnh.SetBinding(ChiTietPhanAnhVPXD.XemTapTinAlfrescoTappedProperty, "XemTapTinAlfrescoCommand");
            viphamview.Content = chiTietPhanAnh;
            viPhamStack.Children.Add(viphamview);

            viPhamFrame.Content = viPhamStack;
            contentStack.Children.Add(viPhamFrame);

            // Thông tin xử lý
            var xuLyFrame = new Frame
            {
                CornerRadius = 0,
                BorderColor = (Color)StaticResource("MainXuLyVPXDColor"),
                Padding = new Thickness(1)
            };
            var xuLyStack = new StackLayout { Spacing = 2 };

            var xuLyTitle = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceBetween,
                AlignContent = FlexAlignContent.Center,
                Direction = FlexDirection.Row,
                Padding = new Thickness(5, 2),
                BackgroundColor = (Color)StaticResource("MainXuLyVPXDColor")
            };
            var xuLyTap = new TapGestureRecognizer();
            xuLyTap.Tapped += TitleThongTinXuLy_Tapped;
            xuLyTitle.GestureRecognizers.Add(xuLyTap);
            xuLyTitle.Children.Add(new Label
            {
                Margin = new Thickness(0),
                Text = "Thông tin xử lý",
                TextColor = Color.White,
                Style = (Style)StaticResource("LabelTitleQLXayDung")
            });
            lblIconXuLy = new Label
            {
                FontFamily = (OnPlatform<string>)StaticResource("MaterialIcons"),
                Text = "\uE148",
                TextColor = Color.White,
                FontSize = 28
            };
            xuLyTitle.Children.Add(lblIconXuLy);
            xuLyStack.Children.Add(xuLyTitle);

            xuLyStack.Children.Add(new BoxView { HeightRequest = 5 });

            xulyview = new Grid { Padding = new Thickness(5, 0) };
            xulyview.SetBinding(BindingContextProperty, "XuLyLapQuyetDinhTemp");
            xulyview.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
            xulyview.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90) });
            xulyview.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            xulyview.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            xulyview.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            xulyview.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            xulyview.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            xulyview.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var loaiQuyetDinhPicker = new PickerInsideFrame();
            Grid.SetRow(loaiQuyetDinhPicker, 0);
            Grid.SetColumnSpan(loaiQuyetDinhPicker, 3);
            loaiQuyetDinhPicker.SetValue(PickerInsideFrame.PlaceholderProperty, "Chọn loại quyết định");
            loaiQuyetDinhPicker.SetBinding(PickerInsideFrame.ItemsProperty, new Binding("BindingContext.DM_LoaiQuyetDinhs", source: this));
            loaiQuyetDinhPicker.ItemDisplay = new Binding("TenLoaiQuyetDinh");
            loaiQuyetDinhPicker.SetBinding(PickerInsideFrame.SelectedItemProperty, new Binding("LoaiQuyetDinh", BindingMode.TwoWay));
            xulyview.Children.Add(loaiQuyetDinhPicker);

            var soQuyetDinhLabel = new Label { Text = "Số quyết định" };
            Grid.SetRow(soQuyetDinhLabel, 1);
            Grid.SetColumnSpan(soQuyetDinhLabel, 2);
            xulyview.Children.Add(soQuyetDinhLabel);

            var ngayQuyetDinhLabel = new Label { Text = "Ngày quyết định" };
            Grid.SetRow(ngayQuyetDinhLabel, 1);
            Grid.SetColumn(ngayQuyetDinhLabel, 2);
            xulyview.Children.Add(ngayQuyetDinhLabel);

            var soEntry = new EntryInsideFrame();
            Grid.SetRow(soEntry, 2);
            Grid.SetColumn(soEntry, 0);
            soEntry.SetValue(EntryInsideFrame.PlaceholderProperty, "Số");
            soEntry.SetBinding(EntryInsideFrame.TextProperty, "SoQuyetDinh");
            soEntry.SetValue(EntryInsideFrame.KeyboardProperty, Keyboard.Numeric);
            xulyview.Children.Add(soEntry);

            var kiHieuEntry = new EntryInsideFrame();
            Grid.SetRow(kiHieuEntry, 2);
            Grid.SetColumn(kiHieuEntry, 1);
            kiHieuEntry.SetValue(EntryInsideFrame.PlaceholderProperty, "Kí hiệu");
            kiHieuEntry.SetValue(EntryInsideFrame.KeyboardProperty, Keyboard.Text);
            kiHieuEntry.SetBinding(EntryInsideFrame.TextProperty, "SufixSoQuyetDinh");
            xulyview.Children.Add(kiHieuEntry);

            var ngayXuLyPicker = new DatePickerInsideFrame();
            Grid.SetRow(ngayXuLyPicker, 2);
            Grid.SetColumn(ngayXuLyPicker, 2);
            ngayXuLyPicker.SetBinding(DatePickerInsideFrame.DateProperty, "NgayXuLy");
            xulyview.Children.Add(ngayXuLyPicker);

            var noiDungEditor = new EditorInsideFrame();
            Grid.SetRow(noiDungEditor, 3);
            Grid.SetColumnSpan(noiDungEditor, 3);
            noiDungEditor.SetValue(EditorInsideFrame.PlaceholderProperty, "Nội dung");
            noiDungEditor.HeightRequest = 80;
            noiDungEditor.SetBinding(EditorInsideFrame.TextProperty, new Binding("NoiDungXuLy", BindingMode.TwoWay));
            xulyview.Children.Add(noiDungEditor);

            xuLyStack.Children.Add(xulyview);

            // Tập tin đính kèm
            viewTapTin = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(5, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.Transparent
            };

            var chonTapTinView = new TappedViewAnimation { HeightRequest = 25 };
            chonTapTinView.SetBinding(TappedViewAnimation.CommandProperty, "ChonTapTinCommand");
            var chonTapTinGrid = new Grid { ColumnSpacing = 1 };
            chonTapTinGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            chonTapTinGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            chonTapTinGrid.Children.Add(new Label
            {
                FontSize = 20,
                Text = "\uE3B0",
                FontFamily = (OnPlatform<string>)StaticResource("MaterialIcons")
            });
            var dinhKemLabel = new Label
            {
                Text = "Đính kèm ảnh chụp",
                FontSize = 16,
                TextDecorations = TextDecorations.Underline
            };
            Grid.SetColumn(dinhKemLabel, 1);
            chonTapTinGrid.Children.Add(dinhKemLabel);
            chonTapTinView.Content = chonTapTinGrid;
            viewTapTin.Children.Add(chonTapTinView);

            listmedia = new StackLayout { Spacing = 4 };
            BindableLayout.SetItemsSource(listmedia, null);
            listmedia.SetBinding(BindableLayout.ItemsSourceProperty, "DanhSachMedia");
            var mediaTemplate = CreateMediaItemTemplate();
            BindableLayout.SetItemTemplate(listmedia, mediaTemplate);
            viewTapTin.Children.Add(listmedia);

            xuLyStack.Children.Add(viewTapTin);

            // Nút thao tác
            viewButton = new FlexLayout
            {
                Direction = FlexDirection.Row,
                JustifyContent = FlexJustify.End
            };

            var huyButton = new Button
            {
                Margin = new Thickness(5, 0),
                Text = "Hủy",
                WidthRequest = 100,
                HeightRequest = 40,
                Padding = new Thickness(2),
                BackgroundColor = (Color)StaticResource("ColorBlue"),
                TextColor = Color.White
            };
            huyButton.SetBinding(IsVisibleProperty, "IsSuaXuLyQD");
            huyButton.SetBinding(Button.CommandProperty, "HuyXuLyQDCommand");
            viewButton.Children.Add(huyButton);

            var luuButton = new Button
            {
                Margin = new Thickness(5, 0),
                Text = "Lưu",
                WidthRequest = 100,
                HeightRequest = 40,
                Padding = new Thickness(2),
                BackgroundColor = (Color)StaticResource("ColorBlue"),
                TextColor = Color.White
            };
            luuButton.SetBinding(IsVisibleProperty, "IsSuaXuLyQD");
            luuButton.SetBinding(Button.CommandProperty, "CapNhatXuLyQDCommand");
            viewButton.Children.Add(luuButton);

            var themButton = new Button
            {
                Margin = new Thickness(5),
                Text = "Thêm quyết định",
                WidthRequest = 100,
                HeightRequest = 40,
                FontSize = 14,
                Padding = new Thickness(2),
                BackgroundColor = (Color)StaticResource("ColorBlue"),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            themButton.SetBinding(IsVisibleProperty, new Binding("IsSuaXuLyQD", converter: (IValueConverter)StaticResource("daoNguocBool")));
            themButton.SetBinding(Button.CommandProperty, "CapNhatXuLyQDCommand");
            viewButton.Children.Add(themButton);

            xuLyStack.Children.Add(viewButton);

            // Danh sách quyết định
            viewXuLyQD = new StackLayout { Padding = new Thickness(5), Spacing = 2 };
            viewXuLyQD.SetBinding(BindableLayout.ItemsSourceProperty, "XuLyLapQuyetDinhs");
            var xuLyTemplate = CreateXuLyQDItemTemplate();
            BindableLayout.SetItemTemplate(viewXuLyQD, xuLyTemplate);
            xuLyStack.Children.Add(viewXuLyQD);

            xuLyFrame.Content = xuLyStack;
            contentStack.Children.Add(xuLyFrame);

            scrollView.Content = contentStack;
            mainStack.Children.Add(scrollView);

            var capNhatButton = new Button
            {
                Text = "Cập nhật",
                HeightRequest = 45,
                CornerRadius = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)StaticResource("ColorGreen"),
                TextColor = Color.White
            };
            capNhatButton.SetBinding(Button.CommandProperty, "SubmitCommand");
            mainStack.Children.Add(capNhatButton);

            ((System.Collections.Generic.ICollection<View>)relativeLayout.Children).Add(mainStack);

            // Lớp phủ
            stackContainFilter = new StackLayout { IsVisible = false };
            RelativeLayout.SetWidthConstraint(stackContainFilter, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(stackContainFilter, Constraint.RelativeToParent(parent => parent.Height));
            stackContainFilter.SetDynamicResource(BackgroundColorProperty, "ColorTransparentBlack");
            var dongXuLyTap = new TapGestureRecognizer();
            dongXuLyTap.Tapped += TappedCloseXuLy_TappedView;
            stackContainFilter.GestureRecognizers.Add(dongXuLyTap);
            ((System.Collections.Generic.ICollection<View>)relativeLayout.Children).Add(stackContainFilter);

            // Chi tiết quyết định
            detailXuLy = new Frame
            {
                Scale = 0,
                IsVisible = false,
                HeightRequest = 230,
                BorderColor = Color.FromHex("#5926683B"),
                Padding = new Thickness(5)
            };
            RelativeLayout.SetXConstraint(detailXuLy, Constraint.RelativeToParent(parent => 5));
            RelativeLayout.SetYConstraint(detailXuLy, Constraint.RelativeToParent(parent => parent.Height * 0.05));
            RelativeLayout.SetWidthConstraint(detailXuLy, Constraint.RelativeToParent(parent => parent.Width - 10));
            RelativeLayout.SetHeightConstraint(detailXuLy, Constraint.RelativeToParent(parent => parent.Height * 0.8));
            if (Device.RuntimePlatform == Device.iOS)
            {
                detailXuLy.HasShadow = false;
            }

            var detailScroll = new ScrollView();
            var detailStack = new StackLayout { Spacing = 0 };

            var detailHeader = new StackLayout
            {
                Spacing = 5,
                HeightRequest = 35,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal
            };
            detailHeader.Children.Add(new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)StaticResource("LabelTitleQLXayDung"),
                Text = "Thông tin quyết định"
            });
            var dongButton = new Button
            {
                Text = "\uE5CD",
                FontFamily = (OnPlatform<string>)StaticResource("MaterialIcons"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                FontSize = 20,
                Padding = new Thickness(0),
                WidthRequest = 25,
                HeightRequest = 25,
                BorderColor = Color.Gray,
                TextColor = Color.Gray,
                BorderWidth = 1
            };
            dongButton.Clicked += TappedCloseXuLy_TappedView;
            detailHeader.Children.Add(dongButton);
            detailStack.Children.Add(detailHeader);

            lblSoQD = new Label();
            detailStack.Children.Add(lblSoQD);
            lblNgayQD = new Label();
            detailStack.Children.Add(lblNgayQD);
            lblLoaiQD = new Label();
            detailStack.Children.Add(lblLoaiQD);
            lblNoiDung = new Label();
            detailStack.Children.Add(lblNoiDung);

            listFileQD = new StackLayout { Spacing = 4 };
            var fileTemplate = CreateFileItemTemplate();
            BindableLayout.SetItemTemplate(listFileQD, fileTemplate);
            detailStack.Children.Add(listFileQD);

            detailScroll.Content = detailStack;
            detailXuLy.Content = detailScroll;
            ((System.Collections.Generic.ICollection<View>)relativeLayout.Children).Add(detailXuLy);

            Content = relativeLayout;
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("detailXuLy", detailXuLy);
        }
    }
}
