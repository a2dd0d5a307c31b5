/*
 * Parameters for a handling step: record and decision IDs as long, MaLoaiViPham, LoaiXL and the
 * chosen QuyetDinhItem.
 */
using ShareXayDung.Models;

namespace QLXayDungModule.Models
{
    public class XuLyParam
    {
        public long ID { get; set; }
        public long QuyetDinhID { get; set; }
        public string MaLoaiViPham { get; set; }
        public LoaiXuLy LoaiXL { get; set; }
        public PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result QuyetDinhItem { get; set; }
    }
}
