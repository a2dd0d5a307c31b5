/*
 * Realm-persisted record holding UseName, PassWord, FullName and an avatar string named
 * AvataBase64.
 */
using Realms;

namespace AppDashBoard.Models.Realm_data
{
    [Realms.Preserve(AllMembers = true)]
    public class LoginObject : RealmObject
    {
        /// <summary>
        /// As primary key, UseName allows one stored record per name.
        /// </summary>
        [PrimaryKey]
        [Preserve]
        public string UseName { get; set; }

        [Preserve]
        public string PassWord { get; set; }

        [Preserve]
        public string FullName { get; set; }
        [Preserve]
        public string AvataBase64 { get; set; }
    }
}
