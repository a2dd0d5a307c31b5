namespace AppDashBoard.Models
{
    /// <summary>
    /// One photo or video slot of a media strip: PicID numbers the slot, UrlIMG is the uploaded
    /// path that is sent to the server, IMGShow is what the cell shows (the "camera.png" placeholder,
    /// a local path or the uploaded file's web address) and IsUpload is set while it uploads.
    /// </summary>
    public class CameraModel : ObservableProperty
    {
        private string _imgShow;
        private bool _isUpload;
        public int PicID { get; set; }
        /// <summary>Document forms (QLVB): the picked file's name, its bytes and the portal's upload answer.</summary>
        public string Image_DateCreate { get; set; }
        public byte[] Bytedata { get; set; }
        public Upload_Result Upload_data { get; set; }
        public string UrlIMG { get; set; }
        public string IMGShow
        {
            get { return _imgShow; }
            set { SetProperty(ref _imgShow, value); }
        }
        public bool IsUpload
        {
            get { return _isUpload; }
            set { SetProperty(ref _isUpload, value); }
        }
    }
}
