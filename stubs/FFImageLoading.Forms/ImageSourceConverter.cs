// Stand-in for FFImageLoading.Forms.ImageSourceConverter: turns "profile.png" or an http(s) address
// into a Xamarin.Forms ImageSource.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            if (Uri.TryCreate(value, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
                return ImageSource.FromUri(uri);
            return ImageSource.FromFile(value);
        }
    }
}
