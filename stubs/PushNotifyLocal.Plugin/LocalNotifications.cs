// Stand-in for the PushNotifyLocal.Plugin package: CrossLocalNotifications.Current.PushSnackbar.
// A phone shows a snackbar; here each one is added to CrossLocalNotifications.Snackbars, an observable
// list that the device stand-in shows. The device stand-in answers one with Tap() or Dismiss(),
// which calls the app's callback with the result.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PushNotifyLocal.Plugin.Abstractions;

namespace PushNotifyLocal.Plugin.Abstractions
{
    public enum NotificationAction
    {
        Tapped,
        Dismissed,
    }

    public class NotificationResult
    {
        public NotificationAction Action { get; set; }
    }

    public interface ILocalNotifications
    {
        void PushSnackbar(string title, string body, IDictionary<string, string> data, Action<NotificationResult> callback);
    }

    /// <summary>A snackbar on screen, until answered.</summary>
    public sealed class Snackbar
    {
        private Action<NotificationResult> _callback;

        internal Snackbar(string title, string body, IDictionary<string, string> data, Action<NotificationResult> callback)
        {
            Title = title;
            Body = body;
            Data = data;
            _callback = callback;
        }

        public string Title { get; }
        public string Body { get; }
        public IDictionary<string, string> Data { get; }
        public bool IsOpen => _callback != null;

        public void Tap() => Answer(NotificationAction.Tapped);

        public void Dismiss() => Answer(NotificationAction.Dismissed);

        private void Answer(NotificationAction action)
        {
            var callback = _callback;
            _callback = null;
            lock (CrossLocalNotifications.Snackbars)
                CrossLocalNotifications.Snackbars.Remove(this);
            callback?.Invoke(new NotificationResult { Action = action });
        }
    }
}

namespace PushNotifyLocal.Plugin
{
    public static class CrossLocalNotifications
    {
        private static readonly ILocalNotifications Instance = new LocalNotificationsImplementation();

        public static ILocalNotifications Current => Instance;

        /// <summary>The snackbars on screen, oldest first.</summary>
        public static ObservableCollection<Snackbar> Snackbars { get; } = new ObservableCollection<Snackbar>();

        private sealed class LocalNotificationsImplementation : ILocalNotifications
        {
            public void PushSnackbar(string title, string body, IDictionary<string, string> data, Action<NotificationResult> callback)
            {
                lock (Snackbars)
                    Snackbars.Add(new Snackbar(title, body, data, callback));
            }
        }
    }
}
