/*
 * Data classes for a paged list query, its result rows, an update of two dates, and a request
 * carrying check details. Each request type carries DonViID, MaDonVi and UserID. A result row
 * carries DuongID, MaPhuong, MaQuan, SoNha, SoGiayPhep, NgayCap, ChuDauTu and TenDuong.
 * KiemTraThongTinXayDung_Param takes those same names and types, so a row's values copy into it
 * field by field.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class GiayPhepXayDungGetLst_Param
    {
        public int DonViID { get; set; }
        public bool IsUpdateCongTrinh { get; set; }
        public string KeySearch { get; set; }
        public string LoaiKiemTra { get; set; }
        public string MaDonVi { get; set; }
        /// <summary>
        /// Plain ints that default to 0 when a caller leaves them out; no bounds are enforced in
        /// this type.
        /// </summary>
        public int PageNum { get; set; }
        public int PageSize { get; set; }
        public long PhuongXaID { get; set; }
        public long QuanHuyenID { get; set; }
        public string RoleNameXayDung { get; set; }
        public int UserID { get; set; }
    }

    public class GiayPhepXayDungGetLst_Result
    {
        public string ChuDauTu { get; set; }
        public string DiaChi { get; set; }
        public long DuongID { get; set; }
        /// <summary>
        /// Nullable, so a row with no coordinates carries null rather than 0, 0, which would be a
        /// real point.
        /// </summary>
        public double? GPS_Lat { get; set; }
        public double? GPS_Lng { get; set; }
        public long ID { get; set; }
        public string MaPhuong { get; set; }
        public string MaQuan { get; set; }
        public DateTime? NgayCap { get; set; }
        public DateTime? NgayHoanThanh { get; set; }
        public DateTime? NgayKhoiCong { get; set; }
        public string SoGiayPhep { get; set; }
        public string SoNha { get; set; }
        public string TenDuong { get; set; }
        public string TenPhuong { get; set; }
        public string TenQuan { get; set; }
        public string SoTo { get; set; }
        public string SoThua { get; set; }
        /// <summary>
        /// Areas are strings, not numbers, so they pass through as given and must be parsed before
        /// any arithmetic.
        /// </summary>
        public string DienTichXayDung { get; set; }
        public string DienTichDat { get; set; }
        /// <summary>
        /// Neither list has an initializer, so each is null unless the code filling the row sets
        /// it.
        /// </summary>
        public List<string> LstFileGiayPhep { get; set; }
        public List<string> LstFileBanVe { get; set; }
        public int SoLuotKiemTra { get; set; }
        public string ThongTinKiemTraLast { get; set; }
        public string TenDonViCap { get; set; }
    }

    public class GiayPhepXayDungGetUpd_Param
    {
        public int DonViID { get; set; }
        public long GiayPhepXayDungID { get; set; }
        public string MaDonVi { get; set; }
        /// <summary>
        /// Both dates are nullable, so one request may carry either, both or neither of them.
        /// </summary>
        public DateTime? NgayHoanThanh { get; set; }
        public DateTime? NgayKhoiCong { get; set; }
        public int UserID { get; set; }
    }

    public class KiemTraThongTinXayDung_Param
    {
        public string CanBoXuLy { get; set; }
        public string ChuDauTu { get; set; }
        public string DiaChiXayDung { get; set; }
        public int DonViID { get; set; }
        public long DuongID { get; set; }
        public string FileXuLy { get; set; }
        public long GiayPhepXayDungID { get; set; }
        public string MaDonVi { get; set; }
        public string MaLoaiViPham { get; set; }
        public string MaPhuong { get; set; }
        public string MaQuan { get; set; }
        public DateTime? NgayCap { get; set; }
        public DateTime? NgayDuKien { get; set; }
        /// <summary>
        /// Not nullable, unlike NgayCap and NgayDuKien: if never set it holds DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime NgayXuLy { get; set; }
        public string NoiDungXuLy { get; set; }
        /// <summary>
        /// A long number, with its text part kept apart in Sufix, so a full record number is the
        /// pair of the two fields.
        /// </summary>
        public long SoBienBan { get; set; }
        public string SoGiayPhep { get; set; }
        public string SoNha { get; set; }
        public string StrThuaDats { get; set; }
        public string Sufix { get; set; }
        public string TenCanBoXuLy { get; set; }
        public string TenDuong { get; set; }
        public string TenPhuong { get; set; }
        public string TenQuan { get; set; }
        public string ThanhPhanKiemTra { get; set; }
        public int UserID { get; set; }
    }
}
