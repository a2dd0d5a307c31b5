/*
 * Declares file handling for allowed types, local paths, opening documents, uploads and downloads,
 * mostly asynchronous. Uploads return a string, except Upload_File, which returns a nullable bool.
 * The Base64 downloads differ in which identifiers each source needs.
 */
using AppDashBoard.Models.Main;
using System.Threading.Tasks;

namespace AppDashBoard.Services.Files
{
    public interface IFileServices
    {
        string[] allowedTypeFile();

        string GetPathFile(string filename);

        string GetPathFileBase64(string tenfile, string fileid);

        /// <summary>
        /// Unlike the matching ICommon overload, this url variant returns a Task and must be
        /// awaited, while the name-and-id variant stays void and has no optional parameters.
        /// </summary>
        Task OpenFileDocument(string url, string loai, bool isLinkOnline);

        void OpenFileDocument(string tenfile, string fileid, string url, string loai, bool isLinkOnline);

        Task<string> DownloadFileBase64(string _url);

        /// <summary>
        /// Uploads come in three forms: a local path with an isFile flag, a type plus bytes, and
        /// UploadFileByte with a name and bytes only.
        /// </summary>
        Task<string> UploadFile(string path, string tenFile, bool isFile);

        /// <summary>
        /// A chat image (messageType "1") or video ("2", compressed first) from its local path;
        /// returns its server-relative path, or null or empty when the upload fails.
        /// </summary>
        Task<string> UploadChatMedia(string path, string messageType);

        Task<string> UploadFile(string typeFile, string tenFile, byte[] b);

        Task<string> UploadFileByte(string tenFile, byte[] fileBytes);

        /// <summary>
        /// Upload_File takes one Upload_DownloadFile object and returns a nullable bool instead of
        /// a path string.
        /// </summary>
        Task<bool?> Upload_File(Upload_DownloadFile file);

        Task<string> DownloadFileBase64_ChiDao(string fileName, string url);

        Task<string> DownloadFileBase64_VanBan(string fileId);

        Task<string> DownloadFileBase64_Alfresco(string fileName, string fileUrl);

        Task<string> DownloadFileBase64_VanBanDen(string fileEntryId, string type);

        /// <summary>
        /// loaiFile defaults to null, and the result is a GetImageDownload object rather than a
        /// Base64 string.
        /// </summary>
        Task<GetImageDownload> DownloadFile_QLVB(string fileID, string loaiFile = null);
    }
}
