/*
 * Describes one file in an upload list: a numeric ID, a name, a local path, an upload flag and a
 * URL. Only FileName and IsUpload assign through SetProperty.
 */
namespace AppDashBoard.Models.Main
{
    public class ListFile_Upload : ObservableProperty
    {
        public ListFile_Upload() { }

        public int FileID { get; set; }
        private string _fileName;
        public string FileName
        {
            get { return _fileName; }
            set
            { SetProperty(ref _fileName, value); }
        }
        public string FilePath { get; set; }
        private bool _isUpload;
        public bool IsUpload
        {
            get { return _isUpload; }
            set
            { SetProperty(ref _isUpload, value); }
        }
        public string UrlFile { get; set; }
    }
}
