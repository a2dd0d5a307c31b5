using System;
using System.Collections.Generic;

namespace AppDashBoard.Models.LichCongTac
{
    /// <summary>
    /// Legend row for the approval screen: an ordinal, an icon text and its caption.
    /// </summary>
    public class HelpDuyetLichModel
    {
        public string stt { get; set; }
        public string textIcon { get; set; }
        public string chuThich { get; set; }

    }
    /// <summary>
    /// Meeting row awaiting approval; only TNT_Hop raises change notifications, so other fields
    /// changed after binding do not refresh the screen.
    /// </summary>
    public class DanhSachDuyetLich_Model : ObservableProperty
    {
        public string chuanBi { get; set; }
        public int createdUserID { get; set; }
        public int daDuyet { get; set; }
        public string email { get; set; }
        public string fileDinhKem { get; set; }
        public int gio { get; set; }
        public bool goiThuMoi { get; set; }
        public int lichCongTacID { get; set; }
        public int loaiMoiHopID { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so a missing value becomes DateTime.MinValue instead of null.
        /// </summary>
        public DateTime ngayHop { get; set; }
        private string _TNT_Hop;
        public string TNT_Hop
        {
            get
            {
                return _TNT_Hop;
            }

            set
            {
                SetProperty(ref _TNT_Hop, value);
            }
        }
        public string nguoiChuTri { get; set; }
        public string nguoiChuTriIn { get; set; }
        public string nguoiDangKy { get; set; }
        public string nguoiDongChuTri { get; set; }
        public string nguoiDuyet { get; set; }
        public string noiDungCongViec { get; set; }
        public string phongBanDangKy { get; set; }
        public bool sendMail { get; set; }
        public bool sendSMS { get; set; }
        public string soDienThoai { get; set; }
        public string soThuMoi { get; set; }
        public string tenLoaiLich { get; set; }
        public string tenPhongHop { get; set; }
        public string tenPhongHopIn { get; set; }
        public string thanhPhan { get; set; }
        public string tinhTrang { get; set; }
        public bool trungLich { get; set; }
    }
    /// <summary>
    /// Detail of a meeting: the schedule record, its attachments, and the IDs and names of internal
    /// and external participants as separate strings.
    /// </summary>
    public class Detail_LichCongTac : ObservableProperty
    {

        private LICHCONGTAC2 _LichCongTac;
        public LICHCONGTAC2 LichCongTac
        {
            get
            {
                return _LichCongTac;
            }

            set
            {
                SetProperty(ref _LichCongTac, value);
            }
        }

        private List<FILEDINHKEM> _tepDinhKems;
        public List<FILEDINHKEM> TepDinhKem
        {
            get
            {
                return _tepDinhKems;
            }
            set
            {
                SetProperty(ref _tepDinhKems, value);
            }
        }



        public string ThanhPhanTrongID { get; set; }
        public string TenThanhPhanTrong { get; set; }
        public string ThanhPhanNgoaiID { get; set; }
        public string TenThanhPhanNgoai { get; set; }
    }

    public class FILEDINHKEM
    {
        public long? DonViID { get; set; }
        public long? FileDinhKemID { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string UploadName { get; set; }
        public long LichCongTacID { get; set; }
    }

    /// <summary>
    /// Full schedule record; the T2 to T7 and CN flags, with the repeat fields, describe which days
    /// a meeting recurs on.
    /// </summary>
    public class LICHCONGTAC2 : ObservableProperty
    {
        public bool CN { get; set; }
        public long CanBoID_ChuTri { get; set; }
        public long CanBoID_DongChuTri { get; set; }
        private string _ChuanBi;
        public string ChuanBi
        {
            get { return _ChuanBi; }
            set
            {
                SetProperty(ref _ChuanBi, value);
            }
        }
        public DateTime CreatedDate { get; set; }
        public long CreatedUserID { get; set; }
        public int DMPhongHopID { get; set; }
        public int DaDuyet { get; set; }
        public bool DaPhatHanh { get; set; }
        public long DonViID { get; set; }
        public bool DonViNgoai { get; set; }
        public string DongChuTri { get; set; }
        public int Duyet_PhatHanh { get; set; }
        public string GhiChu { get; set; }

