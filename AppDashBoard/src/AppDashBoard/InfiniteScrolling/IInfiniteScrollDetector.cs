namespace AppDashBoard.InfiniteScrolling
{
    /// <summary>
    /// Infinite Scroll detector interface.
    /// </summary>
    public interface IInfiniteScrollDetector
    {
        /// <summary>
        /// Returns true if more items should be loaded for the current item.
        /// </summary>
        /// <returns>True, if should load more.</returns>
        /// <param name="currentItem">Current item.</param>
        bool ShouldLoadMore(object currentItem);
    }
}
