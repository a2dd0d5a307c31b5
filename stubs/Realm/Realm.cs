// Stand-in for the Realm package (Realm .NET 4.3 API): Realm, an open database file.
// GetInstance(path) opens the file (a relative path is taken in the app's data folder: env var
// APPDASHBOARD_DATA, else LocalApplicationData/AppDashBoard); All/Find read it, Write/Add/Remove change it,
// and the file is saved when the outermost Write ends.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Realms
{
    public class Realm : IDisposable
    {
        private readonly Store _store;

        private Realm(Store store)
        {
            _store = store;
        }

        internal static string DataFolder()
        {
            var dir = Environment.GetEnvironmentVariable("APPDASHBOARD_DATA");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppDashBoard");
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Realm GetInstance() => GetInstance("default.realm");

        public static Realm GetInstance(string databasePath)
        {
            var path = Path.GetFullPath(Path.IsPathRooted(databasePath) ? databasePath : Path.Combine(DataFolder(), databasePath));
            return new Realm(Store.For(path));
        }

        /// <summary>The rows of T at this moment, as objects managed by this Realm.</summary>
        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (_store)
            {
                var schema = Schema.Of(typeof(T));
                var table = _store.Table(schema);
                // This returns a copied list of the rows at the time of the call, unlike Realm,
                // whose All results are live and show later writes.
                return table.Rows.Select(r => (T)Materialize(r, schema)).ToList().AsQueryable();
            }
        }

        public T Find<T>(long? primaryKey) where T : RealmObject => FindByKey<T>(primaryKey);

        public T Find<T>(string primaryKey) where T : RealmObject => FindByKey<T>(primaryKey);

        private T FindByKey<T>(object key) where T : RealmObject
        {
            lock (_store)
            {
                var schema = Schema.Of(typeof(T));
                if (schema.PrimaryKey == null)
                    throw new InvalidOperationException($"{schema.Name} has no primary key.");
                var row = _store.Table(schema).FindRow(key);
                return row == null ? null : (T)Materialize(row, schema);
            }
        }

        private RealmObject Materialize(Row row, Schema schema)
        {
            if (row.Instance != null)
                return row.Instance;
            var obj = schema.NewInstance();
            if (schema.Helper == null)
                schema.CopyFromRow(row.Values, obj);
            obj._row = row;
            obj._realm = this;
            row.Instance = obj;
            return obj;
        }

        /// <summary>Runs the action as one write transaction; the file is saved when it ends without error.</summary>
        public void Write(Action action)
        {
            lock (_store)
            {
                _store.WriteDepth++;
                // If the action throws, its changes stay in memory and are not undone, unlike a
                // Realm write transaction, which rolls back on an exception.
                try
                {
                    action();
                }
                finally
                {
                    _store.WriteDepth--;
                }
                _store.Changed();
            }
        }

        public Task WriteAsync(Action<Realm> action)
        {
            Write(() => action(this));
            return Task.CompletedTask;
        }

        /// <summary>Stores an unmanaged object and makes it managed. With update, a row with the same
        /// primary key is overwritten; without it, that is an error.</summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            // No open Write is needed here, unlike Realm, which throws when an object is added or
            // removed outside a write transaction.
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            lock (_store)
            {
                if (obj.IsManaged)
                {
                    if (obj._row.Store == _store && !obj._row.Removed)
                        return obj;
                    throw new InvalidOperationException("The object is already managed by another realm or was removed.");
                }
                var schema = Schema.Of(obj.GetType());
                var table = _store.Table(schema);
                Row row = null;
                object key = null;
                if (schema.PrimaryKey != null)
                {
                    key = schema.PrimaryKey.GetValue(obj);
                    row = table.FindRow(key);
                    if (row != null && !update)
                        throw new InvalidOperationException($"A {schema.Name} with primary key {key} already exists.");
                }
                var isNew = row == null;
                if (isNew)
                {
                    row = new Row { Store = _store, Table = table, Values = schema.DefaultValues() };
                    if (schema.PrimaryKey != null)
                        row.Values[schema.PrimaryKey.Name] = Schema.ToToken(key);
                    table.Rows.Add(row);
                }
                if (schema.Helper != null)
                {
                    obj._row = row;
                    obj._realm = this;
                    schema.Helper.CopyToRealm(obj, update, isNew);
                }
                else
                {
                    schema.CopyToRow(obj, row.Values);
                    obj._row = row;
                    obj._realm = this;
                }
                row.Instance = obj;
                _store.Changed();
                return obj;
            }
        }

        public void Remove(RealmObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            if (!obj.IsManaged)
                throw new InvalidOperationException("Only managed objects can be removed.");
            lock (_store)
            {
                var row = obj._row;
                if (row.Store != _store)
                    throw new InvalidOperationException("The object belongs to another realm.");
                if (row.ValuesInInstance)
                    row.Table.Schema.CopyToRow(row.Instance, row.Values);
                row.Table.Rows.Remove(row);
                row.Removed = true;
                _store.Changed();
            }
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            lock (_store)
            {
                var table = _store.Table(Schema.Of(typeof(T)));
                foreach (var row in table.Rows)
                    row.Removed = true;
                table.Rows.Clear();
                _store.Changed();
            }
        }

        /// <summary>
        /// Empty in this stub: the instance stays usable after Dispose, unlike Realm, where Dispose
        /// closes it.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
