/*
 * Carries one file for transfer: an ID, a URL, a name, a base64 string, and the user and unit IDs.
 */
namespace AppDashBoard.Models.Main
{
    public class Upload_DownloadFile
    {
        public int fileid { get; set; }
        public string fileUrl { get; set; }
        public string fileName { get; set; }
        public string base64 { get; set; }
        public long userId { get; set; }
        public long donviId { get; set; }
    }
}
