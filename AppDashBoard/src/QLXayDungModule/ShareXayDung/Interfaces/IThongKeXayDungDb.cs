/*
 * Holds two statistics contracts. IThongKeXayDungDb returns six lists and one summary object,
 * ThongKeThongTinCongTrinhResult. IThongKe is the contract that ThongKeDb fulfils, and its only
 * non-list member is a count.
 */
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ShareXayDung.Interfaces
{
    public interface IThongKeXayDungDb
    {
        /// <summary>
        /// The two CongTrinhDaCapPhep calls share both their parameter and row types.
        /// </summary>
        Task<List<CongTrinhDaCapPhep_Result>> CongTrinhDaCapPhep_LstCongTrinh_ByCapPhepAndKhoiCong(CongTrinhDaCapPhep_Param param);
        Task<List<CongTrinhDaCapPhep_Result>> CongTrinhDaCapPhep_LstKiemTraViPham(CongTrinhDaCapPhep_Param param);
        /// <summary>
        /// The two KiemTraViPham calls share KiemTraViPham_Param but return different row types.
        /// </summary>
        Task<List<KiemTraViPham_LstKhongPhep_Result>> KiemTraViPham_LstKhongPhep(KiemTraViPham_Param param);
        Task<List<KiemTraViPham_LstSaiPhep_Result>> KiemTraViPham_LstSaiPhep(KiemTraViPham_Param param);
        /// <summary>
        /// QuyetDinh_Lst and XayDungKhongPhep_LstCongTrinh both take ThongKeByMaDonVi_Param.
        /// </summary>
        Task<List<QuyetDinh_Lst_Result>> QuyetDinh_Lst(ThongKeByMaDonVi_Param param);
        /// <summary>
        /// The only member of this contract that returns a single object, and the only one that
        /// takes Param_CongTrinh, the parameter IThongKe mostly uses.
        /// </summary>
        Task<ThongKeThongTinCongTrinhResult> ThongTinThongKeCongTrinh(Param_CongTrinh param);
        Task<List<XayDungKhongPhep_LstCongTrinh_Result>> XayDungKhongPhep_LstCongTrinh(ThongKeByMaDonVi_Param param);
    }

    /// <summary>
    /// Statistics lists, reminders and inspection history of works.
    /// </summary>
    public interface IThongKe
    {
        Task<List<DanhSachCacThongKe_Model>> Get_LichSuKiemTra(Param_CongTrinh param);
        Task<List<DanhSachCacThongKe_Model>> Get_LstTTCongTrinh(Param_CongTrinh param);
        Task<List<ThongKeTTQuyetDinh_Result>> Get_LstTTQuyetDinh(Param_CongTrinh param);
        Task<List<ThongKeKiemTraCongTrinh_Result>> Get_LstKTCongTrinh(Param_CongTrinh param);
        Task<List<ThongKeKiemTraViPham_Result>> Get_LstKTSaiPham(Param_CongTrinh param);
        Task<List<GiamSatDonVi>> Get_ListGiamSatDonVi(Param_CongTrinh param);
        Task<List<PhanAnhVPXD_TraCuu_Result>> TraCuuPhanAnh_ThongKe(ThongKePhanAnh_Param param);
        Task<List<ThongKe_lstNhacViec>> Get_lstThongKeNhacViec(Param_NhacViec param);
        /// <summary>
        /// Returns a plain int, the only non-list result in IThongKe.
        /// </summary>
        Task<int> Get_SoCongTrinhChuaKiemTra(Param_CongTrinh param);
    }
}
