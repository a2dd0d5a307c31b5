/*
 * A WebView subclass with an empty constructor that adds no behavior.
 */
using Xamarin.Forms;

namespace AppDashBoard.Extensions
{
    public class ZoomImage : WebView
    {
        public ZoomImage()
        {
        }
    }
}
