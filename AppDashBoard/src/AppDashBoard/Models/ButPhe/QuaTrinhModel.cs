/*
 * Plain record of one processing step, with camelCase members, no base class and no setter logic.
 * Nullable and non-nullable fields sit side by side, so absent values show up differently.
 */
using System;

namespace AppDashBoard.Models.ButPhe
{
    public class QuaTrinhModel
    {
        public string butPhe { get; set; }
        public string butPheRieng { get; set; }
        /// <summary>
        /// chucVuID is a nullable long, while the other IDs are non-nullable ints that read as 0
        /// when unset.
        /// </summary>
        public long? chucVuID { get; set; }
        public DateTime? createdDate { get; set; }
        public string createdUserID { get; set; }
        public string daDoc { get; set; }
        public DateTime? hanXuLy { get; set; }
        /// <summary>
        /// isLeaf and daDoc are strings, while traLai and xuLyCuoi are bools, so each needs its own
        /// kind of test.
        /// </summary>
        public string isLeaf { get; set; }
        public DateTime? lastUpdDate { get; set; }
        public int lastUpdUserID { get; set; }
        public string lichSu { get; set; }
        public string loaiVanBan { get; set; }
        public string loaiXuLy { get; set; }
        public string lyDoTreHan { get; set; }
        public DateTime? ngayChuyen { get; set; }
        public int nguoiChuyenID { get; set; }
        public string nguoiDuocUyQuyenID { get; set; }
        public int nguoiXuLyID { get; set; }
        public string noiDungXuLy { get; set; }
        public int parentID { get; set; }
        public int phongBanGuiVanBanID { get; set; }
        public int phongBanNhanVanBanID { get; set; }
        public int quaTrinhID { get; set; }
        public int totalCount { get; set; }
        public bool traLai { get; set; }
        public string trangThai { get; set; }
        public int vanBanID { get; set; }
        public bool xuLyCuoi { get; set; }

    }
}
