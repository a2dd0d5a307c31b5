/*
 * Data-only classes for counters, attached files, users and departments, with no computation of
 * their own. Totals and percentages arrive already filled and are never derived from their parts
 * here. The selectable classes derive from ObservableProperty and route only IsSelect, or the
 * attachment list, through SetProperty; every other member is a plain auto-property. Several
 * shapes repeat the same data with different casing or types, such as PhongBanId as int in one
 * class and string in another, so copying between them needs explicit conversion.
 */
using System;
using System.Collections.Generic;

namespace AppDashBoard.Models
{
    public class QuaTrinhXuLy
    {
        /// <summary>
        /// Kept as a string; nothing here parses or validates it as a date.
        /// </summary>
        public string NgayXuLy { get; set; }
        public string Noidungxuly { get; set; }
        public string TenNguoiXuLy { get; set; }
        public string ChucVu { get; set; }
    }

    public class DS_PhongBan_VBD
    {
        public long DangXuLyQuaHan { get; set; }
        /// <summary>
        /// TongDangXuLy and TongDaXuLy are stored rather than summed from the overdue and on-time
        /// counts, so they agree with those counts only if the source sends matching values.
        /// </summary>
        public long TongDangXuLy { get; set; }
        public long DangXuLyTrongHan { get; set; }
        public long PhongBanId { get; set; }
        public string TenPhongBan { get; set; }
        public long DaXuLyDungHan { get; set; }
        public long DaXuLyTreHan { get; set; }
        public long TongDaXuLy { get; set; }
    }

    public class FileDinhKem
    {
        public string TenFile { get; set; }
        /// <summary>
        /// Size is a double here while Upload_Result.Size is a long, so values copied between them
        /// need a cast.
        /// </summary>
        public double Size { get; set; }
        public int Type { get; set; }
        public int FileEntryId { get; set; }
    }

    public class FileResult
    {
        /// <summary>
        /// File content carried as Base64 text; decoding is left to whoever reads it.
        /// </summary>
        public string Base64File { get; set; }
        public string TenFile { get; set; }
    }

    public class File_UploadTemp
    {
        /// <summary>
        /// The only member; it reads 0 when never set.
        /// </summary>
        public int fileTempId { get; set; }
    }

    /// <summary>
    /// Same shape as DanhSachUserP plus IsXuLyChinh, which is a plain property, so changing it goes
    /// through no SetProperty call while IsSelect does.
    /// </summary>
    public class DanhSachUserC : ObservableProperty
    {
        private bool _isSelect;
        public int UserId { get; set; }
        public string FullName { get; set; }
        public string UserName { get; set; }
        public List<ChucVus> ChucVus { get; set; }
        public List<PhongBan> PhongBans { get; set; }
        public bool IsSelect
        {
            get
            {
                return _isSelect;
            }
            set
            {
                SetProperty(ref _isSelect, value);
            }
        }

        public bool IsXuLyChinh { get; set; }
    }

    public class DanhSachUserP : ObservableProperty
    {
        private bool _isSelect;
        public int UserId { get; set; }
        public string FullName { get; set; }
        public string UserName { get; set; }
        public List<ChucVus> ChucVus { get; set; }
        public List<PhongBan> PhongBans { get; set; }
        public bool IsSelect
        {
            get
            {
                return _isSelect;
            }
            set
            {
                SetProperty(ref _isSelect, value);
            }
        }
    }

    public class ChucVus
    {
        public long ChucVuId { get; set; }
        public string Ten { get; set; }
    }
    public class PhongBan
    {
        /// <summary>
        /// PhongBanId is a string here but an int in PhongBan_Model, Model_PB_XLChinh_Phu and
        /// DS_PhongBan_VBD (long), so matching across them needs parsing.
        /// </summary>
        public string PhongBanId { get; set; }
        public string Ten { get; set; }
    }

