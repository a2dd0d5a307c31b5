namespace AppDashBoard.Models.ChiTieu
{
    /// <summary>
    /// Per-unit target summary: targets received, met and not met.
    /// </summary>
    public class ListChiTieu_Main
    {
        public string TenDonVi { get; set; }
        public long DonViID { get; set; }
        public long DaNhan { get; set; }
        public string CapDonVi { get; set; }
        public long Dat { get; set; }
        public long KhongDat { get; set; }
    }
    /// <summary>
    /// Target values are kept as strings, so any comparison must parse them first, together with
    /// the ToanTu operator.
    /// </summary>
    public class ListChiTieu
    {
        public string ChiTieuID { get; set; }
        public string TenChiTieu { get; set; }
        public string TenDonViTinh { get; set; }
        public string SoGiao { get; set; }
        public string SoThucHien { get; set; }
        public bool IsDuyet { get; set; }
        public string ToanTu { get; set; }
    }
    public class ListNhiemVu_Main
    {
        public string TenDonVi { get; set; }
        public long DonViID { get; set; }
        public long ChuaThucHien_ConHan { get; set; }
        public long ChuaThucHien_HetHan { get; set; }
        public string CapDonVi { get; set; }
    }
    /// <summary>
    /// totalCount sits on every row, which lets paging read the total from any returned item.
    /// </summary>
    public class ListNhiemVu
    {
        public int totalCount { get; set; }
        public int ID { get; set; }
        public string TenNhiemVu { get; set; }
        public string ThoiHanBaoCao { get; set; }
        public string NgayNopBaoCao { get; set; }
        public string NoiDungThucHien { get; set; }
        public string NoiDungPhanHoi { get; set; }
        public string FileName { get; set; }
        public string FileUrl { get; set; }
        public int SoLuongTepDinhKem { get; set; }
        public string DanhSachDinhKem { get; set; }
        public bool IsHoanThanh { get; set; }
        public bool IsDuyet { get; set; }
        public string NgayDuyet { get; set; }
    }
}
