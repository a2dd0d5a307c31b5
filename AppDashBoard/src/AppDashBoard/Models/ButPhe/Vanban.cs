/*
 * Plain document record in camelCase with no base class. Nearly every numeric ID is a nullable
 * int, so an absent value stays null rather than becoming 0.
 */
using System;

namespace AppDashBoard.Models.ButPhe
{
    public class Vanban
    {
        public int? boSoID { get; set; }
        public int? capCoQuanID { get; set; }
        public string chucVu { get; set; }
        /// <summary>
        /// createdDate is the only non-nullable DateTime here and reads as DateTime.MinValue when
        /// unset. Every other date may be null.
        /// </summary>
        public DateTime createdDate { get; set; }
        public int? createdUserID { get; set; }
        public int? doKhanID { get; set; }
        public int? doMatID { get; set; }
        public int? donViID { get; set; }
        public string ghiChu { get; set; }
        public DateTime? hanXuLy { get; set; }
        /// <summary>
        /// isDeleted and ketThuc are strings, while isHanCheXem and isVanBanChiDao are bools.
        /// </summary>
        public string isDeleted { get; set; }
        public bool isHanCheXem { get; set; }
        public bool isVanBanChiDao { get; set; }
        public string ketThuc { get; set; }
        public DateTime? lastUpdDate { get; set; }
        public int? lastUpdUserID { get; set; }
        public int? linhVucID { get; set; }
        public int? loaiVanBanID { get; set; }
        public DateTime? ngayDen { get; set; }
        public DateTime? ngayKetThuc { get; set; }
        public DateTime? ngayVanBan { get; set; }
        public string nguoiKy { get; set; }
        public int? nguoiNhanID { get; set; }
        public int? nhomVanBanID { get; set; }
        public string noiDungXuLy { get; set; }
        public int? noiPhatHanhID { get; set; }
        public int? noiPhatHanhKhacID { get; set; }
        public int? phongBanNhanID { get; set; }
        public string phuongThucNhan { get; set; }
        public string soDen { get; set; }
        public int? soKyHieu { get; set; }
        public string soTo { get; set; }
        public string soVanBan { get; set; }
        public string tenDonViPhatHanh { get; set; }
        public int? totalCount { get; set; }
        public string trichYeu { get; set; }
        public int? vanBanDenID { get; set; }
        public int? vanBanDenQuaMangID { get; set; }
        public int? vanBanDiID { get; set; }
        /// <summary>
        /// QuaTrinhID is a PascalCase string, unlike the nullable-int camelCase IDs around it.
        /// Comparing it with a numeric ID needs a parse first.
        /// </summary>
        public string QuaTrinhID { get; set; }
        
    }

}
