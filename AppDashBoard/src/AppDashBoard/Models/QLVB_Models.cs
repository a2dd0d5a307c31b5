using System;
using System.Collections.Generic;

namespace AppDashBoard.Models
{
    /// <summary>A row of the document portal's lists of documents being handled (by user, by department, by classification).</summary>
    public class Ds_TK_VBTheoUser : Ds_VanBan_TheoLoai
    {
        public long CongViecId { get; set; }
        public string NoiPhatHanh { get; set; }
        public bool IsShow { get; set; }
    }

    /// <summary>A work item of the portal's list of incoming documents being handled by the login user.</summary>
    public class VanBanDen_DXL
    {
        public long VanBanId { get; set; }
        public long CongViecId { get; set; }
        public string SoVanBan { get; set; }
        public string SoDenDayDu { get; set; }
        public string NoiDungTrichYeu { get; set; }
        public string NgayVanBan { get; set; }
        public string NgayNhanCongViec { get; set; }
        public string TenTinhTrang { get; set; }
        public List<FileDinhKem> TepDinhKems { get; set; }
    }

    /// <summary>The portal's detail of one incoming document, with its attachments and processing history.</summary>
    public class ChiTietVBD
    {
        public long VanBanId { get; set; }
        public string SoKyHieuGoc { get; set; }
        public string SoPhatHanh { get; set; }
        public string SoPhatHanhDayDu { get; set; }
        public string SoDenDayDu { get; set; }
        public string NoiDungTrichYeu { get; set; }
        public string NgayVanBan { get; set; }
        public string TenLoaiVanBan { get; set; }
        public string NoiPhatHanh { get; set; }
        public string TenNguoiXuLy { get; set; }
        public string TenTinhTrang { get; set; }
        public List<FileDinhKem> TepDinhKems { get; set; }
        public List<QuaTrinhXuLy> QuaTrinhXuLys { get; set; }
        public bool IsShow { get; set; }
    }

    /// <summary>The portal's count of the documents a user is handling, within and past their deadline.</summary>
    public class VBDen_TheoUser
    {
        public long DangXuLyTrongHan { get; set; }
        public long DangXuLyQuaHan { get; set; }
        public long TongDangXuLy { get; set; }
    }

    /// <summary>Incoming documents awaiting handling, by handling unit (counts arrive as text).</summary>
    public class VanBanDen_Model
    {
        public List<VanBanDen_DonVi> lstDonVi { get; set; }
    }

    public class VanBanDen_DonVi
    {
        public string xuLy { get; set; }
        public string xuLyID { get; set; }
        public string phongBanID { get; set; }
        public string chuaXuLyConHan { get; set; }
        public string chuaXuLyQuaHan { get; set; }
    }

    /// <summary>Outgoing documents of a department: issued and waiting to be issued.</summary>
    public class ThongKeVanBanDi
    {
        public int DaPhatHanh { get; set; }
        public int ChoPhatHanh { get; set; }
        public int TongCong { get; set; }
    }

    /// <summary>The login user's pending work on the document server: documents (VB), directives (CD), annotations (TM).</summary>
    public class ThongKeNhacViec_Model
    {
        public int VB { get; set; }
        public int CD { get; set; }
        public int TM { get; set; }
    }

    /// <summary>The portal's answer to an update (finish, forward).</summary>
    public class QLVB_Result
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
