/*
 * Models per-unit summary counts and detailed rows for the statistics and reminder views named in
 * the class comments. TKCD_Main and NhacViecCD_Main have identical members. All three row classes
 * derive from ObservableProperty, but every property is a plain auto-property, so none of them
 * raise change notifications. Detail rows carry dates as strings and attachments as a list of
 * AttachFile.
 */
using System.Collections.Generic;

namespace AppDashBoard.Models.Main
{
    /// <summary>
    /// Model thống kê chỉ đạo
    /// </summary>
    public class TKCD_Main : ObservableProperty
    {
        public long donViId { get; set; }
        public string tenDonVi { get; set; }
        /// <summary>
        /// Each count has a string code next to it, e.g. conHanCode with conHan, kept separate from
        /// the integer count itself.
        /// </summary>
        public string conHanCode { get; set; }
        public string dangXuLyCode { get; set; }
        public string quaHanCode { get; set; }
        public int quaHan { get; set; }
        public int conHan { get; set; }
        public int dangXuLy { get; set; }
    }
    /// <summary>
    /// Model nhắc việc chỉ đạo
    /// </summary>
    public class NhacViecCD_Main : ObservableProperty
    {
        public long donViId { get; set; }
        public string tenDonVi { get; set; }
        public string conHanCode { get; set; }
        public string dangXuLyCode { get; set; }
        public string quaHanCode { get; set; }
        public int quaHan { get; set; }
        public int conHan { get; set; }
        public int dangXuLy { get; set; }
    }
    /// <summary>
    /// Model list chi tiết thống kê chỉ đạo - nhắc việc chỉ đạo
    /// </summary>
    public class ThongKeChiDao_List : ObservableProperty
    {
        public long nhiemVuId { get; set; }
        public string soKyHieuGoc { get; set; }
        public string noiPhatHanh { get; set; }
        /// <summary>
        /// ngayPhatHanh and hanXuLy are strings, so sorting or comparing them as dates needs
        /// parsing first.
        /// </summary>
        public string ngayPhatHanh { get; set; }
        public string tenLinhVuc { get; set; }
        public string tenLoaiVanBan { get; set; }
        public string hanXuLy { get; set; }
        public string trichYeu { get; set; }
        public string noiDung { get; set; }
        public string tenDonViThucHien { get; set; }
        public string tenNguoiThucHien { get; set; }
        public string tenNguoiTheoDoi { get; set; }
        public string tenTinhTrang { get; set; }
        public List<AttachFile> tepTinDinhKem { get; set; }
    }
    /// <summary>
    /// Model List File đính kèm
    /// </summary>
    public class AttachFile
    {
        public string tenTepTin { get; set; }
        public string url { get; set; }
    }
}
