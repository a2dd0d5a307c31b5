/*
 * Declares opening the gallery, deriving a new file path from a path, and clearing files.
 */
namespace AppDashBoard.Interfaces
{
    public interface ISelectMultiMedia
    {
        void OpenGallery();

        string NewFilePart(string path);

        void ClearFiles(string path);
    }
}
