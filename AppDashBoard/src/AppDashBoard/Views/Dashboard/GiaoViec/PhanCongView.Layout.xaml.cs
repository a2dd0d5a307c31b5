/*
 * Builds the whole page in code: a frame showing the assigned task's details, bound under
 * GiaoViecItem, sits above an assignment form that binds to view-model members such as GoListUser,
 * GiaoViecParams.NoiDungGiaoViec, DateHanXuLy, TimeHanXuLy, ListFileUpLoad and PhanCongCommand.
 * Both scroll inside a two-row grid whose second row holds the file modal, and a copy modal is
 * overlaid through an AbsoluteLayout. Small helpers create labels, bound spans and icon labels,
 * and getStaticResource resolves styles, colors and fonts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.ViewModels;
using System.Threading.Tasks;
using AppDashBoard.Utils;
using AppDashBoard.Models;
using CarouselView.FormsPlugin.Abstractions;
using AppDashBoard.Converters;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Effects;
using AppDashBoard.Views.Modal;
using AppDashBoard.CustomCell.Partial;
namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    public partial class PhanCongView : ContentPage
    {
        private Frame listGiaoViec;
        private StackLayout lstFileGV;
        private CustomEditor TextMessage;
        private StackLayout listfile;
        private ModalTapTin_GiaoViec mdl_taptin;

        /// <summary>
        /// Resources is replaced before any lookup so that TitleLabel and TitleSpan resolve
        /// locally. The fields are created before the details section because taoNhanNoiDung binds
        /// against listGiaoViec as its source.
        /// </summary>
        private void InitializeComponent()
        {
            const string dinhDangNgayGio = "{0: HH:mm dd/MM/yyyy}";

            var titleLabel = new Style(typeof(Label));
            titleLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            titleLabel.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            var titleSpan = new Style(typeof(Span));
            titleSpan.Setters.Add(new Setter { Property = Span.FontSizeProperty, Value = 18d });
            titleSpan.Setters.Add(new Setter { Property = Span.FontAttributesProperty, Value = FontAttributes.Bold });
            Resources = new ResourceDictionary();
            Resources.Add("TitleLabel", titleLabel);
            Resources.Add("TitleSpan", titleSpan);
            Title = "Phân Công Giao Việc";

            listGiaoViec = new Frame { Style = getStaticResource<Style>("BoxStyle") };
            lstFileGV = new StackLayout();
            TextMessage = new CustomEditor();
            listfile = new StackLayout();
            mdl_taptin = new ModalTapTin_GiaoViec();

            // Thông tin công việc được giao
            var thongTin = new StackLayout { Padding = new Thickness(10, 0) };

            var noiDungAndroid = taoNhanNoiDung();
            noiDungAndroid.SetBinding(TappedAndLongTappedEffect.TappedCommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
            var noiDungIOS = taoNhanNoiDung();
            var xemThemTap = new TapGestureRecognizer();
            xemThemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.XemThemCommand", source: listGiaoViec));
            noiDungIOS.GestureRecognizers.Add(xemThemTap);
            if (Device.RuntimePlatform == Device.Android)
            {
                thongTin.Children.Add(noiDungAndroid);
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                thongTin.Children.Add(noiDungIOS);
            }

            var ngayGiao = taoSpanGiaTri("GiaoViecItem.NgayGiaoViec", dinhDangNgayGio);
            ngayGiao.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            var nhanNgayGiao = taoNhanThongTin("Ngày giao: ", ngayGiao);
            nhanNgayGiao.SetBinding(VisualElement.IsVisibleProperty, new Binding("GiaoViecItem.NgayGiaoViec", converter: new CheckNullConverter()));
            thongTin.Children.Add(nhanNgayGiao);

            thongTin.Children.Add(taoNhanThongTin("Người giao: ", taoSpanGiaTri("GiaoViecItem.TenNguoiGiaoViec")));
            thongTin.Children.Add(taoNhanThongTin("Giao cho: ", taoSpanGiaTri("GiaoViecItem.TenNguoiThucHien")));

            var hanXuLy = taoSpanGiaTri("GiaoViecItem.HanXuLy", dinhDangNgayGio);
            hanXuLy.TextColor = getStaticResource<Color>("ColorRed");
            var nhanHanXuLy = taoNhanThongTin("Hạn xử lý: ", hanXuLy);
            nhanHanXuLy.SetBinding(VisualElement.IsVisibleProperty, new Binding("GiaoViecItem.HanXuLy", converter: new CheckNullConverter()));
            thongTin.Children.Add(nhanHanXuLy);

            var ngayBaoCao = taoSpanGiaTri("GiaoViecItem.NgayBaoCao", dinhDangNgayGio);
            ngayBaoCao.SetDynamicResource(Span.TextColorProperty, "ColorNgayNhan_ThongKe");
            var nhanNgayBaoCao = taoNhanThongTin("Ngày báo cáo: ", ngayBaoCao);
            nhanNgayBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("GiaoViecItem.NgayBaoCao", converter: new CheckNullConverter()));
            thongTin.Children.Add(nhanNgayBaoCao);

            var nhanNoiDungBaoCao = taoNhanThongTin("Nội dung báo cáo: ", taoSpanGiaTri("GiaoViecItem.NoiDungBaoCao"));
            nhanNoiDungBaoCao.SetBinding(VisualElement.IsVisibleProperty, new Binding("GiaoViecItem.NoiDungBaoCao", converter: new CheckNullConverter()));
            nhanNoiDungBaoCao.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("ClickOpenModalCopy"));
            nhanNoiDungBaoCao.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("GiaoViecItem.NoiDungBaoCao"));
            nhanNoiDungBaoCao.Effects.Add(new TappedAndLongTappedEffect());
            thongTin.Children.Add(nhanNoiDungBaoCao);

            // Tệp giao việc
            var tepGiaoViec = new StackLayout();
            tepGiaoViec.SetBinding(VisualElement.IsVisibleProperty, new Binding("GiaoViecItem.attachFileEntrys", converter: new CheckNullListObjConverter()));
            var dongTep = new Grid { Margin = new Thickness(0, 3) };
            dongTep.ColumnDefinitions.Add(new ColumnDefinition { Width = 14 });
            dongTep.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            dongTep.Children.Add(new Label
            {
                Text = "attach_file",
                TextColor = Color.Gray,
                FontSize = 18,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = getStaticResource<string>("MaterialIcons")
            });
            var nhanTepGiaoViec = new Label { Text = "Tệp giao việc", TextColor = getStaticResource<Color>("ColorBlue") };
            Grid.SetColumn(nhanTepGiaoViec, 1);
            var hienTepGiaoViec = new TapGestureRecognizer();
            hienTepGiaoViec.Tapped += ShowListGV_Tapped;
            nhanTepGiaoViec.GestureRecognizers.Add(hienTepGiaoViec);
            dongTep.Children.Add(nhanTepGiaoViec);
            tepGiaoViec.Children.Add(dongTep);

            lstFileGV.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("GiaoViecItem.attachFileEntrys"));
            lstFileGV.IsVisible = false;
            lstFileGV.HorizontalOptions = LayoutOptions.FillAndExpand;
            BindableLayout.SetItemTemplate(lstFileGV, CreateTapTinTemplate());
            tepGiaoViec.Children.Add(lstFileGV);
            thongTin.Children.Add(tepGiaoViec);

            var nhanDuyetBaoCao = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = getStaticResource<Style>("LabelBold")
            };
            nhanDuyetBaoCao.SetBinding(Label.TextProperty, new Binding("GiaoViecItem.DuyetBaoCao"));
            nhanDuyetBaoCao.SetBinding(Label.TextColorProperty, new Binding("GiaoViecItem.TinhTrangID", converter: new TrangThaiGVConverter()));
            thongTin.Children.Add(nhanDuyetBaoCao);

            var noiDungGiaoViec = new StackLayout { Spacing = 0 };
            noiDungGiaoViec.Children.Add(thongTin);
            listGiaoViec.Content = noiDungGiaoViec;

            // Phân công
            var chonCanBo = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightCyan
            };
            var chonCanBoTap = new TapGestureRecognizer();
            chonCanBoTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("GoListUser"));
            chonCanBo.GestureRecognizers.Add(chonCanBoTap);
            chonCanBo.Children.Add(taoBieuTuong("\uE7F0"));
            var nhanChonCanBo = new Label
            {
                Style = getStaticResource<Style>("TitleLabel"),
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            nhanChonCanBo.SetBinding(Label.TextProperty, new Binding("TextChonCanBo"));
            chonCanBo.Children.Add(nhanChonCanBo);
            chonCanBo.Children.Add(taoBieuTuong("\uE5C5"));

            var phanCong = new StackLayout();
            phanCong.Children.Add(chonCanBo);
            phanCong.Children.Add(new Label { Text = "Nội dung phân công", Style = getStaticResource<Style>("TitleLabel") });

            TextMessage.SetBinding(Editor.TextProperty, new Binding("GiaoViecParams.NoiDungGiaoViec"));
            TextMessage.HorizontalOptions = LayoutOptions.Fill;
            TextMessage.Placeholder = "Nhập nội dung giao việc ...";
            TextMessage.PlaceholderColor = Color.FromRgb(139, 139, 139);
            TextMessage.HeightRequest = 150;
            phanCong.Children.Add(TextMessage);

            // Hạn xử lý
            var hanXuLyGrid = new Grid();
            hanXuLyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            hanXuLyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            hanXuLyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            hanXuLyGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            hanXuLyGrid.RowDefinitions.Add(new RowDefinition { Height = 40 });
            hanXuLyGrid.Children.Add(new Label
            {
                Text = "\uE616",
                FontSize = 20,
                FontFamily = getStaticResource<string>("MaterialIcons"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Green
            });
            var nhanHan = new Label
            {
                Text = "Hạn xử lý: ",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Style = getStaticResource<Style>("TitleLabel")
            };
            Grid.SetColumn(nhanHan, 1);
            hanXuLyGrid.Children.Add(nhanHan);
            var ngayHan = new DatePicker
            {
                HeightRequest = 45,
                WidthRequest = 110,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Format = "dd/MM/yyyy"
            };
            Grid.SetColumn(ngayHan, 2);
            ngayHan.SetBinding(DatePicker.DateProperty, new Binding("DateHanXuLy"));
            hanXuLyGrid.Children.Add(ngayHan);
            var gioHan = new TimePicker
            {
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Format = "HH:mm"
            };
            if (Device.RuntimePlatform == Device.iOS)
            {
                gioHan.WidthRequest = 65;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                gioHan.WidthRequest = 55;
            }
            Grid.SetColumn(gioHan, 3);
            gioHan.SetBinding(TimePicker.TimeProperty, new Binding("TimeHanXuLy"));
            hanXuLyGrid.Children.Add(gioHan);
            phanCong.Children.Add(hanXuLyGrid);

            // Tệp đính kèm
            var tepDinhKem = new StackLayout();
            var chonTep = new StackLayout { Orientation = StackOrientation.Horizontal };
            var nutThemTep = new Frame
            {
                Padding = 0,
                BackgroundColor = getStaticResource<Color>("ColorPrimaryHome"),
                WidthRequest = 36,
                HeightRequest = 36,
                CornerRadius = 18,
                HasShadow = Device.RuntimePlatform == Device.Android
            };
            var nutThemTepTap = new TapGestureRecognizer();
            nutThemTepTap.Tapped += click_Chonfile;
            nutThemTep.GestureRecognizers.Add(nutThemTepTap);
            nutThemTep.Content = new Image
            {
                Source = "ic_plus_white.png",
                WidthRequest = 24,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center
            };
            chonTep.Children.Add(nutThemTep);
            var nhanTepDinhKem = new Label
            {
                Text = "Tệp đính kèm: ",
                Style = getStaticResource<Style>("TitleLabel"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            var nhanTepDinhKemTap = new TapGestureRecognizer();
            nhanTepDinhKemTap.Tapped += click_Chonfile;
            nhanTepDinhKem.GestureRecognizers.Add(nhanTepDinhKemTap);
            chonTep.Children.Add(nhanTepDinhKem);
            var troGiup = new Image { Source = "question.png", WidthRequest = 24, HeightRequest = 24 };
            var troGiupTap = new TapGestureRecognizer();
            troGiupTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CommandHelp"));
            troGiup.GestureRecognizers.Add(troGiupTap);
            chonTep.Children.Add(troGiup);
            tepDinhKem.Children.Add(chonTep);

            listfile.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("ListFileUpLoad"));
            listfile.Margin = new Thickness(10, 0);
            BindableLayout.SetItemTemplate(listfile, CreateFileItemTemplate());
            tepDinhKem.Children.Add(listfile);

            var nutPhanCong = new Button
            {
                Text = "Phân Công",
                TextColor = Color.White,
                CornerRadius = 10,
                BackgroundColor = Color.FromRgb(17, 185, 9),
                Padding = 2
            };
            nutPhanCong.SetBinding(Button.CommandProperty, new Binding("PhanCongCommand"));
            tepDinhKem.Children.Add(nutPhanCong);
            phanCong.Children.Add(tepDinhKem);

            var khungPhanCong = new Frame { HasShadow = false, Padding = 5, Content = phanCong };
            Grid.SetRow(khungPhanCong, 1);

            var noiDungCuon = new Grid();
            noiDungCuon.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            noiDungCuon.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            noiDungCuon.Children.Add(listGiaoViec);
            noiDungCuon.Children.Add(khungPhanCong);
            var cuon = new ScrollView { Content = noiDungCuon };

            var khungChinh = new Grid();
            khungChinh.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            khungChinh.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            AbsoluteLayout.SetLayoutFlags(khungChinh, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(khungChinh, new Rectangle(0, 0, 1, 1));
            khungChinh.Children.Add(cuon);

            Grid.SetRow(mdl_taptin, 1);
            mdl_taptin.IsVisible = false;
            mdl_taptin.HideModalFile += click_HideModalFile;
            khungChinh.Children.Add(mdl_taptin);

            var modalCopy = new ModalCopy { BackgroundColor = Color.FromRgba(144, 144, 144, 192) };
            modalCopy.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsModalCopy"));
            AbsoluteLayout.SetLayoutBounds(modalCopy, new Rectangle(0, 0, 1, 1.08));
            AbsoluteLayout.SetLayoutFlags(modalCopy, AbsoluteLayoutFlags.All);
            var dongModalCopy = new TapGestureRecognizer();
            dongModalCopy.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClickCloseModalCopy"));
            modalCopy.GestureRecognizers.Add(dongModalCopy);

            var trang = new AbsoluteLayout();
            trang.Children.Add(khungChinh);
            trang.Children.Add(modalCopy);
            Content = trang;
        }

        private Label taoNhanNoiDung()
        {
            var label = new Label();
            // Rebinding BindingContext to GiaoViecItem makes the span paths resolve against the
            // item. The commands therefore come from listGiaoViec's context, which this label no
            // longer inherits.
            label.SetBinding(BindingContextProperty, new Binding("GiaoViecItem"));
            label.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listGiaoViec));
            label.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("NoiDungGiaoViec"));
            var xemThem = taoSpanGiaTri("TextXemThem");
            xemThem.SetDynamicResource(Span.TextColorProperty, "ColorBlue");
            label.FormattedText = new FormattedString
            {
                Spans = { taoSpanTieuDe("Nội dung: "), taoSpanGiaTri("noiDungRutGon"), xemThem }
            };
            label.Effects.Add(new TappedAndLongTappedEffect());
            return label;
        }

        private Label taoNhanThongTin(string tieuDe, Span giaTri)
        {
            return new Label
            {
                FormattedText = new FormattedString { Spans = { taoSpanTieuDe(tieuDe), giaTri } }
            };
        }

        private Span taoSpanTieuDe(string text)
        {
            return new Span { Style = getStaticResource<Style>("SpanBold"), Text = text };
        }

        private Span taoSpanGiaTri(string path, string stringFormat = null)
        {
            var span = new Span();
            span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
            return span;
        }

        private Label taoBieuTuong(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = 25,
                FontFamily = getStaticResource<string>("MaterialIcons"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
        }

        private T getStaticResource<T>(string key)
        {
            // Keys missing from the page's dictionary fall back to the application's, whose
            // indexer throws if the key is absent there too.
            if (Resources == null || !Resources.TryGetValue(key, out object value))
                value = Application.Current.Resources[key];
            // The (T) cast throws if the stored value is not a T.
            return (T)AppDashBoard.Views.Chats.ChatFont.Value(value);
        }


    }
}
