/*
 * Plain result row whose NgayGui and UngDungGui are nullable, so either may be absent while Id
 * stays a non-null long.
 */
using System;

namespace AppDashBoard.Models.CaiDat
{
    public class GopY_Lst_Result
    {
        public long Id { get; set; }
        public string Username { get; set; }
        public string ThongTinNguoiGui { get; set; }
        public DateTime? NgayGui { get; set; }
        public string NoiDung { get; set; }
        public int? UngDungGui { get; set; }
    }
}
