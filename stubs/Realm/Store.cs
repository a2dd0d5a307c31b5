// Stand-in for the Realm package (Realm .NET 4.3 API): the stored data behind a realm file.
// One Store per file path, shared by every Realm instance opened on it; tables of rows kept in memory
// and written to the file as JSON ({"Table":[{column:value,...},...]}) when a write transaction ends,
// so what one run writes the next one reads.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Realms.Weaving;

namespace Realms
{
    /// <summary>What the Realm knows of a model class: its table name, stored properties, key and helper.</summary>
    internal sealed class Schema
    {
        private static readonly ConcurrentDictionary<Type, Schema> Cache = new ConcurrentDictionary<Type, Schema>();

        public Type Type;
        public string Name;
        public PropertyInfo[] Properties;
        public PropertyInfo PrimaryKey;
        /// <summary>Set for already-woven classes ([Woven(typeof(helper))]); null for plain ones.</summary>
        public IRealmObjectHelper Helper;

        public static Schema Of(Type type) => Cache.GetOrAdd(type, t =>
        {
            var props = t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.DeclaringType != typeof(RealmObject) && p.CanRead && p.CanWrite
                            && p.GetIndexParameters().Length == 0)
                .ToArray();
            var woven = t.GetCustomAttribute<WovenAttribute>();
            return new Schema
            {
                Type = t,
                Name = t.Name,
                Properties = props,
                PrimaryKey = props.FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute))),
                Helper = woven == null ? null : (IRealmObjectHelper)Activator.CreateInstance(woven.HelperType, true),
            };
        });

        public RealmObject NewInstance() => Helper != null ? Helper.CreateInstance() : (RealmObject)Activator.CreateInstance(Type);

        public JObject DefaultValues()
        {
            var values = new JObject();
            foreach (var p in Properties)
            {
                var t = p.PropertyType;
                object v = t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
                values[p.Name] = ToToken(v);
            }
            return values;
        }

        /// <summary>Plain models: copies the instance's property values into the row.</summary>
        public void CopyToRow(RealmObject obj, JObject values)
        {
            foreach (var p in Properties)
                values[p.Name] = ToToken(p.GetValue(obj));
        }

        /// <summary>Plain models: fills a new (still unmanaged) instance from the row.</summary>
        public void CopyFromRow(JObject values, RealmObject obj)
        {
            foreach (var p in Properties)
            {
                var token = values[p.Name];
                if (token == null)
                    continue;
                if (token.Type == JTokenType.Null)
                {
                    if (!p.PropertyType.IsValueType || Nullable.GetUnderlyingType(p.PropertyType) != null)
                        p.SetValue(obj, null);
                    continue;
                }
                p.SetValue(obj, token.ToObject(p.PropertyType));
            }
        }

        public static JToken ToToken(object v) => v == null ? JValue.CreateNull() : JToken.FromObject(v);

        /// <summary>Keys compare as long (any integer type) or string.</summary>
        public static object NormalizeKey(object key)
        {
            if (key is JValue jv)
                key = jv.Value;
            if (key == null || key is string)
                return key;
            return key is IConvertible ? Convert.ToInt64(key) : key;
        }
    }

    internal sealed class Row
    {
        public Store Store;
        public Table Table;
        public JObject Values;
        /// <summary>The object handed out for this row (one per row).</summary>
        public RealmObject Instance;
        public bool Removed;

        /// <summary>A plain model keeps its values in the instance; a woven one in Values.</summary>
        public bool ValuesInInstance => Instance != null && Table.Schema != null && Table.Schema.Helper == null;
    }

    internal sealed class Table
    {
        public string Name;
        public Store Store;
        public Schema Schema;
        public readonly List<Row> Rows = new List<Row>();

        public object KeyOf(Row row)
        {
            var pk = Schema.PrimaryKey;
            if (row.ValuesInInstance)
                return Schema.NormalizeKey(pk.GetValue(row.Instance));
            return Schema.NormalizeKey(row.Values[pk.Name]);
        }

        public Row FindRow(object key)
        {
            if (Schema?.PrimaryKey == null)
                return null;
            key = Schema.NormalizeKey(key);
            return Rows.FirstOrDefault(r => Equals(KeyOf(r), key));
        }
    }

    internal sealed class Store
    {
        private static readonly Dictionary<string, Store> Open = new Dictionary<string, Store>(StringComparer.Ordinal);

        public readonly string Path;
        public int WriteDepth;
        private readonly Dictionary<string, Table> _tables = new Dictionary<string, Table>(StringComparer.Ordinal);

        private Store(string path)
        {
            Path = path;
            Load();
        }

        public static Store For(string path)
        {
            lock (Open)
            {
                if (!Open.TryGetValue(path, out var store))
                    Open[path] = store = new Store(path);
                return store;
            }
        }

        public Table Table(Schema schema)
        {
            if (!_tables.TryGetValue(schema.Name, out var table))
                _tables[schema.Name] = table = new Table { Name = schema.Name, Store = this };
            table.Schema ??= schema;
            return table;
        }

        private void Load()
        {
            if (!File.Exists(Path))
                return;
            using var reader = new JsonTextReader(new StreamReader(Path)) { DateParseHandling = DateParseHandling.None };
            var root = JObject.Load(reader);
            foreach (var prop in root.Properties())
            {
                var table = new Table { Name = prop.Name, Store = this };
                foreach (var item in prop.Value.OfType<JObject>())
                    table.Rows.Add(new Row { Store = this, Table = table, Values = item });
                _tables[prop.Name] = table;
            }
        }

        /// <summary>Saves now unless a write transaction is still open (then it saves when that ends).</summary>
        public void Changed()
        {
            if (WriteDepth == 0)
                Save();
        }

        public void Save()
        {
            var dir = System.IO.Path.GetDirectoryName(Path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            var temp = Path + ".tmp";
            using (var writer = new JsonTextWriter(new StreamWriter(temp)))
            {
                writer.WriteStartObject();
                foreach (var table in _tables.Values)
                {
                    writer.WritePropertyName(table.Name);
                    writer.WriteStartArray();
                    foreach (var row in table.Rows)
                    {
                        if (row.ValuesInInstance)
                            table.Schema.CopyToRow(row.Instance, row.Values);
                        row.Values.WriteTo(writer);
                    }
                    writer.WriteEndArray();
                }
                writer.WriteEndObject();
            }
            File.Move(temp, Path, true);
        }
    }
}
