/*
 * Turns a bound link string into true when its path ends in a jpg, jpeg or png extension, and is
 * usable straight from XAML because ProvideValue returns the converter itself. Convert casts the
 * value to string, parses it as an absolute Uri, and passes the extension of its path to
 * Extensions for a case-insensitive match.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters.ViewFile
{
    /// <summary>
    /// True only for jpg, jpeg and png links. StringToHTML renders these same three as an image, so
    /// both lists should change together.
    /// </summary>
    public class IsImageConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string item = (string)value;
                if (!string.IsNullOrEmpty(item))
                {
                    Uri myUri = new Uri(item);
                    string myExtension = System.IO.Path.GetExtension(myUri.AbsolutePath);
                    return Extensions(myExtension);
                }
                else
                    return false;
            }
            catch (Exception)
            {
                return false;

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
        
        private bool Extensions(string extension)
        {
            bool IfImage = false;
            switch (extension.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".png":
                    IfImage = true;
                    break;
            }
            return IfImage;
        }
    }
}
