/*
 * Plain data classes with only auto-properties and no logic. Request types carry DonViID, MaDonVi
 * and UserID, and result rows pair an identifier or code with a display name. DM_DuongParam adds
 * MaPhuongXa and MaQuanHuyen to the base request fields. DM_PhuongXaParam takes a district either
 * as MaQuanHuyen or as QuanHuyenID, and a DM_QuanHuyen row carries both.
 */
using System;
using System.Collections.Generic;

namespace ShareXayDung.Models
{
    public class DanhMucParam
    {
        public int DonViID { get; set; }
        public string MaDonVi { get; set; }
        public int UserID { get; set; }
    }

    public class DM_DonVi
    {
        public int DonViID { get; set; }
        public string TenDonVi { get; set; }
    }

    public class DM_Duong
    {
        /// <summary>
        /// Typed long, matching DuongID on the result and request types in the other model files,
        /// so values copy across without conversion.
        /// </summary>
        public long DuongID { get; set; }
        public string TenDuong { get; set; }
    }

    public class DM_DuongParam
    {
        public int DonViID { get; set; }
        public string MaDonVi { get; set; }
        public string MaPhuongXa { get; set; }
        public string MaQuanHuyen { get; set; }
        public int UserID { get; set; }
    }

    public class DM_PhuongXa
    {
        public string MaPhuongXa { get; set; }
        public string TenPhuongXa { get; set; }
    }

    public class DM_PhuongXaParam
    {
        public int DonViID { get; set; }
        public string MaDonVi { get; set; }
        public string MaQuanHuyen { get; set; }
        /// <summary>
        /// This id and MaQuanHuyen are independent properties and either may be set. If never set,
        /// this one stays 0.
        /// </summary>
        public long QuanHuyenID { get; set; }
        public int UserID { get; set; }
    }

    public class DM_QuanHuyen
    {
        public string MaQuanHuyen { get; set; }
        public long QuanHuyenID { get; set; }
        public string TenQuanHuyen { get; set; }
    }

    public class DM_QuanHuyenParam
    {
        public int DonViID { get; set; }
        public string MaDonVi { get; set; }
        public int UserID { get; set; }
    }

    public class DM_TinhTrang
    {
        public string TenTinhTrang { get; set; }
        public int TinhTrangID { get; set; }
    }

    public class DM_LoaiQuyetDinh
    {
        public long LoaiQuyetDinhID { get; set; }
        public string TenLoaiQuyetDinh { get; set; }
        public string MaLoaiQuyetDinh { get; set; }
    }

    public class DanhMucLyDoParam
    {
    }

    public class DanhMucLyDoResult
    {
    }
}
