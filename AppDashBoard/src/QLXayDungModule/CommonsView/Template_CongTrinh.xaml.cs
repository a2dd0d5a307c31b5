/*
 * Builds a card view in code and fills its rows from bindable properties. The constructor creates
 * every label, span and tappable view, stacks them in display order and wraps the stack in a
 * frame. The property callbacks in the other part of the class write directly to these fields,
 * showing a row and setting its span text, or hiding the row. Shared helper methods give captions,
 * values, links and file labels their styling, and all colors and fonts come from application
 * resources through GetResource.
 */
using System;
using AppDashBoard.Extensions;
using Sharpnado.MaterialFrame;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Template_CongTrinh : ContentView
    {
        /// <summary>
        /// Every row below starts hidden and only appears once something sets IsVisible, so an
        /// empty card shows just its frame.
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
        private Label lbl_dientichdat;
        private Span span_dientichdat;
        private Label lbl_soto;
        private Span span_soto;
        private Label lbl_sothua;
        private Span span_sothua;
        private Label lbl_ngaycap;
        private Span span_ngaycap;
        private Label lbl_noidung;
        private Label lbl_ngaykhoicong;
        private Span span_ngaykhoicong;
        private Label lbl_ngayhoanthanh;
        private Span span_ngayhoanthanh;
        private Label lbl_ngaykiemtra;
        private Span span_ngaykiemtra;
        private Label lbl_ngaybienban;
        private Span span_ngaybienban;
        private Label lbl_ngayquyetdinh;
        private Span span_ngayquyetdinh;
        private Label lbl_ngaythihanhqd;
        private Span span_ngaythihanhqd;
        /// <summary>
        /// The tappable count rows raise TappedView, and that event is hooked in
        /// InitializeComponent rather than through a gesture recognizer.
        /// </summary>
        private TappedViewAnimation viewSoLuotPhanAnh;
        private Span span_SoLuotPhanAnh;
        private TappedViewAnimation viewThongTinKiemTra;
        private Span span_SoLuotKiemTra;
        private Span span_NgayKiemTraCuoi;
        /// <summary>
        /// These grid_ fields are plain Labels, and each one gets a tap recognizer from AddFileTap.
        /// </summary>
        private Label grid_filegiayphep;
        private Label grid_filebanve;
        private Label grid_filebienban;
        private Label grid_filequyetdinh;
        private Label grid_filethihanhqd;
        private Label lbl_tinhtrang;

        public Template_CongTrinh()
        {
            // The fields stay null until this runs, and the property callbacks dereference them
            // without a null check, so nothing may set a property before this call.
            InitializeComponent();
        }

        /// <summary>
        /// Children join the StackLayout in the order listed, and that order is their top-to-bottom
        /// order on screen. The complaint-count view starts with its animation off until
        /// SoLuotPhanAnh receives a positive count.
        /// </summary>
        private void InitializeComponent()
        {
            lbl_sogiayphep = new Label
            {
                Margin = new Thickness(10, 5, 10, 0),
                IsVisible = false,
                TextColor = GetResource<Color>("ColorRed"),
                FontAttributes = FontAttributes.Bold
            };

            span_sobienban = CreateValueSpan();
            lbl_sobienban = CreateInfoLabel("Số biên bản: ", span_sobienban);

            span_soquyetdinh = CreateValueSpan();
            lbl_soquyetdinh = CreateInfoLabel("Số quyết định: ", span_soquyetdinh);

            span_chudautu = CreateValueSpan();
            lbl_chudautu = CreateInfoLabel("Chủ đầu tư: ", span_chudautu);

            lbl_diachi = new Label
            {
                Margin = new Thickness(10, 0),
                IsVisible = false,
                FontAttributes = FontAttributes.Bold
            };

            span_dientich = new Span();
            lbl_dientich = CreateInfoLabel("Diện tích xây dựng: ", span_dientich, new Span { Text = " ㎡" });

            span_dientichdat = new Span();
            lbl_dientichdat = CreateInfoLabel("Diện tích đất: ", span_dientichdat, new Span { Text = " ㎡" });

            span_soto = new Span();
            lbl_soto = CreateInfoLabel("Số tờ: ", span_soto);

            span_sothua = new Span();
            lbl_sothua = CreateInfoLabel("Số thửa: ", span_sothua);

            span_ngaycap = new Span();
            lbl_ngaycap = CreateInfoLabel("Ngày cấp: ", span_ngaycap);

            lbl_noidung = new Label
            {
                Margin = new Thickness(10, 0),
                TextColor = Color.OrangeRed,
                IsVisible = false
            };

            span_ngaykhoicong = new Span();
            lbl_ngaykhoicong = CreateInfoLabel("Ngày khởi công: ", span_ngaykhoicong);
            Grid.SetRow(lbl_ngaykhoicong, 8);

            span_ngayhoanthanh = new Span();
            lbl_ngayhoanthanh = CreateInfoLabel("Ngày hoàn thành: ", span_ngayhoanthanh);
            Grid.SetRow(lbl_ngayhoanthanh, 8);

            span_ngaykiemtra = new Span();
            lbl_ngaykiemtra = CreateInfoLabel("Ngày kiểm tra: ", span_ngaykiemtra);

            span_ngaybienban = new Span();
            lbl_ngaybienban = CreateInfoLabel("Ngày biên bản: ", span_ngaybienban);

            span_ngayquyetdinh = new Span();
            lbl_ngayquyetdinh = CreateInfoLabel("Ngày quyết định: ", span_ngayquyetdinh);

            span_ngaythihanhqd = new Span();
            lbl_ngaythihanhqd = CreateInfoLabel("Ngày thi hành QĐ: ", span_ngaythihanhqd);

            span_SoLuotPhanAnh = CreateLinkSpan("0");
            var phanAnhText = new FormattedString();
            phanAnhText.Spans.Add(CreateIconSpan());
            phanAnhText.Spans.Add(CreateLinkSpan("Số lượt phản ánh: "));
            phanAnhText.Spans.Add(span_SoLuotPhanAnh);

            viewSoLuotPhanAnh = new TappedViewAnimation
            {
                IsVisible = false,
                Margin = new Thickness(10, 0),
                Content = new Label { FormattedText = phanAnhText }
            };
            viewSoLuotPhanAnh.SetValue(TappedViewAnimation.IsAnimationProperty, false);
            viewSoLuotPhanAnh.TappedView += ShowListPhanAnh_TappedView;

            span_SoLuotKiemTra = CreateLinkSpan();
            span_NgayKiemTraCuoi = CreateLinkSpan();
            var kiemTraText = new FormattedString();
            kiemTraText.Spans.Add(CreateIconSpan());
            kiemTraText.Spans.Add(CreateLinkSpan("Số lượt kiểm tra: "));
            kiemTraText.Spans.Add(span_SoLuotKiemTra);
            kiemTraText.Spans.Add(CreateLinkSpan(" (ngày kiểm tra trước "));
            kiemTraText.Spans.Add(span_NgayKiemTraCuoi);
            kiemTraText.Spans.Add(CreateLinkSpan(")"));

            viewThongTinKiemTra = new TappedViewAnimation
            {
                IsVisible = false,
                Margin = new Thickness(10, 0),
                Content = new Label { FormattedText = kiemTraText }
            };
            viewThongTinKiemTra.TappedView += ShowListKiemTra_Tapped;

            grid_filegiayphep = new Label
            {
                Text = "#Xem giấy phép xây dựng",
                TextColor = GetResource<Color>("ColorBlue"),
                TextDecorations = TextDecorations.Underline,
                FontAttributes = FontAttributes.Bold,
                IsVisible = false,
                Margin = new Thickness(10, 5)
            };
            AddFileTap(grid_filegiayphep);

            grid_filebanve = new Label
            {
                Margin = new Thickness(10, 5),
                Text = "#Xem bản vẽ",
                TextColor = GetResource<Color>("ColorBlue"),
                TextDecorations = TextDecorations.Underline,
                FontAttributes = FontAttributes.Bold,
                IsVisible = false
            };
            AddFileTap(grid_filebanve);

            grid_filebienban = CreateFileLabel("Xem biên bản");
            grid_filequyetdinh = CreateFileLabel("Xem quyết định");
            grid_filethihanhqd = CreateFileLabel("Xem quyết định đã thực thi");

            lbl_tinhtrang = new Label
            {
                Margin = new Thickness(10, 0),
                TextColor = Color.Green,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };

            var stack = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    lbl_sogiayphep,
                    lbl_sobienban,
                    lbl_soquyetdinh,
                    lbl_chudautu,
                    lbl_diachi,
                    lbl_dientich,
                    lbl_dientichdat,
                    lbl_soto,
                    lbl_sothua,
                    lbl_ngaycap,
                    lbl_noidung,
                    lbl_ngaykhoicong,
                    lbl_ngayhoanthanh,
                    lbl_ngaykiemtra,
                    lbl_ngaybienban,
                    lbl_ngayquyetdinh,
                    lbl_ngaythihanhqd,
                    viewSoLuotPhanAnh,
                    viewThongTinKiemTra,
                    grid_filegiayphep,
                    grid_filebanve,
                    grid_filebienban,
                    grid_filequyetdinh,
                    grid_filethihanhqd,
                    lbl_tinhtrang
                }
            };

            Content = new MaterialFrame
            {
                MaterialBlurStyle = MaterialFrame.BlurStyle.ExtraLight,
                MaterialTheme = MaterialFrame.Theme.Acrylic,
                CornerRadius = 5f,
                Margin = new Thickness(5),
                BackgroundColor = Color.FromRgb(250, 250, 250),
                HasShadow = false,
                Padding = new Thickness(5),
                Content = stack
            };
        }

        /// <summary>
        /// Builds a hidden row whose bold caption is followed by the value spans in the order
        /// given. The params array lets callers append a fixed suffix span, such as the " ㎡" unit
        /// after an area value.
        /// </summary>
        private static Label CreateInfoLabel(string caption, params Span[] values)
        {
            var text = new FormattedString();
            text.Spans.Add(new Span { Text = caption, FontAttributes = FontAttributes.Bold });
            foreach (var value in values)
                text.Spans.Add(value);

            // Each row starts hidden and appears only when a property callback sets IsVisible.
            return new Label
            {
                IsVisible = false,
                Margin = new Thickness(10, 0),
                FormattedText = text
            };
        }

        private static Span CreateValueSpan()
        {
            // Only the permit-number, minutes, decision and investor rows use this bold blue value
            // span. The area, sheet, lot and date rows get unstyled spans, so their values inherit
            // the label's look.
            return new Span
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = GetResource<Color>("ColorBlue")
            };
        }

        /// <summary>
        /// A null text leaves Text unset, so count and date spans can be filled in later. Passing a
        /// string gives a fixed link-styled fragment.
        /// </summary>
        private static Span CreateLinkSpan(string text = null)
        {
            var span = new Span
            {
                TextDecorations = TextDecorations.Underline,
                TextColor = GetResource<Color>("ColorBlue")
            };
            if (text != null)
                span.Text = text;
            return span;
        }

        /// <summary>
        /// Glyph rendered with the font from the "MaterialIcons" resource. If that resource is
        /// missing, FontFamily is null.
        /// </summary>
        private static Span CreateIconSpan()
        {
            return new Span
            {
                Text = "\uE88E",
                FontFamily = GetResource<string>("MaterialIcons"),
                TextColor = GetResource<Color>("ColorBlue"),
                FontSize = 16
            };
        }

        private Label CreateFileLabel(string text)
        {
            // The fixed Color.Blue and italic text, with no underline, set these three links apart
            // from the bold, underlined resource-colored links built above.
            var label = new Label
            {
                Margin = new Thickness(10, 0),
                IsVisible = false,
                Text = text,
                TextColor = Color.Blue,
                FontAttributes = FontAttributes.Italic
            };
            // The tap is wired here, so callers receive a label that is already clickable.
            AddFileTap(label);
            return label;
        }

        /// <summary>
        /// Every file link gets its own recognizer, but all of them route to the same
        /// ShowListFile_Tapped handler.
        /// </summary>
        private void AddFileTap(View view)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += ShowListFile_Tapped;
            view.GestureRecognizers.Add(tap);
        }

        /// <summary>
        /// Looks up an app-level resource. When there is no current Application or the key is
        /// absent, this returns default(T), which is null for a string font family. A per-platform
        /// string (the icon fonts) gives its value for this platform.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            // Only a missing Application or key falls back to default(T). A value that is found
            // goes through ChatFont.Value and is then cast straight to T, with no fallback.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
                return (T)AppDashBoard.Views.Chats.ChatFont.Value(value);
            return default(T);
        }
    }
}
