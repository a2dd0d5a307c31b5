/*
 * Launcher splash activity that immediately starts MainActivity; NoHistory drops it from the back
 * stack once left.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Microsoft.AppCenter.Crashes;
using Plugin.FirebasePushNotification;

namespace AppDashBoard.Droid
{
    [Activity(Label = "Phố Mẫu Trực Tuyến - Công Chức", Icon = "@drawable/icon",
        Theme = "@style/splashscreen", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);         
            Intent newActivity = new Intent(this, typeof(MainActivity));
            StartActivity(newActivity);
            // Hands the launching intent to the Firebase push plugin so a notification payload
            // that opened the app is processed.
            FirebasePushNotificationManager.ProcessIntent(this, Intent, true);
		}
    }
}
