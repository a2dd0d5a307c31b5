// Stand-in for the Plugin.FirebasePushNotification package: CrossFirebasePushNotification.Current with
// its token and events. On a phone the library's platform side raises them; here the device stand-in
// does, through FirebasePushNotificationManager (a new token, a push received, a push tapped).
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data)
        {
            Data = data;
        }

        public IDictionary<string, object> Data { get; }
    }

    public interface IFirebasePushNotification
    {
        /// <summary>This device's push token (null until the device stand-in registers one).</summary>
        string Token { get; }

        event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;
        event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;
    }

    public static class CrossFirebasePushNotification
    {
        private static readonly FirebasePushNotificationImplementation Instance = new FirebasePushNotificationImplementation();

        public static IFirebasePushNotification Current => Instance;

        internal static FirebasePushNotificationImplementation Implementation => Instance;
    }

    internal sealed class FirebasePushNotificationImplementation : IFirebasePushNotification
    {
        public string Token { get; set; }

        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;
        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;

        public void RaiseToken(string token) => OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(token));
        public void RaiseReceived(IDictionary<string, object> data) => OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
        public void RaiseOpened(IDictionary<string, object> data) => OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));
    }

    /// <summary>The platform side: what the device stand-in calls when the push service gives it something.</summary>
    public static class FirebasePushNotificationManager
    {
        /// <summary>The push service gave this device a (new) token.</summary>
        public static void RegisterToken(string token)
        {
            CrossFirebasePushNotification.Implementation.Token = token;
            CrossFirebasePushNotification.Implementation.RaiseToken(token);
        }

        /// <summary>A push arrived (its data payload).</summary>
        public static void NotificationReceived(IDictionary<string, object> data)
            => CrossFirebasePushNotification.Implementation.RaiseReceived(data ?? new Dictionary<string, object>());

        /// <summary>The user tapped a push notification (its data payload).</summary>
        public static void NotificationOpened(IDictionary<string, object> data)
            => CrossFirebasePushNotification.Implementation.RaiseOpened(data ?? new Dictionary<string, object>());
    }
}
