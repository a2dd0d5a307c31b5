/*
 * Defines a Realm-persisted record keyed by groupId that holds, among other fields, a message id,
 * message text, sender ids and an unread count. Its properties switch between two sources: a
 * private backing field while the object is unmanaged, and the stored column of the same name once
 * it belongs to a Realm. Unmanaged writes raise PropertyChanged directly; managed writes go to
 * storage. The nested RealmHelper creates empty instances and reports groupId as the primary key.
 * After the object is managed, CopyToRealm replays each backing field through its setter so values
 * set beforehand reach storage. Every string passed to a getter or setter names the stored column
 * and must equal its property name.
 */
using Newtonsoft.Json;
using Realms;
using System.Runtime.CompilerServices;
using Realms.Weaving;

namespace AppDashBoard.Models.Realm_data
{
    /// <summary>
    /// Protects all members from linker trimming, and names RealmHelper as the object's Realm
    /// helper.
    /// </summary>
    [Realms.Preserve(true, false)]
    [Realms.Woven(typeof(TinNhanGroup.RealmHelper))]
    public class TinNhanGroup : RealmObject
    {
        /// <summary>
        /// Each backing field is the value source only until the object is managed; CopyToRealm
        /// then copies it across and the properties stop reading it.
        /// </summary>
        private long groupId_;
        private long messageid_;
        private string groupCode_;
        private string groupName_;
        private string createDate_;
        private string getDate_;
        private int imgFlag_;
        private int NotExist_;
        private string donviID_;
        private long senderid_;
        private long createdUserid_;
        private string receiverid_;
        private string message_;
        private string Avatar_;
        private string FullName_;
        /// <summary>
        /// The only backing field with an initializer, and it is private even without an access
        /// modifier. It starts as an empty string, not null, so an unmanaged instance returns ""
        /// from Metatitles, and CopyToRealm copies it even when skipDefaults is true.
        /// </summary>
        string Metatitles_ = "";
        private long FlagIDGroup_;
        private bool IsOnline_;
        private int unReadCount_;

