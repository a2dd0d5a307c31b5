/*
 * Describes a case search result. TimKiemHoSo wraps a list of DanhSachHoSo records, and each
 * record carries addresses, dates, a handler and a receipt number. The remaining-day counts are
 * kept as strings, and each record's steps are ListQuyTrinhs items.
 */
using System.Collections.Generic;

namespace AppDashBoard.Models.Main
{
    public class DanhSachHoSo
    {
        public List<ListQuyTrinhs> danhSachQuaTrinh { get; set; }
        public string diaChi { get; set; }
        public string diaChiTamTru { get; set; }
        public string diaChiThuongTru { get; set; }
        public long hoSoMotCuaId { get; set; }
        public string ngayHenTra { get; set; }
        public string ngayNhan { get; set; }
        public string nguoiXuLy { get; set; }
        public string soBienNhan { get; set; }
        public string soNgayHoSoConLai { get; set; }
        public string soNgayXuLyConLai { get; set; }
        public string tenLinhVuc { get; set; }
        public string tenLoaiHoSo { get; set; }
        public string tenNguoiGui { get; set; }
        public string tinhTrang { get; set; }
    }

    public class TimKiemHoSo
    {
        public List<DanhSachHoSo> danhSachHoSoMotCua { get; set; }
    }
}
