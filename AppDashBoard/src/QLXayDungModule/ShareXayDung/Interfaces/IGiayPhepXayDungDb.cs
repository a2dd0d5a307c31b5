/*
 * The contract that GiayPhepXayDungDb fulfils over HTTP. The two list calls share one parameter
 * type and one row type, and the two update calls answer with a nullable success flag.
 */
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ShareXayDung.Interfaces
{
    /// <summary>
    /// Building permits: lists, start/completion dates and on-site inspections.
    /// </summary>
    public interface IGiayPhepXayDungDb
    {
        Task<List<GiayPhepXayDungGetLst_Result>> GiayPhepXayDungGetLst(GiayPhepXayDungGetLst_Param param);
        /// <summary>
        /// Its rows carry SoLuotKiemTra, which the not-inspected list filters to zero.
        /// </summary>
        Task<List<GiayPhepXayDungGetLst_Result>> GiayPhepXayDung_GetLst_GetSoLuotKiemTra(GiayPhepXayDungGetLst_Param param);
        Task<bool?> GiayPhepXayDung_UpdNgayHoanThanh_NgayKhoiCong(GiayPhepXayDungGetUpd_Param param);
        Task<bool?> KiemTraThongTinXayDung(KiemTraThongTinXayDung_Param param);
    }
}
