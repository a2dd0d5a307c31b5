/*
 * Renderer for a borderless entry that replaces the native background, and with it the underline,
 * with a transparent color drawable.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(EntryBorderlessCustom), typeof(EntryBorderlessRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class EntryBorderlessRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Control is only present once the native view exists; on detach there is nothing to
            // change.
            if (Control != null)
             {
                Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
             }

        }
    }
}
