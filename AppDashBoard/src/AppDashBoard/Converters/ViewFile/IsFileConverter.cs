/*
 * Reports whether a URL points to an office or PDF document. A binding can use the result to show
 * a file viewer. It returns a bool and is also usable directly as a markup extension.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters.ViewFile
{
    public class IsFileConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A non-string value throws here, and a non-absolute URI throws in the Uri
                // constructor. Both reach the catch and give false.
                string item = (string)value;
                if(!string.IsNullOrEmpty(item))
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
            // The match ignores case. Only .doc, .docx, .pdf, .xls and .xlsx give true. Images,
            // videos and paths with no extension give false.
            switch (extension.ToLower())
            {
                case ".doc":
                case ".docx":
                case ".pdf":
                case ".xls":
                case ".xlsx":
                    IfImage = true;
                    break;
            }
            return IfImage;
        }
    }
}
