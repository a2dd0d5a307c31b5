/*
 * Extension that converts a Xamarin.Forms text alignment into the Android gravity flag used for
 * horizontal placement.
 */
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;


namespace AppDashBoard.Droid.CustomRenderers
{
	public static class AlignmentHelper
	{
		public static GravityFlags ToHorizontalGravityFlags(this TextAlignment alignment)
		{
			// End maps to Right; Start and any other value fall to Left.
			return alignment switch
			{
				TextAlignment.Center => GravityFlags.CenterHorizontal,
				TextAlignment.End => GravityFlags.Right,
				_ => GravityFlags.Left
			};
		}
	}
}
