namespace AppDashBoard.Models.Member
{
    /// <summary>
    /// Model thông tin tài khoản
    /// </summary>
    public class ThongTinCaNhan
    {
        /// <summary>
        /// passNew carries the new password as plain text; never log it.
        /// </summary>
        public int userID { get; set; }
        public string userName { get; set; }
        public string passNew { get; set; }
    }
}
