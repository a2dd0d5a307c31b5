/*
 * Editor renderer that picks one of three backgrounds: a rounded border with a light gray stroke,
 * a transparent fill that hides the underline, or the native background saved at creation. The
 * choice is made on attach and made again only when HasRoundedCorner changes. On attach, when
 * neither styled case applies, the current background is left as it is.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(EntryChatCustom), typeof(EntryChatCustom_Android))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public class EntryChatCustom_Android : EditorRenderer
    {
        public EntryChatCustom_Android(Context context) : base(context)
        {
         
        }
        /// <summary>
        /// Saved once, the first time a native control exists, so later restores use the platform
        /// background even after it was replaced.
        /// </summary>
        Drawable originalBackground;
        bool initial = true;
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
                EntryChatCustom element = (EntryChatCustom)Element;

                if (element.HasRoundedCorner)
                {
                    
                    ApplyBorder();
                }
                else if(!element.IsLineBottom)
                {
                    RemoveLineBottom();
                }
            }

        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            EntryChatCustom element = (EntryChatCustom)Element;
            

            // Only a HasRoundedCorner change re-runs the choice; changing IsLineBottom alone does
            // not update the background.
            if (EntryChatCustom.HasRoundedCornerProperty.PropertyName == e.PropertyName)
            {
                if (element.HasRoundedCorner)
                {
                    
                    ApplyBorder();
                }
                else if (!element.IsLineBottom)
                {
                    RemoveLineBottom();
                }
                else
                {

                    Control.Background = originalBackground;
                  
                }
            }
        }

        void RemoveLineBottom()
        {
            GradientDrawable gd = new GradientDrawable();
            // A transparent fill with no stroke, so no underline or border is drawn.
            gd.SetColor((int)Android.Graphics.Color.Transparent);
            Control.Background = gd;
        }

        void ApplyBorder()
        {

            GradientDrawable gd = new GradientDrawable();
            // Corner radius 5 and stroke width 2 are in pixels, not density-independent units.
            gd.SetCornerRadius(5);
            gd.SetStroke(2, Xamarin.Forms.Color.FromHex("#EEEEEE").ToAndroid());
            Control.Background = gd;

        }
    }
}
