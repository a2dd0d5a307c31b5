/*
 * Data-only classes whose values are set from outside and read back; apart from property-change
 * calls, none of them computes anything. Several classes describe overlapping records with
 * different member types or casing, so copying between them needs explicit conversion. For
 * example, LoaiViPhamID is long in one class, int in another and string in a third. Classes
 * deriving from ObservableProperty call SetProperty or OnPropertyChanged only in the properties
 * written with a backing field, and their auto-properties make no such call. Nesting is by
 * reference: ListGroupLoai holds a List of ListLoai, and PhanAnhClass holds one ViPhamDetail plus
 * a collection of PhananhViPham.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace AppDashBoard.Models
{
    /// <summary>
    /// Item record held inside ListGroupLoai.listLoai; parentID and thuTu are stored as given, and
    /// nothing here orders or links items by them.
    /// </summary>
    public class ListLoai
    {
        public int id { get; set; }
        public string tenLoaiTK { get; set; }
        /// <summary>
        /// Typed as object rather than string, so the assigned value is kept without conversion and
        /// callers must check its runtime type before treating it as text.
        /// </summary>
        public object url { get; set; }
        public int parentID { get; set; }
        public int thuTu { get; set; }
    }

    /// <summary>
    /// Group that owns a list of ListLoai items; only IsVisible goes through SetProperty, so
    /// changes to the other members after binding are not announced.
    /// </summary>
    public class ListGroupLoai : ObservableProperty
    {
        private bool _isVisible;
        public int id { get; set; }
        public string tenLoaiTK { get; set; }
        public int thuTu { get; set; }
        /// <summary>
        /// A plain List, so adding or removing items in place raises no collection notification; it
        /// stays null until assigned.
        /// </summary>
        public List<ListLoai> listLoai { get; set; }
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                // The backing field is passed by ref, so the stored value is updated inside
                // SetProperty rather than by an assignment here.
                SetProperty(ref _isVisible, value);
            }
        }
    }
    
    public class ListChucNangVPTT
    {
        public int ID { get; set; }
        public string UrlImage { get; set; }
        public string Ten { get; set; }
        public string Detail { get; set; }
        /// <summary>
        /// Holds a Type, not an instance; nothing in this class creates an object from it, so
        /// whoever consumes the entry must do that.
        /// </summary>
        public Type Navigation { get; set; }
    }

    public class ListDuong
    {
        public int ID { get; set; }
        public int DuongID { get; set; }
        public string TenDuong { get; set; }
    }

    public class ListPhuong
    {
        public int ID { get; set; }
        public int PhuongID { get; set; }
        public string TenPhuong { get; set; }
        public string MaPhuongXa { get; set; }
        public string MaPhuong { get; set; }
    }

    /// <summary>
    /// Carries a raw Json string next to two collections of the same element type; the class does
    /// not keep the string and the collections in step.
    /// </summary>
    public class GeoLocationReciveClass
    {
        public int ID { get; set; }
        public string Json { get; set; }
        public ObservableCollection<GeoLocationRecive> ListDuongPhuong { get; set; }
        public ObservableCollection<GeoLocationRecive> ListDuongPhuongNew { get; set; }
    }
    public class GeoLocationRecive
    {
        public int Id { get; set; }
        public int DuongID { get; set; }
        public string TenDuong { get; set; }
        /// <summary>
        /// MaPhuong is an int here while ListPhuong stores MaPhuong and MaPhuongXa as strings, so
        /// moving values between the two needs parsing or formatting.
        /// </summary>
        public int MaPhuong { get; set; }
        /// <summary>
        /// ChonTenDuong and ChonDuongID are separate from TenDuong and DuongID; setting one pair
        /// leaves the other unchanged.
        /// </summary>
        public string ChonTenDuong { get; set; }
        public int ChonDuongID { get; set; }   
    }
    public class LoaiPhanAnhDoThi
    {
        /// <summary>
        /// LoaiViPhamID is long here, int in ListLoaiViPham and string in BaoCaoViPhamModel, so
        /// copying it across these classes needs an explicit conversion.
        /// </summary>
        public long LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
        public string ToaDoHinh1 { get; set; }
        public string ToaDoHinh2 { get; set; }
    }
    /// <summary>
    /// Color, ColorTextHanhVi, Icon and IsSelected call OnPropertyChanged on every set, even when
    /// the new value equals the old one; the remaining members are plain auto-properties.
    /// </summary>
    public class ListLoaiViPham : ObservableProperty
    {
        public int ID { get; set; }
        public int LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
        public string ToaDoHinh1 { get; set; }
        public string ToaDoHinh2 { get; set; }
        /// <summary>
        /// Color is a string starting as "White", unlike ColorTextHanhVi, which holds a
        /// Xamarin.Forms Color, so anything bound to Color receives text.
        /// </summary>
        private string _color = "White";
        public string LoaiPADT { get; set; }
        public string MaLoaiViPham { get; set; }

        public string Color
        {
            get { return _color; }
            set
            {
                _color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        private Color _colorTextHanhVi;
        public Color ColorTextHanhVi
        {
            get { return _colorTextHanhVi; }
            set
            {
                _colorTextHanhVi = value;
                OnPropertyChanged(nameof(ColorTextHanhVi));
            }
        }

        /// <summary>
        /// The backing store is itself a private auto-property; it acts as a field because only the
        /// Icon accessors touch it.
        /// </summary>
        private string _icon { get; set; }
        public string Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        private bool _isSelected;
        /// <summary>
        /// IsSelected is only stored and announced; nothing here clears the flag on other entries
        /// when one is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
    /// <summary>
    /// Every member is a string or a nullable value except PhuongID and DuongID, which read 0 when
    /// never set.
    /// </summary>
    public class BaoCaoViPhamModel
    {
        public string SoNha { get; set; }
        public string ToKhom { get; set; }
        public int PhuongID { get; set; }
        public string TenPhuong { get; set; }
        public int DuongID { get; set; }
        public string TenDuong { get; set; }
        public string GPS_lat { get; set; }
        public string GPS_lng { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public string LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
        public string NguoiPhanAnh { get; set; }
        public string EmailNguoiPhanAnh { get; set; }
        public string DienThoaiNguoiPhanAnh { get; set; }
        /// <summary>
        /// The three URL slots pair by number with NgayURL1, NgayURL2 and NgayURL3; nothing but
        /// that numbering ties a URL to its date.
        /// </summary>
        public string URL1 { get; set; }
        public string URL2 { get; set; }
        public string URL3 { get; set; }
        public string Imei { get; set; }
        public string Platform { get; set; }
        /// <summary>
        /// Nullable, so an unset value stays null and is distinct from false.
        /// </summary>
        public bool? IsAlbum { get; set; }
        public string ViTriLocation { get; set; }
        public string LoaiPhanAnh { get; set; }
        public long? LinhVucID { get; set; }
        public DateTime? NgayURL1 { get; set; }
        public DateTime? NgayURL2 { get; set; }
        public DateTime? NgayURL3 { get; set; }
    }
    /// <summary>
    /// Pairs a long ID and a message with a list of token strings; Tokens is null until assigned.
    /// </summary>
    public class SauKhiGuiBaoCao
    {
        public long ID { get; set; }
        public string ThongBao { get; set; }
        public List<string> Tokens { get; set; }
    }
    /// <summary>
    /// Nearly every value is nullable; CheckSoBB, CheckSoQD, IsXuLyLai and PhanAnhHoSoId are not,
    /// so they read false or 0 when absent.
    /// </summary>
    public class ListTraCuuViPham
    {
        public int? STT { get; set; }
        public Int64? ViPhamID { get; set; }
        public string SoNha { get; set; }
        public string TenPhuong { get; set; }
        public string TenDuong { get; set; }
        public string TenQuan { get; set; }
        public string ViTri { get; set; }
        public string GPS_lat { get; set; }
        public string GPS_lng { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public DateTime? ThoiGianPhanAnh { get; set; }
        public string TenLoaiViPham { get; set; }
        public string LoaiViPhamID { get; set; }
        public string MaLoaiViPham { get; set; }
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
        public long? TinhTrangID { get; set; }
        public string TenTinhTrang { get; set; }
        public string URLBaoCaoSauXL { get; set; }
        public string NoiDungBaoCaoSauXL { get; set; }
        public string TenNguoiBaoCao { get; set; }
        public string LoaiPADT { get; set; }
        public int? SoLuotLike { get; set; }
        public bool CheckSoBB { get; set; }
        public bool CheckSoQD { get; set; }
        public string NoiDungPhanAnh_NguoiDan { get; set; }
        public int PhanAnhHoSoId { get; set; }
        public bool IsXuLyLai { get; set; }
        public string NoiDungXuLyLai { get; set; }
        public DateTime? ThoiGianChuyen { get; set; }
        public string NguoiChuyen { get; set; }
        public string NoiDungChuyen { get; set; }
        public DateTime? ThoiGianPhanHoi { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public string NguoiPhanHoi { get; set; }
    }
    /// <summary>
    /// Two long counters held side by side; neither is derived from the other here.
    /// </summary>
    public class HanXuLyObject
    {
        public long QuaHan { get; set; }
        public long ConHan { get; set; }
    }
    /// <summary>
    /// Only SoBB, NgayLapBB, SoQD and NgayLapQD call OnPropertyChanged, so changes to any other
    /// member after binding are not announced.
    /// </summary>
    public class ViPhamDetail : ObservableProperty
    {
        public long? ViPhamID { get; set; }
        public string SoNha { get; set; }
        public int? PhuongID { get; set; }
        public string TenPhuong { get; set; }
        public int? DuongID { get; set; }
        public string TenDuong { get; set; }
        public string TenQuan { get; set; }
        public string ViTri { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public DateTime? ThoiGianPhanAnh { get; set; }
        public string LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
        public string NoiDungXuLy { get; set; }
        public string TenDonViXuLy { get; set; }
        /// <summary>
        /// Private auto-properties serve as backing stores for the four notifying properties in
        /// this class.
        /// </summary>
        private string _soBB { get; set; }
        public string SoBB
        {
            get
            {
                return _soBB;
            }
            set
            {
                _soBB = value;
                OnPropertyChanged(nameof(SoBB));
            }
        }

        private DateTime? _ngayLapBB { get; set; }
        public DateTime? NgayLapBB
        {
            get
            {
                return _ngayLapBB;
            }
            set
            {
                _ngayLapBB = value;
                OnPropertyChanged(nameof(NgayLapBB));
            }
        }

        public string FileBB { get; set; }

        private string _soQD { get; set; }
        public string SoQD
        {
            get
            {
                return _soQD;
            }
            set
            {
                _soQD = value;
                OnPropertyChanged(nameof(SoQD));
            }
        }

        private DateTime? _ngayLapQD { get; set; }
        public DateTime? NgayLapQD
        {
            get
            {
                return _ngayLapQD;
            }
            set
            {
                _ngayLapQD = value;
                OnPropertyChanged(nameof(NgayLapQD));
            }
        }

        public string FileQD { get; set; }
        public string NguoiPhanAnh { get; set; }
        public string EmailNguoiPhanAnh { get; set; }
        public string DienThoaiNguoiPhanAnh { get; set; }
        public string URL1 { get; set; }
        public string URL2 { get; set; }
        public string URL3 { get; set; }
        public string TenChuViPham { get; set; }
        public long? TinhTrangID { get; set; }
        public string TenTinhTrang { get; set; }
        public string GPS_lat { get; set; }
        public string GPS_lng { get; set; }
        public string URLBaoCaoSauXL { get; set; }
        public string NoiDungBaoCaoSauXL { get; set; }
        public string TenNguoiBaoCao { get; set; }
        public DateTime? NgayBaoCaoSauXL { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public DateTime? ThoiGianPhanHoi { get; set; }
        public string NoiDungChuyenQuyetDinh { get; set; }
        public DateTime? ThoiGianChuyen { get; set; }
        public string NguoiPhanHoi { get; set; }
        public string NguoiChuyen { get; set; }
        public int? SoLuotLike { get; set; }
        public bool QuanTam { get; set; }
        /// <summary>
        /// LinhVucID is int? here but long? in BaoCaoViPhamModel, so values crossing between them
        /// need a cast.
        /// </summary>
        public int? LinhVucID { get; set; }
        public string TenLinhVuc { get; set; }
        /// <summary>
        /// A non-nullable int, so a missing value reads 0 rather than null.
        /// </summary>
        public int phanAnhHoSoID { get; set; }
        public string NoiDungChuyen { get; set; }
    }
    public class XuLyBaoCao
    {
        public long Id { get; set; }
        public string UserName { get; set; }
        public string Token { get; set; }
        public string ViTri { get; set; }
        public string NoiDung { get; set; }
    }
    public class App_PAHS_Chuyen_Result
    {
        public long? UserId { get; set; }
        public string Token { get; set; }
    }
    public class XuLyHS
    {
        public string userName { get; set; }
        public object token { get; set; }
        public string noiDung { get; set; }
    }
    public class LoaiQuyetDinh
    {
        public int ID { get; set; }
        public string Ten { get; set; }
    }
    public class ThongKeXuLy
    {
        public int Nhan { get; set; }
        public int Ton { get; set; }
        public int BienBan { get; set; }
        public int BaoCao { get; set; }
        public int DangXL { get; set; }
        public int DaQD { get; set; }
        public int ChuaQD { get; set; }
        public int SoLuotTruyCap { get; set; }
        public int SoDaXuLy { get; set; }
        public int SoDangXuLy { get; set; }
    }
    public class ThongKeTheoLoaiVP
    {
        public int LoaiViPhamID { get; set; }
        public string TenLoaiViPham { get; set; }
        public int SoLoaiViPham { get; set; }
    }
    /// <summary>
    /// Carries much the same content as ViPhamDetail with different casing (Sobb, GpSLat, UrL1) and
    /// different types. PhuongId, DuongId, TinhTrangId and SoLuotLike are non-nullable long here,
    /// so absent values become 0 instead of null.
    /// </summary>
    public class PhanAnhDetail
    {
        public long ViPhamId { get; set; }
        public string SoNha { get; set; }
        public long PhuongId { get; set; }
        public string TenPhuong { get; set; }
        public long DuongId { get; set; }
        public string TenDuong { get; set; }
        public string TenQuan { get; set; }
        public string ViTri { get; set; }
        public string NoiDungPhanAnh { get; set; }
        public DateTime? ThoiGianPhanAnh { get; set; }
        public string LoaiViPhamId { get; set; }
        public string TenLoaiViPham { get; set; }
        public string NoiDungXuLy { get; set; }
        public string TenDonViXuLy { get; set; }
        public string Sobb { get; set; }
        public DateTime? NgayLapBb { get; set; }
        public string FileBb { get; set; }
        public string Soqd { get; set; }
        public DateTime? NgayLapQd { get; set; }
        public string FileQd { get; set; }
        public string NguoiPhanAnh { get; set; }
        public string EmailNguoiPhanAnh { get; set; }
        public string DienThoaiNguoiPhanAnh { get; set; }
        public string UrL1 { get; set; }
        public string UrL2 { get; set; }
        public string UrL3 { get; set; }
        public string TenChuViPham { get; set; }
        public long TinhTrangId { get; set; }
        public string TenTinhTrang { get; set; }
        public string GpSLat { get; set; }
        public string GpSLng { get; set; }
        public string UrlBaoCaoSauXl { get; set; }
        public string NoiDungBaoCaoSauXl { get; set; }
        public string TenNguoiBaoCao { get; set; }
        public DateTime? NgayBaoCaoSauXl { get; set; }
        public string BaoCaoSauXl { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public DateTime? ThoiGianPhanHoi { get; set; }
        public string NoiDungChuyen { get; set; }
        public DateTime? ThoiGianChuyen { get; set; }
        public string NguoiPhanHoi { get; set; }
        public string NoiDungChuyenQuyetDinh { get; set; }
        public string NguoiChuyen { get; set; }
        public long SoLuotLike { get; set; }
        public bool QuanTam { get; set; }
    }
    /// <summary>
    /// The data members are plain auto-properties, while Margin, Side, Color, ColorText and
    /// ColorTextTime call OnPropertyChanged on each set, so only those five are announced when
    /// reassigned after binding.
    /// </summary>
    public class PhananhViPham : ObservableProperty
    {
        public long PhananhId { get; set; }
        public long ViPhamId { get; set; }
        public string TenNguoiPhanAnh { get; set; }
        public string ThongTinLienLac { get; set; }
        public string NoiDung { get; set; }
        public DateTime? NgayPhanAnh { get; set; }
        public string NguoiPhanHoi { get; set; }
        public DateTime? CreateDate { get; set; }
        public bool? IsPhanHoi { get; set; }
        /// <summary>
        /// A plain int with no notification, so reassigning it after binding is not announced.
        /// </summary>
        public int GridColunm { get; set; }

        /// <summary>
        /// Margin and Side are kept as text, and nothing here checks their format.
        /// </summary>
        private string _margin;
        public string Margin
        {
            get
            {
                return _margin;
            }
            set
            {
                _margin = value;
                OnPropertyChanged(nameof(Margin));
            }
        }

        private string _side;
        public string Side
        {
            get
            {
                return _side;
            }
            set
            {
                _side = value;
                OnPropertyChanged(nameof(Side));
            }
        }

        private Color _color { get; set; }
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        private Color _colortext { get; set; }
        public Color ColorText
        {
            get
            {
                return _colortext;
            }
            set
            {
                _colortext = value;
                OnPropertyChanged(nameof(ColorText));
            }
        }

        private Color _colortexttime { get; set; }
        public Color ColorTextTime
        {
            get
            {
                return _colortexttime;
            }
            set
            {
                _colortexttime = value;
                OnPropertyChanged(nameof(ColorTextTime));
            }
        }
    }
    /// <summary>
    /// Groups one ViPhamDetail with a collection of PhananhViPham entries; Id is a string even
    /// though the ids inside the nested objects are numeric.
    /// </summary>
    public class PhanAnhClass
    {
        public string Id { get; set; }
        public ViPhamDetail Vipham { get; set; }
        /// <summary>
        /// ObservableCollection raises collection-change events on add and remove, unlike the List
        /// members elsewhere in this file; reassigning the property itself is not announced.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PhananhViPham> Phananh { get; set; } 
    }
    /// <summary>
    /// Uses non-nullable DateTime and int where PhananhViPham uses DateTime? and long, and
    /// IsPhanHoi is object rather than bool?, so mapping between them needs conversion and a
    /// runtime type check.
    /// </summary>
    public class PhanAnhTraVe
    {
        public int Id { get; set; }
        public int ViPhamID { get; set; }
        public string TenNguoiPhanAnh { get; set; }
        public string ThongTinLienLac { get; set; }
        public string NoiDung { get; set; }
        public DateTime NgayPhanAnh { get; set; }
        public string NguoiPhanHoi { get; set; }
        public DateTime CreateDate { get; set; }
        public object IsPhanHoi { get; set; }      
    }
    /// <summary>
    /// Both ids are nullable; UserId, DonViId and IsQuanTam are not, and they default to 0 or
    /// false.
    /// </summary>
    public class QuanTamTraVe
    {
        public long? PhanAnhHoSoID { get; set; }
        public long? ViPhamId { get; set; }
        public long UserId { get; set; }
        public long DonViId { get; set; }
        public bool IsQuanTam { get; set; }
    }
    /// <summary>
    /// Public fields rather than properties, so property-based data binding does not see them; both
    /// lists are null until assigned.
    /// </summary>
    public class PhanAnhSXL
    {
        public List<SauKhiGuiBaoCao> PhanAnhToken;
        public List<PhananhViPham> PhanAnhList;
    }
}
