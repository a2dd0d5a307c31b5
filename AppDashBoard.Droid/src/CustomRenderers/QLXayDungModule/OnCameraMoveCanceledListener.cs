/*
 * Forwards Google Maps camera-move-canceled callbacks to whatever .NET EventHandler is assigned to
 * the public field.
 */
using System;
using Android.Gms.Maps;
namespace AppDashBoard.Droid.CustomRenderers.QLXayDungModule
{
    public class OnCameraMoveCanceledListener : Java.Lang.Object, GoogleMap.IOnCameraMoveCanceledListener
    {
        public EventHandler MoveCanceledHandler;

        public void OnCameraMoveCanceled()
        {
            // The handler gets null event args, and nothing happens when no handler has been
            // assigned.
            MoveCanceledHandler?.Invoke(this, null);
        }
    }
    
}
