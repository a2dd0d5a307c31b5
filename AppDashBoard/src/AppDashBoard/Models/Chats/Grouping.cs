using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace AppDashBoard.Models
{
    /// <summary>
    /// One group of a grouped ListView: the rows under one Key (the header, e.g. the first letter of
    /// a name).
    /// </summary>
    public class Grouping<TKey, T> : ObservableCollection<T>
    {
        public TKey Key { get; private set; }

        /// <summary>The group's rows; the contacts list reads them by this name.</summary>
        public ObservableCollection<T> DanhBas => this;

        public Grouping(TKey key, IEnumerable<T> items) : base(items)
        {
            Key = key;
        }
    }
}
