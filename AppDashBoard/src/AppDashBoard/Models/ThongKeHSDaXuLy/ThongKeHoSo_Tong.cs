/*
 * Plain containers for statistics results: ThongKeHoSo_Tong pairs one ThongKeHoSo_DungHan with one
 * ThongKeHoSo_TreHan, and ThongKeHoSo_List holds a count, ratio and tenLinhVuc.
 */
namespace AppDashBoard.Models.ThongKeHSDaXuLy
{
    public class ThongKeHoSo_Tong
    {
        public ThongKeHoSo_DungHan DungHan { get; set; }
        public ThongKeHoSo_TreHan TreHan { get; set; }
    }

    public class ThongKeHoSo_DungHan
    {
        /// <summary>
        /// Counts and percentages here are strings, so arithmetic on them needs parsing first.
        /// </summary>
        public string soLuongGQQH { get; set; }
        public string phantramDungHan { get; set; }
        public string soLuongGQDH { get; set; }
    }
    public class ThongKeHoSo_TreHan
    {
        /// <summary>
        /// linhVucId is the only numeric field across these classes.
        /// </summary>
        public long linhVucId { get; set; }
        public string tenLinhVuc { get; set; }
        public string soLuongDaGQDH { get; set; }
        public string soLuongDaGQQH { get; set; }
        public string phantramQuaHan { get; set; }
        public string phantramDungHan { get; set; }
    }

    public class ThongKeHoSo_List
    {
        public string SoLuongHoSo { get; set; }
        public string TiLe { get; set; }
        public string tenLinhVuc { get; set; }

    }

}
