// Stand-in for the core Xamarin.FFImageLoading package: the cache kinds and the transformation
// contract that CachedImage and FFImageLoading.Transformations use.
namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        // Names the transformation and its settings, so equal transformations share a cached result.
        string Key { get; }
    }
}

namespace FFImageLoading
{
    // The app imports this namespace without using a type from it; this keeps `using FFImageLoading;` valid.
    internal static class NamespaceAnchor
    {
    }
}
