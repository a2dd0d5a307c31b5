/*
 * Supplies a device identifier, a random id per call and a repeating one-second timer on the main
 * thread. GetIdentifier uses ANDROID_ID from API 29 on and otherwise telephony ids after
 * RequestPhonePermission. StartTimer and StopTimer share the _isCallback flag, which decides
 * whether each tick runs the callback and schedules the next.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Provider;
using Android.Telephony;
using AppDashBoard.Interfaces;
using Java.Util;
using Plugin.CurrentActivity;
using Xamarin.Essentials;

namespace AppDashBoard.Droid.Interface
{
    public class UniqueIdAndroid : IDevice
    {
        private bool _isCallback = false;

        Context CurrentContext => CrossCurrentActivity.Current.Activity;

        public async Task<string> GetIdentifier()
        {
            try
            {
                // From API 29, hardware identifiers are not readable by ordinary apps.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 29)
                {
                    // This value needs no phone permission, so the permission step is skipped.
                    return Settings.Secure.GetString(CurrentContext.ContentResolver, Settings.Secure.AndroidId);
                }

                if (!await RequestPhonePermission())
                {
                    return null;
                }

                SubscriptionManager subscriptionManager = SubscriptionManager.From(CurrentContext);
                int countSim = subscriptionManager.ActiveSubscriptionInfoCountMax;
                var tm = (TelephonyManager)CurrentContext.GetSystemService(Context.TelephonyService);
                // When more than one subscription can be active, the IMEI of slot 0 is returned;
                // otherwise DeviceId.
                if (countSim > 1)
                {
                    return tm.GetImei(0);
                }
                else
                {
                    return tm.DeviceId;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception write: " + ex);
                return null;
            }

        }
        public string GetInstanceID()
        {
            // A new random UUID on each call; nothing stores it.
            return UUID.RandomUUID().ToString();
        }

        /// <summary>
        /// Each tick fires one second after scheduling; isInit true arms _isCallback, the callback
        /// runs only while the flag is set, and returning true schedules the next tick with isInit
        /// false. A call with isInit false while stopped runs nothing.
        /// </summary>
        public void StartTimer(Func<bool> callback, bool isInit)
        {
            var interval = TimeSpan.FromSeconds(1);
            var handler = new Android.OS.Handler(Android.OS.Looper.MainLooper);
            handler.PostDelayed(() =>
            {
                if (isInit)
                {
                    _isCallback = true;
                    isInit = false;
                }

                if (_isCallback && callback())
                {
                    StartTimer(callback, false);
                }

                handler.Dispose();
                handler = null;

            }, (long)interval.TotalMilliseconds);
        }

        /// <summary>
        /// Takes effect at the next tick, which skips the callback and schedules nothing further.
        /// </summary>
        public void StopTimer() => _isCallback = false;

        private async Task<bool> RequestPhonePermission()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt < 23)
            {
                return true;
            }

            var storageStatus = await Permissions.CheckStatusAsync<Permissions.Phone>();
            if (storageStatus != PermissionStatus.Granted)
            {
                storageStatus = await Permissions.RequestAsync<Permissions.Phone>();
                if (storageStatus != PermissionStatus.Granted)
                    return false;

            }

            return true;
        }
    }
}
