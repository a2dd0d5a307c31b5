using System;
using System.Collections.Generic;

namespace AppDashBoard.Models.Main
{
    /// <summary>
    /// Plain data shape for one incoming document; property names are matched to JSON keys, so
    /// renaming a property breaks deserialization unless a mapping is added.
    /// </summary>
    public class listDocument
    {
        public long id { get; set; }
        public string type { get; set; }
        public string subject { get; set; }
        public string docType { get; set; }
        public string pubOrgName { get; set; }
        public string docTypeId { get; set; }
        public string docNum { get; set; }
        public string docDate { get; set; }
        public string attachFiles { get; set; }
        /// <summary>
        /// Holds the structured attachment list, while attachFiles keeps the raw string form;
        /// either may be null when the payload omits it.
        /// </summary>
        public List<attachFileEntryDTOS> attachFileEntryDTOS { get; set; }
        public string processList { get; set; }
        public string receiveDate { get; set; }
    }
    public class attachFileEntryDTOS
    {
        public string url { get; set; }
        public string title { get; set; }
        public string uuid { get; set; }
        public string groupid { get; set; }
        public string companyid { get; set; }
        public string fileentryid { get; set; }
        public string userid { get; set; }
    }
    /// <summary>
    /// Per-violation-type counts split two ways, overdue versus still in time, for two stages
    /// marked BB and QD.
    /// </summary>
    public class TinNongTong
    {
        public long LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
        public int QuaHanBB { get; set; }
        public int ConhanBB { get; set; }
        public int QuaHanQD { get; set; }
        public int ConhanQD { get; set; }
    }

    public class VP_DM_LinhVuc
    {
        public int LinhVucID { get; set; }
        public string MaLinhVuc { get; set; }
        public string TenLinhVuc { get; set; }
    }
    /// <summary>
    /// Row model for a complaint list; only the display-state members raise change notifications,
    /// so the screen updates live only when those change.
    /// </summary>
    public class TinNongList : ObservableProperty
    {
        public string tenToChucXuLy { get; set; }
        public string tenNguon { get; set; }
        public string thongDiepPhanAnhId { get; set; }
        public string ngayNhan { get; set; }
        public string ngayXuLy { get; set; }
        public string tenTrangThai { get; set; }
        public string ngayNhap { get; set; }
        public string mucDo { get; set; }
        public string nguoiPhanAnh { get; set; }
        public string noiDungPhanAnh { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null, so a bound label shows nothing before a
        /// shortened text is assigned.
        /// </summary>
        private string _noiDungRutGon = "";
        /// <summary>
        /// The string passed to OnPropertyChanged must equal the property name exactly, or bindings
        /// on this property never refresh.
        /// </summary>
        public string noiDungRutGon { get { return _noiDungRutGon; } set { _noiDungRutGon = value; OnPropertyChanged("noiDungRutGon"); } }
        private string _isText;
        public string IsText { get { return _isText; } set { _isText = value; OnPropertyChanged("IsText"); } }
        public string linhVuc { get; set; }
        private bool _isShowButton;
        /// <summary>
        /// Raises a notification on every set, even when the value is unchanged, unlike the
        /// SetProperty members elsewhere.
        /// </summary>
        public bool IsShowButton
        {
            get { return _isShowButton; }
            set
            {
                _isShowButton = value;
                OnPropertyChanged("IsShowButton");
            }
        }
    }

    /// <summary>
    /// Detail view of one complaint; NoiDungRutGon, TextSeeMore and IsSeeMore carry the expand and
    /// collapse state, while the other fields stay fixed after loading.
    /// </summary>
    public class ChiTietTinNongModel : ObservableProperty
    {

