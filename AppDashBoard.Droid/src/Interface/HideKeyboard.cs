/*
 * Hides the soft keyboard from the current activity's window when called with true; false does
 * nothing.
 */
using Android.Views.InputMethods;
using AppDashBoard.Interfaces;
using Plugin.CurrentActivity;

namespace AppDashBoard.Droid.Interface
{
    public class HideKeyboard : IHideKeyboard
    {
        public void OnHide(bool hide)
        {
            if (hide)
            {
                var inputMethodManager = InputMethodManager.FromContext(CrossCurrentActivity.Current.Activity.ApplicationContext);
                // NotAlways leaves open a keyboard that was shown forcibly.
                inputMethodManager.HideSoftInputFromWindow(CrossCurrentActivity.Current.Activity.Window.DecorView.WindowToken, HideSoftInputFlags.NotAlways);
            }
        }
    }
}
