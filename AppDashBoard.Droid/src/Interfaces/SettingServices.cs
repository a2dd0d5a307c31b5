/*
 * Opens this app's system details settings page and reports with a bool whether the activity could
 * be started.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;

using AndroidX.Core.App;
using AndroidX.Core.Content;
using Plugin.CurrentActivity;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(AppDashBoard.Droid.Interfaces.SettingServices))]
namespace AppDashBoard.Droid.Interfaces
{
    class SettingServices : AppDashBoard.Interfaces.ISettingServices
    {
        public bool OpenAppSettings()
        {
            // The current activity is preferred, with the application context as fallback; when
            // both are null, nothing is started and false is returned.
            Context context = CrossCurrentActivity.Current.Activity ?? CrossCurrentActivity.Current.AppContext;
            if (context is null)
                return false;

            // Any exception thrown by StartActivity also yields false.
            try
            {
                context.StartActivity(new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings,
                      Android.Net.Uri.Parse("package:" + Android.App.Application.Context.PackageName)));
                return true;
            }
            catch
            { return false; /* Could not open settings */ }
        }
    }
}
