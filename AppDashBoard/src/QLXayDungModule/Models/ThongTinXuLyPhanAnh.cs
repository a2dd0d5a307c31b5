/*
 * Holds handling details for one PhanAnhID in two parallel groups, the BB fields and the XLTaiCho
 * fields; each group has content, a handler, a file and a nullable date that stays null when
 * unset.
 */
using System;

namespace QLXayDungModule.Models
{
    public class ThongTinXuLyPhanAnh
    {
        public Int64 PhanAnhID { get; set; }
        public string SoBB { get; set; }
        public string SufixSoBB { get; set; }
        public string NoiDungXuLyBB { get; set; }
        public string NguoiXuLyBB { get; set; }
        public DateTime? NgayLapBB { get; set; }
        public string FileBB { get; set; }
        public string NoiDungXLTaiCho { get; set; }
        public string NguoiXLTaiCho { get; set; }
        public DateTime? NgayXLTaiCho { get; set; }
        public string FileXLTaiCho { get; set; }
    }
}
