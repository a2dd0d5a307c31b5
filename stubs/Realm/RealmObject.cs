// Stand-in for the Realm package (Realm .NET 4.3 API): RealmObject, the base of the stored models.
// Unmanaged, a model keeps its own values. Once added to a Realm it is managed: the woven accessors
// read and write the stored row through the Get/Set methods below; plain (auto-property) models keep
// their values in the instance, which the Realm copies into the row when it saves.
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Realms
{
    public abstract class RealmObject : INotifyPropertyChanged
    {
        internal Row _row;
        internal Realm _realm;

        [JsonIgnore]
        public bool IsManaged => _row != null;

        /// <summary>False once the object's row has been removed.</summary>
        [JsonIgnore]
        public bool IsValid => _row == null || !_row.Removed;

        [JsonIgnore]
        public Realm Realm => _realm;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private T GetValue<T>(string propertyName)
        {
            var token = _row.Values[propertyName];
            if (token == null || token.Type == JTokenType.Null)
                return default(T);
            return token.ToObject<T>();
        }

        private void SetValue<T>(string propertyName, T value)
        {
            lock (_row.Store)
            {
                _row.Values[propertyName] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            }
            RaisePropertyChanged(propertyName);
        }

        protected string GetStringValue(string propertyName) => GetValue<string>(propertyName);

        protected void SetStringValue(string propertyName, string value) => SetValue(propertyName, value);

        protected T GetRealmIntegerValue<T>(string propertyName) where T : struct => GetValue<T>(propertyName);

        protected void SetRealmIntegerValue<T>(string propertyName, T value) where T : struct => SetValue(propertyName, value);

        /// <summary>Sets a primary-key column: refused when another row of the table has that key.</summary>
        protected void SetRealmIntegerValueUnique<T>(string propertyName, T value) where T : struct
        {
            lock (_row.Store)
            {
                var other = _row.Table.FindRow(value);
                if (other != null && other != _row)
                    throw new InvalidOperationException($"A {_row.Table.Name} with {propertyName} {value} already exists.");
                SetValue(propertyName, value);
            }
        }

        protected bool GetBooleanValue(string propertyName) => GetValue<bool>(propertyName);

        protected void SetBooleanValue(string propertyName, bool value) => SetValue(propertyName, value);

        protected DateTimeOffset GetDateTimeOffsetValue(string propertyName) => GetValue<DateTimeOffset>(propertyName);

        protected void SetDateTimeOffsetValue(string propertyName, DateTimeOffset value) => SetValue(propertyName, value);
    }
}
