/*
 * Builds a document-detail page in code, with a "Chi tiết" tab that shows a details card and a
 * "Quá trình" tab that shows a history list, plus a copy overlay drawn on top.
 */
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using Xamarin.Forms;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    public partial class ChiTietVanBan_ChiDaoView : ContentPage
    {
        /// <summary>
        /// Each element binds by property name to the page's BindingContext. The two tab panels
        /// appear only when their MultiTrigger sees a matching LoaiChiTiet, loading finished and
        /// data present.
        /// </summary>
        private void InitializeComponent()
        {
            Title = "Chi tiết";

            var homeItem = new ToolbarItem { Icon = "ic_home_white_filled.png" };
            homeItem.SetBinding(MenuItem.CommandProperty, "GoHomeCommand");
            ToolbarItems.Add(homeItem);

            var rootLayout = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(rootLayout, true);

            var rootGrid = new Grid
            {
                RowSpacing = 0,
                Style = (Style)Application.Current.Resources["GridVPTT"]
            };
            AbsoluteLayout.SetLayoutFlags(rootGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(rootGrid, new Rectangle(0, 0, 1, 1));
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var tabbedView = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
            tabbedView.SetValue(TabbedView.TextTap1Property, "Chi tiết");
            tabbedView.SetValue(TabbedView.TextTap2Property, "Quá trình");
            tabbedView.SetBinding(TabbedView.TappedCommandProperty, "ChonLoaiChiTiet");
            tabbedView.SetBinding(TabbedView.TapActiveProperty, "LoaiChiTiet");
            rootGrid.Children.Add(tabbedView);

            var noResultView = new KhongCoKetQuaView();
            Grid.SetRow(noResultView, 1);
            noResultView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            rootGrid.Children.Add(noResultView);

            var activityView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityView, 1);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            activityView.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            rootGrid.Children.Add(activityView);

            var chiTietScroll = new ScrollView { IsVisible = false };
            Grid.SetRow(chiTietScroll, 1);
            var chiTietTrigger = new MultiTrigger(typeof(ScrollView));
            chiTietTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "1" });
            chiTietTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            chiTietTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
            chiTietTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            chiTietScroll.Triggers.Add(chiTietTrigger);

            var boxFrame = new Frame { Style = (Style)Application.Current.Resources["BoxStyle"] };

            var chiTietGrid = new Grid { RowSpacing = 5 };
            for (int row = 0; row < 8; row++)
            {
                chiTietGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            chiTietGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

            var colorRed = (Color)Application.Current.Resources["ColorRed"];
            var spanBold = (Style)Application.Current.Resources["SpanBold"];

            // Document number and date
            var soVanBanLabel = new Label { Margin = new Thickness(10, 5, 10, 0) };
            soVanBanLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, "ClickOpenModalCopy");
            soVanBanLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "ChiTiet_QuaTrinh.vanban.soVanBan");
            var soVanBanText = new FormattedString();
            soVanBanText.Spans.Add(new Span { Text = "Số văn bản: ", TextColor = colorRed, Style = spanBold });
            var soVanBanSpan = new Span { TextColor = colorRed };
            soVanBanSpan.SetBinding(Span.TextProperty, "ChiTiet_QuaTrinh.vanban.soVanBan");
            soVanBanText.Spans.Add(soVanBanSpan);
            var ngayVanBanSpan = new Span { TextColor = colorRed };
            ngayVanBanSpan.SetBinding(Span.TextProperty, new Binding("ChiTiet_QuaTrinh.vanban.ngayVanBan", stringFormat: " - {0: dd/MM/yyyy}"));
            soVanBanText.Spans.Add(ngayVanBanSpan);
            soVanBanLabel.FormattedText = soVanBanText;
            soVanBanLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(soVanBanLabel);

            // Summary
            var trichYeuLabel = new Label { Margin = new Thickness(10, 0) };
            Grid.SetRow(trichYeuLabel, 1);
            var trichYeuText = new FormattedString();
            trichYeuText.Spans.Add(new Span { Text = "Trích yếu: ", Style = spanBold });
            var trichYeuSpan = new Span();
            trichYeuSpan.SetBinding(Span.TextProperty, "ChiTiet_QuaTrinh.vanban.trichYeu");
            trichYeuText.Spans.Add(trichYeuSpan);
            trichYeuLabel.FormattedText = trichYeuText;
            trichYeuLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(trichYeuLabel);

            // Issuing unit
            var noiPhatHanhLabel = new Label { Margin = new Thickness(10, 0) };
            noiPhatHanhLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet_QuaTrinh.vanban.tenDonViPhatHanh", converter: new CheckNullConverter()));
            Grid.SetRow(noiPhatHanhLabel, 2);
            var noiPhatHanhText = new FormattedString();
            noiPhatHanhText.Spans.Add(new Span { Text = "Nơi phát hành: ", Style = spanBold });
            var noiPhatHanhSpan = new Span { TextColor = Color.CornflowerBlue };
            noiPhatHanhSpan.SetBinding(Span.TextProperty, "ChiTiet_QuaTrinh.vanban.tenDonViPhatHanh");
            noiPhatHanhText.Spans.Add(noiPhatHanhSpan);
            noiPhatHanhLabel.FormattedText = noiPhatHanhText;
            noiPhatHanhLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(noiPhatHanhLabel);

            // Handling content
            var noiDungXuLyLabel = new Label { Margin = new Thickness(10, 0) };
            noiDungXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet_QuaTrinh.vanban.noiDungXuLy", converter: new CheckNullConverter()));
            Grid.SetRow(noiDungXuLyLabel, 3);
            var noiDungXuLyText = new FormattedString();
            noiDungXuLyText.Spans.Add(new Span { Text = "Nội dung xử lý: ", Style = spanBold });
            var noiDungXuLySpan = new Span { TextColor = Color.CornflowerBlue };
            noiDungXuLySpan.SetBinding(Span.TextProperty, "ChiTiet_QuaTrinh.vanban.noiDungXuLy");
            noiDungXuLyText.Spans.Add(noiDungXuLySpan);
            noiDungXuLyLabel.FormattedText = noiDungXuLyText;
            noiDungXuLyLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(noiDungXuLyLabel);

            // Deadline
            var hanXuLyLabel = new Label { Margin = new Thickness(10, 0) };
            hanXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet_QuaTrinh.vanban.hanXuLy", converter: new CheckNullConverter()));
            Grid.SetRow(hanXuLyLabel, 4);
            var hanXuLyText = new FormattedString();
            hanXuLyText.Spans.Add(new Span { Text = "Hạn xử lý: ", Style = spanBold });
            var hanXuLySpan = new Span();
            hanXuLySpan.SetBinding(Span.TextProperty, new Binding("ChiTiet_QuaTrinh.vanban.hanXuLy", stringFormat: "{0: dd/MM/yyyy}"));
            hanXuLySpan.SetDynamicResource(Span.TextColorProperty, "ColorRed");
            hanXuLyText.Spans.Add(hanXuLySpan);
            hanXuLyLabel.FormattedText = hanXuLyText;
            hanXuLyLabel.Effects.Add(new TappedAndLongTappedEffect());
            chiTietGrid.Children.Add(hanXuLyLabel);

            // Attachments
            var fileDinhKemLayout = new StackLayout
            {
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#EEEEEE")
            };
            fileDinhKemLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Lst_FileDinhKem");
            Grid.SetRow(fileDinhKemLayout, 7);

            // Action bar
            var actionFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 0f,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#81C784")
            };
            Grid.SetRow(actionFrame, 8);

            var actionGrid = new Grid { RowSpacing = 0 };
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });

            var ionIcons = (string)(OnPlatform<string>)Application.Current.Resources["IonIcons"];

            btnXuLy = new Button
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                WidthRequest = 45,
                Text = "\uF2BD",
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontFamily = ionIcons,
                FontSize = 24,
                TextColor = Color.FromHex("#757575"),
                BorderColor = Color.White,
                BorderWidth = 1,
                BackgroundColor = Color.FromHex("#E0E0E0")
            };
            Grid.SetColumn(btnXuLy, 2);
            btnXuLy.SetBinding(VisualElement.IsVisibleProperty, new Binding("QuaTrinhID", converter: new CheckNullConverter()));
            btnXuLy.SetBinding(Button.CommandProperty, "GoButPheVanBan");
            actionGrid.Children.Add(btnXuLy);

            var chatButton = new Button
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                Text = "\uF2B6",
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontFamily = ionIcons,
                FontSize = 24,
                TextColor = Color.FromHex("#757575"),
                BorderColor = Color.White,
                BorderWidth = 1,
                BackgroundColor = Color.FromHex("#E0E0E0")
            };
            Grid.SetColumn(chatButton, 3);
            chatButton.SetBinding(Button.CommandProperty, "GoChat");
            actionGrid.Children.Add(chatButton);

            actionFrame.Content = actionGrid;

            var fileDinhKemLoader = new FileDinhKemTemplate { root = this };
            var fileDinhKemTemplate = new DataTemplate(fileDinhKemLoader.LoadDataTemplate);
            fileDinhKemLoader.parentValues = new object[] { fileDinhKemTemplate, fileDinhKemLayout, chiTietGrid, boxFrame, chiTietScroll, rootGrid, rootLayout, this };
            BindableLayout.SetItemTemplate(fileDinhKemLayout, fileDinhKemTemplate);
            chiTietGrid.Children.Add(fileDinhKemLayout);

            chiTietGrid.Children.Add(actionFrame);
            boxFrame.Content = chiTietGrid;
            chiTietScroll.Content = boxFrame;
            rootGrid.Children.Add(chiTietScroll);

            // Processing history
            listQuaTrinh = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                Margin = new Thickness(0),
                IsVisible = false,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None
            };
            Grid.SetRow(listQuaTrinh, 2);
            listQuaTrinh.SetBinding(ListView.ItemsSourceProperty, "ChiTiet_QuaTrinh.quatrinh");

            var quaTrinhLoader = new QuaTrinhTemplate { root = this };
            var quaTrinhTemplate = new DataTemplate(quaTrinhLoader.LoadDataTemplate);
            quaTrinhLoader.parentValues = new object[] { quaTrinhTemplate, listQuaTrinh, rootGrid, rootLayout, this };
            listQuaTrinh.ItemTemplate = quaTrinhTemplate;

            var quaTrinhTrigger = new MultiTrigger(typeof(ListView));
            quaTrinhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "2" });
            quaTrinhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
            quaTrinhTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
            quaTrinhTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            listQuaTrinh.Triggers.Add(quaTrinhTrigger);
            rootGrid.Children.Add(listQuaTrinh);

            rootLayout.Children.Add(rootGrid);

            // Copy dialog overlay
            var modalCopy = new ModalCopy { BackgroundColor = Color.FromHex("#C0909090") };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }
    }
}