        public string ngayXacNhanHoanThanh { get; set; }
        public string tenNguon { get; set; }
        public string hanXuLy { get; set; }
        public string trangThai { get; set; }
        public string ngayPhanAnh { get; set; }
        public string mucDo { get; set; }
        public string nguoiPhanAnh { get; set; }
        public string diaChiNguoiPhanAnh { get; set; }
        public string noiDungPhanAnh { get; set; }
        /// <summary>
        /// Unlike the list model, this starts as null, so bindings see null until a value is set.
        /// </summary>
        private string _noiDungRutGon;
        public string NoiDungRutGon { get { return _noiDungRutGon; } set { _noiDungRutGon = value; OnPropertyChanged("NoiDungRutGon"); } }
        public string ngayTiepNhan { get; set; }
        public string linhVuc { get; set; }
        private string _textSeeMore;
        public string TextSeeMore
        {
            get { return _textSeeMore; }
            set
            {
                _textSeeMore = value;
                OnPropertyChanged("TextSeeMore");
            }
        }

        private bool _isSeeMore;
        public bool IsSeeMore
        {
            get { return _isSeeMore; }
            set
            {
                _isSeeMore = value;
                OnPropertyChanged("IsSeeMore");
            }
        }
        public List<fileDinhKems> fileDinhKems { get; set; }
    }
    public class fileDinhKems
    {
        public string tenFile { get; set; }
        public string url { get; set; }
    }
    /// <summary>
    /// Groups three statistic lists; each setter goes through SetProperty, so replacing a whole
    /// list notifies the screen, but changing items inside a list does not.
    /// </summary>
    public class ThongKeVPTT_TongHop : ObservableProperty
    {
        private List<ThongKeVPTT_LoaiViPham> _loaiViPham;
        private List<ThongKeVPTT_DonVi> _donVi;
        private List<ThongKeVPTT_PhanAnh> _phanAnh;

        public List<ThongKeVPTT_LoaiViPham> LoaiViPham
        {
            get { return _loaiViPham; }
            set { SetProperty(ref _loaiViPham, value); }
        }

        public List<ThongKeVPTT_DonVi> DonVi
        {
            get { return _donVi; }
            set { SetProperty(ref _donVi, value); }
        }
        public List<ThongKeVPTT_PhanAnh> PhanAnh
        {
            get { return _phanAnh; }
            set { SetProperty(ref _phanAnh, value); }
        }
    }

    public class ThongKeVPTT_DonVi
    {
        public string UserName { get; set; }
        public string FullName { get; set; }
        public int QuaHan { get; set; }
        public int ConHan { get; set; }
        public string PhuongTo { get; set; }
        public string userName_Active { get; set; }
    }
    public class ThongKeVPTT_LoaiViPham
    {
        public long LoaiViPhamId { get; set; }
        public string TenLoaiViPham { get; set; }
        /// <summary>
        /// These counts are long here while TinNongTong uses int for the same kind of values; keep
        /// each type wide enough for its payload.
        /// </summary>
        public long QuaHanBb { get; set; }
        public long ConHanBb { get; set; }
        public long QuaHanQd { get; set; }
        public long ConhanQd { get; set; }
        public string userName_Active { get; set; }
    }
    public class ThongKeVPTT_PhanAnh
    {
        public long ID { get; set; }
        public long STT { get; set; }
        public string TenDonVi { get; set; }
        public int intPhanAnh { get; set; }
        public int ConHan { get; set; }
        public int QuaHan { get; set; }
        public string userName_Active { get; set; }
    }

