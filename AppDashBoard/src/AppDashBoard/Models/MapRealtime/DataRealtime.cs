namespace AppDashBoard.Models.MapRealtime
{
    /// <summary>
    /// Class dùng để lưu trữ dữ liệu tọa độ thời gian thực
    /// </summary>
    class DataRealtime
    {
        /// <summary>
        /// No access modifier, so the class is internal to this assembly.
        /// </summary>
        public string loai { get; set; }
        public long? Id { get; set; }
        public long groupId { get; set; }
        public string list { get; set; }
        public long userId { get; set; }
        public int donviId { get; set; }
    }
}
