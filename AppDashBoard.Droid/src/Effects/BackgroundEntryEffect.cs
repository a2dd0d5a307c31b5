/*
 * Platform effect that replaces the attached control's background with a black-stroked rectangle
 * outline. The ResolutionGroupName attribute sets the prefix for every effect exported from this
 * assembly. Errors during attachment are written to the console instead of thrown, and detaching
 * restores nothing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AppDashBoard.Droid.Effects;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

[assembly: ResolutionGroupName("BackgroundEntryLineEffect")]
[assembly: ExportEffect(typeof(BackgroundEntryEffect), "BackgroundEntryEffect")]
namespace AppDashBoard.Droid.Effects
{
    class BackgroundEntryEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                // The cast throws for controls that are not EditText, so the background is set
                // only on EditText; the exception is caught below.
                var effect = (Android.Widget.EditText)Control;
                var _background = new ShapeDrawable(new RectShape());
                _background.Paint.Color = Xamarin.Forms.Color.Black.ToAndroid();
                _background.Paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
                (Control as Android.Views.View).Background = _background;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Cannot set property on attached control. Error: ", ex.Message);
            }
        }

        protected override void OnDetached()
        {
        }
    }
}
