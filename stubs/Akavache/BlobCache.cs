// Stand-in for the akavache package: BlobCache, IBlobCache and the file-backed cache behind them.
// Entries (key -> JSON text, creation time, optional expiry) live in memory and are written to
// <data folder>/BlobCache/<name>.json on every change, so what one run caches the next one reads.
// The data folder is env var APPDASHBOARD_DATA, else LocalApplicationData/AppDashBoard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    public interface IBlobCache
    {
        /// <summary>The stored JSON text of a key; KeyNotFoundException (as the observable's error) when missing or expired.</summary>
        IObservable<string> Get(string key);

        /// <summary>When the key was stored; null when missing or expired.</summary>
        IObservable<DateTimeOffset?> GetCreatedAt(string key);

        IObservable<Unit> Insert(string key, string json, DateTimeOffset? absoluteExpiration = null);

        IObservable<Unit> Invalidate(string key);
    }

    public static class BlobCache
    {
        private static JsonFileBlobCache _localMachine;

        /// <summary>The application's name; the real library names its folders after it. Kept for callers that set it.</summary>
        public static string ApplicationName { get; set; } = "AppDashBoard";

        /// <summary>The cache of this machine, kept in the app's data folder.</summary>
        public static IBlobCache LocalMachine
        {
            get
            {
                var path = Path.Combine(DataFolder(), "BlobCache", "LocalMachine.json");
                var cache = _localMachine;
                if (cache == null || cache.Path != path)
                    _localMachine = cache = new JsonFileBlobCache(path);
                return cache;
            }
        }

        private static string DataFolder()
        {
            var dir = Environment.GetEnvironmentVariable("APPDASHBOARD_DATA");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppDashBoard");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    internal sealed class JsonFileBlobCache : IBlobCache
    {
        private sealed class Entry
        {
            public string Json;
            public DateTimeOffset CreatedAt;
            public DateTimeOffset? ExpiresAt;
        }

        public readonly string Path;
        private readonly Dictionary<string, Entry> _entries;

        public JsonFileBlobCache(string path)
        {
            Path = path;
            _entries = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>()
                : new Dictionary<string, Entry>();
        }

        private Entry Find(string key)
        {
            lock (_entries)
            {
                if (!_entries.TryGetValue(key, out var e))
                    return null;
                if (e.ExpiresAt != null && e.ExpiresAt <= DateTimeOffset.Now)
                    return null;
                return e;
            }
        }

        public IObservable<string> Get(string key) => Observable.Defer(() =>
        {
            var e = Find(key);
            return e == null
                ? Observable.Throw<string>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."))
                : Observable.Return(e.Json);
        });

        public IObservable<DateTimeOffset?> GetCreatedAt(string key) => Observable.Defer(() => Observable.Return(Find(key)?.CreatedAt));

        public IObservable<Unit> Insert(string key, string json, DateTimeOffset? absoluteExpiration = null)
        {
            return Change(() => _entries[key] = new Entry { Json = json, CreatedAt = DateTimeOffset.Now, ExpiresAt = absoluteExpiration });
        }

        public IObservable<Unit> Invalidate(string key) => Change(() => _entries.Remove(key));

        /// <summary>Applies the change and saves the file at once (like the real cache, not waiting for a subscriber).</summary>
        private IObservable<Unit> Change(Action change)
        {
            try
            {
                lock (_entries)
                {
                    change();
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
                    var temp = Path + ".tmp";
                    File.WriteAllText(temp, JsonConvert.SerializeObject(_entries));
                    File.Move(temp, Path, true);
                }
                return Observable.Return(Unit.Default);
            }
            catch (Exception ex)
            {
                return Observable.Throw<Unit>(ex);
            }
        }
    }
}
