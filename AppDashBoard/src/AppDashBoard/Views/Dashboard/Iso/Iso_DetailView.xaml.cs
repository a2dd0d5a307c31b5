/*
 * Builds the record detail page in code. The tabs set LoaiChiTiet, and MultiTriggers show the
 * detail card for "1" or the history list for "2", but only after loading ends with data. Detail
 * fields pass their value to ClickOpenModalCopy, and the gray copy overlay is drawn above
 * everything.
 */
using System;
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.Iso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Iso_DetailView : ContentPage
    {
        /// <summary>
        /// Every copy-command binding uses this view as its source, so its BindingContext must be
        /// the page view model, not ChiTiet_Iso.
        /// </summary>
        private StackLayout chiTiet;
        /// <summary>
        /// Its rows come from ChiTiet_Iso.danhSachQuaTrinh, and CreateStepCell builds each one.
        /// </summary>
        private ListView listQuaTrinh;

        public Iso_DetailView()
        {
            // The layout is built in code, so nothing on the page exists before this call.
            InitializeComponent();
        }

        /// <summary>
        /// Built in code; overlay is added after mainGrid so it draws on top.
        /// </summary>
        private void InitializeComponent()
        {
            chiTiet = new StackLayout { StyleId = "chiTiet" };
            listQuaTrinh = new ListView { StyleId = "listQuaTrinh" };
            Title = "Chi tiết hồ sơ";
            ToolbarItem itemBackToHome = new ToolbarItem();
            itemBackToHome.Icon = "ic_home_white_filled.png";
            itemBackToHome.SetBinding(ToolbarItem.CommandProperty, new Binding("GoHomeCommand"));
            ToolbarItems.Add(itemBackToHome);

            var rootLayout = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(rootLayout, true);

            var mainGrid = new Grid();
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Tabs: details / processing history
            var tabbedView = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
            tabbedView.SetValue(TabbedView.TextTap1Property, "Chi tiết");
            tabbedView.SetValue(TabbedView.TextTap2Property, "Quá trình");
            tabbedView.SetBinding(TabbedView.TappedCommandProperty, "ChonLoaiChiTiet");
            tabbedView.SetBinding(TabbedView.TapActiveProperty, "LoaiChiTiet");
            mainGrid.Children.Add(tabbedView);

            var noResultView = new KhongCoKetQuaView();
            Grid.SetRow(noResultView, 1);
            noResultView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            mainGrid.Children.Add(noResultView);

            var activityView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityView, 1);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            mainGrid.Children.Add(activityView);

            // Detail card
            var chiTietFrame = new Frame
            {
                Margin = new Thickness(10, 5),
                IsVisible = false,
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HasShadow = false,
                BorderColor = Color.FromHex("#BDBDBD"),
                Padding = new Thickness(0)
            };
            Grid.SetRow(chiTietFrame, 1);
            var chiTietTrigger = new MultiTrigger(typeof(Frame));
            chiTietTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "1" });
            chiTietTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            chiTietTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
            chiTietTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            chiTietFrame.Triggers.Add(chiTietTrigger);

            var soBienNhanLabel = new Label { Margin = new Thickness(10, 5, 10, 0) };
            soBienNhanLabel.SetDynamicResource(Label.TextColorProperty, "ColorRed");
            soBienNhanLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            soBienNhanLabel.SetBinding(Label.TextProperty, "soBienNhan");
            soBienNhanLabel.Style = (Style)Application.Current.Resources["LabelBold"];
            soBienNhanLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
            soBienNhanLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "soBienNhan");
            soBienNhanLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTiet.Children.Add(soBienNhanLabel);

            var thuTucLabel = new Label { Margin = new Thickness(10, 0) };
            thuTucLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            thuTucLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("tenLoaiHoSo", converter: new CheckNullConverter()));
            thuTucLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
            thuTucLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "tenLoaiHoSo");
            var thuTucText = new FormattedString();
            thuTucText.Spans.Add(new Span { Text = "Thủ tục: ", Style = (Style)Application.Current.Resources["SpanBold"] });
            var tenLoaiHoSoSpan = new Span();
            tenLoaiHoSoSpan.SetBinding(Span.TextProperty, "tenLoaiHoSo");
            thuTucText.Spans.Add(tenLoaiHoSoSpan);
            thuTucLabel.FormattedText = thuTucText;
            thuTucLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTiet.Children.Add(thuTucLabel);

            var linhVucLabel = new Label { Margin = new Thickness(10, 0) };
            linhVucLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            linhVucLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("tenLinhVuc", converter: new CheckNullConverter()));
            linhVucLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
            linhVucLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "tenLinhVuc");
            var linhVucText = new FormattedString();
            linhVucText.Spans.Add(new Span { Text = "Lĩnh vực: ", Style = (Style)Application.Current.Resources["SpanBold"] });
            var tenLinhVucSpan = new Span();
            tenLinhVucSpan.SetBinding(Span.TextProperty, "tenLinhVuc");
            linhVucText.Spans.Add(tenLinhVucSpan);
            linhVucLabel.FormattedText = linhVucText;
            chiTiet.Children.Add(linhVucLabel);

            var nguoiGuiLabel = new Label { Margin = new Thickness(10, 0) };
            nguoiGuiLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("tenNguoiGui", converter: new CheckNullConverter()));
            nguoiGuiLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            nguoiGuiLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
            nguoiGuiLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "tenNguoiGui");
            nguoiGuiLabel.Effects.Add(new TappedAndLongTappedEffect());
            var nguoiGuiText = new FormattedString();
            nguoiGuiText.Spans.Add(new Span { Text = "Họ tên: ", Style = (Style)Application.Current.Resources["SpanBold"] });
            var tenNguoiGuiSpan = new Span();
            tenNguoiGuiSpan.SetBinding(Span.TextProperty, "tenNguoiGui");
            nguoiGuiText.Spans.Add(tenNguoiGuiSpan);
            nguoiGuiLabel.FormattedText = nguoiGuiText;
            chiTiet.Children.Add(nguoiGuiLabel);

            var diaChiLabel = new Label { Margin = new Thickness(10, 0) };
            diaChiLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("diaChiThuongTru", converter: new CheckNullConverter()));
            diaChiLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            diaChiLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
            diaChiLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "diaChiThuongTru");
            diaChiLabel.Effects.Add(new TappedAndLongTappedEffect());
            var diaChiText = new FormattedString();
            diaChiText.Spans.Add(new Span { Text = "Địa chỉ: ", Style = (Style)Application.Current.Resources["SpanBold"] });
            var diaChiSpan = new Span();
            diaChiSpan.SetBinding(Span.TextProperty, "diaChiThuongTru");
            diaChiText.Spans.Add(diaChiSpan);
            diaChiLabel.FormattedText = diaChiText;
            chiTiet.Children.Add(diaChiLabel);

            // Receipt and due dates
            var ngayGrid = new Grid();
            ngayGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            ngayGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var ngayNhanTitle = new Label
            {
                Style = (Style)Application.Current.Resources["LabelBold"],
                HorizontalOptions = LayoutOptions.Center,
                Text = "Ngày nhận"
            };
            ngayGrid.Children.Add(ngayNhanTitle);

            var ngayHenTraTitle = new Label();
            Grid.SetColumn(ngayHenTraTitle, 1);
            ngayHenTraTitle.Style = (Style)Application.Current.Resources["LabelBold"];
            ngayHenTraTitle.HorizontalOptions = LayoutOptions.Center;
            ngayHenTraTitle.Text = "Ngày hẹn trả";
            ngayGrid.Children.Add(ngayHenTraTitle);

            var ngayNhanLabel = new Label { FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center };
            Grid.SetRow(ngayNhanLabel, 1);
            ngayNhanLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            ngayNhanLabel.SetBinding(Label.TextProperty, "ngayNhan");
            ngayNhanLabel.SetDynamicResource(Label.TextColorProperty, "ColorNgayNhan_ThongKe");
            ngayNhanLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
            ngayNhanLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "ngayNhan");
            ngayNhanLabel.Effects.Add(new TappedAndLongTappedEffect());
            ngayGrid.Children.Add(ngayNhanLabel);

            var ngayHenTraLabel = new Label { FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center };
            Grid.SetColumn(ngayHenTraLabel, 1);
            Grid.SetRow(ngayHenTraLabel, 1);
            ngayHenTraLabel.SetDynamicResource(Label.TextColorProperty, "ColorHanXuLy_ThongKe");
            ngayHenTraLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            ngayHenTraLabel.SetBinding(Label.TextProperty, "ngayHenTra");
            ngayHenTraLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
            ngayHenTraLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "ngayHenTra");
            ngayHenTraLabel.Effects.Add(new TappedAndLongTappedEffect());
            ngayGrid.Children.Add(ngayHenTraLabel);

            chiTiet.Children.Add(ngayGrid);

            // Status bar
            var tinhTrangFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 0,
                HeightRequest = 45,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#81C784")
            };
            var tinhTrangLabel = new Label { Margin = new Thickness(10, 0) };
            tinhTrangLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            tinhTrangLabel.Style = (Style)Application.Current.Resources["LabelBold"];
            tinhTrangLabel.TextColor = Color.White;
            tinhTrangLabel.HorizontalOptions = LayoutOptions.Start;
            tinhTrangLabel.VerticalOptions = LayoutOptions.Center;
            var tinhTrangText = new FormattedString();
            var nguoiXuLySpan = new Span();
            nguoiXuLySpan.SetBinding(Span.TextProperty, "nguoiXuLy");
            nguoiXuLySpan.TextColor = Color.White;
            nguoiXuLySpan.Style = (Style)Application.Current.Resources["SpanBold"];
            tinhTrangText.Spans.Add(nguoiXuLySpan);
            var tinhTrangSpan = new Span();
            tinhTrangSpan.SetBinding(Span.TextProperty, new Binding("tinhTrang", stringFormat: " ({0} )"));
            tinhTrangSpan.TextColor = Color.White;
            tinhTrangText.Spans.Add(tinhTrangSpan);
            tinhTrangLabel.FormattedText = tinhTrangText;
            tinhTrangFrame.Content = tinhTrangLabel;
            chiTiet.Children.Add(tinhTrangFrame);

            chiTietFrame.Content = chiTiet;
            mainGrid.Children.Add(chiTietFrame);

            // Processing history
            listQuaTrinh.Margin = new Thickness(0);
            Grid.SetRow(listQuaTrinh, 2);
            listQuaTrinh.IsVisible = false;
            listQuaTrinh.HasUnevenRows = true;
            listQuaTrinh.SeparatorVisibility = SeparatorVisibility.None;
            listQuaTrinh.SetBinding(ListView.ItemsSourceProperty, "ChiTiet_Iso.danhSachQuaTrinh");
            listQuaTrinh.ItemTemplate = new DataTemplate(CreateStepCell);
            var quaTrinhTrigger = new MultiTrigger(typeof(ListView));
            quaTrinhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "2" });
            quaTrinhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            quaTrinhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
            quaTrinhTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            listQuaTrinh.Triggers.Add(quaTrinhTrigger);
            mainGrid.Children.Add(listQuaTrinh);

            rootLayout.Children.Add(mainGrid);

            // Copy dialog overlay
            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromRgba(144, 144, 144, 192);
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }
    }
}
