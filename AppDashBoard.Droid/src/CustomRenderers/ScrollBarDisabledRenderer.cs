/*
 * Turns off both scroll bars of a ScrollBarDisabledCustom scroll view on Android. The handler runs
 * on each property change of the Forms element, so the bars are reset after every change rather
 * than once when the view is created. The handler moves from the old element to the new one as
 * elements are swapped.
 */
using Android.Content;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;

[assembly: ExportRenderer(typeof(ScrollBarDisabledCustom), typeof(ScrollBarDisabledRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class ScrollBarDisabledRenderer : ScrollViewRenderer
    {
        public ScrollBarDisabledRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                // Unhooking keeps a replaced element from calling into this renderer.
                e.OldElement.PropertyChanged -= OnElementPropetyChanged;
            }
            if (e.NewElement != null)
            {
                e.NewElement.PropertyChanged += OnElementPropetyChanged;
            }
        }

        void OnElementPropetyChanged(object sender, PropertyChangedEventArgs e)
        {
            HorizontalScrollBarEnabled = false;
            VerticalScrollBarEnabled = false;
        }
    }
}
