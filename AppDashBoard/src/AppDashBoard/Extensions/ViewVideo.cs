/*
 * Declares a video view that only holds two bindable strings, PathVideo and UrlVideo, with no
 * drawing or playback logic of its own.
 */
using Xamarin.Forms;

namespace AppDashBoard.Extensions
{
    public class ViewVideo : View
    {
        /// <summary>
        /// Both properties default to null and bind one-way, from source to view.
        /// </summary>
        public static readonly BindableProperty PathVideoProperty = BindableProperty.Create(nameof(PathVideo), typeof(string), typeof(ViewVideo), null, BindingMode.OneWay);
        public string PathVideo
        {
            get { return (string)GetValue(PathVideoProperty); }
            set { SetValue(PathVideoProperty, value); }
        }

        public static readonly BindableProperty UrlVideoProperty = BindableProperty.Create(nameof(UrlVideo), typeof(string), typeof(ViewVideo), null, BindingMode.OneWay);
        public string UrlVideo
        {
            get { return (string)GetValue(UrlVideoProperty); }
            set { SetValue(UrlVideoProperty, value); }
        }
    }
}
