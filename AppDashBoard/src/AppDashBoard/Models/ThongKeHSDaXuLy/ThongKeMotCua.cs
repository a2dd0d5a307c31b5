/*
 * Plain data containers: ThongKeIsoTong carries the long counts tongSo, conHan and quaHan
 * alongside names such as tenDonVi, tenLinhVuc and tenLoaiHoSo and their long IDs. MapHoSo only
 * wraps a list of ThongKeIsoList entries, whose fields other than hoSoMotCuaId are all strings.
 */
using System.Collections.Generic;

namespace AppDashBoard.Models.ThongKeHSDaXuLy
{
    public class ThongKeIsoTong
    {
        /// <summary>
        /// Counts are long here, unlike the string counts of the ThongKeHoSo classes.
        /// </summary>
        public long tongSo { get; set; }
        public string cap { get; set; }
        public string tenCap { get; set; }
        public long conHan { get; set; }
        public long quaHan { get; set; }
        public string tenDonVi { get; set; }
        public string tenLinhVuc { get; set; }
        public string tenLoaiHoSo { get; set; }
        public long loaiHoSoId { get; set; }
        public long linhVucId { get; set; }
        public long donViId { get; set; }
    }

    public class MapHoSo
    {
        /// <summary>
        /// Null unless assigned; nothing here creates the list.
        /// </summary>
        public List<ThongKeIsoList> danhSachHoSoMotCua { get; set; }
    }

    public class ThongKeIsoList
    {
        public string tenLoaiHoSo { get; set; }
        public string tenLinhVuc { get; set; }
        public string tenNguoiGui { get; set; }
        public long hoSoMotCuaId { get; set; }
        public string soNgayXuLyConLai { get; set; }
        public string soNgayHoSoConLai { get; set; }
        public string diaChiThuongTru { get; set; }
        /// <summary>
        /// nguoiXuLyId is a string even though hoSoMotCuaId is long.
        /// </summary>
        public string nguoiXuLyId { get; set; }
        public string soBienNhan { get; set; }
        public string nguoiXuLy { get; set; }
        public string ngayHenTra { get; set; }
        public string ngayNhan { get; set; }
        public string diaChi { get; set; }
        public string tinhTrang { get; set; }
    }



}
