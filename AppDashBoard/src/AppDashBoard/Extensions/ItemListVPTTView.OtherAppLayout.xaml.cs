/*
 * Builds one list card in code: a styled frame around a grid holding an image, text labels, file
 * labels, three hidden sections and a status bar with three icon buttons.
 */
using DLThaoTacVP;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemListVPTTView : ContentView
    {
        private CachedImage imgURL;
        private Label lblViTri;
        private Label lblTenLoaiVP;
        private Label lblThoiGian;
        private Label lblfileBB;
        private Label lblSoBB;
        private Label lblfileQD;
        private Label lblSoQD;
        private Label lblfileBCSauXL;
        private Label lblBaoCaoSauXL;
        private Grid gridChuyen;
        private Span spanChuyen;
        private Grid gridPhanHoi;
        private Span spanPhanHoi;
        private StackLayout stlNoiDungPA;
        private Label lblNoiDungPA;
        private Frame frameTinhTrang;
        private Label lblTinhTrang;
        private Button btnXuLy;
        private Button btnChat;
        private Button btnChiTiet;

        public ItemListVPTTView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A missing key throws and a value of another type fails the cast, so each key used below
        /// must already be in the application resources.
        /// </summary>
        private static T Resource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private static void AddTap(View view, EventHandler handler)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += handler;
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Rows 0 to 6 size to their content and row 7 is the fixed 45-unit status bar; the image
        /// spans rows 0 to 2 of the first column.
        /// </summary>
        private void InitializeComponent()
        {
            var frameNgoai = new Frame
            {
                Style = Resource<Style>("BoxStyle")
            };

            var gridNoiDung = new Grid { RowSpacing = 3 };
            gridNoiDung.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(110) });
            gridNoiDung.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 7; row++)
            {
                gridNoiDung.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            gridNoiDung.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });

            imgURL = new CachedImage
            {
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(5),
                WidthRequest = 120,
                HeightRequest = 120,
                CacheType = CacheType.Memory,
                LoadingPlaceholder = "camera_temp.jpg"
            };
            Grid.SetRowSpan(imgURL, 3);
            AddTap(imgURL, btnChiTiet_Clicked);
            gridNoiDung.Children.Add(imgURL);

            lblViTri = new Label
            {
                Margin = new Thickness(0, 5, 0, 0),
                Style = Resource<Style>("LabelNormal"),
                TextColor = Resource<Color>("ColorPrimary")
            };
            Grid.SetColumn(lblViTri, 1);
            gridNoiDung.Children.Add(lblViTri);

            lblTenLoaiVP = new Label
            {
                Margin = new Thickness(0, 5, 0, 0),
                Style = Resource<Style>("LabelNormal")
            };
            lblTenLoaiVP.SetDynamicResource(Label.TextColorProperty, "ColorOrange");
            Grid.SetRow(lblTenLoaiVP, 1);
            Grid.SetColumn(lblTenLoaiVP, 1);
            gridNoiDung.Children.Add(lblTenLoaiVP);

            var stlThoiGian = new StackLayout
            {
                Spacing = 2,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(stlThoiGian, 1);
            Grid.SetRow(stlThoiGian, 2);
            stlThoiGian.Children.Add(new Label
            {
                Text = "access_time",
                FontFamily = Resource<string>("MaterialIcons"),
                Margin = new Thickness(0),
                TextColor = Resource<Color>("ColorGrey"),
                VerticalTextAlignment = TextAlignment.Center
            });
            lblThoiGian = new Label
            {
                Margin = new Thickness(0),
                VerticalTextAlignment = TextAlignment.Center,
                Style = Resource<Style>("LabelNormal"),
                TextColor = Resource<Color>("ColorGrey")
            };
            stlThoiGian.Children.Add(lblThoiGian);
            gridNoiDung.Children.Add(stlThoiGian);

            var gridTepTin = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                RowSpacing = 0
            };
            Grid.SetColumnSpan(gridTepTin, 2);
            Grid.SetRow(gridTepTin, 3);
            gridTepTin.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            gridTepTin.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row < 4; row++)
            {
                gridTepTin.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            lblfileBB = new Label
            {
                TextColor = Resource<Color>("ColorGrey"),
                FontSize = 24,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = Resource<string>("MaterialIcons"),
                Style = Resource<Style>("LabelNormal")
            };
            AddTap(lblfileBB, lblSoBB_XemTepTin_Tapped);
            gridTepTin.Children.Add(lblfileBB);

            lblSoBB = new Label
            {
                TextColor = Color.Red,
                FontAttributes = FontAttributes.Bold,
                Style = Resource<Style>("LabelNormal")
            };
            Grid.SetColumn(lblSoBB, 1);
            AddTap(lblSoBB, lblSoBB_XemTepTin_Tapped);
            gridTepTin.Children.Add(lblSoBB);

            lblfileQD = new Label
            {
                TextColor = Color.Gray,
                FontSize = 24,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = Resource<string>("MaterialIcons"),
                Style = Resource<Style>("LabelNormal")
            };
            Grid.SetRow(lblfileQD, 1);
            AddTap(lblfileQD, lblSoQD_XemTepTin_Tapped);
            gridTepTin.Children.Add(lblfileQD);

            lblSoQD = new Label
            {
                TextColor = Color.Green,
                FontAttributes = FontAttributes.Bold,
                Style = Resource<Style>("LabelNormal")
            };
            Grid.SetRow(lblSoQD, 1);
            Grid.SetColumn(lblSoQD, 1);
            AddTap(lblSoQD, lblSoQD_XemTepTin_Tapped);
            gridTepTin.Children.Add(lblSoQD);

            lblfileBCSauXL = new Label
            {
                TextColor = Color.Gray,
                FontSize = 24,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = Resource<string>("MaterialIcons"),
                Style = Resource<Style>("LabelNormal")
            };
            Grid.SetRow(lblfileBCSauXL, 2);
            AddTap(lblfileBCSauXL, lblBaoCaoSauXL_XemTepTin_Tapped);
            gridTepTin.Children.Add(lblfileBCSauXL);

            lblBaoCaoSauXL = new Label
            {
                TextColor = Color.Purple,
                FontAttributes = FontAttributes.Bold,
                Style = Resource<Style>("LabelNormal")
            };
            Grid.SetColumn(lblBaoCaoSauXL, 1);
            Grid.SetRow(lblBaoCaoSauXL, 2);
            AddTap(lblBaoCaoSauXL, lblBaoCaoSauXL_XemTepTin_Tapped);
            gridTepTin.Children.Add(lblBaoCaoSauXL);

            gridNoiDung.Children.Add(gridTepTin);

            gridChuyen = new Grid
            {
                IsVisible = false,
                Padding = new Thickness(10, 0)
            };
            Grid.SetRow(gridChuyen, 4);
            Grid.SetColumnSpan(gridChuyen, 2);
            spanChuyen = new Span
            {
                TextColor = Color.Purple,
                Style = Resource<Style>("SpanNormal")
            };
            var textChuyen = new FormattedString();
            textChuyen.Spans.Add(new Span
            {
                Text = "Thông tin chuyển: ",
                Style = Resource<Style>("SpanBold")
            });
            textChuyen.Spans.Add(spanChuyen);
            gridChuyen.Children.Add(new Label { FormattedText = textChuyen });
            gridNoiDung.Children.Add(gridChuyen);

            gridPhanHoi = new Grid
            {
                IsVisible = false,
                Padding = new Thickness(10, 0)
            };
            Grid.SetRow(gridPhanHoi, 5);
            Grid.SetColumnSpan(gridPhanHoi, 2);
            spanPhanHoi = new Span
            {
                TextColor = Color.Purple,
                Style = Resource<Style>("SpanNormal")
            };
            var textPhanHoi = new FormattedString();
            textPhanHoi.Spans.Add(new Span
            {
                Text = "Thông tin phản hồi: ",
                Style = Resource<Style>("SpanBold")
            });
            textPhanHoi.Spans.Add(spanPhanHoi);
            gridPhanHoi.Children.Add(new Label { FormattedText = textPhanHoi });
            gridNoiDung.Children.Add(gridPhanHoi);

            stlNoiDungPA = new StackLayout
            {
                Padding = new Thickness(8),
                IsVisible = false
            };
            Grid.SetRow(stlNoiDungPA, 6);
            Grid.SetColumnSpan(stlNoiDungPA, 2);
            stlNoiDungPA.Children.Add(new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = Resource<Color>("BorderBottom")
            });
            lblNoiDungPA = new Label
            {
                Style = Resource<Style>("LabelNormal")
            };
            stlNoiDungPA.Children.Add(lblNoiDungPA);
            gridNoiDung.Children.Add(stlNoiDungPA);

            frameTinhTrang = new Frame
            {
                HasShadow = false,
                CornerRadius = 0,
                Padding = new Thickness(0)
            };
            Grid.SetColumnSpan(frameTinhTrang, 2);
            Grid.SetRow(frameTinhTrang, 7);

            var gridTinhTrang = new Grid();
            gridTinhTrang.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridTinhTrang.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridTinhTrang.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            gridTinhTrang.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            lblTinhTrang = new Label
            {
                Margin = new Thickness(10, 0),
                Style = Resource<Style>("LabelBold"),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            gridTinhTrang.Children.Add(lblTinhTrang);

            btnXuLy = new Button
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                WidthRequest = 45,
                Text = "\uF2BD",
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontFamily = Resource<string>("IonIcons"),
                FontSize = 24,
                TextColor = Color.FromHex("#757575"),
                BorderColor = Color.White,
                BorderWidth = 1,
                BackgroundColor = Color.FromHex("#E0E0E0")
            };
            Grid.SetColumn(btnXuLy, 1);
            btnXuLy.Clicked += btnXuLy_Clicked;
            gridTinhTrang.Children.Add(btnXuLy);

            btnChat = new Button
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                WidthRequest = 45,
                Text = "\uF2B6",
                VerticalOptions = LayoutOptions.FillAndExpand,
                FontFamily = Resource<string>("IonIcons"),
                FontSize = 24,
                TextColor = Color.FromHex("#757575"),
                BorderColor = Color.White,
                BorderWidth = 1,
                BackgroundColor = Color.FromHex("#E0E0E0")
            };
            Grid.SetColumn(btnChat, 2);
            btnChat.Clicked += btnChat_Clicked;
            gridTinhTrang.Children.Add(btnChat);

            btnChiTiet = new Button
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0),
                WidthRequest = 45,
                Text = "\uF378",
                FontFamily = Resource<string>("IonIcons"),
                FontSize = 24,
                TextColor = Color.FromHex("#757575"),
                BorderColor = Color.White,
                BorderWidth = 1,
                BackgroundColor = Color.FromHex("#E0E0E0")
            };
            Grid.SetColumn(btnChiTiet, 3);
            btnChiTiet.Clicked += btnChiTiet_Clicked;
            gridTinhTrang.Children.Add(btnChiTiet);

            frameTinhTrang.Content = gridTinhTrang;
            gridNoiDung.Children.Add(frameTinhTrang);

            frameNgoai.Content = gridNoiDung;
            Content = frameNgoai;
        }
    }
}
