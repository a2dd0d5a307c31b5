// Stand-in for the Realm package (Realm .NET 4.3 API): the attributes the models carry.
using System;

namespace Realms
{
    /// <summary>Keeps members from the linker; nothing to do here.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;

        public PreserveAttribute(bool allMembers = false, bool conditional = false)
        {
            AllMembers = allMembers;
            Conditional = conditional;
        }
    }

    /// <summary>Marks the property whose value identifies a row.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
    }

    /// <summary>Marks a property whose accessors were already woven (they call the RealmObject get/set methods).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class WovenPropertyAttribute : Attribute
    {
    }

    /// <summary>Names the helper (an IRealmObjectHelper) of an already-woven class.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class WovenAttribute : Attribute
    {
        public Type HelperType { get; }

        public WovenAttribute(Type helperType)
        {
            HelperType = helperType;
        }
    }
}

namespace Realms.Weaving
{
    /// <summary>Implemented by the helper of a woven class: creates instances, copies the unmanaged
    /// field values into the row once the object is managed, and gives the primary key.</summary>
    public interface IRealmObjectHelper
    {
        RealmObject CreateInstance();
        void CopyToRealm(RealmObject instance, bool update, bool skipDefaults);
        bool TryGetPrimaryKeyValue(RealmObject instance, out object value);
    }
}

namespace Realms.Sync
{
    // The code imports Realms.Sync without using any of its types (no synced realms here);
    // this marker only makes the namespace exist.
    internal static class NamespaceMarker
    {
    }
}
