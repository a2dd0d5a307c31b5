/*
 * XAML converter that shows only the file-name part of a bound path and returns null for a null or
 * empty value.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;

namespace QLXayDungModule.Utils
{
    public class GetFileNameConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(value != null ? value.ToString() : null))
            {
                // Path.GetFileName drops the directory part, so "a/b/c.pdf" gives "c.pdf"; a path
                // that ends in a separator gives an empty string.
                return Path.GetFileName(value.ToString());
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// One-way only: ConvertBack throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
