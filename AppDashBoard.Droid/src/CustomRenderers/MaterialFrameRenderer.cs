/*
 * Frame renderer that applies the element's Elevation as Android elevation to both the renderer
 * view and the native control. It does this on attach and again whenever Elevation changes.
 */
using Android.Animation;
using Android.Content;
using AndroidX.Core.View;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using FrameRenderer = Xamarin.Forms.Platform.Android.AppCompat.FrameRenderer;

[assembly: ExportRenderer(typeof(MaterialFrame), typeof(MaterialFrameRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class MaterialFrameRenderer : FrameRenderer
    {
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
            {
                return;
            }
            this.UpdateElevation();
        }

        private void UpdateElevation()
        {
            var element = (MaterialFrame)Element;
            // An empty StateListAnimator replaces the default one, so state changes such as press
            // no longer animate elevation away from the set value.
            Control.StateListAnimator = new StateListAnimator();
            
            ViewCompat.SetElevation(this, element.Elevation);
            ViewCompat.SetElevation(this.Control, element.Elevation);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Matched by the literal property name, so only Elevation changes re-apply the shadow.
            if (e.PropertyName == "Elevation")
            {
                UpdateElevation();
            }

        }
    }
}
