/*
 * Shows one ViPhamDetail record in a Xamarin.Forms view and passes the user's taps to commands
 * that the page binds in. Setting ItemVPTTSource fills the named XAML elements: the report text,
 * the status text and its color, the time, the field, up to three media thumbnails, and the
 * processing and transfer frames. The favorite icon and label appear once a QuanTamTapped command
 * is bound, and IsQuanTam colors them. The tap handlers read the current record at tap time and
 * call XemMediaTapped with an index and URL tuple, XemTapTinTapped with a file URL, or
 * QuanTamTapped with no parameter.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Models;
using Realms;
using AppDashBoard.ViewModels;
using System.Windows.Input;
using Application = Xamarin.Forms.Application;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietPAHoSo : ContentView
    {
        /// <summary>
        /// The record shown by the view. Its changed callback copies the record's fields into the
        /// XAML elements that InitializeComponent creates.
        /// </summary>
        public static BindableProperty ItemVPTTSourceProperty = BindableProperty.Create(nameof(ItemVPTTSource), typeof(ViPhamDetail), typeof(ChiTietPAHoSo), defaultBindingMode: BindingMode.TwoWay, propertyChanged: ItemVPTTSourcePropertyChanged);
        /// <summary>
        /// Receives a Tuple&lt;int, string&gt;: the thumbnail index (0 to 2) and that thumbnail's
        /// original URL.
        /// </summary>
        public static readonly BindableProperty XemMediaTappedProperty = BindableProperty.Create(nameof(XemMediaTapped), typeof(ICommand), typeof(ChiTietPAHoSo), defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Receives the URL string of the file attached to the post-processing report.
        /// </summary>
        public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create(nameof(XemTapTinTapped), typeof(ICommand), typeof(ChiTietPAHoSo), defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// When a non-null command is bound, its callback makes the favorite icon and label
        /// visible. Binding null later leaves them as they are.
        /// </summary>
        public static readonly BindableProperty QuanTamTappedProperty = BindableProperty.Create(nameof(QuanTamTapped), typeof(ICommand), typeof(ChiTietPAHoSo), defaultBindingMode: BindingMode.TwoWay, propertyChanged: QuanTamTappedPropertyChanged);

        /// <summary>
        /// Its changed callback colors the favorite icon and label. A null new value hides them
        /// instead.
        /// </summary>
        public static readonly BindableProperty IsQuanTamProperty = BindableProperty.Create(
                propertyName: nameof(IsQuanTam),
                returnType: typeof(Boolean),
                declaringType: typeof(ChiTietPAHoSo),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: IsQuanTamPropertyChanged);

        public ChiTietPAHoSo()
        {
            InitializeComponent();
        }

        public bool IsQuanTam
        {
            get { return (bool)GetValue(IsQuanTamProperty); }
            set { SetValue(IsQuanTamProperty, value); }
        }
        public ICommand XemMediaTapped
        {
            get { return (ICommand)GetValue(XemMediaTappedProperty); }
            set { SetValue(XemMediaTappedProperty, value); }
        }
        public ICommand XemTapTinTapped
        {
            get { return (ICommand)GetValue(XemTapTinTappedProperty); }
            set { SetValue(XemTapTinTappedProperty, value); }
        }

        public ICommand QuanTamTapped
        {
            get { return (ICommand)GetValue(QuanTamTappedProperty); }
            set { SetValue(QuanTamTappedProperty, value); }
        }

        public ViPhamDetail ItemVPTTSource
        {
            get { return (ViPhamDetail)GetValue(ItemVPTTSourceProperty); }
            set { SetValue(ItemVPTTSourceProperty, value); }
        }
        /// <summary>
        /// Visibility is only turned off here for missing fields, and the frames are only turned
        /// on. A later record therefore does not undo what an earlier record hid or showed.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ChiTietPAHoSo)bindable;
            // A null record leaves the view unchanged.
            if (control != null && newValue != null)
            {
                var ItemVPTTSource = (ViPhamDetail)newValue;
                if (ItemVPTTSource != null)
                {
                    control.lblnoidung.IsVisible = !string.IsNullOrEmpty(ItemVPTTSource.NoiDungPhanAnh);
                    control.spanNoiDung.Text = ItemVPTTSource.NoiDungPhanAnh;
                    // The processing section appears only for these two statuses. Inside it, each
                    // frame appears only when its own text is non-empty. For every other status
                    // the whole noiDungXuLy block is hidden.
                    if (ItemVPTTSource.TinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DAGIAOXULY || ItemVPTTSource.TinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DAXULY)
                    {
                        if (!string.IsNullOrEmpty(ItemVPTTSource.NoiDungBaoCaoSauXL))
                        {
                            // A missing date and DateTime.MinValue both show as an empty string.
                            // Any other date is formatted as hours:minutes followed by
                            // day/month/year.
                            control.spanNgayBaoCao.Text = ItemVPTTSource.NgayBaoCaoSauXL == null || ItemVPTTSource.NgayBaoCaoSauXL == DateTime.MinValue ? "" : ItemVPTTSource.NgayBaoCaoSauXL?.ToString("HH:mm dd/MM/yyyy");
                            control.spanBaoCaoSauXL.Text = string.Concat(ItemVPTTSource.TenNguoiBaoCao, " - ", ItemVPTTSource.NoiDungBaoCaoSauXL);
                            control.FrameDaXuLy.IsVisible = true;
                        }
                        if (!string.IsNullOrEmpty(ItemVPTTSource.NoiDungChuyen))
                        {
                            string datetime = ItemVPTTSource.ThoiGianChuyen == null || ItemVPTTSource.ThoiGianChuyen == DateTime.MinValue ? "" : ItemVPTTSource.ThoiGianChuyen?.ToString("HH:mm dd/MM/yyyy");
                            // For NguoiChuyen "A" with no valid transfer time, this produces "A (
                            // )".
                            control.spanChuyen.Text = string.Concat(ItemVPTTSource.NguoiChuyen, " ( ", datetime, " )");
                            control.spanNDChuyen.Text = ItemVPTTSource.NoiDungChuyen;
                            control.FrameChuyen.IsVisible = true;
                        }
                    }
                    else
                        control.noiDungXuLy.IsVisible = false;

                    // The same rule holds for each of the three slots. An empty URL hides the
                    // thumbnail. A URL containing "mp4" shows the VideoClip.png placeholder, and
                    // any other URL is used as the image source.
                    if (!string.IsNullOrEmpty(ItemVPTTSource.URL1))
                        control.imgURL1.Source = ImagevsVideoConverter(ItemVPTTSource.URL1);
                    else
                        control.imgURL1.IsVisible = false;
                    if (!string.IsNullOrEmpty(ItemVPTTSource.URL2))
                        control.imgURL2.Source = ImagevsVideoConverter(ItemVPTTSource.URL2);
                    else
                        control.imgURL2.IsVisible = false;
                    if (!string.IsNullOrEmpty(ItemVPTTSource.URL3))
                        control.imgURL3.Source = ImagevsVideoConverter(ItemVPTTSource.URL3);
                    else
                        control.imgURL3.IsVisible = false;

                    control.lblTinhTrang.Text = ItemVPTTSource.TenTinhTrang;
                    // The color comes from the status group that TinhTrangColor picks.
                    control.lblTinhTrang.TextColor = TinhTrangColor(ItemVPTTSource.TinhTrangID);
                    control.spanThoiGian.Text = ItemVPTTSource.ThoiGianPhanAnh == null || ItemVPTTSource.ThoiGianPhanAnh == DateTime.MinValue ? "" : ItemVPTTSource.ThoiGianPhanAnh?.ToString("HH:mm dd/MM/yyyy");
                    control.spanLinhvuc.Text = ItemVPTTSource.TenLinhVuc;
                }
            }
        }
        /// <summary>
        /// The else branch also runs when newValue is null. In that case it hides both favorite
        /// elements rather than recoloring them.
        /// </summary>
        private static void IsQuanTamPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ChiTietPAHoSo)bindable;
            if (control != null && newValue != null)
            {
                var isQuanTam = (Boolean)newValue;
                control.lblQuanTamIcon.TextColor = QuanTamColor(isQuanTam);
                control.lblQuanTamText.TextColor = QuanTamColor(isQuanTam);
            }
            else
            {
                control.lblQuanTamIcon.IsVisible = false;
                control.lblQuanTamText.IsVisible = false;
            }
        }
        /// <summary>
        /// This only shows the favorite elements. Hiding them happens in IsQuanTamPropertyChanged.
        /// </summary>
        private static void QuanTamTappedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ChiTietPAHoSo)bindable;
            if (control != null && newValue != null)
            {
                control.lblQuanTamIcon.IsVisible = true;
                control.lblQuanTamText.IsVisible = true;
            }
        }
        /// <summary>
        /// Groups the statuses by color from the application resources: four statuses map to
        /// ColorBlue, two to ColorOrange and five to ColorGreen. A null ID or any other status
        /// falls through to ColorRed.
        /// </summary>
        private static Color TinhTrangColor(long? tinhTrangID)
        {
            if (tinhTrangID != null)
            {
                if (tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DAGUICHUYEN ||
                        tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DAGHINHAN ||
                        tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DAGIAOXULY ||
                        tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DANGXULY)
                    return (Color)Application.Current.Resources["ColorBlue"];

                else if (tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DACHUYEN ||
                        tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DACAPNHAT)
                    return (Color)Application.Current.Resources["ColorOrange"];

                else if (tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_YEUCAU_PHANTICH ||
                        tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DAPHANTICH ||
                        tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DANGGIAIQUYET ||
                        tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_BAOCAO_KETQUA ||
                        tinhTrangID == (long)TrangThaiXuLyPAHienTruong.TT_DAXULY)
                    return (Color)Application.Current.Resources["ColorGreen"];
            }

            return (Color)Application.Current.Resources["ColorRed"];
        }
        /// <summary>
        /// Only true gives yellow. Both false and null give white.
        /// </summary>
        private static Color QuanTamColor(Boolean? isQuantam)
        {
            if (isQuantam != null && isQuantam == true)
                return Color.Yellow;
            else
                return Color.White;
        }
        /// <summary>
        /// The check matches "mp4" anywhere in the string, not just at the end. For example,
        /// "clip.mp4" returns the placeholder, and so does any URL with "mp4" elsewhere in it. The
        /// callers pass only non-empty URLs.
        /// </summary>
        private static string ImagevsVideoConverter(string url)
        {
            if (url.LastIndexOf("mp4")!=-1)
                return "VideoClip.png";
            else
                return url;
        }
        /// <summary>
        /// Nothing happens when no command is bound. Otherwise the command runs with a null
        /// parameter.
        /// </summary>
        private void QuanTam_Tapped(object sender, EventArgs e)
        {
            if (QuanTamTapped != null)
                QuanTamTapped.Execute(null);
        }
        /// <summary>
        /// The record's real URL is passed on, not the placeholder shown for videos, so the command
        /// gets the actual video address. Index 0 marks the first slot.
        /// </summary>
        private void imgURL1_Tapped(object sender, EventArgs e)
        {
            var url1 = ItemVPTTSource?.URL1;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(url1))
            {
                var values = new Tuple<int, string>(0, url1);
                XemMediaTapped.Execute(values);
            }
        }
        /// <summary>
        /// Same as the first slot, but with index 1 and URL2.
        /// </summary>
        private void imgURL2_Tapped(object sender, EventArgs e)
        {
            var url2 = ItemVPTTSource?.URL2;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(url2))
            {
                var values = new Tuple<int, string>(1, url2);
                XemMediaTapped.Execute(values);
            }
        }

        /// <summary>
        /// Same as the first slot, but with index 2 and URL3.
        /// </summary>
        private void imgURL3_Tapped(object sender, EventArgs e)
        {
            var url3 = ItemVPTTSource?.URL3;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(url3))
            {
                var values = new Tuple<int, string>(2, url3);
                XemMediaTapped.Execute(values);
            }

        }
        /// <summary>
        /// Does nothing unless a command is bound and the record has a non-empty report file URL.
        /// </summary>
        private void lblBaoCaoSauXL_XemTepTin_Tapped(object sender, EventArgs e)
        {
            var URLBaoCaoSauXL = ItemVPTTSource?.URLBaoCaoSauXL;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(URLBaoCaoSauXL))
                XemTapTinTapped.Execute(URLBaoCaoSauXL);
        }
    }
}
