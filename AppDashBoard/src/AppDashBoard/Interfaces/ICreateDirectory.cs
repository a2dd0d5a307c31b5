/*
 * Declares two calls, each mapping a directory name to a path string.
 */
namespace AppDashBoard.Interfaces
{
    public interface ICreateDirectory
    {
        string DirectoryPath(string directoryName);

        string PictureDirectoryPath(string pictureDirectoryPath);
    }
}
