/*
 * Describes one picture item for the QLXayDung screens. TenFile, IMGShow, IsUpload and Progress
 * are set through the base class's SetProperty, while PicID, UrlIMG and Image_DateCreate are plain
 * auto-properties with no setter logic.
 */
using AppDashBoard.Models;
using FFImageLoading.Forms;

namespace QLXayDungModule.Models
{
    public class CameraQLXDModel : ObservableProperty
    {
        private string _tenFile;
        private Xamarin.Forms.ImageSource _imgShow;
        private bool _isUpload;
        /// <summary>
        /// Progress is a plain int, and nothing in this class limits it to a range such as 0 to
        /// 100.
        /// </summary>
        private int _progress;
        public int PicID { get; set; }
        public string UrlIMG { get; set; }
        public string TenFile
        {
            get { return _tenFile; }
            set
            {
                SetProperty(ref _tenFile, value);
            }
        }
        public Xamarin.Forms.ImageSource IMGShow
        {
            get { return _imgShow; }
            set
            {
                SetProperty(ref _imgShow, value);
            }
        }
        public bool IsUpload
        {
            get { return _isUpload; }
            set
            {
                SetProperty(ref _isUpload, value);
            }
        }
        public int Progress
        {
            get { return _progress; }
            set
            {
                SetProperty(ref _progress, value);
            }
        }

        public string Image_DateCreate { get; set; }
        
        public CameraQLXDModel()
        {
        }
    }
}
