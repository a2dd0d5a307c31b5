/*
 * Defines a Realm-persisted message record in which every property works in two modes. Before the
 * object is added to a Realm, a property reads and writes a private backing field and raises
 * PropertyChanged. Once the object is managed, the property reads and writes the stored column of
 * the same name instead. The nested RealmHelper links the two modes: it creates empty instances,
 * reports the MessageID key, and, after the object is managed, CopyToRealm pushes each backing
 * field through its setter into storage. The string column names passed to the getters and setters
 * must match the property names exactly.
 */
using System;
using Newtonsoft.Json;
using Realms;
using System.Runtime.CompilerServices;
using Realms.Weaving;

namespace AppDashBoard.Models.Realm_data
{
    /// <summary>
    /// Keeps all members from being trimmed by the linker, and names the nested RealmHelper as the
    /// helper Realm uses for creating, copying and keying instances.
    /// </summary>
    [Realms.Preserve(true, false)]
    [Realms.Woven(typeof(Messageobj_v2.RealmHelper))]
    public class Messageobj_v2 : RealmObject
    {
        /// <summary>
        /// Backing fields supply values only while the object is unmanaged; after it is managed,
        /// CopyToRealm copies them into storage and the properties stop reading them.
        /// </summary>
        private long MessageID_;
        private string Message_;
        private string Avatar_;
        private string FullName_;
        private long groupId_;
        private string StrDate_;
        private string MessageType_;
        private long senderID_;
        private bool IsDelete_;
        private string CreateDate_;
        private DateTimeOffset dateGet_;
        private string fileName_;
        private int ViewerNumber_;
        private string Viewer_;

