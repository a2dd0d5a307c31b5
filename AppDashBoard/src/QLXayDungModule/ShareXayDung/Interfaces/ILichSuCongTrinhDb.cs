/*
 * Contract for a work's history. Inspection lists, work lists and single inspection records each
 * come in a GiayPhepXayDung form and a KhongPhep form; the decision list comes only in the
 * GiayPhepXayDung form.
 */
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ShareXayDung.Interfaces
{
    public interface ILichSuCongTrinhDb
    {
        /// <summary>
        /// Both inspection-history calls return the same row type, although their parameter types
        /// differ.
        /// </summary>
        Task<List<LichSuCongTrinh_GetLichSuKiemTra_Result>> LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung(LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung_Param param);
        Task<List<LichSuCongTrinh_GetLichSuKiemTra_Result>> LichSuCongTrinh_GetLichSuKiemTra_KhongPhep(LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param param);
        Task<List<LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung_Result>> LichSuCongTrinh_GetListQuyetDinh_GiayPhepXayDung(LichSuCongTrinh_GetListQuyetDinh_Param param);
        /// <summary>
        /// The two work-list calls share one parameter type but return different row types.
        /// </summary>
        Task<List<LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung_Result>> LichSuCongTrinh_GetLstCongTrinh_GiayPhepXayDung(LichSuCongTrinh_GetLstCongTrinh_Param param);
        Task<List<LichSuCongTrinh_GetLstCongTrinh_KhongPhep_Result>> LichSuCongTrinh_GetLstCongTrinh_KhongPhep(LichSuCongTrinh_GetLstCongTrinh_Param param);
        /// <summary>
        /// These two return one object each, not a list, and they share one parameter type.
        /// </summary>
        Task<LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result> LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung(LichSuCongTrinh_GetThongTinKiemTra_Param param);
        Task<LichSuCongTrinh_GetThongTinKiemTra_KhongPhep_Result> LichSuCongTrinh_GetThongTinKiemTra_KhongPhep(LichSuCongTrinh_GetThongTinKiemTra_Param param);
    }
}
