/*
 * Two parts. EnumExtensions maps a ReturnKeyTypes value to the Android ImeAction of the same
 * description or name. The entry renderer adds an optional image on the left or right, picks a
 * transparent or underlined background, sets the keyboard action button and label, and on that
 * action raises Completed and unfocuses the entry unless the action is Next. LineColor changes
 * tint the background later, using the element stored at attach.
 */
using AppDashBoard.CustomRenderers;
using AppDashBoard.Droid.CustomRenderers;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(EntryCustom), typeof(EntryCustomRenderer))]
namespace AppDashBoard.Droid.CustomRenderers
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Scans ImeAction's public fields. A field with a DescriptionAttribute matches on its
        /// description; any other field matches on its name. For example, Search matches the
        /// ImeAction.Search field. No match throws NotSupportedException.
        /// </summary>
        public static global::Android.Views.InputMethods.ImeAction GetValueFromDescription(this ReturnKeyTypes value)
        {
            var type = typeof(global::Android.Views.InputMethods.ImeAction);
            if (!type.IsEnum)
                throw new InvalidOperationException();
            foreach (var field in type.GetFields())
                if (Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute)) is System.ComponentModel.DescriptionAttribute attribute)
                {
                    if (attribute.Description == value.ToString())
                        return (global::Android.Views.InputMethods.ImeAction)field.GetValue(null);
                }
                else
                {
                    if (field.Name == value.ToString())
                        return (global::Android.Views.InputMethods.ImeAction)field.GetValue(null);
                }
            throw new NotSupportedException(string.Format("Not supported on Android: {0}", value));
        }
    }
    public class EntryCustomRenderer : EntryRenderer
    {
       
        public EntryCustomRenderer(Context context) : base(context)
        {

        }

        /// <summary>
        /// Stored at attach so the property-change and editor-action handlers can read the current
        /// element.
        /// </summary>
        private EntryCustom element;
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // Configure on every attach; the EditorAction handler is removed before it is added,
            // so running again does not add it twice.
            if (e.NewElement == null)
            {
                return;
            }

            element = (EntryCustom)Element;

            // An ImageAlignment other than Left or Right adds no image.
            if (!string.IsNullOrEmpty(element.Image))
            {
                switch (element.ImageAlignment)
                {
                    case ImageAlignment.Left:
                        // The image's intrinsic bounds are its scaled bitmap size, so the size set
                        // in GetDrawable is the size shown.
                        this.Control.SetCompoundDrawablesWithIntrinsicBounds(GetDrawable(element.Image), null, null, null);
                        break;
                    case ImageAlignment.Right:
                        this.Control.SetCompoundDrawablesWithIntrinsicBounds(null, null, GetDrawable(element.Image), null);
                        break;
                }
            }
            // Padding is cleared after the image is set, so the text sits flush except for the
            // drawable gap.
            Control.SetPadding(0, 0, 0, 0);

            // Without a bottom line, a transparent background hides the native underline; with
            // one, the underline stays and a 25-pixel gap separates image and text.
            if (!element.IsLineBottom)
            {
                this.Control.Background = new ColorDrawable(Android.Graphics.Color.Transparent);
            }
            else
            {
                this.Control.CompoundDrawablePadding = 25;
            }


            SetReturnType(element);

            Control.EditorAction -= OnEditorAction;
            Control.EditorAction += OnEditorAction;

        }
        global::Android.Graphics.Drawables.BitmapDrawable GetDrawable(string imageEntryImage)
        {
            int resID = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
            var image = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, resID);
            var bitmap = ((BitmapDrawable)image).Bitmap;

            // Scaled to twice the element's sizes in pixels: ImageWidth 20 and ImageHeight 20 give
            // a 40x40 bitmap.
            return new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, element.ImageWidth * 2, element.ImageHeight * 2, true));
        }

      

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Matched by the literal property name string.
            if (e.PropertyName == "LineColor")
            {
                // From API 21 the background tint list recolors the underline; older versions put
                // a SrcAtop color filter on the existing background, which paints the color over
                // its visible pixels.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
                    Control.BackgroundTintList = global::Android.Content.Res.ColorStateList.ValueOf(element.LineColor.ToAndroid());
                else
                    this.Control.Background.SetColorFilter(element.LineColor.ToAndroid(), global::Android.Graphics.PorterDuff.Mode.SrcAtop);
            }
        }

        /// <summary>
        /// Sets ImeOptions and the action label together for Go, Next, Send and Search; every other
        /// value, including the default, gets Done.
        /// </summary>
        void SetReturnType(EntryCustom entry)
        {
            switch (entry.ReturnKeyType)
            {
                case ReturnKeyTypes.Go:
                    Control.ImeOptions = global::Android.Views.InputMethods.ImeAction.Go;
                    Control.SetImeActionLabel("Go", global::Android.Views.InputMethods.ImeAction.Go);
                    break;
                case ReturnKeyTypes.Next:
                    Control.ImeOptions = global::Android.Views.InputMethods.ImeAction.Next;
                    Control.SetImeActionLabel("Next", global::Android.Views.InputMethods.ImeAction.Next);
                    break;
                case ReturnKeyTypes.Send:
                    Control.ImeOptions = global::Android.Views.InputMethods.ImeAction.Send;
                    Control.SetImeActionLabel("Send", global::Android.Views.InputMethods.ImeAction.Send);
                    break;
                case ReturnKeyTypes.Search:
                    Control.ImeOptions = global::Android.Views.InputMethods.ImeAction.Search;
                    Control.SetImeActionLabel("Search", global::Android.Views.InputMethods.ImeAction.Search);
                    break;
                default:
                    Control.ImeOptions = global::Android.Views.InputMethods.ImeAction.Done;
                    Control.SetImeActionLabel("Done", global::Android.Views.InputMethods.ImeAction.Done);
                    break;
            }
        }

        void OnEditorAction(object sender, global::Android.Widget.TextView.EditorActionEventArgs args)
        {
            // Next keeps focus so it can move to the following field; every other action drops
            // focus. Completed is raised in both cases.
            if (element?.ReturnKeyType != ReturnKeyTypes.Next)
            {
                element?.Unfocus();
            }

            element?.InvokeCompleted();
        }
    }
}