        public bool IsShowTV { get; set; }
        public bool KetThucLapLai { get; set; }
        public string KhoangCachLap { get; set; }
        public int LapLaiID { get; set; }
        public DateTime? LastUpdate { get; set; }
        public long LastUpdateUserID { get; set; }
        public long LichCongTacID { get; set; }
        public int LinhVucID { get; set; }
        public int LoaiLichID { get; set; }
        public int LoaiMoiHopID { get; set; }
        public string MucDichThuMoi { get; set; }
        public DateTime NgayHop { get; set; }
        public DateTime? NgayThuMoi { get; set; }
        public string NguoiChuTri { get; set; }
        public long NguoiKyID { get; set; }
        public int NhacTruoc { get; set; }
        public int NhomCongViecID { get; set; }
        public string NoiDangKy { get; set; }
        public string NoiDungCongViec { get; set; }
        public int Order { get; set; }
        public int PhuongTienID { get; set; }
        public string PhuongTienKhac { get; set; }
        public bool SendMail { get; set; }
        public bool SendSMS { get; set; }
        public bool SendThuMoi { get; set; }
        public int SoNguoiThamGia { get; set; }
        public string SoThuMoi { get; set; }
        public bool T2 { get; set; }
        public bool T3 { get; set; }
        public bool T4 { get; set; }
        public bool T5 { get; set; }
        public bool T6 { get; set; }
        public bool T7 { get; set; }
        public string TPThamDu { get; set; }
        public string TenPhongHop { get; set; }
        public string ThanhPhanThamDu { get; set; }
        public string ThanhPhanThamDuID { get; set; }
        public long ThoiGianHop { get; set; }
        public DateTime? ThoiGianKetThucLapLai { get; set; }
        public string ThongTinLienHe { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>
    /// Selectable attendee or venue entry with a grouping key.
    /// </summary>
    public class ThanhPhanThamDu_DiaDiem_Model : ObservableProperty
    {
        public string Ma { get; set; }
        public string Ten { get; set; }
        /// <summary>
        /// First character of Ten, upper-cased, used as a sort or group letter; for example "an"
        /// gives "A". Returns an empty string when Ten is null or empty, so the indexer never
        /// throws.
        /// </summary>
        public string NameSort
        {
            get
            {
                if (string.IsNullOrEmpty(Ten))
                {
                    return string.Empty;
                }
                // ToUpper uses the current culture, so the letter can differ between device
                // locales.
                return this.Ten[0].ToString().ToUpper();
            }
        }
        private bool _isCheck;
        /// <summary>
        /// Goes through SetProperty so checkbox bindings refresh when the selection changes.
        /// </summary>
        public bool isCheck
        {
            get { return _isCheck; }
            set
            {
                SetProperty(ref _isCheck, value);
            }
        }
    }

    public class NguoiChuTri_Model : ObservableProperty
    {
        public long? CanBoID { get; set; }
        public string NguoiChuTri { get; set; }
        private string _HoTen;
        public string HoTen
        {
            get { return _HoTen; }
            set { SetProperty(ref _HoTen, value); }
        }
    }
    public class LichCua_Model : ObservableProperty
    {
        public long DonViID { get; set; }
        public long LoaiLichID { get; set; }
        public string MoTa { get; set; }
        public string TenDonVi { get; set; }
        private string _TenLoaiLich;
        public string TenLoaiLich
        {
            get { return _TenLoaiLich; }
            set
            {
                SetProperty(ref _TenLoaiLich, value);
            }
        }
        public bool Used { get; set; }
    }
}
