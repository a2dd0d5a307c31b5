/*
 * Shows one ViPhamDetail record in a ContentView. Assigning ItemVPTTSource fills the spans and
 * labels named in the XAML, shows or hides whole rows depending on which fields are filled and on
 * TinhTrangID, and swaps video URLs for a placeholder image. IsQuanTam and QuanTamTapped together
 * set the colour and visibility of the two QuanTam labels. The tap handlers do no work of their
 * own: they pass a file path, or a slot index and URL, to the XemTapTinTapped or XemMediaTapped
 * command, and skip the call when the command is unset or the value is empty.
 */
using AppDashBoard.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Extensions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietVPTTView : ContentView
    {
        public ChiTietVPTTView()
        {
            // Creates the named elements (spanViTri, lblSoBB, imgURL1 and the rest) that the
            // static callbacks below write to, so it must run before any of those callbacks reach
            // this instance.
            InitializeComponent();
        }

        /// <summary>
        /// Takes no action, so changing IsPAHS leaves the view as it is.
        /// </summary>
        private static void IsPAHSPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        #region Properties

        public bool IsQuanTam
        {
            get { return (bool)GetValue(IsQuanTamProperty); }
            set { SetValue(IsQuanTamProperty, value); }
        }

        public bool IsPAHS
        {
            get { return (bool)GetValue(IsPAHSProperty); }
            set { SetValue(IsPAHSProperty, value); }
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
        /// Copies the new item's fields into the XAML elements one by one. Assigning null leaves
        /// every element as the previous item left it.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ChiTietVPTTView view = (ChiTietVPTTView)bindable;
            if (view is null) return;

            if (newValue != null)
            {
                ViPhamDetail Item = (ViPhamDetail)newValue;
                if (Item != null)
                {
                    view.spanViTri.Text = Item.ViTri;
                    view.spanTenLoaiVP.Text = Item.TenLoaiViPham;
                    // Hides the row when the field is null or empty. The span text is still
                    // assigned just below, so a hidden row holds an empty or null value.
                    view.lblnoidung.IsVisible = !String.IsNullOrEmpty(Item.NoiDungPhanAnh);
                    view.spanNoiDung.Text = Item.NoiDungPhanAnh;
                    view.lblthongtin.IsVisible = !String.IsNullOrEmpty(Item.DienThoaiNguoiPhanAnh);
                    view.spanThongTin.Text = Item.DienThoaiNguoiPhanAnh;

                    // Because && binds tighter than ||, the date test reads as one term:
                    // NgayBaoCaoSauXL must be non-null and not MinValue. Example: NguoiChuyen is
                    // set, TinhTrangID is 5 and every other field is empty. Then no term is true,
                    // and the whole noiDungXuLy block is hidden at the else branch.
                    if ((!string.IsNullOrEmpty(Item.NguoiChuyen) && Item.TinhTrangID == 7) ||
                        (!string.IsNullOrEmpty(Item.SoBB) || !string.IsNullOrEmpty(Item.NoiDungXuLy) || Item.NgayBaoCaoSauXL != null && Item.NgayBaoCaoSauXL != DateTime.MinValue || !string.IsNullOrEmpty(Item.SoQD) || !string.IsNullOrEmpty(Item.NguoiPhanHoi)))
                    {
                        if (!string.IsNullOrEmpty(Item.NguoiChuyen))
                        {
                            // A null or MinValue time gives an empty string, so the text still
                            // reads "name (  ) - content" with nothing between the brackets.
                            string thoiGianChuyen = Item.ThoiGianChuyen != null && Item.ThoiGianChuyen != DateTime.MinValue ? Item.ThoiGianChuyen?.ToString("HH:mm dd/MM/yyyy") : "";
                            view.spanChuyen.Text = string.Format("{0} ( {1} ) - {2}", Item.NguoiChuyen, thoiGianChuyen, Item.NoiDungChuyen);
                        }
                        else
                        {
                            view.lblChuyen.IsVisible = false;
                        }

                        // Shown only when TinhTrangID is exactly 9, even if NoiDungChuyenQuyetDinh
                        // is filled.
                        if (!string.IsNullOrEmpty(Item.NoiDungChuyenQuyetDinh) && Item.TinhTrangID == 9)
                        {
                            view.spanChuyenQD.Text = Item.NoiDungChuyenQuyetDinh;
                        }
                        else
                        {
                            view.lblChuyenQD.IsVisible = false;
                        }

                        // A filled SoBB is still hidden when TinhTrangID is 5, 6 or 7. For
                        // example, SoBB set with TinhTrangID 6 hides lblSoBB.
                        if (!string.IsNullOrEmpty(Item.SoBB) && Item.TinhTrangID != 5 && Item.TinhTrangID != 6 && Item.TinhTrangID != 7)
                        {
                            view.spanSoBB.Text = Item.SoBB;
                            view.spanNgayBB.Text = Item.NgayLapBB != null && Item.NgayLapBB != DateTime.MinValue ? Item.NgayLapBB?.ToString("HH:mm dd/MM/yyyy") : "";
                        }
                        else
                        {
                            view.lblSoBB.IsVisible = false;
                        }

                        // Hidden for TinhTrangID 6 and 7. Unlike the SoBB row, 5 still shows it.
                        if (!string.IsNullOrEmpty(Item.NoiDungXuLy) && Item.TinhTrangID != 6 && Item.TinhTrangID != 7)
                        {
                            view.spanXuLyBB.Text = string.Format("{0} - {1}", Item.TenChuViPham, Item.NoiDungXuLy);
                        }
                        else
                        {
                            view.lblXuLyBB.IsVisible = false;
                        }

                        // This is the only row here whose labels are also set back to visible, so
                        // it can reappear after an earlier item hid it.
                        if (!string.IsNullOrEmpty(Item.NoiDungBaoCaoSauXL))
                        {
                            view.lblNgayBaoCao.IsVisible = true;
                            view.lblBaoCaoSauXL.IsVisible = true;
                            view.spanNgayBaoCao.Text = Item.NgayBaoCaoSauXL != null && Item.NgayBaoCaoSauXL != DateTime.MinValue ? Item.NgayBaoCaoSauXL?.ToString("HH:mm dd/MM/yyyy") : "";
                            view.spanBaoCaoSauXL.Text = string.Format("{0} - {1}", Item.TenNguoiBaoCao, Item.NoiDungBaoCaoSauXL);
                            // TinhTrangID 4 selects the first of the two fixed label texts; every
                            // other value, including null, selects the second.
                            view.spanBaoCao.Text = Item.TinhTrangID == 4 ? "Nội dung phản hồi" : "Nội dung xử lý: ";
                        }
                        else
                        {
                            view.lblNgayBaoCao.IsVisible = false;
                            view.lblBaoCaoSauXL.IsVisible = false;
                        }

                        if (!string.IsNullOrEmpty(Item.SoQD) && Item.TinhTrangID != 5)
                        {
                            view.spanSoQD.Text = Item.SoQD;
                            // Unlike the other dates, this one shows only the date, and the format
                            // keeps a leading space.
                            view.spanNgayQD.Text = Item.NgayLapQD != null && Item.NgayLapQD != DateTime.MinValue ? Item.NgayLapQD?.ToString(" dd/MM/yyyy") : "";
                        }
                        else
                        {
                            view.lblSoQD.IsVisible = false;
                        }

                        // An empty NguoiPhanHoi hides the whole stackPhanHoi group, not just the
                        // lblPhanHoi row.
                        if (!string.IsNullOrEmpty(Item.NguoiPhanHoi))
                        {
                            if (!string.IsNullOrEmpty(Item.NguoiPhanHoi))
                            {
                                string thoiGianPhanHoi = Item.ThoiGianPhanHoi != null && Item.ThoiGianPhanHoi != DateTime.MinValue ? Item.ThoiGianPhanHoi?.ToString("HH:mm dd/MM/yyyy") : "";
                                view.spanPhanHoi.Text = String.Format("{0} ( {1} ) - {2}", Item.NguoiPhanHoi, thoiGianPhanHoi, Item.NoiDungPhanHoi);
                            }
                            else
                            {
                                view.lblPhanHoi.IsVisible = false;
                            }

                        }
                        else
                        {
                            view.stackPhanHoi.IsVisible = false;
                        }
                    }
                    else
                    {
                        view.noiDungXuLy.IsVisible = false;
                    }

                    // Each of the three image slots is filled or hidden on its own. A URL that
                    // contains "mp4" is shown as the placeholder image instead.
                    if (!String.IsNullOrEmpty(Item.URL1))
                        view.imgURL1.Source = ImagevsVideoConverter(Item.URL1);
                    else view.imgURL1.IsVisible = false;

                    if (!String.IsNullOrEmpty(Item.URL2))
                        view.imgURL2.Source = ImagevsVideoConverter(Item.URL2);
                    else view.imgURL2.IsVisible = false;

                    if (!String.IsNullOrEmpty(Item.URL3))
                        view.imgURL3.Source = ImagevsVideoConverter(Item.URL3);
                    else view.imgURL3.IsVisible = false;

                    view.lblTinhTrang.Text = Item.TenTinhTrang;
                    // The colour comes from TinhTrangColor, which reads application resources, so
                    // Application.Current must exist with those keys.
                    view.lblTinhTrang.TextColor = TinhTrangColor(Item.TinhTrangID);

                    view.spanThoiGian.Text = Item.ThoiGianPhanAnh != null && Item.ThoiGianPhanAnh != DateTime.MinValue ? Item.ThoiGianPhanAnh?.ToString("HH:mm dd/MM/yyyy") : "";
                }
            }
        }

        /// <summary>
        /// true gives both QuanTam labels the colour Yellow and false gives White. A null value
        /// hides both labels.
        /// </summary>
        private static void IsQuanTamPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ChiTietVPTTView view = (ChiTietVPTTView)bindable;
            if (view is null) return;
            if (newValue != null)
            {
                bool IsQuantam = (bool)newValue;
                view.lblQuanTamIcon.TextColor = QuanTamColor(IsQuantam);
                view.lblQuanTamText.TextColor = QuanTamColor(IsQuantam);
            }
            else
            {
                view.lblQuanTamIcon.IsVisible = false;
                view.lblQuanTamText.IsVisible = false;
            }
        }

        /// <summary>
        /// Assigning any non-null command makes both QuanTam labels visible again, even after a
        /// null IsQuanTam hid them. Assigning null changes nothing.
        /// </summary>
        private static void QuanTamTappedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ChiTietVPTTView view = (ChiTietVPTTView)bindable;
            if (view is null) return;
            if (newValue != null)
            {
                view.lblQuanTamIcon.IsVisible = true;
                view.lblQuanTamText.IsVisible = true;
            }
        }

        /// <summary>
        /// Lifted comparisons on a null id are all false, so null falls through to ColorRed.
        /// Example: 9 gives ColorOrange, 15 gives ColorGreen, and 8 gives ColorRed.
        /// </summary>
        private static Color TinhTrangColor(long? tinhTrangID)
        {
            if (tinhTrangID == 1 || tinhTrangID == 6 || tinhTrangID == 7 || tinhTrangID == 14)
                return (Color)Application.Current.Resources["ColorBlue"];
            else if (tinhTrangID == 2 || tinhTrangID == 9)
                return (Color)Application.Current.Resources["ColorOrange"];
            else if (tinhTrangID == 3 || tinhTrangID == 4 || tinhTrangID == 5 || tinhTrangID == 10 || tinhTrangID == 15)
                return (Color)Application.Current.Resources["ColorGreen"];
            else
                return (Color)Application.Current.Resources["ColorRed"];
        }

        private static Color QuanTamColor(bool? isQuantam)
        {
            // A null value counts as false and gives White.
            return isQuantam == true ? Color.Yellow : Color.White;
        }
        #endregion

        #region Method
        private static string ImagevsVideoConverter(string url)
        {
            // Any occurrence of "mp4" in the URL matches, not only the extension; for example
            // "a/clip.mp4" returns "VideoClip.png". Callers check for null or empty before
            // calling.
            if (url.LastIndexOf("mp4") != -1)
                return "VideoClip.png";
            return url;
        }
        #endregion
        private void QuanTam_Tapped(object sender, EventArgs e)
        {
            // Runs the command with a null parameter, so the receiver must work out the item on
            // its own.
            if (QuanTamTapped != null)
                QuanTamTapped.Execute(null);
        }

        private void lblSoBB_XemTepTin_Tapped(object sender, EventArgs e)
        {
            // Each "view file" handler reads its path from the current ItemVPTTSource at tap time,
            // not from a copy taken when the item was assigned.
            string data = ItemVPTTSource?.FileBB;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(data))
                XemTapTinTapped.Execute(data);
        }

        private void lblBaoCaoSauXL_XemTepTin_Tapped(object sender, EventArgs e)
        {
            // Same rule as the SoBB handler: an empty or missing URLBaoCaoSauXL, or no command,
            // means the tap is ignored.
            string data = ItemVPTTSource?.URLBaoCaoSauXL;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(data))
                XemTapTinTapped.Execute(data);
        }

        private void lblSoQD_XemTepTin_Tapped(object sender, EventArgs e)
        {
            // The path passed is FileQD, the file that goes with the SoQD row.
            string data = ItemVPTTSource?.FileQD;
            if (XemTapTinTapped != null && !string.IsNullOrEmpty(data))
                XemTapTinTapped.Execute(data);
        }

        /// <summary>
        /// The media command receives the slot index (Vitri) and URL (Url), which its view models read by name. Slots 1, 2 and 3 map to
        /// indexes 0, 1 and 2.
        /// </summary>
        private void imgURL1_Tapped(object sender, EventArgs e)
        {
            // The original URL is passed here, not the placeholder, so the receiver gets the video
            // link itself.
            string data = ItemVPTTSource?.URL1;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(data))
            {
                var Param = new { Vitri = 0, Url = data };
                XemMediaTapped?.Execute(Param);
            }
        }

        private void imgURL2_Tapped(object sender, EventArgs e)
        {
            string data = ItemVPTTSource?.URL2;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(data))
            {
                // Slot 2 passes index 1.
                var Param = new { Vitri = 1, Url = data };
                XemMediaTapped?.Execute(Param);
            }
        }

        private void imgURL3_Tapped(object sender, EventArgs e)
        {
            string data = ItemVPTTSource?.URL3;
            if (XemMediaTapped != null && !string.IsNullOrEmpty(data))
            {
                // Slot 3 passes index 2.
                var Param = new { Vitri = 2, Url = data };
                XemMediaTapped?.Execute(Param);
            }
        }
    }
}
