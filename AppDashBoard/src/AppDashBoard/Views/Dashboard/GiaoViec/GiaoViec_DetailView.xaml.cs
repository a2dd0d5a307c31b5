/*
 * Builds the task-detail page in code. The tab bar's LoaiChiTiet value chooses between the detail
 * card (tab "1") and the handling-step list (tab "2"). Loading, no-result and copy-modal overlays
 * sit around them.
 */
using AppDashBoard.Converters;
using AppDashBoard.CustomCell.Partial;
using AppDashBoard.Effects;
using AppDashBoard.Extensions;
using AppDashBoard.ViewModels.Dashboard.GiaoViec;
using FFImageLoading.Cache;
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GiaoViec_DetailView : ContentPage
	{
		/// <summary>
		/// Builds the page in code; the field names registered here stay findable by name, and the
		/// templates take this page as root.
		/// </summary>
		public GiaoViec_DetailView ()
		{
			// Assigns the four named StackLayout fields that the row templates later use as
			// binding sources.
			InitializeComponent ();
		}

        /// <summary>
        /// Both tabs share grid rows under triggers that show each only for its tab, after loading,
        /// with data present.
        /// </summary>
        private void InitializeComponent()
        {
            T Resource<T>(string key)
            {
                object value = Application.Current.Resources[key];
                if (value is OnPlatform<T> platformValue)
                    return (T)platformValue;
                return (T)value;
            }

            Span BoldSpan(string text)
            {
                return new Span { Text = text, Style = Resource<Style>("SpanBold") };
            }

            Span BoundSpan(string path, string stringFormat = null)
            {
                var span = new Span();
                span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
                return span;
            }

            Label DetailLabel()
            {
                var label = new Label();
                label.SetBinding(BindableObject.BindingContextProperty, "ChiTiet_GiaoViec");
                return label;
            }

            Label NoiDungLabel()
            {
                var label = DetailLabel();
                label.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
                label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "NoiDungGiaoViec");
                var xemThem = BoundSpan("TextXemThem");
                xemThem.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
                label.FormattedText = new FormattedString { Spans = { BoldSpan("Nội dung: "), BoundSpan("noiDungRutGon"), xemThem } };
                label.Effects.Add(new TappedAndLongTappedEffect());
                return label;
            }

            Grid FileHeader(string title)
            {
                var grid = new Grid
                {
                    Margin = new Thickness(0, 3),
                    RowDefinitions = { new RowDefinition { Height = 25 } },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 14 },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };
                grid.Children.Add(new Label
                {
                    Text = "attach_file",
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.Gray,
                    FontSize = 18,
                    FontFamily = Resource<string>("MaterialIcons")
                });
                var titleLabel = new Label
                {
                    Text = title,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Resource<Color>("ColorBlue")
                };
                Grid.SetColumn(titleLabel, 1);
                grid.Children.Add(titleLabel);
                return grid;
            }

            MultiTrigger VisibleForTab(Type targetType, string loaiChiTiet)
            {
                var trigger = new MultiTrigger(targetType);
                trigger.Conditions.Add(new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = loaiChiTiet });
                trigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" });
                trigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" });
                trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                return trigger;
            }

            listGiaoViec = new StackLayout { StyleId = "listGiaoViec", Spacing = 0 };
            fileGiaoViec = new StackLayout { StyleId = "fileGiaoViec" };
            fileBaoCao = new StackLayout { StyleId = "fileBaoCao" };
            listQuaTrinh = new StackLayout { StyleId = "listQuaTrinh" };

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("listGiaoViec", listGiaoViec);
            nameScope.RegisterName("fileGiaoViec", fileGiaoViec);
            nameScope.RegisterName("fileBaoCao", fileBaoCao);
            nameScope.RegisterName("listQuaTrinh", listQuaTrinh);

            Title = "Chi tiết giao việc";

            var homeItem = new ToolbarItem { Icon = "ic_home_white_filled.png" };
            homeItem.SetBinding(MenuItem.CommandProperty, "GoHomeCommand");
            ToolbarItems.Add(homeItem);

            var mainGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var tabs = new TabbedView
            {
                Margin = new Thickness(0, 5, 0, 0),
                TextTap1 = "Chi tiết",
                TextTap2 = "Quá trình"
            };
            tabs.SetBinding(TabbedView.TappedCommandProperty, "ChonLoaiChiTiet");
            tabs.SetBinding(TabbedView.TapActiveProperty, "LoaiChiTiet");
            mainGrid.Children.Add(tabs);

            var noResult = new KhongCoKetQuaView();
            Grid.SetRow(noResult, 1);
            noResult.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            mainGrid.Children.Add(noResult);

            var loading = new ActivityView { Margin = new Thickness(0) };
            Grid.SetRow(loading, 1);
            loading.SetBinding(ActivityView.IsRunningActivityProperty, "IsLoadingInit");
            loading.SetBinding(VisualElement.IsVisibleProperty, "IsLoadingInit");
            mainGrid.Children.Add(loading);

            var detailScroll = new ScrollView { IsVisible = false };
            Grid.SetRow(detailScroll, 1);
            detailScroll.Triggers.Add(VisibleForTab(typeof(ScrollView), "1"));

            var detailFrame = new Frame
            {
                Margin = new Thickness(10, 5),
                BackgroundColor = Color.FromRgb(250, 250, 250),
                HasShadow = false,
                BorderColor = Color.FromRgb(189, 189, 189),
                Style = Resource<Style>("BoxStyle"),
                Padding = new Thickness(0)
            };

            var detailStack = new StackLayout { Padding = new Thickness(10, 0) };

            var androidNoiDung = NoiDungLabel();
            androidNoiDung.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
            androidNoiDung.SetBinding(TappedAndLongTappedEffect.TappedCommandParameterProperty, ".");

            var iosNoiDung = NoiDungLabel();
            var xemThemTap = new TapGestureRecognizer();
            xemThemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
            xemThemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            iosNoiDung.GestureRecognizers.Add(xemThemTap);

            var noiDung = new OnPlatform<Label>();
            noiDung.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = androidNoiDung });
            noiDung.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = iosNoiDung });
            detailStack.Children.Add((Label)noiDung);

            var ngayGiao = DetailLabel();
            ngayGiao.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayGiaoViec", converter: new CheckNullConverter()));
            var ngayGiaoValue = BoundSpan("NgayGiaoViec", "{0: HH:mm dd/MM/yyyy}");
            ngayGiaoValue.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            ngayGiao.FormattedText = new FormattedString { Spans = { BoldSpan("Ngày giao: "), ngayGiaoValue } };
            detailStack.Children.Add(ngayGiao);

            var nguoiGiao = DetailLabel();
            nguoiGiao.FormattedText = new FormattedString { Spans = { BoldSpan("Người giao: "), BoundSpan("TenNguoiGiaoViec") } };
            detailStack.Children.Add(nguoiGiao);

            var giaoCho = DetailLabel();
            giaoCho.FormattedText = new FormattedString { Spans = { BoldSpan("Giao cho: "), BoundSpan("TenNguoiThucHien") } };
            detailStack.Children.Add(giaoCho);

            var hanXuLy = DetailLabel();
            hanXuLy.SetBinding(VisualElement.IsVisibleProperty, new Binding("HanXuLy", converter: new CheckNullConverter()));
            var hanXuLyValue = BoundSpan("HanXuLy", "{0: HH:mm dd/MM/yyyy}");
            hanXuLyValue.TextColor = Resource<Color>("ColorRed");
            hanXuLy.FormattedText = new FormattedString { Spans = { BoldSpan("Hạn xử lý: "), hanXuLyValue } };
            detailStack.Children.Add(hanXuLy);

            var ngayBaoCao = DetailLabel();
            ngayBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("NgayBaoCao", converter: new CheckNullConverter()));
            var ngayBaoCaoValue = BoundSpan("NgayBaoCao", "{0: HH:mm dd/MM/yyyy}");
            ngayBaoCaoValue.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            ngayBaoCao.FormattedText = new FormattedString { Spans = { BoldSpan("Ngày báo cáo: "), ngayBaoCaoValue } };
            detailStack.Children.Add(ngayBaoCao);

            var noiDungBaoCao = DetailLabel();
            noiDungBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoiDungBaoCao", converter: new CheckNullConverter()));
            noiDungBaoCao.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
            noiDungBaoCao.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, "NoiDungBaoCao");
            noiDungBaoCao.Effects.Add(new TappedAndLongTappedEffect());
            noiDungBaoCao.FormattedText = new FormattedString { Spans = { BoldSpan("Nội dung báo cáo: "), BoundSpan("NoiDungBaoCao") } };
            detailStack.Children.Add(noiDungBaoCao);

            fileGiaoViec.SetBinding(VisualElement.IsVisibleProperty, "ChiTiet_GiaoViec.IsListFile");
            fileGiaoViec.Children.Add(FileHeader("Tệp giao việc"));
            var fileGiaoViecItems = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            fileGiaoViecItems.SetBinding(BindableLayout.ItemsSourceProperty, "ChiTiet_GiaoViec.attachFileEntrys");
            BindableLayout.SetItemTemplate(fileGiaoViecItems, new DataTemplate(new FileGiaoViecTemplate { root = this }.LoadDataTemplate));
            fileGiaoViec.Children.Add(fileGiaoViecItems);
            detailStack.Children.Add(fileGiaoViec);

            fileBaoCao.SetBinding(VisualElement.IsVisibleProperty, "ChiTiet_GiaoViec.IsListFileBaoCao");
            fileBaoCao.Children.Add(FileHeader("Tệp báo cáo"));
            var fileBaoCaoItems = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            fileBaoCaoItems.SetBinding(BindableLayout.ItemsSourceProperty, "ChiTiet_GiaoViec.attachFileBaoCao");
            BindableLayout.SetItemTemplate(fileBaoCaoItems, new DataTemplate(new FileBaoCaoTemplate { root = this }.LoadDataTemplate));
            fileBaoCao.Children.Add(fileBaoCaoItems);
            detailStack.Children.Add(fileBaoCao);

            var trangThai = DetailLabel();
            trangThai.SetBinding(Label.TextProperty, "DuyetBaoCao");
            trangThai.HorizontalTextAlignment = TextAlignment.End;
            trangThai.HorizontalOptions = LayoutOptions.EndAndExpand;
            trangThai.Style = Resource<Style>("LabelBold");
            trangThai.SetBinding(Label.TextColorProperty, new Binding("TinhTrangID", converter: new TrangThaiGVConverter()));
            detailStack.Children.Add(trangThai);

            listGiaoViec.Children.Add(detailStack);

            var actions = new StackLayout
            {
                Margin = new Thickness(0, 6, 10, 4),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            actions.Children.Add(new Frame
            {
                HasShadow = false,
                HeightRequest = 35,
                WidthRequest = 80,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0)
            });

            var chatFrame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0, 6, 0, 4),
                CornerRadius = 5,
                BorderColor = Color.Gray,
                HeightRequest = 35,
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0)
            };
            var chatTap = new TapGestureRecognizer();
            chatTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoChat", source: listGiaoViec));
            chatFrame.GestureRecognizers.Add(chatTap);
            chatFrame.Content = new Label
            {
                Text = "Trao đổi",
                Style = Resource<Style>("LabelBold"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            actions.Children.Add(chatFrame);
            listGiaoViec.Children.Add(actions);

            detailFrame.Content = listGiaoViec;
            detailScroll.Content = detailFrame;
            mainGrid.Children.Add(detailScroll);

            listQuaTrinh.SetBinding(BindableLayout.ItemsSourceProperty, "QuyTrinhs");
            listQuaTrinh.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(listQuaTrinh, 2);
            listQuaTrinh.IsVisible = false;
            BindableLayout.SetItemTemplate(listQuaTrinh, new DataTemplate(new QuaTrinhTemplate { root = this }.LoadDataTemplate));
            listQuaTrinh.Triggers.Add(VisibleForTab(typeof(StackLayout), "2"));
            mainGrid.Children.Add(listQuaTrinh);

            var mainScroll = new ScrollView { Content = mainGrid };
            AbsoluteLayout.SetLayoutFlags(mainScroll, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(mainScroll, new Rectangle(0, 0, 1, 1));

            var modalCopy = new ModalCopy { BackgroundColor = Color.FromRgba(144, 144, 144, 192) };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, "IsModalCopy");
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var closeModalTap = new TapGestureRecognizer();
            closeModalTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClickCloseModalCopy");
            modalCopy.GestureRecognizers.Add(closeModalTap);

            var root = new AbsoluteLayout();
            CompressedLayout.SetIsHeadless(root, true);
            root.Children.Add(mainScroll);
            root.Children.Add(modalCopy);

            Content = root;
        }
	}
}
