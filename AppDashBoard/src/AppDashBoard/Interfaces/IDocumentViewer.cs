/*
 * Declares showing a document from a local path, optionally with its MIME type, or from a URL.
 */
namespace AppDashBoard.Interfaces
{
    public interface IDocumentViewer
    {
        void ShowDocumentFile(string filepath);

        void ShowDocumentFile(string filepath, string mimeType);

        void ShowOnlineFile(string url);
    }
}
