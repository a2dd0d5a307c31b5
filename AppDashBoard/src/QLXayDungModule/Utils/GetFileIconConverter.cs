/*
 * Turns a bound file path or name into an icon image chosen by its extension and returns null for
 * a null or empty value. As a markup extension that returns itself, it can be used inline in XAML
 * without being declared as a resource.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;

namespace QLXayDungModule.Utils
{
    public class GetFileIconConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Tests the value's string form, so values that are not strings are also accepted.
            if (!string.IsNullOrEmpty(value != null ? value.ToString() : null))
            {
                // Path.GetExtension keeps the dot, so "Report.PDF" gives ".PDF", which the
                // lower-casing below matches to filepdf.png. A name with no extension gives an
                // empty string and the fallback icon.
                return GetImageByTypeFile(Path.GetExtension(value != null ? value.ToString() : null));
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        public ImageSource GetImageByTypeFile(string typeFile)
        {
            ImageSource img = null;
            // The comparison ignores case because of ToLower. Image types return a loading
            // placeholder immediately instead of a type icon. Other types set img and reach the
            // single return, and each string converts implicitly to a file-based ImageSource.
            switch (typeFile.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".png":
                    return "img_loading.png";
                case ".mp4":
                    img = "filevideo.png";
                    break;
                case ".doc":
                case ".docx":
                    img = "filedoc.png";
                    break;
                case ".pdf":
                    img = "filepdf.png";
                    break;
                case ".ppt":
                case ".pptx":
                    img = "fileppt.png";
                    break;
                case ".xls":
                case ".xlsx":
                case ".xlsm":
                    img = "filexls.png";
                    break;
                default:
                    img = "filenotfound.png";
                    break;
            }
            return img;
        }
    }
}
