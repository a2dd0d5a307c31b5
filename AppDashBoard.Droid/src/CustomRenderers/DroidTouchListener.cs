/*
 * Stops parent views from intercepting a view's touches and, on a pointer release, focuses the
 * view or shows the soft keyboard when it already has focus.
 */
using System;
using Android.Views;
using Xamarin.Forms.Platform.Android;

namespace AppDashBoard.Droid.CustomRenderers {
	class DroidTouchListener : Java.Lang.Object, View.IOnTouchListener
	{
		public bool OnTouch (View v, MotionEvent e)
		{
			v.Parent.RequestDisallowInterceptTouchEvent(true);

			if ((e.Source & Android.Views.InputSourceType.ClassPointer) != 0 && (e.Action & MotionEventActions.Up) != 0)
			{
				if (!v.HasFocus)
				{
					v.RequestFocus();
				}
				else
				{
					var imm = (Android.Views.InputMethods.InputMethodManager)v.Context.GetSystemService(Android.Content.Context.InputMethodService);
					imm.ShowSoftInput(v, 0);
				}
			}

			// Returning false leaves the event to the view's own handling.
			return false;
		}
	}
}
