using AppDashBoard.Commons;
using AppDashBoard.Services.Http;
using QLXayDungModule.Interfaces;
using QLXayDungModule.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QLXayDungModule.CallApi
{
    /// <summary>
    /// Place search and routing for the construction map, asked of the Service_QLXD API.
    /// </summary>
    internal class MapXayDungAPI : IMapXayDungAPI
    {
        private readonly IHttpService httpService;
        public MapXayDungAPI(IHttpService httpService)
        {
            this.httpService = httpService;
        }

        /// <summary>
        /// The route from (TuX, TuY) to (DenX, Deny) as the polyline's points in order.
        /// </summary>
        public async Task<List<Coordinates>> TimDuongDiMapApi(TimDuongDiMapAPI param)
        {
            var json = await httpService.CallHttpPostApi("/api/TimDuongDiMapApi/", param.ToDictionaryStringObject(), ConfigSettings.Url_Api_QLXayDung);
            return JsonConvertCommand<Coordinates>.JsonToList(json);
        }

        /// <summary>
        /// Places matching Keyword, best first.
        /// </summary>
        public async Task<List<VietBandoPOI>> SearchMapAPI(MapAPI param)
        {
            var json = await httpService.CallHttpPostApi("/api/SearchMapAPI/", param.ToDictionaryStringObject(), ConfigSettings.Url_Api_QLXayDung);
            return JsonConvertCommand<VietBandoPOI>.JsonToList(json);
        }
    }
}