    public class PhongBan_Model : ObservableProperty
    {
        private bool _isSelect;
        public string MaPhongBan { get; set; }
        public int PhongBanId { get; set; }
        public string TenPhongBan { get; set; }
        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                SetProperty(ref _isSelect, value);
            }
        }

        public bool IsXuLyChinh { get; set; }
    }

    /// <summary>
    /// Model_XLChinh_Phu and Model_XLChinh carry an int id and the same flag under different names
    /// and casing, so turning one into the other is a field-by-field copy.
    /// </summary>
    public class Model_XLChinh_Phu
    {
        public int UserID { get; set; }
        public string FullName { get; set; }
        public bool IsXuLyChinh { get; set; }
    }

    public class Model_XLChinh
    {
        public int nguoiNhanId { get; set; }
        public bool xuLyChinh { get; set; }
    }

    /// <summary>
    /// The department counterpart of the pair above: PhongBanId with IsXuLyChinh here,
    /// phongBanNhanId with xuLyChinh in Model_PB_XLChinh.
    /// </summary>
    public class Model_PB_XLChinh_Phu
    {
        public int PhongBanId { get; set; }
        public string TenPhongBan { get; set; }
        public bool IsXuLyChinh { get; set; }
    }

    public class Model_PB_XLChinh
    {
        public int phongBanNhanId { get; set; }
        public bool xuLyChinh { get; set; }
    }
   
    public class VBTheoLoai_Model
    {
        public long DangXuLyQuaHan { get; set; }
        public long TongDangXuLy { get; set; }
        public long DangXuLyTrongHan { get; set; }
        public long PhanLoaiId { get; set; }
        public string MaPhanLoai { get; set; }
        public string TenPhanLoai { get; set; }
        public long DaXuLyDungHan { get; set; }
        public long TongDaXuLy { get; set; }
        public long DaXuLyTreHan { get; set; }
        /// <summary>
        /// TongXuLy is stored on its own and is not computed from TongDangXuLy and TongDaXuLy.
        /// </summary>
        public long TongXuLy { get; set; }
    }

    public class ThongKeVanBanTheoNguonDenResult
    {
        public int stt { get; set; }
        public string xuLy { get; set; }
        public int xuLyID { get; set; }
        public int phongBanID { get; set; }
        public int tonTruoc { get; set; }
        public int nhanTrongKy { get; set; }
        public int daXuLyDungHan { get; set; }
        public int daXuLyTruocHan { get; set; }
        public int daXuLyTreHan { get; set; }
        public int tongGiaiQuyet { get; set; }
        public int chuaXuLyConHan { get; set; }
        public int chuaXuLyQuaHan { get; set; }
        /// <summary>
        /// chuaXuLy and tongGiaiQuyet arrive as given; nothing here checks them against the split
        /// counts above them.
        /// </summary>
        public int chuaXuLy { get; set; }
    }

    public class Ds_VanBan_TheoLoai
    {
        public string SoKyHieuGoc { get; set; }
        public string TenTinhTrang { get; set; }
        public string NgayDen { get; set; }
        public string TenNoiPhatHanh { get; set; }
        public string TrichYeu { get; set; }
        public string SoDenDayDu { get; set; }
        public string TenLoaiVanBan { get; set; }
        public string TenNguoiXuLy { get; set; }
        public string ButPhe { get; set; }
        public int VanBanDenId { get; set; }
        public string HanXuLy { get; set; }
        public string SoVb { get; set; }
        public string TenDonViXl { get; set; }
        public List<FileDinhKem> FileDinhKem { get; set; }
    }

    /// <summary>
    /// Id is an int and Size a long; DeleteUrl and DeleteType are stored as given, with no
    /// behaviour attached.
    /// </summary>
    public class Upload_Result
    {
        public string Extension { get; set; }
        public long Size { get; set; }
        public string Name { get; set; }
        public string DeleteUrl { get; set; }
        public int Id { get; set; }
        public string ThumbnailUrl { get; set; }
        public string DeleteType { get; set; }
        public string ContentType { get; set; }
        public string Url { get; set; }
    }

    /// <summary>
    /// Lst_FileDinhKem is a plain List, so only assigning a new list reaches SetProperty, and
    /// adding or removing files in place raises nothing. TepDinhKems is a separate string that is
    /// not parsed into the list here.
    /// </summary>
    public class VanBanDen_Result : ObservableProperty
    {
        private List<FileDinhKem> _Lst_FileDinhKem;
        public long VanBanId { get; set; }
        public string SoPhatHanhDayDu { get; set; }
        public string SoKyHieuGoc { get; set; }
        public string SoPhatHanh { get; set; }
        public string SoDenDayDu { get; set; }
        public string NoiDungTrichYeu { get; set; }
        public string ButPhe { get; set; }
        public string NgayVanBan { get; set; }
        public string TenLoaiVanBan { get; set; }
        public string NoiPhatHanh { get; set; }
        public string TenTinhTrang { get; set; }
        public string TepDinhKems { get; set; }
        public List<FileDinhKem> Lst_FileDinhKem
        {
            get { return _Lst_FileDinhKem; }
            set
            {
                SetProperty(ref _Lst_FileDinhKem, value);
            }
        }
    }

    public class ThongKeHoSoDaXuLyTheoCapResult
    {
        public string cap { get; set; }
        public int soLuongGQ { get; set; }
        /// <summary>
        /// phantramDungHan is text and is not computed from soLuongGQDH and soLuongGQ; each of the
        /// four result classes here keeps its own copy of these counters.
        /// </summary>
        public string phantramDungHan { get; set; }
        public int soLuongGQDH { get; set; }
        public int soLuongGQQH { get; set; }
    }

    public class ThongKeHoSoDaXuLyTheoPhongBanResult
    {
        public string tenDonVi { get; set; }
        public int donViId { get; set; }
        public int soLuongGQ { get; set; }
        public string phantramDungHan { get; set; }
        public int soLuongGQDH { get; set; }
        public int soLuongGQQH { get; set; }
    }

    public class ThongKeHoSoDaXuLyTheoLinhVucResult
    {
        public string tenLinhVuc { get; set; }
        public int linhVucId { get; set; }
        public int soLuongGQ { get; set; }
        public string phantramDungHan { get; set; }
        public int soLuongGQDH { get; set; }
        public int soLuongGQQH { get; set; }
    }

    public class ThongKeHoSoDaXuLyTheoLoaiHoSoResult
    {
        public string tenLoaiHoSo { get; set; }
        public int loaiHoSoId { get; set; }
        public int soLuongGQ { get; set; }
        public string phantramDungHan { get; set; }
        public int soLuongGQDH { get; set; }
        public int soLuongGQQH { get; set; }
    }
}
