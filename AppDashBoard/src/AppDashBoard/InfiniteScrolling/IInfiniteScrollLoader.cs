using System.Threading.Tasks;

namespace AppDashBoard.InfiniteScrolling
{
    /// <summary>
    /// Defines a common interface for infinite scroll loaders, separates the algorithm from the implementation.
    /// </summary>
    public interface IInfiniteScrollLoader
    {
        /// <summary>
        /// Gets a value indicating whether this <see cref="IInfiniteScrollLoader"/> can load more.
        /// </summary>
        /// <value><c>true</c> if can load more; otherwise, <c>false</c>.</value>
        bool CanLoadMore { get; }

        /// <summary>
        /// Method to implement, this method will be called when more items should be loaded.
        /// </summary>
        /// <returns>The task to end while the items loads.</returns>
        Task LoadMoreAsync();
    }
}
