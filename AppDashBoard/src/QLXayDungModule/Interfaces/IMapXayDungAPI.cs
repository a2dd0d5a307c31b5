/*
 * Internal contract for two async map queries, one returning a Coordinates list and one a
 * VietBandoPOI list.
 */
using QLXayDungModule.Models;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace QLXayDungModule.Interfaces
{
    interface IMapXayDungAPI
    {

        Task<List<Coordinates>> TimDuongDiMapApi(TimDuongDiMapAPI param);

        Task<List<VietBandoPOI>> SearchMapAPI(MapAPI param);


    }
}
