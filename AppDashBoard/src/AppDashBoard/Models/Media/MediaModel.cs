using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.Models.Media
{
    /*
     * Description: Models lưu thông tin File (hiển thị hình, video)
     * */
    public class MediaModel
    {
        public int ID { get; set; }
        public string ImageURL { get; set; }
        /// <summary>
        /// VideoThumb is an ImageSource, so this model holds a view object rather than plain data.
        /// </summary>
        public ImageSource VideoThumb { get; set; }
        public LoaiTapTin LoaiFile { get; set; }
        public ICommand XemFile { get; set; }
    }
}
