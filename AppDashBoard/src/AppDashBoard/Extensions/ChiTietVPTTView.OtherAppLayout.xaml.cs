/*
 * Builds the incident detail view in code as two stacked orange grids: a reported-content section
 * and a handling section, each with a title row and a white framed body. The fields keep the
 * images, labels, spans and layouts that other code fills in or shows and hides. The constructor
 * calls InitializeComponent, which creates every element and attaches the tap handlers. Styles and
 * fonts come from the application's resources, so those must already be loaded when the view is
 * constructed.
 */
using AppDashBoard.Data;
using AppDashBoard.Model;
using AppDashBoard.Views.NotifyList;
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Work;
using NugetNavigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietVPTTView : ContentView
    {
        private Label lblQuanTamIcon;
        private Label lblQuanTamText;
        private CachedImage imgURL1;
        private CachedImage imgURL2;
        private CachedImage imgURL3;
        private Label lbl_diachi;
        private Span spanViTri;
        private Span spanThoiGian;
        private Label lbl_hanhvi;
        private Span spanTenLoaiVP;
        private Label lblthongtin;
        private Span spanThongTin;
        private Label lblnoidung;
        private Span spanNoiDung;
        private Label lblTinhTrang;
        private Grid noiDungXuLy;
        private Label lblChuyen;
        private Span spanChuyen;
        private Label lblChuyenQD;
        private Span spanChuyenQD;
        private StackLayout stackSoBB;
        private Label lblSoBB;
        private Span spanSoBB;
        private Span spanNgayBB;
        private Label lblXuLyBB;
        private Span spanXuLyBB;
        private Label lblNgayBaoCao;
        private Span spanNgayBaoCao;
        private Label lblBaoCaoSauXL;
        private Span spanBaoCao;
        private Span spanBaoCaoSauXL;
        private Label lblSoQD;
        private Span spanSoQD;
        private Span spanNgayQD;
        private StackLayout stackPhanHoi;
        private Label lblPhanHoi;
        private Span spanPhanHoi;

        public ChiTietVPTTView()
        {
            InitializeComponent();
        }

        private static Style GetStyle(string key)
        {
            // Direct cast, so the resource under this key must be a Style.
            return (Style)Application.Current.Resources[key];
        }

        private static string GetFont(string key)
        {
            return (string)Application.Current.Resources[key];
        }

        private static CachedImage CreateImage(System.EventHandler tapped)
        {
            // Each thumbnail is a 100x100 box with fit scaling, and camera.png is shown if loading
            // fails.
            var image = new CachedImage
            {
                HeightRequest = 100,
                WidthRequest = 100,
                Aspect = Aspect.AspectFit,
                ErrorPlaceholder = Xamarin.Forms.ImageSource.FromFile("camera.png")
            };
            // Each image gets its own recognizer bound to the passed handler, so the three images
            // can react separately.
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            image.GestureRecognizers.Add(tap);
            return image;
        }

        private static Span CreateFileIcon()
        {
            // The icon span has no tap handler of its own. A tap on it is handled by the
            // recognizer on the label that contains it.
            return new Span
            {
                Text = "\uE226",
                Style = GetStyle("SpanNormal"),
                TextColor = Color.Blue,
                FontSize = 20,
                FontFamily = GetFont("MaterialIcons")
            };
        }

        /// <summary>
        /// The report-date and after-handling report labels start hidden. Every other row starts
        /// visible.
        /// </summary>
        private void InitializeComponent()
        {
            // Reported content
            var noiDungPhanAnh = new Grid
            {
                RowSpacing = 2,
                Padding = new Thickness(8),
                BackgroundColor = Color.Orange,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var lblTieuDePhanAnh = new Label
            {
                Text = "NỘI DUNG PHẢN ÁNH",
                Style = GetStyle("LabelBold"),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            Grid.SetColumnSpan(lblTieuDePhanAnh, 2);
            noiDungPhanAnh.Children.Add(lblTieuDePhanAnh);

            lblQuanTamIcon = new Label
            {
                FontSize = 24,
                VerticalOptions = LayoutOptions.Center,
                Text = "star",
                TextColor = Color.White,
                FontFamily = GetFont("MaterialIcons")
            };
            lblQuanTamText = new Label
            {
                Text = "Quan tâm",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18
            };
            var stackQuanTam = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 40,
                Children = { lblQuanTamIcon, lblQuanTamText }
            };
            var tapQuanTam = new TapGestureRecognizer();
            tapQuanTam.Tapped += QuanTam_Tapped;
            stackQuanTam.GestureRecognizers.Add(tapQuanTam);
            Grid.SetRow(stackQuanTam, 0);
            Grid.SetColumn(stackQuanTam, 1);
            noiDungPhanAnh.Children.Add(stackQuanTam);

            imgURL1 = CreateImage(imgURL1_Tapped);
            imgURL2 = CreateImage(imgURL2_Tapped);
            imgURL3 = CreateImage(imgURL3_Tapped);
            var stackHinhAnh = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { imgURL1, imgURL2, imgURL3 }
            };

            spanViTri = new Span { TextColor = Color.DodgerBlue, Style = GetStyle("SpanNormal") };
            lbl_diachi = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Địa chỉ: ", Style = GetStyle("SpanBold") },
                        spanViTri
                    }
                }
            };

            spanThoiGian = new Span { Style = GetStyle("SpanNormal"), TextColor = Color.Gray };
            var lblThoiGian = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Ngày/giờ phản ánh: ", Style = GetStyle("SpanBold") },
                        spanThoiGian
                    }
                }
            };

            spanTenLoaiVP = new Span();
            spanTenLoaiVP.SetDynamicResource(Span.TextColorProperty, "ColorOrange");
            spanTenLoaiVP.Style = GetStyle("SpanNormal");
            lbl_hanhvi = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Hành vi vi phạm: ", Style = GetStyle("SpanBold") },
                        spanTenLoaiVP
                    }
                }
            };

            spanThongTin = new Span { Style = GetStyle("SpanNormal") };
            lblthongtin = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Thông tin liên hệ: ", Style = GetStyle("SpanBold") },
                        spanThongTin
                    }
                }
            };

            spanNoiDung = new Span { Style = GetStyle("SpanNormal") };
            lblnoidung = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Nội dung phản ánh: ", Style = GetStyle("SpanBold") },
                        spanNoiDung
                    }
                }
            };

            lblTinhTrang = new Label
            {
                Style = GetStyle("LabelNormal"),
                HorizontalTextAlignment = TextAlignment.End
            };

            var stackThongTin = new StackLayout
            {
                Children = { lbl_diachi, lblThoiGian, lbl_hanhvi, lblthongtin, lblnoidung, lblTinhTrang }
            };

            var framePhanAnh = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(8),
                BackgroundColor = Color.White,
                Content = new StackLayout
                {
                    Children = { stackHinhAnh, stackThongTin }
                }
            };
            Grid.SetRow(framePhanAnh, 1);
            Grid.SetColumn(framePhanAnh, 0);
            Grid.SetColumnSpan(framePhanAnh, 2);
            noiDungPhanAnh.Children.Add(framePhanAnh);

            // Handling
            noiDungXuLy = new Grid
            {
                Padding = new Thickness(8),
                BackgroundColor = Color.Orange,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            noiDungXuLy.Children.Add(new Label
            {
                Text = "NỘI DUNG XỬ LÝ",
                Style = GetStyle("LabelBold"),
                FontSize = 17,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White
            });

            spanChuyen = new Span();
            lblChuyen = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Thông tin chuyển: ", Style = GetStyle("SpanBold") },
                        spanChuyen
                    }
                }
            };

            spanChuyenQD = new Span();
            lblChuyenQD = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Nội dung chuyển: ", Style = GetStyle("SpanBold") },
                        spanChuyenQD
                    }
                }
            };

            spanSoBB = new Span { Style = GetStyle("SpanNormal"), TextColor = Color.Red };
            spanNgayBB = new Span { Style = GetStyle("SpanNormal"), TextColor = Color.Red };
            lblSoBB = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Số biên bản: ", Style = GetStyle("SpanBold") },
                        spanSoBB,
                        spanNgayBB,
                        CreateFileIcon()
                    }
                }
            };
            var tapSoBB = new TapGestureRecognizer();
            tapSoBB.Tapped += lblSoBB_XemTepTin_Tapped;
            lblSoBB.GestureRecognizers.Add(tapSoBB);

            spanXuLyBB = new Span();
            lblXuLyBB = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Nội dung xử lý: ", Style = GetStyle("SpanBold") },
                        spanXuLyBB
                    }
                }
            };

            spanNgayBaoCao = new Span { TextColor = Color.Red };
            lblNgayBaoCao = new Label
            {
                IsVisible = false,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Ngày báo cáo: ", Style = GetStyle("SpanBold") },
                        spanNgayBaoCao
                    }
                }
            };

            spanBaoCao = new Span { Style = GetStyle("SpanBold") };
            spanBaoCaoSauXL = new Span();
            lblBaoCaoSauXL = new Label
            {
                IsVisible = false,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        spanBaoCao,
                        spanBaoCaoSauXL,
                        CreateFileIcon()
                    }
                }
            };
            var tapBaoCao = new TapGestureRecognizer();
            tapBaoCao.Tapped += lblBaoCaoSauXL_XemTepTin_Tapped;
            lblBaoCaoSauXL.GestureRecognizers.Add(tapBaoCao);

            spanSoQD = new Span { TextColor = Color.Red };
            spanNgayQD = new Span { TextColor = Color.Red };
            lblSoQD = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Số quyết định: ", Style = GetStyle("SpanBold") },
                        spanSoQD,
                        spanNgayQD,
                        CreateFileIcon()
                    }
                }
            };
            var tapSoQD = new TapGestureRecognizer();
            tapSoQD.Tapped += lblSoQD_XemTepTin_Tapped;
            lblSoQD.GestureRecognizers.Add(tapSoQD);

            spanPhanHoi = new Span();
            lblPhanHoi = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "Thông tin phản hồi: ", Style = GetStyle("SpanBold") },
                        spanPhanHoi
                    }
                }
            };
            stackPhanHoi = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = { lblPhanHoi }
            };

            stackSoBB = new StackLayout
            {
                Children = { lblSoBB, lblXuLyBB, lblNgayBaoCao, lblBaoCaoSauXL, lblSoQD, stackPhanHoi }
            };

            var frameXuLy = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(8),
                BackgroundColor = Color.White,
                Content = new StackLayout
                {
                    Children = { lblChuyen, lblChuyenQD, stackSoBB }
                }
            };
            Grid.SetRow(frameXuLy, 1);
            Grid.SetColumn(frameXuLy, 0);
            Grid.SetColumnSpan(frameXuLy, 2);
            noiDungXuLy.Children.Add(frameXuLy);

            Content = new StackLayout
            {
                Children = { noiDungPhanAnh, noiDungXuLy }
            };
        }
    }
}
