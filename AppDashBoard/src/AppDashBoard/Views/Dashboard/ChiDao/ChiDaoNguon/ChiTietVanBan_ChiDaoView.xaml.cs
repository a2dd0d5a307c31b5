/*
 * Builds the page in code; a bound tab value picks whether a document's details or its process
 * list show.
 */
using System;
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.ChiDao.ChiDaoNguon
{
    public partial class ChiTietVanBan_ChiDaoView : ContentPage
    {
        /// <summary>
        /// Each panel appears only once loading ends and data exists; the copy overlay, added last,
        /// covers the whole page.
        /// </summary>
        private void InitializeComponent()
        {
            var homeItem = new ToolbarItem { Icon = "ic_home_white_filled.png" };
            homeItem.SetBinding(MenuItem.CommandProperty, new Binding("GoHomeCommand"));
            ToolbarItems.Add(homeItem);

            var rootLayout = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(rootLayout, true);

            var mainGrid = new Grid
            {
                RowSpacing = 0,
                Style = (Style)Application.Current.Resources["GridVPTT"],
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));

            var tabbedView = new TabbedView { Margin = new Thickness(0, 10, 0, 0) };
            tabbedView.SetValue(TabbedView.TextTap1Property, "Chi tiết");
            tabbedView.SetValue(TabbedView.TextTap2Property, "Quá trình");
            tabbedView.SetBinding(TabbedView.TappedCommandProperty, new Binding("ChonLoaiChiTiet"));
            tabbedView.SetBinding(TabbedView.TapActiveProperty, new Binding("LoaiChiTiet"));
            mainGrid.Children.Add(tabbedView);

            var khongCoKetQuaView = new KhongCoKetQuaView();
            Grid.SetRow(khongCoKetQuaView, 1);
            khongCoKetQuaView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            mainGrid.Children.Add(khongCoKetQuaView);

            var activityView = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(activityView, 1);
            activityView.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsLoadingInit"));
            activityView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingInit"));
            mainGrid.Children.Add(activityView);

            var detailGrid = new Grid
            {
                RowSpacing = 5,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(45) }
                }
            };

            var soVanBanLabel = new Label { Margin = new Thickness(10, 5, 10, 0) };
            soVanBanLabel.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("ClickOpenModalCopy"));
            soVanBanLabel.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("ChiTiet_QuaTrinh.vanban.soVanBan"));
            var soVanBanTieuDe = new Span
            {
                Text = "Số văn bản: ",
                TextColor = (Color)Application.Current.Resources["ColorRed"],
                Style = (Style)Application.Current.Resources["SpanBold"]
            };
            var soVanBanGiaTri = new Span { TextColor = (Color)Application.Current.Resources["ColorRed"] };
            soVanBanGiaTri.SetBinding(Span.TextProperty, new Binding("ChiTiet_QuaTrinh.vanban.soVanBan"));
            var ngayVanBanGiaTri = new Span { TextColor = (Color)Application.Current.Resources["ColorRed"] };
            ngayVanBanGiaTri.SetBinding(Span.TextProperty, new Binding("ChiTiet_QuaTrinh.vanban.ngayVanBan", stringFormat: " - {0: dd/MM/yyyy}"));
            soVanBanLabel.FormattedText = new FormattedString { Spans = { soVanBanTieuDe, soVanBanGiaTri, ngayVanBanGiaTri } };
            soVanBanLabel.Effects.Add(new TappedAndLongTappedEffect());
            detailGrid.Children.Add(soVanBanLabel);

            var trichYeuLabel = new Label { Margin = new Thickness(10, 0) };
            Grid.SetRow(trichYeuLabel, 1);
            var trichYeuTieuDe = new Span
            {
                Text = "Trích yếu: ",
                Style = (Style)Application.Current.Resources["SpanBold"]
            };
            var trichYeuGiaTri = new Span();
            trichYeuGiaTri.SetBinding(Span.TextProperty, new Binding("ChiTiet_QuaTrinh.vanban.trichYeu"));
            trichYeuLabel.FormattedText = new FormattedString { Spans = { trichYeuTieuDe, trichYeuGiaTri } };
            trichYeuLabel.Effects.Add(new TappedAndLongTappedEffect());
            detailGrid.Children.Add(trichYeuLabel);

            var noiPhatHanhLabel = new Label { Margin = new Thickness(10, 0) };
            noiPhatHanhLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet_QuaTrinh.vanban.tenDonViPhatHanh", converter: new CheckNullConverter()));
            Grid.SetRow(noiPhatHanhLabel, 2);
            var noiPhatHanhTieuDe = new Span
            {
                Text = "Nơi phát hành: ",
                Style = (Style)Application.Current.Resources["SpanBold"]
            };
            var noiPhatHanhGiaTri = new Span { TextColor = Color.CornflowerBlue };
            noiPhatHanhGiaTri.SetBinding(Span.TextProperty, new Binding("ChiTiet_QuaTrinh.vanban.tenDonViPhatHanh"));
            noiPhatHanhLabel.FormattedText = new FormattedString { Spans = { noiPhatHanhTieuDe, noiPhatHanhGiaTri } };
            noiPhatHanhLabel.Effects.Add(new TappedAndLongTappedEffect());
            detailGrid.Children.Add(noiPhatHanhLabel);

            var noiDungXuLyLabel = new Label { Margin = new Thickness(10, 0) };
            noiDungXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet_QuaTrinh.vanban.noiDungXuLy", converter: new CheckNullConverter()));
            Grid.SetRow(noiDungXuLyLabel, 3);
            var noiDungXuLyTieuDe = new Span
            {
                Text = "Nội dung xử lý: ",
                Style = (Style)Application.Current.Resources["SpanBold"]
            };
            var noiDungXuLyGiaTri = new Span { TextColor = Color.CornflowerBlue };
            noiDungXuLyGiaTri.SetBinding(Span.TextProperty, new Binding("ChiTiet_QuaTrinh.vanban.noiDungXuLy"));
            noiDungXuLyLabel.FormattedText = new FormattedString { Spans = { noiDungXuLyTieuDe, noiDungXuLyGiaTri } };
            noiDungXuLyLabel.Effects.Add(new TappedAndLongTappedEffect());
            detailGrid.Children.Add(noiDungXuLyLabel);

            var hanXuLyLabel = new Label { Margin = new Thickness(10, 0) };
            hanXuLyLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ChiTiet_QuaTrinh.vanban.hanXuLy", converter: new CheckNullConverter()));
            Grid.SetRow(hanXuLyLabel, 4);
            var hanXuLyTieuDe = new Span
            {
                Text = "Hạn xử lý: ",
                Style = (Style)Application.Current.Resources["SpanBold"]
            };
            var hanXuLyGiaTri = new Span();
            hanXuLyGiaTri.SetBinding(Span.TextProperty, new Binding("ChiTiet_QuaTrinh.vanban.hanXuLy", stringFormat: "{0: dd/MM/yyyy}"));
            hanXuLyGiaTri.SetDynamicResource(Span.TextColorProperty, "ColorRed");
            hanXuLyLabel.FormattedText = new FormattedString { Spans = { hanXuLyTieuDe, hanXuLyGiaTri } };
            hanXuLyLabel.Effects.Add(new TappedAndLongTappedEffect());
            detailGrid.Children.Add(hanXuLyLabel);

            var fileDinhKemLayout = new StackLayout
            {
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(238, 238, 238)
            };
            fileDinhKemLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Lst_FileDinhKem"));
            Grid.SetRow(fileDinhKemLayout, 7);
            detailGrid.Children.Add(fileDinhKemLayout);

            var actionGrid = new Grid
            {
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(45) },
                    new ColumnDefinition { Width = new GridLength(45) },
                    new ColumnDefinition { Width = new GridLength(45) }
                }
            };

            btnXuLy = new Button
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                WidthRequest = 45,
                Text = "\uF2BD",
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["IonIcons"],
                FontSize = 24,
                TextColor = Color.FromRgb(117, 117, 117),
                BorderColor = Color.White,
                BorderWidth = 1,
                BackgroundColor = Color.FromRgb(224, 224, 224)
            };
            Grid.SetColumn(btnXuLy, 2);
            btnXuLy.SetBinding(VisualElement.IsVisibleProperty, new Binding("QuaTrinhID", converter: new CheckNullConverter()));
            btnXuLy.SetBinding(Button.CommandProperty, new Binding("GoButPheVanBan"));
            actionGrid.Children.Add(btnXuLy);

            var chatButton = new Button
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                Text = "\uF2B6",
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontFamily = (string)(OnPlatform<string>)Application.Current.Resources["IonIcons"],
                FontSize = 24,
                TextColor = Color.FromRgb(117, 117, 117),
                BorderColor = Color.White,
                BorderWidth = 1,
                BackgroundColor = Color.FromRgb(224, 224, 224)
            };
            Grid.SetColumn(chatButton, 3);
            chatButton.SetBinding(Button.CommandProperty, new Binding("GoChat"));
            actionGrid.Children.Add(chatButton);

            var actionFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 0,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromRgb(129, 199, 132),
                Content = actionGrid
            };
            Grid.SetRow(actionFrame, 8);
            detailGrid.Children.Add(actionFrame);

            var detailFrame = new Frame
            {
                Style = (Style)Application.Current.Resources["BoxStyle"],
                Content = detailGrid
            };

            var detailScroll = new ScrollView
            {
                IsVisible = false,
                Content = detailFrame
            };
            Grid.SetRow(detailScroll, 1);
            detailScroll.Triggers.Add(new MultiTrigger(typeof(ScrollView))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "1" },
                    new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" },
                    new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" }
                },
                Setters =
                {
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = true }
                }
            });
            mainGrid.Children.Add(detailScroll);

            var fileDinhKemLoader = new TepDinhKemTemplate();
            var fileDinhKemTemplate = new DataTemplate(fileDinhKemLoader.LoadDataTemplate);
            fileDinhKemLoader.parentValues = new object[] { fileDinhKemTemplate, fileDinhKemLayout, detailGrid, detailFrame, detailScroll, mainGrid, rootLayout, this };
            fileDinhKemLoader.root = this;
            BindableLayout.SetItemTemplate(fileDinhKemLayout, fileDinhKemTemplate);

            listQuaTrinh = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                Margin = new Thickness(0),
                IsVisible = false,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None
            };
            Grid.SetRow(listQuaTrinh, 2);
            listQuaTrinh.SetBinding(ListView.ItemsSourceProperty, new Binding("ChiTiet_QuaTrinh.quatrinh"));
            var quaTrinhLoader = new QuaTrinhTemplate();
            var quaTrinhItemTemplate = new DataTemplate(quaTrinhLoader.LoadDataTemplate);
            quaTrinhLoader.parentValues = new object[] { quaTrinhItemTemplate, listQuaTrinh, mainGrid, rootLayout, this };
            quaTrinhLoader.root = this;
            listQuaTrinh.ItemTemplate = quaTrinhItemTemplate;
            listQuaTrinh.Triggers.Add(new MultiTrigger(typeof(ListView))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "2" },
                    new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" },
                    new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" }
                },
                Setters =
                {
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = true }
                }
            });
            mainGrid.Children.Add(listQuaTrinh);

            rootLayout.Children.Add(mainGrid);

            var modalCopy = new ModalCopy { BackgroundColor = Color.FromRgba(144, 144, 144, 192) };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsModalCopy"));
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClickCloseModalCopy"));
            modalCopy.GestureRecognizers.Add(closeModalTap);
            rootLayout.Children.Add(modalCopy);

            Content = rootLayout;
        }
    }
}
