/*
 * Implements IThongKe over the construction API. The list-returning methods go through PostList,
 * which posts the flattened parameter to "/api/<name>/" and parses a JSON array into List<T>.
 * Get_SoCongTrinhChuaKiemTra is the one method whose reply is a single int, so it posts directly
 * instead. Most methods take Param_CongTrinh; TraCuuPhanAnh_ThongKe and Get_lstThongKeNhacViec
 * take their own parameter types.
 */
using AppDashBoard.Commons;
using AppDashBoard.Services.Http;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QLXayDungModule.CallApi
{
    /// <summary>
    /// Construction statistics lists and reminders. Every method posts the parameter's fields to the
    /// Service_QLXD endpoint named like the method and parses the JSON reply.
    /// </summary>
    public class ThongKeDb : IThongKe
    {
        private readonly IHttpService httpService;
        public ThongKeDb(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        /// <summary>
        /// Posts and parses in one step. For example, nameof(Get_LstKTSaiPham) goes to
        /// "/api/Get_LstKTSaiPham/" and comes back as a List&lt;ThongKeKiemTraViPham_Result&gt;.
        /// </summary>
        private async Task<List<T>> PostList<T>(string method, object param)
        {
            var json = await httpService.CallHttpPostApi("/api/" + method + "/", param.ToDictionaryStringObject(), ConfigSettings.Url_Api_QLXayDung);
            return JsonConvertCommand<T>.JsonToList(json);
        }

        /// <summary>
        /// Get_LichSuKiemTra and Get_LstTTCongTrinh share both their parameter and row types; only
        /// the endpoint tells them apart.
        /// </summary>
        public Task<List<DanhSachCacThongKe_Model>> Get_LichSuKiemTra(Param_CongTrinh param)
            => PostList<DanhSachCacThongKe_Model>(nameof(Get_LichSuKiemTra), param);

        public Task<List<DanhSachCacThongKe_Model>> Get_LstTTCongTrinh(Param_CongTrinh param)
            => PostList<DanhSachCacThongKe_Model>(nameof(Get_LstTTCongTrinh), param);

        public Task<List<ThongKeTTQuyetDinh_Result>> Get_LstTTQuyetDinh(Param_CongTrinh param)
            => PostList<ThongKeTTQuyetDinh_Result>(nameof(Get_LstTTQuyetDinh), param);

        public Task<List<ThongKeKiemTraCongTrinh_Result>> Get_LstKTCongTrinh(Param_CongTrinh param)
            => PostList<ThongKeKiemTraCongTrinh_Result>(nameof(Get_LstKTCongTrinh), param);

        public Task<List<ThongKeKiemTraViPham_Result>> Get_LstKTSaiPham(Param_CongTrinh param)
            => PostList<ThongKeKiemTraViPham_Result>(nameof(Get_LstKTSaiPham), param);

        public Task<List<GiamSatDonVi>> Get_ListGiamSatDonVi(Param_CongTrinh param)
            => PostList<GiamSatDonVi>(nameof(Get_ListGiamSatDonVi), param);

        /// <summary>
        /// Reuses PhanAnhVPXD_TraCuu_Result, the same row type as the look-ups in PhanAnhVPXDDb.
        /// </summary>
        public Task<List<PhanAnhVPXD_TraCuu_Result>> TraCuuPhanAnh_ThongKe(ThongKePhanAnh_Param param)
            => PostList<PhanAnhVPXD_TraCuu_Result>(nameof(TraCuuPhanAnh_ThongKe), param);

        /// <summary>
        /// This method and TraCuuPhanAnh_ThongKe are the only ones here that do not take
        /// Param_CongTrinh.
        /// </summary>
        public Task<List<ThongKe_lstNhacViec>> Get_lstThongKeNhacViec(Param_NhacViec param)
            => PostList<ThongKe_lstNhacViec>(nameof(Get_lstThongKeNhacViec), param);

        /// <summary>
        /// The route is a literal string, not nameof, so renaming this method does not move its
        /// URL.
        /// </summary>
        public async Task<int> Get_SoCongTrinhChuaKiemTra(Param_CongTrinh param)
        {
            var json = await httpService.CallHttpPostApi("/api/Get_SoCongTrinhChuaKiemTra/", param.ToDictionaryStringObject(), ConfigSettings.Url_Api_QLXayDung);
            // The result is a plain int rather than a nullable one, so the parsed value is
            // returned as it stands.
            return JsonConvertCommand<int>.JsonToItem(json);
        }
    }
}
