/*
 * An ObservableCollection that also serves as the loader the scroll behavior calls: LoadMoreAsync
 * awaits the OnLoadMore delegate and appends what it returns, with IsLoadingMore set around the
 * call. CanLoadMore defers to OnCanLoadMore.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace AppDashBoard.InfiniteScrolling
{
    /// <summary>
    /// A list that fetches its next page through OnLoadMore while OnCanLoadMore says more may follow.
    /// </summary>
    public class InfiniteScrollCollection<T> : ObservableCollection<T>, IInfiniteScrollLoader, IInfiniteScrollLoading
    {
        private bool isLoadingMore;

        public InfiniteScrollCollection()
        {
        }

        public InfiniteScrollCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public Func<Task<IEnumerable<T>>> OnLoadMore { get; set; }
        public Func<bool> OnCanLoadMore { get; set; }

        /// <summary>
        /// With no OnCanLoadMore set, the collection always reports that more may follow.
        /// </summary>
        public bool CanLoadMore => OnCanLoadMore?.Invoke() ?? true;

        public bool IsLoadingMore
        {
            get => isLoadingMore;
            private set
            {
                // Only a real change raises PropertyChanged and LoadingMore, so setting the same
                // value twice notifies once.
                if (isLoadingMore == value)
                    return;
                isLoadingMore = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(IsLoadingMore)));
                LoadingMore?.Invoke(this, new LoadingMoreEventArgs(value));
            }
        }

        public event EventHandler<LoadingMoreEventArgs> LoadingMore;

        /// <summary>
        /// Items are added one by one, raising one CollectionChanged per item; a null sequence adds
        /// nothing.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                return;
            foreach (var item in items)
                Add(item);
        }

        public async Task LoadMoreAsync()
        {
            // Re-entry guard: a call during a running load, or with no OnLoadMore set, returns at
            // once.
            if (IsLoadingMore || OnLoadMore == null)
                return;
            IsLoadingMore = true;
            try
            {
                var items = await OnLoadMore();
                AddRange(items);
            }
            finally
            {
                // Cleared in finally, so an exception from OnLoadMore still ends the loading
                // state.
                IsLoadingMore = false;
            }
        }
    }
}
