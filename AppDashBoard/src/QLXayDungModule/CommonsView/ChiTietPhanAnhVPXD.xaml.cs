/*
 * A Xamarin.Forms view that displays one construction-violation report. Setting ItemVPTTSource
 * triggers a static callback that copies the report's fields into named XAML elements, shows or
 * hides sections, and creates child views for the record, on-site handling and decision sections.
 * The host supplies the file-opening commands (XemTapTinTapped and XemTapTinAlfrescoTapped), and
 * the tap handlers pass file paths to them. The callback reads XemTapTinAlfrescoTapped and
 * IsShowThongTinQD only at the moment the source changes, so changes made to them later do not
 * reach views that are already built.
 */
using FFImageLoading.Transformations;
using QLXayDungModule.Models;
using QLXayDungModule.Utils;
using ShareXayDung.Models;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietPhanAnhVPXD : ContentView
    {
        /// <summary>
        /// Uses one-way binding with a null default. Every change is routed to
        /// ItemVPTTSourcePropertyChanged, and that callback is what fills the whole view.
        /// </summary>
        public static BindableProperty ItemVPTTSourceProperty = BindableProperty.Create("ItemVPTTSource", typeof(PhanAnhVPXD_ChiTiet_Result), typeof(ChiTietPhanAnhVPXD), null, BindingMode.OneWay, null, ItemVPTTSourcePropertyChanged);

        public PhanAnhVPXD_ChiTiet_Result ItemVPTTSource
        {
            get => (PhanAnhVPXD_ChiTiet_Result)GetValue(ItemVPTTSourceProperty);
            set => SetValue(ItemVPTTSourceProperty, value);
        }

        public static readonly BindableProperty XemTapTinTappedProperty = BindableProperty.Create(nameof(XemTapTinTapped), typeof(ICommand), typeof(ChiTietPhanAnhVPXD));
        public ICommand XemTapTinTapped
        {
            get => (ICommand)GetValue(XemTapTinTappedProperty);
            set => SetValue(XemTapTinTappedProperty, value);
        }

        public static readonly BindableProperty XemTapTinAlfrescoTappedProperty = BindableProperty.Create(nameof(XemTapTinAlfrescoTapped), typeof(ICommand), typeof(ChiTietPhanAnhVPXD));
        public ICommand XemTapTinAlfrescoTapped
        {
            get => (ICommand)GetValue(XemTapTinAlfrescoTappedProperty);
            set => SetValue(XemTapTinAlfrescoTappedProperty, value);
        }

        /// <summary>
        /// Defaults to true. It is only read inside the source-changed callback, so changing it
        /// later does not add or remove the decision section until a new source is assigned.
        /// </summary>
        public static readonly BindableProperty IsShowThongTinQDProperty = BindableProperty.Create(nameof(IsShowThongTinQD), typeof(bool), typeof(ChiTietPhanAnhVPXD), true);
        public bool IsShowThongTinQD
        {
            get => (bool)GetValue(IsShowThongTinQDProperty);
            set => SetValue(IsShowThongTinQDProperty, value);
        }

        public ChiTietPhanAnhVPXD()
        {
            // The resource is assigned before InitializeComponent so that XAML lookups of
            // ColorTransparentBlack can find it while the page loads. The alpha of 125 out of 255
            // makes a dark grey at roughly half opacity.
            this.Resources["ColorTransparentBlack"] = Color.FromRgba(33, 33, 33, 125);
            InitializeComponent();
        }

        /// <summary>
        /// Ignores a null value and any value that is not a PhanAnhVPXD_ChiTiet_Result, which
        /// leaves the previous content on screen. In other cases each section is decided by whether
        /// its date field or list is present.
        /// </summary>
        private static void ItemVPTTSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ChiTietPhanAnhVPXD && newValue != null)
            {
                var itemNewValue = newValue as PhanAnhVPXD_ChiTiet_Result;

                if (itemNewValue != null)
                {
                    // ThoiGianPhanAnh is formatted without a null check, so the reporting time
                    // always appears as "HH:mm dd/MM/yyyy". The image takes the first URL in
                    // ListURLFilePhanAnh, or null if the list is empty.
                    var ngayThongBao = itemNewValue.ThoiGianPhanAnh;
                    // Starts as false and becomes true when any one of three handling entries
                    // (transfer, response or spam handling) is present. The final value decides
                    // whether frameXuLy is shown.
                    bool isVisibleXuLy = false;

                    (bindable as ChiTietPhanAnhVPXD).imgURL.Source = itemNewValue.ListURLFilePhanAnh.FirstOrDefault();
                    (bindable as ChiTietPhanAnhVPXD).lblViTri.Text = itemNewValue.ViTri;
                    (bindable as ChiTietPhanAnhVPXD).lblThoiGian.Text = ngayThongBao.ToString("HH:mm dd/MM/yyyy");

                    (bindable as ChiTietPhanAnhVPXD).lblLoaiPhanAnh.Text = itemNewValue.TenLoaiViPham;
                    (bindable as ChiTietPhanAnhVPXD).lblLoaiPhanAnh.TextColor = ColorCommand.LoaiViPhamByMaLoai(itemNewValue.MaLoaiViPham);

                    (bindable as ChiTietPhanAnhVPXD).lblTinhTrang.Text = itemNewValue.TenTinhTrang;
                    (bindable as ChiTietPhanAnhVPXD).lblTinhTrang.TextColor = ColorCommand.TinhTrangByID(itemNewValue.TinhTrangID);

                    // The reporter's name and its icon are only set visible when the text is
                    // non-empty.
                    if (!string.IsNullOrEmpty(itemNewValue.ThongTinNguoiPhanAnh))
                    {
                        (bindable as ChiTietPhanAnhVPXD).lblThongTinNguoiPhanAnh.Text = itemNewValue.ThongTinNguoiPhanAnh;

                        (bindable as ChiTietPhanAnhVPXD).iconThongTinNguoiPhanAnh.IsVisible = true;
                        (bindable as ChiTietPhanAnhVPXD).lblThongTinNguoiPhanAnh.IsVisible = true;
                    }

                    if (!string.IsNullOrEmpty(itemNewValue.NoiDungPhanAnh))
                    {
                        (bindable as ChiTietPhanAnhVPXD).lblNoiDung.Text = itemNewValue.NoiDungPhanAnh;

                        (bindable as ChiTietPhanAnhVPXD).lblNoiDung.IsVisible = true;
                    }

                    // A non-null permit date is the signal that permit data exists. When it does,
                    // the permit frame is shown and the number, investor, date ("dd/MM/yyyy") and
                    // address are filled in.
                    if (itemNewValue.NgayCap != null)
                    {
                        (bindable as ChiTietPhanAnhVPXD).frameThongTinGiayPhep.IsVisible = true;

                        (bindable as ChiTietPhanAnhVPXD).spanSoGiayPhep.Text = itemNewValue.SoGiayPhep;
                        (bindable as ChiTietPhanAnhVPXD).spanChuDauTu.Text = itemNewValue.ChuDauTu;
                        (bindable as ChiTietPhanAnhVPXD).spanNgayCapPhep.Text = itemNewValue.NgayCap?.ToString("dd/MM/yyyy");
                        (bindable as ChiTietPhanAnhVPXD).spanDiaChiGiayPhep.Text = itemNewValue.DiaChi;
                    }

                    // Each source change builds a new record view and replaces the content of
                    // contentViewLapBB. When there is no record date the frame is hidden.
                    if (itemNewValue.NgayLapBB != null)
                    {
                        var viewLapBB = new ViewThongTinLapBienBan();

                        // Takes the command value that is current at this moment, so the host's
                        // Alfresco command needs to be bound before the source is set.
                        viewLapBB.XemTapTinCommand = (bindable as ChiTietPhanAnhVPXD).XemTapTinAlfrescoTapped;

                        (bindable as ChiTietPhanAnhVPXD).contentViewLapBB.Content = viewLapBB;

                        // The child view receives only the record fields, copied into a new
                        // ThongTinXuLyPhanAnh.
                        viewLapBB.ItemView = new ThongTinXuLyPhanAnh()
                        {
                            SoBB = itemNewValue.SoBB,
                            SufixSoBB = itemNewValue.SufixSoBB,
                            NoiDungXuLyBB = itemNewValue.NoiDungXuLyBB,
                            NguoiXuLyBB = itemNewValue.NguoiXuLyBB,
                            NgayLapBB = itemNewValue.NgayLapBB,
                            FileBB = itemNewValue.FileBB,
                        };

                        (bindable as ChiTietPhanAnhVPXD).frameLapBB.IsVisible = true;
                    }
                    else
                    {
                        (bindable as ChiTietPhanAnhVPXD).frameLapBB.IsVisible = false;
                    }

                    // Works the same way as the record section, but a non-null NgayXLTaiCho gates
                    // it and only the on-site handling fields are copied.
                    if (itemNewValue.NgayXLTaiCho != null)
                    {
                        var viewXuLyTaiCho = new ViewThongTinLapXuLyTaiCho();

                        viewXuLyTaiCho.XemTapTinCommand = (bindable as ChiTietPhanAnhVPXD).XemTapTinAlfrescoTapped;

                        (bindable as ChiTietPhanAnhVPXD).contentViewXLTaiCho.Content = viewXuLyTaiCho;

                        viewXuLyTaiCho.ItemView = new ThongTinXuLyPhanAnh()
                        {
                            NoiDungXLTaiCho = itemNewValue.NoiDungXLTaiCho,
                            NguoiXLTaiCho = itemNewValue.NguoiXLTaiCho,
                            NgayXLTaiCho = itemNewValue.NgayXLTaiCho,
                            FileXLTaiCho = itemNewValue.FileXLTaiCho,
                        };

                        (bindable as ChiTietPhanAnhVPXD).frameXLTaiCho.IsVisible = true;
                    }
                    else
                    {
                        (bindable as ChiTietPhanAnhVPXD).frameXLTaiCho.IsVisible = false;
                    }

                    // With a null list, ?.Count gives null and null > 0 is false, so the frame is
                    // hidden. It is shown only when the list has at least one decision and
                    // IsShowThongTinQD is true.
                    if (itemNewValue.ListThongTinQuyetDinh?.Count > 0 && (bindable as ChiTietPhanAnhVPXD).IsShowThongTinQD)
                    {
                        var viewLapQuyetDinh = new ViewThongTinLapQuyetDinh();

                        viewLapQuyetDinh.XemTapTinCommand = (bindable as ChiTietPhanAnhVPXD).XemTapTinAlfrescoTapped;

                        (bindable as ChiTietPhanAnhVPXD).contentViewLapQD.Content = viewLapQuyetDinh;

                        // The child view gets the decision list object itself, not a copy.
                        viewLapQuyetDinh.ItemView = itemNewValue.ListThongTinQuyetDinh;

                        (bindable as ChiTietPhanAnhVPXD).frameLapQD.IsVisible = true;
                    }
                    else
                    {
                        (bindable as ChiTietPhanAnhVPXD).frameLapQD.IsVisible = false;
                    }

                    // The header reads "Chuyển BB: <person> ( HH:mm dd/MM/yyyy )". If the person
                    // is null, string concatenation leaves an empty gap.
                    if (itemNewValue.NgayChuyenBB != null)
                    {
                        (bindable as ChiTietPhanAnhVPXD).lblChuyenBB.Text = "Chuyển BB: " + itemNewValue.NguoiChuyenBB + " ( " + itemNewValue.NgayChuyenBB?.ToString("HH:mm dd/MM/yyyy") + " )";
                        (bindable as ChiTietPhanAnhVPXD).lblNoiDungChuyenBB.Text = itemNewValue.NoiDungChuyenBB;

                        (bindable as ChiTietPhanAnhVPXD).lblNoiDungChuyenBB.IsVisible = true;
                        (bindable as ChiTietPhanAnhVPXD).lblChuyenBB.IsVisible = true;
                        // Counts toward showing the shared handling frame.
                        isVisibleXuLy = true;
                    }

                    // Uses the same header pattern as the transfer entry, filled with the
                    // responder and response time.
                    if (itemNewValue.NgayPhanHoi != null)
                    {
                        (bindable as ChiTietPhanAnhVPXD).lblPhanHoi.Text = "Xử lý phản hồi: " + itemNewValue.NguoiPhanHoi + " ( " + itemNewValue.NgayPhanHoi?.ToString("HH:mm dd/MM/yyyy") + " )";
                        (bindable as ChiTietPhanAnhVPXD).lblNoiDungPhanHoi.Text = itemNewValue.NoiDungPhanHoi;

                        (bindable as ChiTietPhanAnhVPXD).lblNoiDungPhanHoi.IsVisible = true;
                        (bindable as ChiTietPhanAnhVPXD).lblPhanHoi.IsVisible = true;
                        isVisibleXuLy = true;
                    }

                    // Uses the same header pattern again, filled with the spam-handling person and
                    // time.
                    if (itemNewValue.NgayXLTinRac != null)
                    {
                        (bindable as ChiTietPhanAnhVPXD).lblXLTinRac.Text = "Xử lý tin rác: " + itemNewValue.NguoiXLTinRac + " ( " + itemNewValue.NgayXLTinRac?.ToString("HH:mm dd/MM/yyyy") + " )";
                        (bindable as ChiTietPhanAnhVPXD).lblNoiDungXLTinRac.Text = itemNewValue.NoiDungXLTinRac;

                        (bindable as ChiTietPhanAnhVPXD).lblNoiDungXLTinRac.IsVisible = true;
                        (bindable as ChiTietPhanAnhVPXD).lblXLTinRac.IsVisible = true;
                        isVisibleXuLy = true;
                    }

                    (bindable as ChiTietPhanAnhVPXD).frameXuLy.IsVisible = isVisibleXuLy;
                }
            }
        }

        /// <summary>
        /// Opens the report's own attachment through XemTapTinTapped. Nothing happens when no
        /// source is set, no command is bound or the URL is empty.
        /// </summary>
        private void XemTepTinPhanAnh_Tapped(object sender, EventArgs e)
        {
            if (ItemVPTTSource == null)
                return;

            var filePath = ItemVPTTSource.UrlFilePhanAnh;

            if (XemTapTinTapped != null && !string.IsNullOrEmpty(filePath))
            {
                XemTapTinTapped.Execute(filePath);
            }
        }

        /// <summary>
        /// Sends the record file path to the Alfresco command. Nothing happens if the command is
        /// unbound or the path is empty.
        /// </summary>
        private void lblSoBB_XemTepTin_Tapped(object sender, EventArgs e)
        {
            var filePath = ItemVPTTSource.FileBB;

            if (XemTapTinAlfrescoTapped != null && !string.IsNullOrEmpty(filePath))
            {
                XemTapTinAlfrescoTapped.Execute(filePath);
            }
        }
        /// <summary>
        /// Sends the on-site handling file path to the Alfresco command. The skip conditions match
        /// the record handler.
        /// </summary>
        private void lblXLTaiCho_XemTepTin_Tapped(object sender, EventArgs e)
        {
            var filePath = ItemVPTTSource.FileXLTaiCho;

            if (XemTapTinAlfrescoTapped != null && !string.IsNullOrEmpty(filePath))
            {
                XemTapTinAlfrescoTapped.Execute(filePath);
            }
        }
        /// <summary>
        /// Takes the path from the tap gesture's CommandParameter and converts it to a string. This
        /// lets one handler serve any element that supplies its own file path.
        /// </summary>
        private void XemTapTinAlfresco_Tapped(object sender, EventArgs e)
        {
            var filePath = ((TappedEventArgs)e).Parameter.ToString();

            if (XemTapTinAlfrescoTapped != null && !string.IsNullOrEmpty(filePath))
            {
                XemTapTinAlfrescoTapped.Execute(filePath);
            }
        }
    }
}
