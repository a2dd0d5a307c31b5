/*
 * Finishes the current Forms activity and every activity below it in its task sharing its
 * affinity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AppDashBoard.Interfaces;
using Xamarin.Forms;

namespace AppDashBoard.Droid.Interfaces
{
    public class CloseApplication : ICloseApplication
    {
        public void CloseApp()
        {
            var activity = (Activity)Forms.Context;
            activity.FinishAffinity();
        }
    }
}
