/*
 * Holds a flat set of search criteria with no logic of its own: two text filters, two date bounds,
 * many integer filters and one boolean flag.
 */
namespace AppDashBoard.DataGetOnService.PhanAnhVPTT
{
    public class TimKiemPhanAnh_VP2
    {
        public string LoaiViPhamID { get; set; }
        public string NguoiPhanAnh { get; set; }
        public int TrungTamTiepBao { get; set; }
        public int TrangThai { get; set; }
        public int QuanHuyen { get; set; }
        public int PhuongXa { get; set; }
        public int URLNguyenNhan { get; set; }
        /// <summary>
        /// TuNgay and DenNgay keep dates as strings rather than DateTime, so their text format is
        /// set by whatever code fills them.
        /// </summary>
        public string TuNgay { get; set; }
        public string DenNgay { get; set; }
        public int NguoiDuocGiao { get; set; }
        public int NguoiThanhLapBB { get; set; }
        public int NguoiBienTapBB { get; set; }
        public int NguoiDuyetBBVP { get; set; }
        public int TrangThaiHoSo { get; set; }
        public int NguoiHoanThanh { get; set; }
        public int SoHopDong { get; set; }
        public int DonViThiCong { get; set; }
        public int GiamSat { get; set; }
        public int TroLyThiCong { get; set; }
        public int PhanLoaiXuLy { get; set; }
        public bool GetSoTheoDoi { get; set; }
    }
}
