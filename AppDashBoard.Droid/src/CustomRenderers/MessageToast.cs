/*
 * Toast service with two kinds of toast. LongAlert and ShortAlert use the platform Toast with the
 * application context, shown 10 pixels from the bottom or top. The two ShowToast overloads turn a
 * style string or a StyleToast value into a GlideToast style name and show that toast on the
 * MainActivity. They differ on failure: the string overload breaks into an attached debugger, and
 * the enum overload reports the exception and the message to App Center Crashes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.JeevanDeshmukh.GlideToastLib;
using AppDashBoard.Interfaces;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;

namespace AppDashBoard.Droid.CustomRenderers
{
    public class MessageToast : IMessageToast
    {
        /// <summary>
        /// The activity tracked by Plugin.CurrentActivity; the cast below gives null when it is not
        /// a MainActivity.
        /// </summary>
        Context CurrentContext
        {
            get { return CrossCurrentActivity.Current.Activity; }
        }
        /// <summary>
        /// Always long and at the bottom.
        /// </summary>
        public void LongAlert(string message, int time, int vitri)
        {
            var toast = Toast.MakeText(Android.App.Application.Context, message, ToastLength.Long);
            toast.SetGravity(GravityFlags.Bottom, 0, 10);
            toast.Show();
        }

        public void ShortAlert(string message, int time, int vitri)
        {
            var toast = Toast.MakeText(Android.App.Application.Context, message, ToastLength.Short);

            // A vitri of 1 puts the toast at the top; any other value puts it at the bottom.
            if (vitri == 1)
            {
                toast.SetGravity(GravityFlags.Top, 0, 10);
            }
            else
            {
                toast.SetGravity(GravityFlags.Bottom, 0, 10);
            }
            toast.Show();
        }

        public void ShowToast(string message, int duration, int gravity, string style, string backgroundcolor)
        {
            try
            {
                string styleToast = "";
                // Only "success" and "warning" are mapped; any other string, null included, gives
                // DEFAULT.
                switch (style)
                {
                    case "success": styleToast = "SUCCESS"; break;
                    case "warning": styleToast = "WARN"; break;
                    default: styleToast = "DEFAULT"; break;
                }
                var toast = new GlideToast.MakeToast((Xamarin.Forms.Forms.Context as MainActivity), message, duration, styleToast, gravity, 0, backgroundcolor);
                toast?.Show();
            }
            catch(Exception)
            {
                 Debugger.Break();
            }
        }

        public void ShowToast(string message, int duration, int gravity, StyleToast style, string backgroundcolor)
        {
            try
            {
                string styleToast;
                switch (style)
                {
                    case StyleToast.Default: styleToast = "DEFAULT"; break;
                    case StyleToast.Success: styleToast = "SUCCESS"; break;
                    case StyleToast.Error: styleToast = "FAIL"; break;
                    case StyleToast.Warning: styleToast = "WARN"; break;
                    case StyleToast.Info: styleToast = "INFO"; break;
                    // Values outside the named members become CUSTOM.
                    default: styleToast = "CUSTOM"; break;
                }

                var toast = new GlideToast.MakeToast((CurrentContext as MainActivity), message, duration, styleToast, gravity, 0, backgroundcolor);
                toast?.Show();
            }
            catch (Exception ex)
            {
                var properties = new Dictionary<string, string>();
                {
                    // The toast text is attached under the "message" key so the error report shows
                    // which toast failed.
                    properties.Add("message", message);
                };
                Crashes.TrackError(ex, properties);
               
            }

        }
    }
}