        /// <summary>
        /// Primary key: the managed setter uses the unique-value integer setter reserved for keys,
        /// and TryGetPrimaryKeyValue hands this value to Realm.
        /// </summary>
        [PrimaryKey, Realms.Preserve, Realms.WovenProperty]
        public long groupId
        {
            get
            {
                // Managed reads come back as RealmInteger<long> and are cast down to long;
                // unmanaged reads come from groupId_.
                if (this.IsManaged)
                {
                    return (long)GetRealmIntegerValue<long>("groupId");
                }
                return groupId_;
            }
            set
            {
                // Only this unmanaged branch raises PropertyChanged; the managed branch writes the
                // column directly.
                if (!this.IsManaged)
                {
                    this.groupId_ = value;
                    this.RaisePropertyChanged("groupId");

                }
                else
                {
                    SetRealmIntegerValueUnique<long>("groupId", value);
                }
            }
        }
        /// <summary>
        /// messageid, senderid, createdUserid and FlagIDGroup are non-key long columns that use the
        /// plain integer setter, so any number of rows may hold the same value.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public long messageid
        {
            get
            {
                if (this.IsManaged)
                {
                    return (long)GetRealmIntegerValue<long>("messageid");
                }
                return messageid_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.messageid_ = value;
                    this.RaisePropertyChanged("messageid");

                }
                else
                {
                    SetRealmIntegerValue<long>("messageid", value);
                }
            }
        }
        /// <summary>
        /// groupCode and groupName are ordinary string columns beside the numeric groupId key, with
        /// no uniqueness of their own.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public string groupCode
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("groupCode");
                }
                return groupCode_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.groupCode_ = value;
                    this.RaisePropertyChanged("groupCode");

                }
                else
                {
                    SetStringValue("groupCode", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public string groupName
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("groupName");
                }
                return groupName_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.groupName_ = value;
                    this.RaisePropertyChanged("groupName");

                }
                else
                {
                    SetStringValue("groupName", value);
                }
            }
        }
        /// <summary>
        /// createDate and getDate are plain string columns; this class holds no real date type, so
        /// any parsing or ordering by date happens outside it.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public string createDate
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("createDate");
                }
                return createDate_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.createDate_ = value;
                    this.RaisePropertyChanged("createDate");

                }
                else
                {
                    SetStringValue("createDate", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public string getDate
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("getDate");
                }
                return getDate_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.getDate_ = value;
                    this.RaisePropertyChanged("getDate");

                }
                else
                {
                    SetStringValue("getDate", value);
                }
            }
        }
        /// <summary>
        /// imgFlag, NotExist and unReadCount are 32-bit columns: the generic argument is int and
        /// the read result is cast to int.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public int imgFlag
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)GetRealmIntegerValue<int>("imgFlag");
                }
                return imgFlag_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.imgFlag_ = value;
                    this.RaisePropertyChanged("imgFlag");

                }
                else
                {
                    SetRealmIntegerValue<int>("imgFlag", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public int NotExist
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)GetRealmIntegerValue<int>("NotExist");
                }
                return NotExist_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.NotExist_ = value;
                    this.RaisePropertyChanged("NotExist");

                }
                else
                {
                    SetRealmIntegerValue<int>("NotExist", value);
                }
            }
        }
        /// <summary>
        /// donviID and receiverid are stored as strings, unlike the long id columns, so any numeric
        /// meaning is left to the code that reads them.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public string donviID
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("donviID");
                }
                return donviID_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.donviID_ = value;
                    this.RaisePropertyChanged("donviID");

                }
                else
                {
                    SetStringValue("donviID", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public long senderid
        {
            get
            {
                if (this.IsManaged)
                {
                    return (long)GetRealmIntegerValue<long>("senderid");
                }
                return senderid_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.senderid_ = value;
                    this.RaisePropertyChanged("senderid");

                }
                else
                {
                    SetRealmIntegerValue<long>("senderid", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public long createdUserid
        {
            get
            {
                if (this.IsManaged)
                {
                    return (long)GetRealmIntegerValue<long>("createdUserid");
                }
                return createdUserid_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.createdUserid_ = value;
                    this.RaisePropertyChanged("createdUserid");

                }
                else
                {
                    SetRealmIntegerValue<long>("createdUserid", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public string receiverid
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("receiverid");
                }
                return receiverid_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.receiverid_ = value;
                    this.RaisePropertyChanged("receiverid");

                }
                else
                {
                    SetStringValue("receiverid", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public string message
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("message");
                }
                return message_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.message_ = value;
                    this.RaisePropertyChanged("message");

                }
                else
                {
                    SetStringValue("message", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public string Avatar
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("Avatar");
                }
                return Avatar_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.Avatar_ = value;
                    this.RaisePropertyChanged("Avatar");

                }
                else
                {
                    SetStringValue("Avatar", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public string FullName
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("FullName");
                }
                return FullName_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.FullName_ = value;
                    this.RaisePropertyChanged("FullName");

                }
                else
                {
                    SetStringValue("FullName", value);
                }
            }
        }
        /// <summary>
        /// Unmanaged reads return "" until set, because of the initializer on Metatitles_; managed
        /// reads return whatever the column holds.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public string Metatitles
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("Metatitles");
                }
                return Metatitles_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.Metatitles_ = value;
                    this.RaisePropertyChanged("Metatitles");

                }
                else
                {
                    SetStringValue("Metatitles", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public long FlagIDGroup
        {
            get
            {
                if (this.IsManaged)
                {
                    return (long)GetRealmIntegerValue<long>("FlagIDGroup");
                }
                return FlagIDGroup_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.FlagIDGroup_ = value;
                    this.RaisePropertyChanged("FlagIDGroup");

                }
                else
                {
                    SetRealmIntegerValue<long>("FlagIDGroup", value);
                }
            }
        }
        /// <summary>
        /// IsOnline is the only boolean column; while unmanaged it reads false until set, like any
        /// bool.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public bool IsOnline
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetBooleanValue("IsOnline");
                }
                return IsOnline_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.IsOnline_ = value;
                    this.RaisePropertyChanged("IsOnline");

                }
                else
                {
                    SetBooleanValue("IsOnline", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public int unReadCount
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)GetRealmIntegerValue<int>("unReadCount");
                }
                return unReadCount_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.unReadCount_ = value;
                    this.RaisePropertyChanged("unReadCount");

                }
                else
                {
                    SetRealmIntegerValue<int>("unReadCount", value);
                }
            }
        }

        /// <summary>
        /// Parameterless constructor, which RealmHelper.CreateInstance calls; every field starts at
        /// its type default except Metatitles_, which starts as "".
        /// </summary>
        [Realms.Preserve]
        public TinNhanGroup()
        {

        }
		
        private class RealmHelper : Realms.Weaving.IRealmObjectHelper
        {
            /// <summary>
            /// Returns a new unmanaged TinNhanGroup with default fields and Metatitles_ set to "".
            /// </summary>
            public RealmObject CreateInstance()
            {
                return new TinNhanGroup();
            }

            /// <summary>
            /// Runs once the instance is managed, so each assignment below goes through the managed
            /// setter and writes the unmanaged backing value into storage; groupId is not written
            /// here, and the key is instead read through TryGetPrimaryKeyValue.
            /// </summary>
            [Realms.Preserve]
            public void CopyToRealm(RealmObject instance, bool update, bool skipDefaults)
            {
                var target = (TinNhanGroup) instance;
				{
					// With skipDefaults false, every field is written; with it true, any field
					// still at its type default is skipped. For example, messageid_ = 0 is
					// skipped, while messageid_ = 42 is written as 42.
					if (!skipDefaults || target.messageid_ != default(long))
					{
						target.messageid = target.messageid_;
					}
					
					if (!skipDefaults || target.groupCode_ != default(string))
					{
						target.groupCode = target.groupCode_;
					}
					
					if (!skipDefaults || target.groupName_ != default(string))
					{
						target.groupName = target.groupName_;
					}
					
					if (!skipDefaults || target.createDate_ != default(string))
					{
						target.createDate = target.createDate_;
					}
					
					if (!skipDefaults || target.getDate_ != default(string))
					{
						target.getDate = target.getDate_;
					}
					
					if (!skipDefaults || target.imgFlag_ != default(int))
					{
						target.imgFlag = target.imgFlag_;
					}
					
					if (!skipDefaults || target.NotExist_ != default(int))
					{
						target.NotExist = target.NotExist_;
					}
					
					// For strings the default is null, so an empty donviID_ of "" is still written
					// under skipDefaults; only null is skipped.
					if (!skipDefaults || target.donviID_ != default(string))
					{
						target.donviID = target.donviID_;
					}
					
					if (!skipDefaults || target.senderid_ != default(long))
					{
						target.senderid = target.senderid_;
					}
					
					if (!skipDefaults || target.createdUserid_ != default(long))
					{
						target.createdUserid = target.createdUserid_;
					}
					
					if (!skipDefaults || target.receiverid_ != default(string))
					{
						target.receiverid = target.receiverid_;
					}
					
					if (!skipDefaults || target.message_ != default(string))
					{
						target.message = target.message_;
					}
					
					if (!skipDefaults || target.Avatar_ != default(string))
					{
						target.Avatar = target.Avatar_;
					}
					
					if (!skipDefaults || target.FullName_ != default(string))
					{
						target.FullName = target.FullName_;
					}
					
					// Because Metatitles_ starts as "" rather than null, this condition holds for
					// any instance not set to null, so Metatitles is normally written even with
					// skipDefaults true.
					if (!skipDefaults || target.Metatitles_ != default(string))
					{
						target.Metatitles = target.Metatitles_;
					}
					
					if (!skipDefaults || target.FlagIDGroup_ != default(long))
					{
						target.FlagIDGroup = target.FlagIDGroup_;
					}
					
					// A false IsOnline_ matches default(bool) and is skipped under skipDefaults,
					// so only true is written then.
					if (!skipDefaults || target.IsOnline_ != default(bool))
					{
						target.IsOnline = target.IsOnline_;
					}
					
					// An unReadCount_ of 0 counts as default and is skipped under skipDefaults,
					// leaving the column as Realm holds it; a nonzero count such as 3 is written.
					if (!skipDefaults || target.unReadCount_ != default(int))
					{
						target.unReadCount = target.unReadCount_;
					}
					
				}
            }

            /// <summary>
            /// Always returns true, with groupId boxed as object; if read before the object is
            /// managed, the value comes from groupId_.
            /// </summary>
            [Realms.Preserve]
            public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
            {
                // The cast throws InvalidCastException if this helper is handed any type other
                // than TinNhanGroup.
                var target = (TinNhanGroup) instance;
				value = target.groupId;
				return true;
            }

            [Realms.Preserve]
            public RealmHelper()
            {
            }
        }
    }
}
