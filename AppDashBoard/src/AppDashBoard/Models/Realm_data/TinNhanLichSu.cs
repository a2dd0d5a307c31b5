/*
 * Realm-persisted record of group, sender, receiver and message fields, keyed by groupId so the
 * store holds at most one record per group.
 */
using Realms;

namespace AppDashBoard.Models.Realm_data
{

    /// <summary>
    /// Preserve with AllMembers asks the linker to keep every member of this class.
    /// </summary>
    [Realms.Preserve(AllMembers = true)]
    public class TinNhanLichSu : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        public long groupId { get; set; }

        [Preserve]
        public long messageid { get; set; }

        [Preserve]
        public string groupCode { get; set; }

        [Preserve]
        public string groupName { get; set; }


        /// <summary>
        /// createDate and getDate are plain strings, so date comparisons need parsing.
        /// </summary>
        [Preserve]
        public string createDate { get; set; }

        [Preserve]
        public string getDate { get; set; }
        [Preserve]
        public int imgFlag { get; set; }
        [Preserve]
        public int NotExist { get; set; }

        [Preserve]
        public string donviID { get; set; }


        [Preserve]
        public long senderid { get; set; }

        [Preserve]
        public long createdUserid { get; set; }
        /// <summary>
        /// receiverid is a string while senderid and createdUserid are long.
        /// </summary>
        [Preserve]
        public string receiverid { get; set; }


        [Preserve]
        public string message { get; set; }

        [Preserve]
        public string Avatar { get; set; }

        [Preserve]
        public string FullName { get; set; }

        /// <summary>
        /// New instances start with an empty string instead of null.
        /// </summary>
        [Preserve]
        public string Metatitles { get; set; } = "";


        [Preserve]
        public long FlagIDGroup { get; set; }
        [Preserve]
        public bool IsOnline { get; set; }
        [Preserve]
        public int unReadCount { get; set; }

    }
}
