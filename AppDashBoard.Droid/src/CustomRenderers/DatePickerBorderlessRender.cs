/*
 * Android renderer for a custom date picker that can strip the native background, margins and
 * padding, and can replace the background with a gray stroked shape layered under a scaled
 * drawable resource. OnElementChanged does the setup once, on first attach, and stores the Forms
 * element in the element field. GetDrawable later reads ImageWidth and ImageHeight from that
 * field, so AddPickerStyles only works after OnElementChanged has set it.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Shape = Android.Graphics.Drawables.Shapes.Shape;

[assembly: ExportRenderer(typeof(AppDashBoard.CustomRenderers.DatePickerBorderlessCustom), typeof(DatePickerBorderlessRender))]
namespace AppDashBoard.Droid.CustomRenderers
{

    public class DatePickerBorderlessRender : DatePickerRenderer
    {
        public DatePickerBorderlessRender(Context context) : base(context)
        {
        }
        private DatePickerBorderlessCustom element;
        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            base.OnElementChanged(e);

            // Setup runs only on the first attach; replacing or detaching the element leaves the
            // native control as it is.
            if (e.OldElement != null || e.NewElement == null)
            {
                return;
            }
            element = (DatePickerBorderlessCustom)Element;
            // With the null-conditional, a null element gives a null bool?, which is not equal to
            // false, so the border-stripping branch is skipped.
            if(element?.IsBorder== false)
            {
                Control.Background = null;
                Android.Views.ViewGroup.MarginLayoutParams marginParams = new Android.Views.ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                marginParams.SetMargins(0, 0, 0, 0);
                // The same zero-margin parameters go to both the renderer view and the native
                // control, so neither adds spacing around the picker.
                this.LayoutParameters = marginParams;
                Control.LayoutParameters = marginParams;
                Control.SetPadding(0, 0, 0, 0);
                this.SetPadding(0, 0, 0, 0);
            }
            if (!string.IsNullOrEmpty(element?.Image))
            {
                // This runs after the border branch, so when both apply, this layered background
                // replaces the null background set above.
                Control.Background = AddPickerStyles(element.Image);
                Control.Gravity = Android.Views.GravityFlags.Center;
                Control.CompoundDrawablePadding = 25;
            }
        }
        public LayerDrawable AddPickerStyles(string imagePath)
        {
            var textView = new ShapeDrawable();
            textView.Paint.Color = Android.Graphics.Color.Gray;
            textView.SetPadding(10, 10, 10, 10);
            textView.Paint.SetStyle(Android.Graphics.Paint.Style.Stroke);

            Drawable[] drawables = { textView, GetDrawable(imagePath) };

            LayerDrawable layerDrawable = new LayerDrawable(drawables);
            // A zero inset on layer 0 makes the stroked shape cover the full bounds of the layer
            // drawable.
            layerDrawable.SetLayerInset(0, 0, 0, 0, 0);

            return layerDrawable;
            
        }
        private  BitmapDrawable GetDrawable(string imagePath)
        {
            // Resolves the image name to a resource id in this package's drawable resources; the
            // result is then cast to BitmapDrawable to reach its pixels.
            int resID = Resources.GetIdentifier(imagePath, "drawable", Context.PackageName);
            var image = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, resID);
            var bitmap = ((BitmapDrawable) image).Bitmap;
            var displayMetrics = Resources.DisplayMetrics;

            int imageWidth = element.ImageWidth;
            int imageHeight = element.ImageHeight;

            // Scales to exactly ImageWidth by ImageHeight pixels with filtering, so aspect ratio
            // is not kept: a 64x32 source at 24x24 becomes square.
            var imagenPNG = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, imageWidth, imageHeight, true));
            imagenPNG.Gravity = Android.Views.GravityFlags.Left;
            return imagenPNG;
        }

    }
}
