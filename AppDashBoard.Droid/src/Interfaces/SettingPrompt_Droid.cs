/*
 * Checks whether location providers are on and offers to open the system location settings.
 * CheckLocationServices looks only at the GPS provider and opens the settings screen for a result
 * under GpsSettingCode. The constructor subscribes to MainActivity.SettingGpsReceiver, so each
 * time MainActivity raises it, GpsSettingCallback receives the GPS state read at that moment.
 * Location is a separate check that prompts only when the GPS, network and passive providers are
 * all off.
 */
using Android.Content;
using Android.Locations;
using Android.Net;
using Android.Webkit;
using AndroidX.AppCompat.App;
using AppDashBoard.Droid;
using static Android.Webkit.WebView;

using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using AppDashBoard.Droid.Interfaces;
using Acr.UserDialogs;
using AppDashBoard.Interfaces;
using Plugin.CurrentActivity;
using AppDashBoard.Droid.Models;

[assembly: Dependency(typeof(SettingPrompt_Droid))]
namespace AppDashBoard.Droid.Interfaces
{
    public class SettingPrompt_Droid : ISettingPrompt
    {
        /// <summary>
        /// Request code passed to StartActivityForResult when the location settings screen is
        /// opened.
        /// </summary>
        public const int GpsSettingCode = 102;
        public EventHandler<bool> GpsSettingCallback { get; set; }
        /// <summary>
        /// Resolved on each access, so it follows whichever activity is current.
        /// </summary>
        Context CurrentContext => CrossCurrentActivity.Current.Activity;
        public SettingPrompt_Droid()
        {
            MainActivity.SettingGpsReceiver += OnSettingGpsReceiver;
        }

        private void OnSettingGpsReceiver(object sender, EventArgs e)
        {
            GpsSettingCallback?.Invoke(sender, CheckGps());
        }
        private bool CheckGps()
        {
            var locationManager = (LocationManager)CurrentContext.GetSystemService(Context.LocationService);
            return locationManager.IsProviderEnabled(LocationManager.GpsProvider);
        }
        /// <summary>
        /// Returns true when GPS is already on and null when the user declines. It returns false
        /// when the user agrees and the settings screen opens; the new state then reaches
        /// GpsSettingCallback once MainActivity raises SettingGpsReceiver.
        /// </summary>
        public async Task<bool?> CheckLocationServices()
        {
            var locationManager = (LocationManager)CurrentContext.GetSystemService(Context.LocationService);
            if (!CheckGps())
            {
                var isConfirmed = await UserDialogs.Instance.ConfirmAsync("Vui lòng bật GPS", okText: "Đồng ý", cancelText: "Không");
                if (isConfirmed)
                {
                    //open gps settings
                    Intent gpsSettingIntent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                    Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivityForResult(gpsSettingIntent, GpsSettingCode);
                    return false;
                }
                return null;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Unlike CheckLocationServices, this uses a Forms alert and a plain StartActivity, and
        /// reports nothing back to the caller.
        /// </summary>
        public async void Location()
        {
            var locationManager = (LocationManager)Forms.Context.GetSystemService(Context.LocationService);
            if (!locationManager.IsProviderEnabled(LocationManager.GpsProvider) &&
                    !locationManager.IsProviderEnabled(LocationManager.NetworkProvider) &&
                    !locationManager.IsProviderEnabled(LocationManager.PassiveProvider))
            {
                var isConfirmed = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(null, "Vui lòng bật GPS", "Đồng ý", "Không");
                if (isConfirmed)
                {
                    Intent callGPSSettingIntent = new Intent(
                            Android.Provider.Settings.ActionLocationSourceSettings);
                    Forms.Context.StartActivity(callGPSSettingIntent);
                }
            }
        }
    }
}
