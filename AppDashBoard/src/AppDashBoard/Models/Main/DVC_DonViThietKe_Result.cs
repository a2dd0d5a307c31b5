/*
 * Plain property bags with no behaviour, filled with rows of three design-unit lists. The two unit
 * types carry the registration date twice, as a nullable DateTime and as ready text, under
 * differently spelled names (NgayDK_str, NgayDKStr).
 */
using System;

namespace AppDashBoard.Models
{
    /// <summary>A design unit waiting for approval (DVC_DonViThietKe_LstChuaDuyet).</summary>
    public class DVC_DonViThietKe_LstChuaDuyet_Result
    {
        public long DonViThietKeID { get; set; }
        public string UserName { get; set; }
        public string TenDonViThietKe { get; set; }
        public string DiaChi { get; set; }
        public string SoDT { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Nullable, so a missing date is held as null rather than a default date.
        /// </summary>
        public DateTime? NgayDK { get; set; }
        public string NgayDK_str { get; set; }
        public string File_DKKinhDoanh { get; set; }
        public string File_DKNangLuc { get; set; }
        /// <summary>
        /// A plain settable flag with no change notification, so changing it after the row is bound
        /// does not refresh the view.
        /// </summary>
        public bool IsShow { get; set; }
    }

    /// <summary>An approved design unit with its registration counts (DVC_DonViThietKe_LstDaDuyet).</summary>
    public class DVC_DonViThietKe_LstDaDuyet_Result
    {
        public long DonViThietKeID { get; set; }
        public string UserName { get; set; }
        public string TenDonViThietKe { get; set; }
        public string DiaChi { get; set; }
        public string SoDT { get; set; }
        public string Email { get; set; }
        public DateTime? NgayDK { get; set; }
        public string NgayDKStr { get; set; }
        public int SoLuotDK { get; set; }
        public int SoNhacNho { get; set; }
        public int SoLanDat { get; set; }
        public int TongSoLan { get; set; }
        /// <summary>
        /// Same plain flag as on the pending type, without change notification.
        /// </summary>
        public bool IsShow { get; set; }
    }

    /// <summary>A file submitted by a land owner to a design unit, not yet rated (DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV).</summary>
    public class DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result
    {
        /// <summary>
        /// Every field here is text, dates included (NgayTaoStr), so any date formatting happens
        /// before the value arrives here.
        /// </summary>
        public string TenChuDat { get; set; }
        public string SoTo { get; set; }
        public string SoThua { get; set; }
        public string DiaChiChuDat { get; set; }
        public string NgayTaoStr { get; set; }
        public string TenDonViThietKe { get; set; }
        public string SoDTDonVi { get; set; }
        public string Email { get; set; }
        public string DiaChi { get; set; }
    }
}
