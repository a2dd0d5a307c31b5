/*
 * Attached to a ListView, watches rows appearing and, when the appearing row is the last item of
 * an ItemsSource that implements IInfiniteScrollLoader and that loader reports CanLoadMore, awaits
 * its LoadMoreAsync. IsLoadingMore is true for the duration; it blocks a second request while one
 * runs and is pushed to whatever it is bound to. The behavior copies the list's BindingContext so
 * bindings set on it resolve against the list's view model.
 */
using System;
using System.Collections;
using Xamarin.Forms;

namespace AppDashBoard.InfiniteScrolling
{
    /// <summary>
    /// On a ListView whose ItemsSource is an IInfiniteScrollLoader: when the last row appears and
    /// the list can load more, asks it for the next page. IsLoadingMore follows the list.
    /// </summary>
    public class InfiniteScrollBehavior : Behavior<ListView>
    {
        /// <summary>
        /// OneWayToSource: the behavior writes the value and the bound property receives it; a
        /// value set on the bound side does not flow back.
        /// </summary>
        public static readonly BindableProperty IsLoadingMoreProperty =
            BindableProperty.Create(nameof(IsLoadingMore), typeof(bool), typeof(InfiniteScrollBehavior), false, BindingMode.OneWayToSource);

        public bool IsLoadingMore
        {
            get => (bool)GetValue(IsLoadingMoreProperty);
            private set => SetValue(IsLoadingMoreProperty, value);
        }

        private ListView associatedListView;

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            associatedListView = bindable;
            // Behaviors do not inherit the element's binding context, so it is copied here and
            // again on each change.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnListViewBindingContextChanged;
            bindable.ItemAppearing += OnListViewItemAppearing;
        }

        protected override void OnDetachingFrom(ListView bindable)
        {
            bindable.BindingContextChanged -= OnListViewBindingContextChanged;
            bindable.ItemAppearing -= OnListViewItemAppearing;
            associatedListView = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnListViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = associatedListView?.BindingContext;
        }

        private async void OnListViewItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // A source that is not an IInfiniteScrollLoader makes the behavior do nothing.
            if (IsLoadingMore || !(associatedListView?.ItemsSource is IInfiniteScrollLoader loader))
                return;
            if (!IsLast(associatedListView.ItemsSource, e.Item) || !loader.CanLoadMore)
                return;
            IsLoadingMore = true;
            try
            {
                await loader.LoadMoreAsync();
            }
            finally
            {
                // Reset in finally, so a failed load does not leave the flag stuck at true and
                // block every later load.
                IsLoadingMore = false;
            }
        }

        /// <summary>
        /// An IList is checked by its last index; any other sequence is walked to its end. An empty
        /// source or a null last item gives false.
        /// </summary>
        private static bool IsLast(IEnumerable source, object item)
        {
            if (source is IList list)
                return list.Count > 0 && Equals(list[list.Count - 1], item);
            object last = null;
            foreach (var x in source)
                last = x;
            return last != null && Equals(last, item);
        }
    }
}
