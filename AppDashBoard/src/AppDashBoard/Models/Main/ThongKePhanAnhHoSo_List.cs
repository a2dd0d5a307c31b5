/*
 * Carries one search result row: an integer ID, text fields, three URL slots and two time values
 * as strings, returned in lists by the data layer and shown by the view model.
 */
namespace AppDashBoard.Models.Main
{
    public class ThongKePhanAnhHoSo_List
    {
        public int PhanAnhHoSoID { get; set; }
        public string SoHS { get; set; }
        public string Content { get; set; }
        public string Address { get; set; }
        public string LoaiViPham { get; set; }
        public string URL1 { get; set; }
        public string URL2 { get; set; }
        public string URL3 { get; set; }
        public string ThoiGianDaHoanThanh { get; set; }
        public string ThoiGianPhanAnh { get; set; }
    }
}
