/*
 * Touch listener that asks every parent to stop intercepting touches while a finger is on the
 * view, so the view keeps the gesture; ending the gesture lets parents intercept again. It returns
 * false so the view still handles the event itself.
 */
using Android.Content;
using Android.Views;
using Java.Lang;
using System;

namespace AppDashBoard.Droid.CustomRenderers
{
    public class DroidTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {

        public bool OnTouch(Android.Views.View v, MotionEvent e)
        {
            v.Parent?.RequestDisallowInterceptTouchEvent(true);

            if (((int)e.Action & (int)MotionEventActions.Up) != 0 && ((int)e.ActionMasked & (int)MotionEventActions.Up) != 0)
            {
                v.Parent?.RequestDisallowInterceptTouchEvent(false);
            }

            return false;
        }

    }
}
