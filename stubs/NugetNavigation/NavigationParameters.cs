// Stand-in for the NugetNavigation package: the key/value bag handed between view models.
using System.Collections;
using System.Collections.Generic;

namespace NugetNavigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        /// <summary>Null for a key that was not added.</summary>
        object this[string key] { get; }
    }

    public class NavigationParameters : INavigationParameters
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>Adding a key again replaces its value.</summary>
        public void Add(string key, object value) => _values[key] = value;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public object this[string key] => _values.TryGetValue(key, out var value) ? value : null;

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
