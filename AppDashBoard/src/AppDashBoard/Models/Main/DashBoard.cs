/*
 * Shapes dashboard document counts for display. DashBoardModel routes qh, ch and dxl through
 * SetProperty so the view can refresh those three counts, while keyModule, tong, name, donviID and
 * TongVB are plain properties. The other three classes are plain carriers: DashBoardVPTT wraps one
 * lstViPham, whose totals arrive as strings, and DashBoardPAHS holds two integer counts.
 */
namespace AppDashBoard.Models.Main
{
    /// <summary>
    /// Model thống kê số lượng văn bản trên dashboard
    /// </summary>
    public class DashBoardModel : ObservableProperty
    {
        public string keyModule { get; set; }
        private int _qh;
        public int qh
        {
            get
            {
                return _qh;
            }
            set
            {
                SetProperty(ref _qh, value);
            }
        }
        private int _ch;
        public int ch
        {
            get
            {
                return _ch;
            }
            set
            {
                SetProperty(ref _ch, value);
            }
        }
        private int _dxl;
        public int dxl
        {
            get
            {
                return _dxl;
            }
            set
            {
                SetProperty(ref _dxl, value);
            }
        }
        /// <summary>
        /// tong is a string total, unlike the integer TongVB beside it, so callers must convert it
        /// before doing arithmetic.
        /// </summary>
        public string tong { get; set; }
        public string name { get; set; }
        public string donviID { get; set; }
        public int TongVB { get; set; }
    }
    public class DashBoardVPTT
    {
        public lstViPham lstViPham { get; set; }
    }
    public class DashBoardPAHS
    {
        public int conHanBB { get; set; }
        public int quaHanBB { get; set; }
    }
    public class lstViPham
    {
        public string tong { get; set; }
        public string quaHan { get; set; }
        public string conHan { get; set; }
    }
}
