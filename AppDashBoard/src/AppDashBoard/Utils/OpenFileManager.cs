using AppDashBoard.Commons;
using AppDashBoard.Services;
using AppDashBoard.Services.Files;
using System.Threading.Tasks;

namespace AppDashBoard.Utils
{
    /// <summary>
    /// Opens a non-image Alfresco file (the view models' OnNavigationFileViewerAlfresco): downloads it
    /// through the Alfresco proxy, keeps it in the file folder and shows it in the document viewer.
    /// </summary>
    public static class OpenFileManager
    {
        public static async Task OpenDocumentAlfresco(string name, string url)
        {
            var fileServices = ServiceLocator.Instance.Resolve<IFileServices>();
            var common = ServiceLocator.Instance.Resolve<ICommon>();
            string base64 = await fileServices.DownloadFileBase64_Alfresco(name, url);
            string path = common.PathFile(name, name, url, "Alfresco", base64);
            if (!string.IsNullOrEmpty(path))
                App._dependency.DocumentViewer()?.ShowDocumentFile(path);
        }
    }
}
