/*
 * Contract for catalogue reads. Each member returns one list for the filter it is given; three
 * members share DanhMucParam and the rest have parameter types of their own.
 */
using ShareXayDung.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ShareXayDung.Interfaces
{
    public interface IDanhMucDb
    {
        Task<List<DM_DonVi>> GetListDonVi(DanhMucParam param);
        Task<List<DM_Duong>> GetListDuong(DM_DuongParam param);
        Task<List<DM_LoaiQuyetDinh>> GetListLoaiQuyetDinh(DanhMucParam param);
        Task<List<DM_PhuongXa>> GetListPhuongXa(DM_PhuongXaParam param);
        Task<List<DM_QuanHuyen>> GetListQuanHuyen(DM_QuanHuyenParam param);
        Task<List<DM_TinhTrang>> GetListTinhTrang(DanhMucParam param);
        /// <summary>
        /// The one member whose rows are DanhMucLyDoResult rather than a DM_ type.
        /// </summary>
        Task<List<DanhMucLyDoResult>> GET_DM_LYDO(DanhMucLyDoParam param);
    }
}
