/*
 * Event data carrying one flag, fixed at construction, telling handlers whether more loading is
 * under way.
 */
using System;

namespace AppDashBoard.InfiniteScrolling
{
    public class LoadingMoreEventArgs : EventArgs
    {
        public LoadingMoreEventArgs(bool isLoadingMore)
        {
            IsLoadingMore = isLoadingMore;
        }
        public bool IsLoadingMore { get; }
    }
}
