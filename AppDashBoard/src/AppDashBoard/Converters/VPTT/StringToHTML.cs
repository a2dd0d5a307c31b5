/*
 * Builds an HTML document that shows a media URL in a web view. The file extension of the URL's
 * path picks the markup: an img for jpg, jpeg or png, an iframe for mp4, and an empty page for
 * anything else. Widths come from the current main page's width, except on iOS, where 100% is
 * used.
 */
using System;
using Xamarin.Forms;
using System.Globalization;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Converters.VPTT
{
    public class StringToHTML : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, or a value whose ToString is empty, returns an empty HTML page without parsing
            // a URI.
            if (!string.IsNullOrEmpty(value?.ToString()))
            {
                return MineType(value.ToString());
            }
            else
            {
                return "<html><body></body></html>";
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        private string HTMLEmbed(string file)
        {

            // Height and video width are the main page's size minus 20.
            return "<div style='background-color: black; overflow-x: hidden; height:" + (Application.Current.MainPage.Height - 20).ToString()
                + "'>" +
                "<video style='position: "
                + "absolute; top: 50%; transform: translateY(-50%); -webkit-transform: translateY(-50%);' width="
                + (Application.Current.MainPage.Width - 20).ToString()
                + "+ controls=controls src=" + file + " type=video/mp4s>" +
                "</video></div>";
        }

        private string BuildEmbedUrl(string videoSource)
        {
            // The width is the main page's width in units followed by "px", for example 360
            // becomes "360px". iOS replaces it with "100%".
            var widthX = Application.Current.MainPage.Width.ToString() + "px";
            if(Device.RuntimePlatform == Device.iOS)
            {
                widthX = "100%";
            }   
            // The body is a centred flex container, so the iframe sits horizontally centred.
            var embed = String.Format("<iframe width="+ widthX + " src=\"{0}\" frameborder=\"0\" allowfullscreen></iframe>", videoSource);
            return String.Format("<html><body style='display: flex; position: relative; margin: 0; justify-content: center; '>{0}</body></html>", embed);
        }
        private string BuildEmbedImageUrl(string imageSource)
        {
            // The image is 20 units narrower than the page, for example 340px for a 360-wide page.
            // It is placed absolutely and shifted back by half its size, which centres it on a
            // black background.
            var widthX = (Application.Current.MainPage.Width - 20).ToString() + "px";
            if (Device.RuntimePlatform == Device.iOS)
            {
                widthX = "100%";
            }
            var image = String.Format("<img src=\"{0}\" style='width:" + widthX + "; " +
                    "position: absolute; top: 50%; left:50%; transform: translate(-50%,-50%); -webkit-transform: translateY(-50%,-50%)'/>", imageSource);
            return String.Format("<html><body><div style='width:100%; height: 100%; position: relative; background-color: black;'>{0}</div></body></html>", image);
        }
        private string MineType(string imageUrl)
        {
            // Needs an absolute URI. A relative or malformed string makes the Uri constructor
            // throw, and Convert does not catch that.
            Uri myUri = new Uri(imageUrl);
            string myExtension = System.IO.Path.GetExtension(myUri.AbsolutePath);
            string result = "<html><body></body></html>";
            switch (myExtension.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".png":
                    result = this.BuildEmbedImageUrl(imageUrl);
                    break;
                case ".mp4":
                      result = this.BuildEmbedUrl(imageUrl);
                    break;
            }
            return result;
        }
    }
}
