/*
 * Declares one call that maps a directory name to a path string.
 */
namespace AppDashBoard.Interfaces
{
    public interface IOpenFileDir
    {
        string DirectoryPath(string directoryName);
    }
}
