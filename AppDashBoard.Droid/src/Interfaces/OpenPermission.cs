/*
 * Forwards to MainActivity.GetPermissionsAsync without awaiting; any other current activity makes
 * the cast throw.
 */
using Android.App;
using AppDashBoard.Interfaces;
using Plugin.CurrentActivity;

namespace AppDashBoard.Droid.Interfaces
{
    public class OpenPermission : IOpenPermission
    {
        public void TryToGetPermissions() => ((MainActivity)CrossCurrentActivity.Current.Activity).GetPermissionsAsync();
    }
}
