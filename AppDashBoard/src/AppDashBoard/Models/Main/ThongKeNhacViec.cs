/*
 * Holds one reminder record. Unlike CongViecTrongDiem, its reminder and end dates are nullable,
 * and the reminder date also comes as the string NgayNhacNhoStr.
 */
using System;
using Xamarin.Forms;

namespace AppDashBoard.Models.Main
{
    public class ThongKeNhacViec
    {
        public long ID { get; set; }
        public int? DonViID { get; set; }
        public string UserName { get; set; }
        public string TieuDe { get; set; }
        public string NoiDung { get; set; }
        public string LapLai { get; set; }
        public DateTime? NgayNhacNho { get; set; }
        public string NgayNhacNhoStr { get; set; }
        public DateTime? NgayKetThuc { get; set; }
        public DateTime? NgayTao { get; set; }
        public DateTime? NgayCapNhat { get; set; }
    }
}
