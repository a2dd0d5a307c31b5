/*
 * Declares one awaitable call that saves a photo by file path and returns a bool.
 */
namespace AppDashBoard.CustomRenderers
{
    public interface ISavePhotosToAlbum
    {
        System.Threading.Tasks.Task<bool> SavePhotosWithFilePath(string Path);
    }
}
