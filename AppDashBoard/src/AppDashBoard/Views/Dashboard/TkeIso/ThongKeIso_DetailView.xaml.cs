/*
 * Builds a record detail page entirely in code and binds every view by name to the page's
 * BindingContext, through LoaiChiTiet, IsLoadingInit, IsHaveData, ChiTiet_Iso, IsModalCopy and the
 * commands. The fields chiTiet and listQuaTrinh are created first because BindCopyCommand uses
 * chiTiet as a binding source and LoadDataTemplate supplies the rows for listQuaTrinh. A tab
 * header picks between the detail frame and the process list, and a copy overlay covers the whole
 * page.
 */
using System;
using System.Linq;
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.TkeIso
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThongKeIso_DetailView : ContentPage
    {
        /// <summary>
        /// Used as the binding source in BindCopyCommand, so it has to exist before any label is
        /// built.
        /// </summary>
        private StackLayout chiTiet;
        private ListView listQuaTrinh;

        public ThongKeIso_DetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Row 1 is shared by the no-result view, the spinner and the detail frame. The detail
        /// frame and the list start hidden and show only when all three trigger conditions on
        /// LoaiChiTiet, IsLoadingInit and IsHaveData hold.
        /// </summary>
        private void InitializeComponent()
        {
            chiTiet = new StackLayout { StyleId = "chiTiet" };
            listQuaTrinh = new ListView { StyleId = "listQuaTrinh" };

            Title = "Chi tiết hồ sơ";

            var homeItem = new ToolbarItem { Icon = "ic_home_white_filled.png" };
            homeItem.SetBinding(MenuItem.CommandProperty, "GoHomeCommand");
            ToolbarItems.Add(homeItem);

            var root = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(root, true);

            var grid = new Grid();
            AbsoluteLayout.SetLayoutFlags(grid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(grid, new Rectangle(0, 0, 1, 1));
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var tabs = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
            tabs.SetValue(TabbedView.TextTap1Property, "Chi tiết");
            tabs.SetValue(TabbedView.TextTap2Property, "Quá trình");
            tabs.SetBinding(TabbedView.TappedCommandProperty, "ChonLoaiChiTiet");
            tabs.SetBinding(TabbedView.TapActiveProperty, "LoaiChiTiet");
            grid.Children.Add(tabs);

            var noResult = new KhongCoKetQuaView();
            Grid.SetRow(noResult, 1);
            noResult.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            grid.Children.Add(noResult);

            var activity = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activity, 1);
            activity.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activity.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            grid.Children.Add(activity);

            var detailFrame = new Frame
            {
                Margin = new Thickness(10, 5),
                IsVisible = false,
                BackgroundColor = Color.FromHex("#FAFAFA"),
                HasShadow = false,
                BorderColor = Color.FromHex("#BDBDBD"),
                Padding = new Thickness(0)
            };
            Grid.SetRow(detailFrame, 1);
            var detailTrigger = new MultiTrigger(typeof(Frame));
            detailTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "1" });
            detailTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            detailTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
            detailTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            detailFrame.Triggers.Add(detailTrigger);

            var receiptLabel = new Label { Margin = new Thickness(10, 5, 10, 0) };
            receiptLabel.SetDynamicResource(Label.TextColorProperty, "ColorRed");
            receiptLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            receiptLabel.SetBinding(Label.TextProperty, "soBienNhan");
            receiptLabel.Style = GetStyle("LabelBold");
            BindCopyCommand(receiptLabel, "soBienNhan");
            receiptLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTiet.Children.Add(receiptLabel);

            var procedureLabel = CreateInfoLabel("Thủ tục: ", "tenLoaiHoSo", false);
            procedureLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTiet.Children.Add(procedureLabel);

            var fieldLabel = CreateInfoLabel("Lĩnh vực: ", "tenLinhVuc", true);
            chiTiet.Children.Add(fieldLabel);

            var senderLabel = CreateInfoLabel("Họ tên: ", "tenNguoiGui", false);
            senderLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTiet.Children.Add(senderLabel);

            var addressLabel = CreateInfoLabel("Địa chỉ: ", "diaChiThuongTru", false);
            addressLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTiet.Children.Add(addressLabel);

            var datesGrid = new Grid();
            datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var receivedCaption = new Label
            {
                Style = GetStyle("LabelBold"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Ngày nhận"
            };
            datesGrid.Children.Add(receivedCaption);

            var dueCaption = new Label
            {
                Style = GetStyle("LabelBold"),
                HorizontalOptions = LayoutOptions.Center,
                Text = "Ngày hẹn trả"
            };
            Grid.SetColumn(dueCaption, 1);
            datesGrid.Children.Add(dueCaption);

            var receivedLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(receivedLabel, 1);
            receivedLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            receivedLabel.SetBinding(Label.TextProperty, "ngayNhan");
            receivedLabel.SetDynamicResource(Label.TextColorProperty, "ColorNgayNhan_ThongKe");
            BindCopyCommand(receivedLabel, "ngayNhan");
            receivedLabel.Effects.Add(new TappedAndLongTappedEffect());
            datesGrid.Children.Add(receivedLabel);

            var dueLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(dueLabel, 1);
            Grid.SetRow(dueLabel, 1);
            dueLabel.SetDynamicResource(Label.TextColorProperty, "ColorHanXuLy_ThongKe");
            dueLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            dueLabel.SetBinding(Label.TextProperty, "ngayHenTra");
            BindCopyCommand(dueLabel, "ngayHenTra");
            dueLabel.Effects.Add(new TappedAndLongTappedEffect());
            datesGrid.Children.Add(dueLabel);

            chiTiet.Children.Add(datesGrid);

            var statusFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 0f,
                HeightRequest = 45,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#81C784")
            };

            var statusLabel = new Label { Margin = new Thickness(10, 0) };
            statusLabel.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            statusLabel.Style = GetStyle("LabelBold");
            statusLabel.TextColor = Color.White;
            statusLabel.SetBinding(Label.TextProperty, "tinhTrang");
            statusLabel.HorizontalOptions = LayoutOptions.Start;
            statusLabel.VerticalOptions = LayoutOptions.Center;

            var statusText = new FormattedString();
            var handlerSpan = new Span { TextColor = Color.White };
            handlerSpan.SetBinding(Span.TextProperty, "nguoiXuLy");
            handlerSpan.Style = GetStyle("SpanBold");
            statusText.Spans.Add(handlerSpan);
            var stateSpan = new Span();
            stateSpan.SetBinding(Span.TextProperty, new Binding("tinhTrang", stringFormat: " ({0} )"));
            stateSpan.TextColor = Color.White;
            statusText.Spans.Add(stateSpan);
            statusLabel.FormattedText = statusText;

            statusFrame.Content = statusLabel;
            chiTiet.Children.Add(statusFrame);

            detailFrame.Content = chiTiet;
            grid.Children.Add(detailFrame);

            listQuaTrinh.Margin = new Thickness(0);
            Grid.SetRow(listQuaTrinh, 2);
            listQuaTrinh.IsVisible = false;
            listQuaTrinh.HasUnevenRows = true;
            listQuaTrinh.SeparatorVisibility = SeparatorVisibility.None;
            listQuaTrinh.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ChiTiet_Iso.danhSachQuaTrinh");
            listQuaTrinh.ItemTemplate = LoadDataTemplate();

            var historyTrigger = new MultiTrigger(typeof(ListView));
            historyTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "2" });
            historyTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            historyTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
            historyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            listQuaTrinh.Triggers.Add(historyTrigger);
            grid.Children.Add(listQuaTrinh);

            root.Children.Add(grid);

            var modalCopy = new ModalCopy();
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            modalCopy.BackgroundColor = Color.FromHex("#C0909090");
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeTap);
            root.Children.Add(modalCopy);

            Content = root;
        }

        /// <summary>
        /// Builds a bold caption followed by a SpanNormal value read from ChiTiet_Iso. For example,
        /// "Thủ tục: " with path tenLoaiHoSo shows the caption and then that record's tenLoaiHoSo
        /// value.
        /// </summary>
        private Label CreateInfoLabel(string caption, string path, bool bindText)
        {
            var label = new Label { Margin = new Thickness(10, 0) };
            label.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_Iso");
            // The label hides whenever the bound value is absent, so empty fields leave no gap.
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: new CheckNullConverter()));
            // FormattedText is set afterwards, so binding Text as well does not change what the
            // label shows.
            if (bindText)
            {
                label.SetBinding(Label.TextProperty, path);
            }
            BindCopyCommand(label, path);

            var text = new FormattedString();
            text.Spans.Add(new Span { Text = caption, Style = GetStyle("SpanBold") });
            var valueSpan = new Span();
            valueSpan.SetBinding(Span.TextProperty, path);
            valueSpan.Style = GetStyle("SpanNormal");
            text.Spans.Add(valueSpan);
            label.FormattedText = text;
            return label;
        }

        private void BindCopyCommand(Label label, string parameterPath)
        {
            // Each label rebinds its own context to ChiTiet_Iso, so the command is read through
            // the shared container's page context instead; the tapped path is sent as the
            // parameter.
            label.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: chiTiet));
            // The parameter is a binding, not a literal, so the command gets the value at this
            // path on ChiTiet_Iso.
            label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, parameterPath);
        }

        private static Style GetStyle(string key)
        {
            // Throws if the key is missing from application resources or the resource is not a
            // Style.
            return (Style)Application.Current.Resources[key];
        }
    }
}
