/*
 * Builds the complaint detail page in code: tabs set LoaiChiTiet, which picks the details frame or
 * the process list; multi-triggers show either one only once loading ends and data exists. Tapped
 * labels pass their value to the copy-modal command, and tapping the modal closes it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Extensions;
using AppDashBoard.Converters;
using AppDashBoard.Effects;
using AppDashBoard.CustomCell.Partial;

namespace AppDashBoard.Views.Dashboard.KhieuNaiToCao
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KhieuNaiToCao_DetailView : ContentPage
    {
        #region Method vẽ Ui        

        /// <summary>
        /// Builds the whole page in code; both panels start hidden and are shown only by
        /// multi-triggers on LoaiChiTiet ("1" details, "2" history), IsLoadingInit False and
        /// IsHaveData True.
        /// </summary>
        void InitializeComponent()
        {
            this.Title = "Chi tiết khiếu nại tố cáo";
            ToolbarItem tb = new ToolbarItem
            {
                Icon = "ic_home_white_filled.png"
            };
            tb.SetBinding(MenuItem.CommandProperty, new Binding("GoHomeCommand"));
            this.ToolbarItems.Add(tb);

            #region Thời gian, view chính
            AbsoluteLayout container = new AbsoluteLayout();
            container.SetValue(CompressedLayout.IsHeadlessProperty, true);
            Grid dulieu = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1,GridUnitType.Auto)},
                    new RowDefinition { Height = new GridLength(1,GridUnitType.Auto)},
                    new RowDefinition { Height = new GridLength(1,GridUnitType.Star)}
                }
            };
            dulieu.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);
            dulieu.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0, 0, 1, 1));

            TabbedView tabbedView = new TabbedView
            {
                Margin = new Thickness(0, 5, 0, 0)
            };
            tabbedView.SetValue(TabbedView.TextTap1Property, "Chi tiết");
            tabbedView.SetValue(TabbedView.TextTap2Property, "Quá trình");
            tabbedView.SetBinding(TabbedView.TappedCommandProperty, new Binding("ChonLoaiChiTiet"));
            tabbedView.SetBinding(TabbedView.TapActiveProperty, new Binding("LoaiChiTiet"));
            dulieu.Children.Add(tabbedView, 0, 0);

            KhongCoKetQuaView khongCoKetQuaViewThanhVien = new KhongCoKetQuaView();
            khongCoKetQuaViewThanhVien.SetValue(Grid.RowProperty, 1);
            khongCoKetQuaViewThanhVien.SetBinding(IsVisibleProperty, new Binding("IsHaveData", converter: new DaoNguocBoolConverter()));
            dulieu.Children.Add(khongCoKetQuaViewThanhVien, 0, 1);

            ActivityView loadingView = new ActivityView
            {
                Margin = new Thickness(0)
            };
            loadingView.SetValue(Grid.RowProperty, 1);
            loadingView.SetBinding(ActivityView.IsRunningActivityProperty, new Binding("IsLoadingInit"));
            loadingView.SetBinding(IsVisibleProperty, new Binding("IsLoadingInit"));
            dulieu.Children.Add(loadingView, 0, 1);
            #endregion


            listKNTC = new Frame
            {
                Margin = new Thickness(10, 0),
                Style = (Style)Application.Current.Resources["BoxStyle"], // ban đầu ẩn đi, khi nào binding Loại đơn , thì hiện ra
                IsVisible = false
            };
            listKNTC.SetValue(Grid.RowProperty, 1);
            listKNTC.Triggers.Add(new MultiTrigger(typeof(Frame))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "1" },
                    new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" },
                    new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" },
                },
                Setters =
                {
                    new Setter { Property = IsVisibleProperty, Value = true }
                }
            });

            StackLayout noiDungKNTC = new StackLayout();

            Label soBienNhan = new Label
            {
                Margin = new Thickness(10, 5, 10, 0),
            };
            soBienNhan.SetBinding(Label.BindingContextProperty, new Binding("ChiTiet_KNTC"));
            soBienNhan.SetDynamicResource(Label.TextColorProperty, "ColorBlue");
            soBienNhan.SetBinding(Label.TextProperty, new Binding("SoBienNhan"));
            soBienNhan.Style = (Style)Application.Current.Resources["LabelBold"];
            soBienNhan.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listKNTC));
            soBienNhan.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("SoBienNhan"));
            soBienNhan.Effects.Add(new TappedAndLongTappedEffect());
            noiDungKNTC.Children.Add(soBienNhan);

            Label hoTen = new Label
            {
                Margin = new Thickness(10, 0),
                Style = (Style)Application.Current.Resources["LabelBold"],
            };
            hoTen.SetBinding(Label.BindingContextProperty, new Binding("ChiTiet_KNTC"));
            hoTen.SetBinding(Label.TextProperty, new Binding("HoTen", stringFormat: "Ông bà: {0}"));
            hoTen.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listKNTC));
            hoTen.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("HoTen"));
            hoTen.Effects.Add(new TappedAndLongTappedEffect());
            noiDungKNTC.Children.Add(hoTen);

            Label tenLoaiDon = new Label
            {
                Margin = new Thickness(10, 0),

                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = "Tên loại đơn: ",
                            Style = (Style)Application.Current.Resources["SpanBold"],
                        },
                        new Span
                        {
                            Style = (Style)Application.Current.Resources["SpanNormal"],
                        }
                    }
                }
            };
            tenLoaiDon.SetBinding(Label.BindingContextProperty, new Binding("ChiTiet_KNTC"));
            tenLoaiDon.FormattedText.Spans[1].SetBinding(Span.TextProperty, new Binding("TenLoaiDon"));
            tenLoaiDon.SetBinding(IsVisibleProperty, new Binding("TenLoaiDon", converter: new CheckNullConverter()));
            noiDungKNTC.Children.Add(tenLoaiDon);

            Grid hangChuaThongTin = new Grid()
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions =
                {
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto)},
                }
            };
            Label colNgayNhan = new Label
            {
                Style = (Style)Application.Current.Resources["LabelBold"],
                HorizontalOptions = LayoutOptions.Center,
                Text = "Ngày nhận"
            };
            hangChuaThongTin.Children.Add(colNgayNhan, 0, 0);
            Label colNgayHenTra = new Label
            {
                Style = (Style)Application.Current.Resources["LabelBold"],
                HorizontalOptions = LayoutOptions.Center,
                Text = "Ngày hẹn trả"
            };
            hangChuaThongTin.Children.Add(colNgayHenTra, 1, 0);
            Label valNgayNhan = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            valNgayNhan.SetBinding(Label.BindingContextProperty, new Binding("ChiTiet_KNTC"));
            valNgayNhan.SetBinding(Label.TextProperty, new Binding("NgayNhan"));
            valNgayNhan.SetDynamicResource(Label.TextColorProperty, "ColorBlue");
            hangChuaThongTin.Children.Add(valNgayNhan, 0, 1);
            Label valNgayHenTra = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            valNgayHenTra.SetBinding(Label.BindingContextProperty, new Binding("ChiTiet_KNTC"));
            valNgayHenTra.SetBinding(Label.TextProperty, new Binding("NgayHenTra"));
            valNgayHenTra.SetDynamicResource(Label.TextColorProperty, "ColorRed");
            hangChuaThongTin.Children.Add(valNgayHenTra, 1, 1);
            noiDungKNTC.Children.Add(hangChuaThongTin);

            Label ngayHoanThanh = new Label
            {
                Margin = new Thickness(10, 0),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = "Ngày hoàn tất: ",
                            Style = (Style)Application.Current.Resources["SpanBold"],
                        },
                        new Span
                        {
                            Style = (Style)Application.Current.Resources["SpanBold"],
                        }
                    }
                }
            };
            ngayHoanThanh.SetBinding(Label.BindingContextProperty, new Binding("ChiTiet_KNTC"));
            ngayHoanThanh.FormattedText.Spans[1].SetBinding(Span.TextProperty, new Binding("NgayHoanThanh"));
            ngayHoanThanh.SetBinding(Label.IsVisibleProperty, new Binding("NgayHoanThanh", converter: new CheckNullConverter()));
            noiDungKNTC.Children.Add(ngayHoanThanh);

            Label trichYeu = new Label
            {
                Margin = new Thickness(10, 0),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = "Nội dung: ",
                            Style = (Style)Application.Current.Resources["SpanBold"],
                        },
                        new Span
                        {
                            Style = (Style)Application.Current.Resources["SpanNormal"],
                        }
                    }
                }
            };
            trichYeu.SetBinding(Label.BindingContextProperty, new Binding("ChiTiet_KNTC"));
            trichYeu.FormattedText.Spans[1].SetBinding(Span.TextProperty, new Binding("TrichYeu"));
            trichYeu.SetBinding(Label.IsVisibleProperty, new Binding("TrichYeu", converter: new CheckNullConverter()));
            trichYeu.SetBinding(TappedAndLongTappedEffect.CommandProperty, new Binding("BindingContext.ClickOpenModalCopy", source: listKNTC));
            trichYeu.SetBinding(TappedAndLongTappedEffect.CommandParameterProperty, new Binding("TrichYeu"));
            trichYeu.Effects.Add(new TappedAndLongTappedEffect());
            noiDungKNTC.Children.Add(trichYeu);

            Label tinhTrang = new Label
            {
                Margin = new Thickness(10, 0),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span
                        {
                            Text = "Tình trạng: ",
                            Style = (Style)Application.Current.Resources["SpanBold"],
                        },
                        new Span
                        {
                            Style = (Style)Application.Current.Resources["SpanNormal"],
                            TextColor = (Color)Application.Current.Resources["ColorRed"],
                        }
                    }
                }
            };
            tinhTrang.SetBinding(Label.BindingContextProperty, new Binding("ChiTiet_KNTC"));
            tinhTrang.FormattedText.Spans[1].SetBinding(Span.TextProperty, new Binding("TenTrangThai"));
            noiDungKNTC.Children.Add(tinhTrang);

            listKNTC.SetValue(ContentView.ContentProperty, noiDungKNTC);

            dulieu.Children.Add(listKNTC);


            // view quá trình
            listQuaTrinh = new ListView
            {
                Margin = new Thickness(0),
                IsVisible = false,
                ItemTemplate = new DataTemplate(() =>
                {
                    var cell = new TextCell();
                    cell.SetBinding(TextCell.TextProperty, new Binding("TenBuoc"));
                    cell.SetBinding(TextCell.DetailProperty, new Binding("NguoiXuLy"));
                    return cell;
                }),
                HasUnevenRows = true,
                SeparatorVisibility=SeparatorVisibility.None,
                SelectionMode=ListViewSelectionMode.None

            };
            listQuaTrinh.SetValue(Grid.RowProperty, 2);
            listQuaTrinh.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ChiTiet_KNTC.listQuaTrinh");
            listQuaTrinh.Triggers.Add(new MultiTrigger(typeof(ListView))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("LoaiChiTiet"), Value = "2" },
                    new BindingCondition { Binding = new Binding("IsLoadingInit"), Value = "False" },
                    new BindingCondition { Binding = new Binding("IsHaveData"), Value = "True" },
                },
                Setters =
                {
                    new Setter { Property = IsVisibleProperty, Value = true }
                }
            });
            dulieu.Children.Add(listQuaTrinh);

            container.Children.Add(dulieu);

            // view thông báo copy--------------------------------------------------------------
            ModalCopy modalCopy = new ModalCopy
            {
                BackgroundColor = Color.FromRgba(144, 144, 144, 192)
            };

            modalCopy.SetBinding(IsVisibleProperty, new Binding("IsModalCopy"));
            modalCopy.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0, 0, 1, 1.08));
            modalCopy.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);

            TapGestureRecognizer tapCloseModalCopy = new TapGestureRecognizer();
            tapCloseModalCopy.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClickCloseModalCopy"));
            modalCopy.GestureRecognizers.Add(tapCloseModalCopy);

            container.Children.Add(modalCopy);

            // view khi hiển thị toàn bộ 
            this.Content = container;
        }
        #endregion

        #region Giá trị chứa tên biến do code
        /// <summary>
        /// Static, so each new page instance replaces these references.
        /// </summary>
        public static Frame listKNTC;
        public static ListView listQuaTrinh;
        #endregion

        #region Construct
        public KhieuNaiToCao_DetailView()
        {
            // Calls the hand-written builder above, which sets the page content and both static
            // fields.
            InitializeComponent();
        }
        #endregion

    }
}
