/*
 * Renders every Xamarin.Forms DatePicker on Android without its default underline background, and
 * zeroes margins and padding on both the native control and the renderer view.
 */
using Android.Views;
using AppDashBoard.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DatePicker), typeof(BorderlessDatePickerRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class BorderlessDatePickerRenderer : DatePickerRenderer
    {
        /// <summary>
        /// Does nothing; the renderer is registered by the ExportRenderer attribute, not by this
        /// call.
        /// </summary>
        public static void Init()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            // Styling runs only on first attachment, when no previous element exists.
            if (e.OldElement == null)
            {
                Control.Background = null;
                //Remove unnecessary line
                var marginLayoutParams = new Android.Views.ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                // The copy keeps the control's existing width and height; only the margins are
                // reset.
                marginLayoutParams.SetMargins(0, 0, 0, 0);

                // One params object is shared by the renderer view and the native control.
                LayoutParameters = marginLayoutParams;

                Control.LayoutParameters = marginLayoutParams;
                Control.SetPadding(0, 0, 0, 0);
                SetPadding(0, 0, 0, 0);
            }
        }
    }
}
