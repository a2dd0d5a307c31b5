/*
 * Builds a hidden-by-default information card in code: a frame wraps a single-column grid whose
 * rows hold formatted labels (bold caption span plus value spans) and attachment sections that
 * each pair a tappable link with a templated file list. The fields keep references to the labels
 * and value spans so their text and visibility can be set after construction. Colors and the icon
 * font are read from application resources, so those keys must exist first.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemGiayPhepXD : ContentView
    {
        /// <summary>
        /// Paired fields: the label is the row that is shown or hidden, and the span carries the
        /// value text inside it.
        /// </summary>
        private Label lbl_sogiayphep;
        private Label lbl_sobienban;
        private Span span_sobienban;
        private Label lbl_soquyetdinh;
        private Span span_soquyetdinh;
        private Label lbl_chudautu;
        private Span span_chudautu;
        private Label lbl_diachi;
        private Label lbl_dientich;
        private Span span_dientich;
        private Label lbl_ngaycap;
        private Span span_ngaycap;
        private Label lbl_noidung;
        private Label lbl_ngaykhoicong;
        private Span span_ngaykhoicong;
        private Label lbl_ngaykiemtra;
        private Span span_ngaykiemtra;
        private Label lbl_ngaybienban;
        private Span span_ngaybienban;
        private Label lbl_ngayquyetdinh;
        private Span span_ngayquyetdinh;
        private Label lbl_ngaythihanhqd;
        private Span span_ngaythihanhqd;
        private Label viewThongTinKiemTra;
        private Span span_NgayKiemTraCuoi;
        private Span span_SoLuotVP;
        private Grid grid_filegiayphep;
        private StackLayout lstFile_GP;
        private Grid grid_filebanve;
        private StackLayout lstFile_BV;
        private Grid grid_filebienban;
        private StackLayout lstFile_bb;
        private Grid grid_filequyetdinh;
        private StackLayout lstFile_qd;
        private Grid grid_filethihanhqd;
        private StackLayout lstFile_thqd;
        private Label lbl_tinhtrang;

        public ItemGiayPhepXD()
        {
            // Builds the whole visual tree; no XAML is loaded.
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var grid = new Grid { RowSpacing = 0 };
            for (int row = 0; row < 18; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            lbl_sogiayphep = new Label
            {
                Margin = new Thickness(10, 5, 10, 0),
                IsVisible = false,
                TextColor = (Color)GetResource("ColorRed"),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(lbl_sogiayphep, 0);
            grid.Children.Add(lbl_sogiayphep);

            span_sobienban = new Span { FontAttributes = FontAttributes.Bold, TextColor = (Color)GetResource("ColorBlue") };
            lbl_sobienban = CreateInfoLabel(1, BoldSpan("Số biên bản: "), span_sobienban);
            grid.Children.Add(lbl_sobienban);

            span_soquyetdinh = new Span { FontAttributes = FontAttributes.Bold, TextColor = (Color)GetResource("ColorBlue") };
            lbl_soquyetdinh = CreateInfoLabel(2, BoldSpan("Số quyết định: "), span_soquyetdinh);
            grid.Children.Add(lbl_soquyetdinh);

            span_chudautu = new Span { FontAttributes = FontAttributes.Bold, TextColor = (Color)GetResource("ColorBlue") };
            lbl_chudautu = CreateInfoLabel(3, BoldSpan("Chủ đầu tư: "), span_chudautu);
            grid.Children.Add(lbl_chudautu);

            lbl_diachi = new Label
            {
                Margin = new Thickness(10, 0),
                IsVisible = false,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(lbl_diachi, 4);
            grid.Children.Add(lbl_diachi);

            span_dientich = new Span();
            lbl_dientich = CreateInfoLabel(5, BoldSpan("Diện tích: "), span_dientich, new Span { Text = " ㎡" });
            grid.Children.Add(lbl_dientich);

            span_ngaycap = new Span();
            lbl_ngaycap = CreateInfoLabel(6, BoldSpan("Ngày cấp: "), span_ngaycap);
            grid.Children.Add(lbl_ngaycap);

            lbl_noidung = new Label
            {
                Margin = new Thickness(10, 0),
                TextColor = Color.OrangeRed,
                IsVisible = false
            };
            Grid.SetRow(lbl_noidung, 7);
            grid.Children.Add(lbl_noidung);

            span_ngaykhoicong = new Span();
            lbl_ngaykhoicong = CreateInfoLabel(8, BoldSpan("Ngày khởi công: "), span_ngaykhoicong);
            grid.Children.Add(lbl_ngaykhoicong);

            span_ngaykiemtra = new Span();
            lbl_ngaykiemtra = CreateInfoLabel(9, BoldSpan("Ngày kiểm tra: "), span_ngaykiemtra);
            grid.Children.Add(lbl_ngaykiemtra);

            span_ngaybienban = new Span();
            lbl_ngaybienban = CreateInfoLabel(10, BoldSpan("Ngày biên bản: "), span_ngaybienban);
            grid.Children.Add(lbl_ngaybienban);

            span_ngayquyetdinh = new Span();
            lbl_ngayquyetdinh = CreateInfoLabel(11, BoldSpan("Ngày quyết định: "), span_ngayquyetdinh);
            grid.Children.Add(lbl_ngayquyetdinh);

            span_ngaythihanhqd = new Span();
            lbl_ngaythihanhqd = CreateInfoLabel(12, BoldSpan("Ngày thi hành QĐ: "), span_ngaythihanhqd);
            grid.Children.Add(lbl_ngaythihanhqd);

            span_NgayKiemTraCuoi = new Span { FontAttributes = FontAttributes.Bold, TextColor = Color.Blue };
            span_SoLuotVP = new Span { FontAttributes = FontAttributes.Bold, TextColor = Color.Red, FontSize = 18 };
            var moreSpan = new Span { TextColor = Color.Green, Text = " [...Xem Thêm]" };
            var moreTap = new TapGestureRecognizer();
            moreTap.Tapped += TapAnyThing_Tapped;
            moreTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            moreSpan.GestureRecognizers.Add(moreTap);
            viewThongTinKiemTra = CreateInfoLabel(13, BoldSpan("Lần kiểm tra cuối: "), span_NgayKiemTraCuoi, span_SoLuotVP, moreSpan);
            grid.Children.Add(viewThongTinKiemTra);

            lstFile_GP = new StackLayout();
            grid_filegiayphep = CreateFileGrid(14, "Xem giấy phép", ShowListFileGiayPhep_Tapped, lstFile_GP,
                new DataTemplate(new FileGiayPhepTemplate { root = this }.LoadDataTemplate));
            grid.Children.Add(grid_filegiayphep);

            lstFile_BV = new StackLayout();
            grid_filebanve = CreateFileGrid(15, "Xem bản vẽ", ShowListFileBanVe_Tapped, lstFile_BV,
                new DataTemplate(new FileBanVeTemplate { root = this }.LoadDataTemplate));
            grid.Children.Add(grid_filebanve);

            lstFile_bb = new StackLayout();
            grid_filebienban = CreateFileGrid(16, "Xem biên bản", ShowListFileBienBan_Tapped, lstFile_bb,
                new DataTemplate(new FileBienBanTemplate { root = this }.LoadDataTemplate));
            grid.Children.Add(grid_filebienban);

            lstFile_qd = new StackLayout();
            grid_filequyetdinh = CreateFileGrid(17, "Xem quyết định", ShowListFileQuyetDinh_Tapped, lstFile_qd,
                new DataTemplate(new FileQuyetDinhTemplate { root = this }.LoadDataTemplate));
            grid_filequyetdinh.RowSpacing = 0;
            grid.Children.Add(grid_filequyetdinh);

            lstFile_thqd = new StackLayout();
            grid_filethihanhqd = CreateFileGrid(18, "Xem quyết định đã thực thi", ShowListFileTHQuyetDinh_Tapped, lstFile_thqd,
                new DataTemplate(new FileTHQuyetDinhTemplate { root = this }.LoadDataTemplate));
            grid.Children.Add(grid_filethihanhqd);

            lbl_tinhtrang = new Label
            {
                Margin = new Thickness(10, 0),
                TextColor = Color.Green,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };
            Grid.SetRow(lbl_tinhtrang, 19);
            grid.Children.Add(lbl_tinhtrang);

            var frame = new Frame
            {
                Margin = new Thickness(5),
                BackgroundColor = Color.FromRgb(250, 250, 250),
                HasShadow = false,
                Padding = new Thickness(0),
                Content = grid
            };

            Content = frame;
        }

        /// <summary>
        /// The resource dictionary indexer throws when the key is missing, and callers cast the
        /// result to Color or string.
        /// </summary>
        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private static Span BoldSpan(string text)
        {
            return new Span { Text = text, FontAttributes = FontAttributes.Bold };
        }

        /// <summary>
        /// Spans render in argument order, so caption, value and " ㎡" show as "Diện tích: 120 ㎡"
        /// when the value span holds 120.
        /// </summary>
        private static Label CreateInfoLabel(int row, params Span[] spans)
        {
            var formatted = new FormattedString();
            foreach (var span in spans)
            {
                formatted.Spans.Add(span);
            }

            // Every info label starts hidden, so a row with no data takes no space in an
            // Auto-height row.
            var label = new Label
            {
                IsVisible = false,
                Margin = new Thickness(10, 0),
                FormattedText = formatted
            };
            Grid.SetRow(label, row);
            return label;
        }

        /// <summary>
        /// Row 0 (fixed 25 units) holds the paperclip icon and link text, and row 1 holds the file
        /// list that the tap handler toggles.
        /// </summary>
        private static Grid CreateFileGrid(int row, string text, EventHandler tapped, StackLayout fileList, DataTemplate itemTemplate)
        {
            var fileGrid = new Grid { IsVisible = false };
            Grid.SetRow(fileGrid, row);
            fileGrid.RowDefinitions.Add(new RowDefinition { Height = 25 });
            fileGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var iconSpan = new Span
            {
                Text = "attach_file",
                FontFamily = (string)GetResource("MaterialIcons"),
                TextColor = Color.Gray
            };
            Grid.SetRow(iconSpan, 2);

            var formatted = new FormattedString();
            formatted.Spans.Add(iconSpan);
            formatted.Spans.Add(new Span { Text = text, TextColor = Color.Blue, FontAttributes = FontAttributes.Italic });

            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            var label = new Label { Margin = new Thickness(10, 0), FormattedText = formatted };
            label.GestureRecognizers.Add(tap);
            fileGrid.Children.Add(label);

            // The list starts collapsed, so only the link is visible until tapped.
            fileList.IsVisible = false;
            Grid.SetRow(fileList, 1);
            // BindableLayout creates one child per item of the list's ItemsSource from this
            // template.
            BindableLayout.SetItemTemplate(fileList, itemTemplate);
            fileGrid.Children.Add(fileList);

            return fileGrid;
        }
    }
}
