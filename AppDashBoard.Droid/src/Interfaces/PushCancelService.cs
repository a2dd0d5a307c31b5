using Android.App;
using Android.OS;
using AndroidX.Core.App;
using AppDashBoard.Interfaces;
using Java.IO;
using Xamarin.Forms;

namespace AppDashBoard.Droid.Interfaces
{
    public class PushCancelService : IPushCancel
    {
        public void CancelPush(int id)
        {
            var notificationManager = NotificationManagerCompat.From(Application.Context);
            // Only the notification with the given id is cleared.
            notificationManager.Cancel(id);
        }
    }
}