        /// <summary>
        /// Primary key: the managed setter goes through the unique-value integer setter used for
        /// keys, and TryGetPrimaryKeyValue reports this value to Realm.
        /// </summary>
        [PrimaryKey, Realms.Preserve, Realms.WovenProperty]
        public long MessageID
        {
            get
            {
                // IsManaged is true once the object belongs to a Realm; the stored value comes
                // back as a RealmInteger and the cast unwraps it to long.
                if (this.IsManaged)
                {
                    return (long)GetRealmIntegerValue<long>("MessageID");
                }
                return MessageID_;
            }
            set
            {
                // Only the unmanaged branch raises PropertyChanged itself; the managed branch
                // writes straight to the stored column.
                if (!this.IsManaged)
                {
                    this.MessageID_ = value;
                    this.RaisePropertyChanged("MessageID");

                }
                else
                {
                    SetRealmIntegerValueUnique<long>("MessageID", value);
                }
            }
        }
        /// <summary>
        /// Same two-mode pattern as MessageID, but with a string column; the name "Message" must
        /// equal the property name because the managed branch uses it to find the column.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public string Message
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("Message");
                }
                return Message_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.Message_ = value;
                    this.RaisePropertyChanged("Message");

                }
                else
                {
                    SetStringValue("Message", value);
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
        /// groupId is an ordinary integer column, so unlike MessageID it uses the non-unique setter
        /// and many stored messages may hold the same value.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public long groupId
        {
            get
            {
                if (this.IsManaged)
                {
                    return (long)GetRealmIntegerValue<long>("groupId");
                }
                return groupId_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.groupId_ = value;
                    this.RaisePropertyChanged("groupId");

                }
                else
                {
                    SetRealmIntegerValue<long>("groupId", value);
                }
            }
        }
        /// <summary>
        /// StrDate and CreateDate are plain string columns, so the store does no date parsing or
        /// ordering on them; only dateGet has a real date type.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public string StrDate
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("StrDate");
                }
                return StrDate_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.StrDate_ = value;
                    this.RaisePropertyChanged("StrDate");

                }
                else
                {
                    SetStringValue("StrDate", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public string MessageType
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("MessageType");
                }
                return MessageType_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.MessageType_ = value;
                    this.RaisePropertyChanged("MessageType");

                }
                else
                {
                    SetStringValue("MessageType", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public long senderID
        {
            get
            {
                if (this.IsManaged)
                {
                    return (long)GetRealmIntegerValue<long>("senderID");
                }
                return senderID_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.senderID_ = value;
                    this.RaisePropertyChanged("senderID");

                }
                else
                {
                    SetRealmIntegerValue<long>("senderID", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public bool IsDelete
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetBooleanValue("IsDelete");
                }
                return IsDelete_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.IsDelete_ = value;
                    this.RaisePropertyChanged("IsDelete");

                }
                else
                {
                    SetBooleanValue("IsDelete", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public string CreateDate
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("CreateDate");
                }
                return CreateDate_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.CreateDate_ = value;
                    this.RaisePropertyChanged("CreateDate");

                }
                else
                {
                    SetStringValue("CreateDate", value);
                }
            }
        }
        /// <summary>
        /// The only DateTimeOffset column; CopyToRealm writes it without the skipDefaults check
        /// that guards the other fields.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public DateTimeOffset dateGet
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetDateTimeOffsetValue("dateGet");
                }
                return dateGet_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.dateGet_ = value;
                    this.RaisePropertyChanged("dateGet");

                }
                else
                {
                    SetDateTimeOffsetValue("dateGet", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public string fileName
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("fileName");
                }
                return fileName_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.fileName_ = value;
                    this.RaisePropertyChanged("fileName");

                }
                else
                {
                    SetStringValue("fileName", value);
                }
            }
        }
        /// <summary>
        /// Stored as a 32-bit column, so the generic argument is int and the read result is cast to
        /// int, not long.
        /// </summary>
        [Realms.Preserve, Realms.WovenProperty]
        public int ViewerNumber
        {
            get
            {
                if (this.IsManaged)
                {
                    return (int)GetRealmIntegerValue<int>("ViewerNumber");
                }
                return ViewerNumber_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.ViewerNumber_ = value;
                    this.RaisePropertyChanged("ViewerNumber");

                }
                else
                {
                    SetRealmIntegerValue<int>("ViewerNumber", value);
                }
            }
        }
        [Realms.Preserve, Realms.WovenProperty]
        public string Viewer
        {
            get
            {
                if (this.IsManaged)
                {
                    return GetStringValue("Viewer");
                }
                return Viewer_;
            }
            set
            {
                if (!this.IsManaged)
                {
                    this.Viewer_ = value;
                    this.RaisePropertyChanged("Viewer");

                }
                else
                {
                    SetStringValue("Viewer", value);
                }
            }
        }

        /// <summary>
        /// Parameterless constructor, which RealmHelper.CreateInstance calls; all backing fields
        /// start at their type defaults.
        /// </summary>
        [Realms.Preserve]
        public Messageobj_v2()
        {

        }
		
        private class RealmHelper : Realms.Weaving.IRealmObjectHelper
        {
            /// <summary>
            /// Returns a new unmanaged instance with every backing field at its default.
            /// </summary>
            public RealmObject CreateInstance()
            {
                return new Messageobj_v2();
            }

            /// <summary>
            /// Runs on an instance that is already managed, so each assignment below takes the
            /// managed branch of its setter and writes the old backing-field value into storage;
            /// MessageID is not written here, since the key is read through TryGetPrimaryKeyValue.
            /// </summary>
            [Realms.Preserve]
            public void CopyToRealm(RealmObject instance, bool update, bool skipDefaults)
            {
                var target = (Messageobj_v2) instance;
				{
					// With skipDefaults false, every field is written; with it true, a field still
					// at its default is skipped. For example, a null Message_ leaves the stored
					// Message untouched, while Avatar_ = "a.png" is written.
					if (!skipDefaults || target.Message_ != default(string))
					{
						target.Message = target.Message_;
					}
					
					if (!skipDefaults || target.Avatar_ != default(string))
					{
						target.Avatar = target.Avatar_;
					}
					
					if (!skipDefaults || target.FullName_ != default(string))
					{
						target.FullName = target.FullName_;
					}
					
					// For numbers the default is 0, so a groupId_ of 0 cannot be told apart from
					// unset and is skipped when skipDefaults is true.
					if (!skipDefaults || target.groupId_ != default(long))
					{
						target.groupId = target.groupId_;
					}
					
					if (!skipDefaults || target.StrDate_ != default(string))
					{
						target.StrDate = target.StrDate_;
					}
					
					if (!skipDefaults || target.MessageType_ != default(string))
					{
						target.MessageType = target.MessageType_;
					}
					
					if (!skipDefaults || target.senderID_ != default(long))
					{
						target.senderID = target.senderID_;
					}
					
					// A false IsDelete_ equals default(bool) and is skipped under skipDefaults;
					// only true is written in that case.
					if (!skipDefaults || target.IsDelete_ != default(bool))
					{
						target.IsDelete = target.IsDelete_;
					}
					
					if (!skipDefaults || target.CreateDate_ != default(string))
					{
						target.CreateDate = target.CreateDate_;
					}
					
					// Written unconditionally, so even default(DateTimeOffset) reaches storage
					// whatever skipDefaults says.
					target.dateGet = target.dateGet_;
					
					if (!skipDefaults || target.fileName_ != default(string))
					{
						target.fileName = target.fileName_;
					}
					
					if (!skipDefaults || target.ViewerNumber_ != default(int))
					{
						target.ViewerNumber = target.ViewerNumber_;
					}
					
					if (!skipDefaults || target.Viewer_ != default(string))
					{
						target.Viewer = target.Viewer_;
					}
					
				}
            }

            /// <summary>
            /// Always returns true, with MessageID boxed as object; if read before the object is
            /// managed, the value comes from MessageID_.
            /// </summary>
            [Realms.Preserve]
            public bool TryGetPrimaryKeyValue(RealmObject instance, out object value)
            {
                // The cast throws InvalidCastException if this helper is handed any type other
                // than Messageobj_v2.
                var target = (Messageobj_v2) instance;
				value = target.MessageID;
				return true;
            }

            [Realms.Preserve]
            public RealmHelper()
            {
            }
        }
    }
}
