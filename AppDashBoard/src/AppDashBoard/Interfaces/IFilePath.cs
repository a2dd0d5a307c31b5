/*
 * Declares two calls that map a name to a document or picture directory path.
 */
namespace AppDashBoard.Interfaces
{
    public interface IFilePath
    {
        string DocumentDirectoryPath(string directoryName);

        string PictureDirectoryPath(string pictureDirectoryPath);
    }
}
