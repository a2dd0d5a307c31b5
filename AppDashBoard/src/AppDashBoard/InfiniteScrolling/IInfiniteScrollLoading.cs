using System;

namespace AppDashBoard.InfiniteScrolling
{
    /// <summary>
    /// When the loader is loading more.
    /// </summary>
    public interface IInfiniteScrollLoading
    {
        /// <summary>
        /// Gets a value indicating whether this <see cref="T:AppDashBoard.InfiniteScrolling.IInfiniteScrollLoading"/> is loading more.
        /// </summary>
        /// <value><c>true</c> if is loading more; otherwise, <c>false</c>.</value>
        bool IsLoadingMore { get; }
        /// <summary>
        /// Occurs when the loader starts and end loading more. 
        /// <seealso cref="LoadingMoreEventArgs">Event arguments.</seealso>
        /// </summary>
        event EventHandler<LoadingMoreEventArgs> LoadingMore;
    }
}