    /// <summary>
    /// STT and the dates are nullable, so rows with missing values still deserialize; formatting
    /// code must handle null.
    /// </summary>
    public class ThongKeVPTT_List
    {
        public long? STT { get; set; }
        public long ViPhamID { get; set; }
        public string SoNha { get; set; }
        public string TenPhuong { get; set; }
        public string TenDuong { get; set; }
        public string TenQuan { get; set; }
        public string ViTri { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public DateTime? ThoiGianPhanAnh { get; set; }
        public string TenLoaiViPham { get; set; }
        public string NoiDungXuLy { get; set; }
        public string TenDonViXuLy { get; set; }
        public string SoBB { get; set; }
        public DateTime? NgayLapBB { get; set; }
        public string FileBB { get; set; }
        public string SoQD { get; set; }
        public DateTime? NgayLapQD { get; set; }
        public string FileQD { get; set; }
        public string NguoiPhanAnh { get; set; }
        public string EmailNguoiPhanAnh { get; set; }
        public string DienThoaiNguoiPhanAnh { get; set; }
        public string URL1 { get; set; }
        public string URL2 { get; set; }
        public string URL3 { get; set; }
        public string TenChuViPham { get; set; }
        public int? TinhTrangID { get; set; }
        public string TenTinhTrang { get; set; }
        public string URLBaoCaoSauXL { get; set; }
        public string NoiDungBaoCaoSauXL { get; set; }
        public string TenNguoiBaoCao { get; set; }
    }
    public class ThongKeVPTT_Detail
    {
        public long ViPhamID { get; set; }
        public string SoNha { get; set; }
        public long? PhuongID { get; set; }
        public string TenPhuong { get; set; }
        public long? DuongID { get; set; }
        public string TenDuong { get; set; }
        public string TenQuan { get; set; }
        public string ViTri { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public DateTime? ThoiGianPhanAnh { get; set; }
        /// <summary>
        /// Typed as string here even though the list models carry violation type ids as numbers;
        /// convert with care when comparing.
        /// </summary>
        public string LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
        public string NoiDungXuLy { get; set; }
        public string TenDonViXuLy { get; set; }
        public string SoBB { get; set; }
        public DateTime? NgayLapBB { get; set; }
        public string FileBB { get; set; }
        public string SoQD { get; set; }
        public DateTime? NgayLapQD { get; set; }
        public string FileQD { get; set; }
        public string NguoiPhanAnh { get; set; }
        public string EmailNguoiPhanAnh { get; set; }
        public string DienThoaiNguoiPhanAnh { get; set; }
        public string URL1 { get; set; }
        public string URL2 { get; set; }
        public string URL3 { get; set; }
        public string TenChuViPham { get; set; }
        public int? TinhTrangID { get; set; }
        public string TenTinhTrang { get; set; }
        /// <summary>
        /// Coordinates arrive as strings and must be parsed before any map use; they may be null or
        /// empty.
        /// </summary>
        public string GPS_lat { get; set; }
        public string GPS_lng { get; set; }
        public string URLBaoCaoSauXL { get; set; }
        public string NoiDungBaoCaoSauXL { get; set; }
        public string TenNguoiBaoCao { get; set; }
        public DateTime? NgayBaoCaoSauXL { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public DateTime? ThoiGianPhanHoi { get; set; }
        public string NoiDungChuyen { get; set; }
        public DateTime? ThoiGianChuyen { get; set; }
        public string NguoiPhanHoi { get; set; }
        public string NoiDungChuyenQuyetDinh { get; set; }
        public string NguoiChuyen { get; set; }
        public int SoLuotLike { get; set; }
        public bool QuanTam { get; set; }
    }
    public class PhanAnhVP
    {
        public int conhan { get; set; }
        public int quahan { get; set; }
        public int tong { get; set; }
    }
    public class LstphanAnhVPByDonVi
    {
        public int stt { get; set; }
        public int id { get; set; }
        public string tenDonVi { get; set; }
        public int intPhanAnh { get; set; }
        public int conHan { get; set; }
        public int quaHan { get; set; }
    }
    /// <summary>
    /// Wraps a total summary and its per-unit breakdown; either part may be null if the response
    /// omits it.
    /// </summary>
    public class PhanAnhViPhamTong
    {
        public PhanAnhVP phanAnhVP { get; set; }
        public List<LstphanAnhVPByDonVi> lstphanAnhVPByDonVi { get; set; }
    }
}
