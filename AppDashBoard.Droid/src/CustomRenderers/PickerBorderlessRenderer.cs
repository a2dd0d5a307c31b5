/*
 * Picker renderer that makes the native control's background transparent, removing its underline,
 * whenever a native control exists on element change.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(PickerBorderlessCustom), typeof(PickerBorderlessRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class PickerBorderlessRenderer : PickerRenderer
    {

        /// <summary>
        /// Has no body; calling it does nothing on its own.
        /// </summary>
        public static void Init() { }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            }

        }
    }
}
