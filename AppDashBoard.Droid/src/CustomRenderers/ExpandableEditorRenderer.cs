/*
 * Editor renderer that uses the same three-way background choice as the chat editor, and on first
 * attach makes the native text view scroll inside its own bounds with a visible vertical
 * scrollbar. A DroidTouchListener keeps parents from taking the gesture, so the editor can scroll
 * inside a scrolling page. Background changes follow HasRoundedCorner only.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Text.Method;
using Android.Views.InputMethods;

[assembly: ExportRenderer(typeof(AppDashBoard.CustomRenderers.ExpandableEditorCustom), typeof(ExpandableEditorRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class ExpandableEditorRenderer : EditorRenderer
    {
        /// <summary>
        /// Saved once, when the native control first exists, and restored when neither the rounded
        /// nor the transparent style applies.
        /// </summary>
        Drawable originalBackground;
        ExpandableEditorCustom customControl;
        bool initial = true;
        public ExpandableEditorRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null && initial)
            {
                originalBackground = Control.Background;
                initial = false;
            }

            if (e.NewElement != null)
            {
                customControl = (ExpandableEditorCustom)Element;

                if (customControl == null)
                {
                    return;
                }

                if (customControl.HasRoundedCorner)
                {

                    ApplyBorder();
                }
                else if (!customControl.IsLineBottom)
                {
                    RemoveLineBottom();
                }
            }

            // Only on the first attach, so a later element swap does not set up scrolling or add a
            // listener again.
            if (e.OldElement == null)
            {
                Control.OverScrollMode = OverScrollMode.Always;
                Control.ScrollBarStyle = ScrollbarStyles.InsideInset;
                Control.SetOnTouchListener(new DroidTouchListener());

                // Enable scrolling
                Control.VerticalScrollBarEnabled = true;
                // Lets text longer than the view scroll within it instead of growing the view.
                Control.MovementMethod = ScrollingMovementMethod.Instance;
                Control.ScrollBarStyle = ScrollbarStyles.InsideInset;

                // This allows the vertical line to be visible
                TypedArray a = Control.Context.Theme.ObtainStyledAttributes(new int[0]);
                // An empty attribute array gives a TypedArray with no values, from which the
                // scrollbars are set up with their defaults.
                InitializeScrollbars(a);
                // The TypedArray must be recycled after use.
                a.Recycle();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Property changes that arrive before an element is stored are ignored.
            if (customControl == null)
            {
                return;
            }


            if (ExpandableEditorCustom.HasRoundedCornerProperty.PropertyName == e.PropertyName)
            {
                if (customControl.HasRoundedCorner)
                {

                    ApplyBorder();
                }
                else if (!customControl.IsLineBottom)
                {
                    RemoveLineBottom();
                }
                else
                {
                    // Neither style applies, so the native background saved at creation comes
                    // back.
                    Control.Background = originalBackground;
                }
            }
        }

        void RemoveLineBottom()
        {
            GradientDrawable gd = new GradientDrawable();
            gd.SetColor((int)Android.Graphics.Color.Transparent);
            Control.Background = gd;
        }

        void ApplyBorder()
        {
            GradientDrawable gd = new GradientDrawable();
            gd.SetCornerRadius(5);
            gd.SetStroke(2, Xamarin.Forms.Color.FromHex("#EEEEEE").ToAndroid());
            Control.Background = gd;
        }
    }
}
