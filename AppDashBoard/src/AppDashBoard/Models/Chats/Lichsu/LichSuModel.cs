/*
 * Holds one chat-history row. unReadCount and IsOnline call OnPropertyChanged on every set, even
 * when the value is unchanged, while the remaining members are plain auto-properties. createDate
 * and getDate are kept as strings rather than DateTime, so callers parse them, and imgFlag is an
 * int here.
 */
using Xamarin.Forms;

namespace AppDashBoard.Models.Chats.Lichsu
{
    public class LichSuModel : ObservableProperty
    {
        private int _unReadCount;
        private bool _isOnline;
        public long groupId { get; set; }
        public long messageid { get; set; }
        public string groupCode { get; set; }
        public string groupName { get; set; }
        public string createDate { get; set; }
        public string getDate { get; set; }
        public int imgFlag { get; set; }
        public int NotExist { get; set; }
        public string donviID { get; set; }
        public long senderid { get; set; }
        public long createdUserid { get; set; }
        /// <summary>
        /// receiverid is a string while senderid and createdUserid are longs.
        /// </summary>
        public string receiverid { get; set; }
        public int unReadCount { get => _unReadCount; set
            {
                _unReadCount = value;
                OnPropertyChanged("unReadCount");
            } }
        public bool IsOnline { get=>_isOnline; set {
                _isOnline = value;
                OnPropertyChanged("IsOnline");
            } }
        public string message { get; set; }
        public string Avatar { get; set; }
        public string FullName { get; set; }
        public string Metatitles { get; set; }
        public long FlagIDGroup { get; set; }



    }
}
