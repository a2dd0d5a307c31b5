// Stand-in for the Xamarin.Essentials package: Launcher and Share. With no other apps to hand
// over to, each request is recorded in an observable list that the device stand-in shows.
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        /// <summary>Every URI the app asked to open (tel:, sms:, mailto:, http: ...), in order.</summary>
        public static ObservableCollection<string> Opened { get; } = new ObservableCollection<string>();

        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                throw new ArgumentNullException(nameof(uri));
            lock (Opened)
                Opened.Add(uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            return OpenAsync(uri.OriginalString);
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }
        public string Title { get; set; }
    }

    public static class Share
    {
        /// <summary>Every text the app asked to share, in order.</summary>
        public static ObservableCollection<ShareTextRequest> Shared { get; } = new ObservableCollection<ShareTextRequest>();

        public static Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            lock (Shared)
                Shared.Add(request);
            return Task.CompletedTask;
        }
    }
}
