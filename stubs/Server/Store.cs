// Stand-in for the government servers' databases: named tables of JSON rows, loaded from one
// plain data file and changed in memory by the endpoints (the file itself is never written).
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public class Store
    {
        private readonly Dictionary<string, List<JObject>> tables = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Every endpoint takes this lock around reads and writes of the tables.</summary>
        public object Sync { get; } = new object();

        /// <summary>
        /// The data file's text with its dates made: the file writes each date as days from the day the
        /// server starts, "{day-3}" three days before (yyyy-MM-dd), "{day+2:dd/MM/yyyy}" two days after in that format.
        /// </summary>
        public static string Dated(string text) => Regex.Replace(text, @"\{day([+-]\d+)?(?::([^}]+))?\}", m =>
            DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0)
                .ToString(m.Groups[2].Success ? m.Groups[2].Value : "yyyy-MM-dd", CultureInfo.InvariantCulture));

        /// <summary>The data file is one JSON object: each property is a table, an array of row objects.</summary>
        public static Store Load(string path)
        {
            var store = new Store();
            store.Reload(path);
            return store;
        }

        /// <summary>Empties every table, written ones not in the file too, then loads the file's rows again: the store as the server started.</summary>
        public void Reload(string path)
        {
            var root = JObject.Parse(Dated(File.ReadAllText(path)));
            lock (Sync)
            {
                tables.Clear();
                foreach (var p in root.Properties())
                {
                    if (p.Value is JArray rows)
                        tables[p.Name] = rows.OfType<JObject>().ToList();
                }
            }
        }

        /// <summary>The live rows of a table (created empty when missing). Lock <see cref="Sync"/> while using it.</summary>
        public List<JObject> Table(string name)
        {
            lock (Sync)
            {
                if (!tables.TryGetValue(name, out var rows))
                    tables[name] = rows = new List<JObject>();
                return rows;
            }
        }

        /// <summary>A copy of the rows that match, safe to use outside the lock.</summary>
        public List<JObject> Rows(string name, Func<JObject, bool> where = null)
        {
            lock (Sync)
                return Table(name).Where(r => where == null || where(r)).Select(r => (JObject)r.DeepClone()).ToList();
        }

        public JObject Find(string name, Func<JObject, bool> where)
        {
            lock (Sync)
                return (JObject)Table(name).FirstOrDefault(where)?.DeepClone();
        }

        /// <summary>Adds a row; when <paramref name="idField"/> is given and the row has no value there, it gets max+1.</summary>
        public JObject Insert(string name, JObject row, string idField = null)
        {
            lock (Sync)
            {
                var rows = Table(name);
                if (idField != null && (row[idField] == null || row[idField].Type == JTokenType.Null))
                    row[idField] = rows.Select(r => (long?)r[idField] ?? 0).DefaultIfEmpty(0).Max() + 1;
                rows.Add(row);
                return (JObject)row.DeepClone();
            }
        }

        /// <summary>Applies <paramref name="change"/> to every matching row; returns how many rows changed.</summary>
        public int Update(string name, Func<JObject, bool> where, Action<JObject> change)
        {
            lock (Sync)
            {
                var hit = Table(name).Where(where).ToList();
                hit.ForEach(change);
                return hit.Count;
            }
        }

        public int Delete(string name, Func<JObject, bool> where)
        {
            lock (Sync)
                return Table(name).RemoveAll(r => where(r));
        }
    }

    /// <summary>Helpers for comparing row values with request values (which arrive as text).</summary>
    public static class Row
    {
        public static string Str(this JObject row, string field) => row[field]?.Type == JTokenType.Null ? null : (string)row[field];

        public static long Long(this JObject row, string field)
        {
            var t = row[field];
            if (t == null || t.Type == JTokenType.Null) return 0;
            return long.TryParse((string)t, out var v) ? v : 0;
        }

        public static bool Is(this JObject row, string field, string value) =>
            string.Equals(row.Str(field), value, StringComparison.OrdinalIgnoreCase);
    }
}
