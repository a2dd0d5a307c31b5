/*
 * Renders every Editor on Android as an EditText that scrolls its own text and shows a vertical
 * scrollbar. It also attaches a touch listener so that parent views stop taking over its gestures.
 * Setup runs once, on first attachment.
 */
using System;
using Xamarin.Forms.Platform.Android;
using AppDashBoard.Droid.CustomRenderers;
using Android.Content.Res;
using Android.Text;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;

[assembly: ExportRenderer(typeof(Editor), typeof(CustomEditorRenderer))]
namespace AppDashBoard.Droid.CustomRenderers {
    [Obsolete]
    public class CustomEditorRenderer : EditorRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement == null) {
                EditText control = Control;
                control.ScrollBarStyle = ScrollbarStyles.InsideInset;
                control.SetOnTouchListener(new DroidTouchListener());
                Control.VerticalScrollBarEnabled = true;
                // Lets a drag scroll the text inside the view.
                Control.MovementMethod = Android.Text.Method.ScrollingMovementMethod.Instance;
                Control.ScrollBarStyle = ScrollbarStyles.InsideInset;


                // An empty attribute list gives InitializeScrollbars default styling; the
                // TypedArray must be recycled after use.
                TypedArray attributes = Control.Context.Theme.ObtainStyledAttributes(new int[0]);
                InitializeScrollbars(attributes);
                attributes.Recycle();
            }
        }
    }
}
