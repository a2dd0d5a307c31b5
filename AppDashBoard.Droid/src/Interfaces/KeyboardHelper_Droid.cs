/*
 * Hides the soft keyboard for the current activity and clears focus in its window.
 */
using AppDashBoard.Interfaces;
using Plugin.CurrentActivity;
using Android.Content;
using Android.Views.InputMethods;

namespace AppDashBoard.Droid.Interfaces
{
    public class KeyboardHelper_Droid : IKeyboardHelper 
    {

       Context CurrentContext => CrossCurrentActivity.Current.Activity;
        public void HideKeyboard()
        {
           
            InputMethodManager imm = CurrentContext.GetSystemService (Context.InputMethodService) as InputMethodManager;
            if (imm != null) {
                var activity = CurrentContext as Android.App.Activity;
                if (activity != null)
                {
                    // The token comes from the focused view and is null when nothing has focus;
                    // clearing focus on the decor view afterwards removes focus from the window's
                    // controls.
                    var token = activity.CurrentFocus?.WindowToken;
                    imm.HideSoftInputFromWindow(token, Android.Views.InputMethods.HideSoftInputFlags.None);
                    activity.Window.DecorView.ClearFocus();
                }
            }
        }
    }
}
