/*
 * Builds, in code, the item template for the listHoso list on the search page, so that each record
 * appears as a bordered card. Each card is a two-column grid: a number, a type line and a sender
 * line span both columns, two dated columns follow under fixed headers, and a status strip sits on
 * the last row. Most labels carry a tap and long-tap effect whose command comes from the list's
 * own binding context and whose parameter is a field of the record. The template is set only once,
 * in the constructor, after the XAML is loaded.
 */
using System;
using AppDashBoard.Constants;
using AppDashBoard.Data;
using AppDashBoard.Effects;
using AppDashBoard.Enums;
using AppDashBoard.Models;
using AppDashBoard.Models.Hoso;
using AppDashBoard.Services;
using AppDashBoard.ViewModels.TimKiem;
using AppDashBoard.Views.Base;
using AppDashBoard.Views.CustomModal;
using AppDashBoard.Views.CustomModal.KetQua;
using AppDashBoard.Views.CustomModal.LapDonMoi;
using AppDashBoard.Views.ThongKe;
using AppDashBoard.Views.ThongKe.MenuThongKe;
using CarouselView.FormsPlugin.Abstractions;
using FFImageLoading.Forms;
using NugetNavigation.Nuget.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.TimKiem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimKiemView : ContentPage
    {
        public TimKiemView()
        {
            // Must run first, because it assigns the listHoso field from the XAML; setting the
            // template before it would hit a null reference.
            InitializeComponent();

            // The factory runs once for each cell the list creates, so every cell gets its own
            // grid, labels and effect instances, and no view is shared between rows.
            listHoso.ItemTemplate = new DataTemplate(() =>
            {
                // The two star columns split the width equally with no gap, for example 150 and
                // 150 on a 300-unit card. The first five rows size to their content, and the sixth
                // is a fixed 45-unit strip for the status.
                Grid grd = new Grid
                {
                    RowSpacing = 5,
                    ColumnSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                    },
                    RowDefinitions =
                    {
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = GridLength.Auto},
                        new RowDefinition {Height = 45},
                    }
                };
                // label soBienNhan
                Label lblSoBienNhan = new Label
                {
                    Margin = new Thickness(10, 5, 10, 0),
                    TextColor = (Color) Application.Current.Resources["ColorRed"],
                    Style = (Style) Application.Current.Resources["LabelBold"]
                };
                // Spanning both columns lets the number use the full card width instead of half of
                // it.
                Grid.SetColumnSpan(lblSoBienNhan, 2);
                Effect effectSoBienNhan = new TappedAndLongTappedEffect();
                lblSoBienNhan.SetBinding(Label.TextProperty, new Binding("soBienNhan"));
                // The binding source is the list itself, so the path reads the command from the
                // list's BindingContext (the page view model). A plain path would look for the
                // command on the record, which is each cell's own binding context. The command
                // parameter is the label's own field, so the command receives the text shown.
                lblSoBienNhan.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                    new Binding("BindingContext.ClickOpenModalCopy", source: listHoso));
                lblSoBienNhan.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty,
                    new Binding("soBienNhan"));
                lblSoBienNhan.Effects.Add(effectSoBienNhan);
                grd.Children.Add(lblSoBienNhan);
                // label loaiHoSo
                Label lblTenLoaiHoSo = new Label
                {
                    Margin = new Thickness(10, 0),
                    Style = (Style) Application.Current.Resources["LabelBold"]
                };
                Grid.SetRow(lblTenLoaiHoSo, 1);
                Grid.SetColumnSpan(lblTenLoaiHoSo, 2);
                Effect effectTenLoaiHoSo = new TappedAndLongTappedEffect();
                lblTenLoaiHoSo.SetBinding(Label.TextProperty, new Binding("tenLoaiHoSo"));
                lblTenLoaiHoSo.TextColor = (Color) Application.Current.Resources["ColorPrimary"];
                lblTenLoaiHoSo.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listHoso));
                lblTenLoaiHoSo.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("tenLoaiHoSo"));
                lblTenLoaiHoSo.Effects.Add(effectTenLoaiHoSo);
                grd.Children.Add(lblTenLoaiHoSo);

                // label nguoiGui
                Label lblNguoiGui = new Label
                {
                    Margin = new Thickness(10, 0),
                    Style = (Style) Application.Current.Resources["LabelNormal"]
                };
                Grid.SetRow(lblNguoiGui, 2);
                Grid.SetColumnSpan(lblNguoiGui, 2);
                Effect effectNguoiGui = new TappedAndLongTappedEffect();
                lblNguoiGui.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listHoso));
                lblNguoiGui.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("diaChiThuongTru"));
                lblNguoiGui.Effects.Add(effectNguoiGui);
                // The sender line is one label built from two spans, so the bound name and the
                // bound address flow as a single wrapped text.
                FormattedString nguoiGui = new FormattedString();
                Span spanNguoiGuiTitle = new Span
                {
                    Style = (Style) Application.Current.Resources["SpanBold"]
                };
                Span spanNguoiGuiValue = new Span();
                spanNguoiGuiTitle.SetBinding(Span.TextProperty, new Binding("tenNguoiGui"));
                // The format puts a comma before the address. For a name "A" and an address "B",
                // the label reads "A, B".
                spanNguoiGuiValue.SetBinding(Span.TextProperty, new Binding("diaChiThuongTru", stringFormat: ", {0}"));
                nguoiGui.Spans.Add(spanNguoiGuiTitle);
                nguoiGui.Spans.Add(spanNguoiGuiValue);
                lblNguoiGui.FormattedText = nguoiGui;
                grd.Children.Add(lblNguoiGui);

                //label ngayNhan
                Label lblNgayNhanTitle = new Label
                {
                    Style = (Style) Application.Current.Resources["LabelBold"],
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Ngày nhận"
                };
                // The two fixed header labels fill row 3, one in each column, directly above the
                // values they name in row 4.
                Grid.SetColumn(lblNgayNhanTitle, 0);
                Grid.SetRow(lblNgayNhanTitle, 3);
                grd.Children.Add(lblNgayNhanTitle);
                Label lblNgayNhanTitleHenTra = new Label
                {
                    Style = (Style) Application.Current.Resources["LabelBold"],
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Ngày hẹn trả"
                };
                Grid.SetColumn(lblNgayNhanTitleHenTra, 1);
                Grid.SetRow(lblNgayNhanTitleHenTra, 3);
                grd.Children.Add(lblNgayNhanTitleHenTra);
                // This column-0 value on row 4 is styled like the other tappable labels. It uses
                // the shared command with the same field as its parameter.
                Label lblNgayNhan = new Label
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(lblNgayNhan, 0);
                Grid.SetRow(lblNgayNhan, 4);
                lblNgayNhan.SetBinding(Label.TextProperty, new Binding("ngayNhan"));
                lblNgayNhan.TextColor = (Color) Application.Current.Resources["ColorPrimary"];
                lblNgayNhan.Style = (Style) Application.Current.Resources["LabelBold"];
                lblNgayNhan.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                    new Binding("BindingContext.ClickOpenModalCopy", source: listHoso));
                lblNgayNhan.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("ngayNhan"));
                Effect effectPicker = new TappedAndLongTappedEffect();
                lblNgayNhan.Effects.Add(effectPicker);
                grd.Children.Add(lblNgayNhan);

                // This is the column-1 counterpart on row 4. It is drawn in the red resource
                // colour and bound to ngayHenTra, both for its text and for its command parameter.
                Label lblHenTra = new Label
                {
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(lblHenTra, 1);
                Grid.SetRow(lblHenTra, 4);
                lblHenTra.TextColor = (Color) Application.Current.Resources["ColorRed"];
                lblHenTra.SetBinding(Label.TextProperty, new Binding("ngayHenTra"));
                lblHenTra.Style = (Style) Application.Current.Resources["LabelBold"];
                lblHenTra.SetBinding(TappedAndLongTappedEffect.CommandProperty,
                    new Binding("BindingContext.ClickOpenModalCopy", source: listHoso));
                lblHenTra.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("ngayHenTra"));
                Effect effectPickerHenTra = new TappedAndLongTappedEffect();
                lblHenTra.Effects.Add(effectPickerHenTra);
                grd.Children.Add(lblHenTra);

                // The inner single-column grid holds only the status label. Its Start and Center
                // options pin that label to the left edge and the vertical middle of the 45-unit
                // row.
                var cvTrangThai = new Grid
                {
                    RowSpacing = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };
              
                var lblTinhTrang = new Label
                {
                    Margin = new Thickness(10,0),
                    Style = (Style) Application.Current.Resources["LabelBold"],
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                lblTinhTrang.SetBinding(Label.TextProperty, new Binding("tinhTrang"));
                cvTrangThai.Children.Add(lblTinhTrang);

                // The frame has no padding and no corner radius, and it fills the status strip
                // with a fixed green background. The colour does not depend on the bound status
                // value.
                var contentFrame = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 00,
                    Padding =  new Thickness(00),
                    Content = cvTrangThai,
                    BackgroundColor =
                        Color.FromRgb(129, 199, 132)
                };
                // The strip spans both columns on the last row, so it runs the full width of the
                // card.
                Grid.SetColumnSpan(contentFrame, 2);
                Grid.SetRow(contentFrame, 5);
                grd.Children.Add(contentFrame);

                // The outer frame gives each card a light background, a grey border and a 10-by-5
                // margin. Its zero padding lets the status strip reach the border. The resource
                // lookups above cast by key, so a missing key or a value of the wrong type throws
                // while a cell is being built.
                return new ViewCell()
                {
                    View = new Frame()
                    {
                        Margin = new Thickness(10, 5),
                        BackgroundColor = Color.FromRgb(250, 250, 250),
                        HasShadow = false,
                        BorderColor = Color.FromRgb(189, 189, 189),
                        Padding = new Thickness(0),
                        Content = grd
                    },
                };

            });


        }
    }
}
