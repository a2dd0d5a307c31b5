/*
 * Platform effect that removes the default line-style background from native input controls. An
 * EditText gets a transparent background and has suggestions turned off. A DatePicker or
 * TimePicker gets a stroke-only background with zero margins and padding. Other control types are
 * left untouched, and a missing control returns early; detaching undoes nothing.
 */
using System;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AppDashBoard.Droid.Effects;
using Android.Graphics.Drawables;

[assembly: ExportEffect(typeof(EntryRemoveLineEffect), "EntryRemoveLineEffect")]
namespace AppDashBoard.Droid.Effects
{
    class EntryRemoveLineEffect : PlatformEffect
    {
        
        [Obsolete]
        protected override void OnAttached()
        {
            if (Control == null)
            {
                return;
            }

            var editText = Control as Android.Widget.EditText;
            if (editText != null)
            {
                GradientDrawable gd = new GradientDrawable();
                gd.SetColor(Android.Graphics.Color.Transparent);
                editText.SetBackgroundDrawable(gd);
                // OR-ing in TextFlagNoSuggestions keeps the current input class and flags and only
                // adds the no-suggestions flag.
                editText.SetRawInputType(editText.InputType | Android.Text.InputTypes.TextFlagNoSuggestions);

            }

            // EditText, DatePicker and TimePicker are unrelated types, so at most one of these
            // branches runs.
            var datePicker = Control as Android.Widget.DatePicker;

            if (datePicker != null)
            {

                // Copying the current layout params keeps width and height; only the margins are
                // zeroed.
                var marginLayoutParams = new Android.Views.ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                marginLayoutParams.SetMargins(0, 0, 0, 0);


                GradientDrawable gd = new GradientDrawable();
                gd.SetStroke(0, Android.Graphics.Color.LightGray);

                datePicker.SetBackgroundDrawable(gd);
                datePicker.LayoutParameters = marginLayoutParams;
                datePicker.SetPadding(0, 0, 0, 0);
            }

            var timePicker = Control as Android.Widget.TimePicker;

            if (timePicker != null)
            {
                var marginLayoutParams = new Android.Views.ViewGroup.MarginLayoutParams(Control.LayoutParameters);
                marginLayoutParams.SetMargins(0, 0, 0, 0);
                GradientDrawable gd = new GradientDrawable();
                gd.SetStroke(0, Android.Graphics.Color.LightGray);
                timePicker.SetBackgroundDrawable(gd);
                timePicker.LayoutParameters = marginLayoutParams;
                timePicker.SetPadding(0, 0, 0, 0);
            }

        }
        private void ConfigureControl()
        {

        }

        protected override void OnDetached()
        {

        }
    }
}
