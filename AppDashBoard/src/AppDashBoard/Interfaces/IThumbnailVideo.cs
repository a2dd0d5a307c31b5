/*
 * Declares one call that builds an ImageSource from a url and a long usecond value.
 */
using Xamarin.Forms;

namespace AppDashBoard.Interfaces
{
    public interface IThumbnailVideo
    {
        ImageSource GenerateThumbImage(string url, long usecond);
    }
}
