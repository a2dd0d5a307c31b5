// Stand-in for Plugin.Media.CrossMedia (Xam.Plugin.Media): the one media implementation.
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        private static readonly IMedia current = new SampleFolderMedia();

        public static IMedia Current => current;
    }
}
