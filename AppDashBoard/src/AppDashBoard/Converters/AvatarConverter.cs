/*
 * Binding converter that builds an avatar ImageSource from a string. A blank value gives
 * profile.png, a value starting with http is loaded from that address, and anything else is
 * decoded as base64, with profile.png used when decoding fails.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Converters
{
    /// <summary>
    /// Avatar image from a base64 string (or a link); the default profile image when there is none.
    /// </summary>
    public class AvatarConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = value as string;
            if (string.IsNullOrWhiteSpace(s))
                return ImageSource.FromFile("profile.png");
            // The comparison ignores case, so both "http" and "HTTPS" prefixes load from the web.
            if (s.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                return ImageSource.FromUri(new Uri(s));
            try
            {
                // For a data URI such as "data:image/png;base64,AAAA", only the text after the 7
                // characters of "base64," is decoded.
                int comma = s.IndexOf("base64,", StringComparison.Ordinal);
                byte[] bytes = System.Convert.FromBase64String(comma >= 0 ? s.Substring(comma + 7) : s);
                // The factory opens a new stream over the same bytes each time the image is
                // loaded, because a stream can be read only once.
                return ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
            }
            catch (FormatException)
            {
                return ImageSource.FromFile("profile.png");
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }
}
