// Stand-in for the Microsoft.AppCenter and Microsoft.AppCenter.Crashes packages: AppCenter.Start and
// Crashes.TrackError. Nothing is sent anywhere; started services and tracked errors are written to
// Debug and appended to <data folder>/appcenter.log (env var APPDASHBOARD_DATA, else
// LocalApplicationData/AppDashBoard).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
            Log("AppCenter started: " + string.Join(", ", (services ?? Type.EmptyTypes).Select(s => s.Name)));
        }

        internal static void Log(string text)
        {
            var line = $"{DateTimeOffset.Now:O} {text}";
            Debug.WriteLine(line);
            var dir = Environment.GetEnvironmentVariable("APPDASHBOARD_DATA");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppDashBoard");
            Directory.CreateDirectory(dir);
            lock (typeof(AppCenter))
                File.AppendAllText(Path.Combine(dir, "appcenter.log"), line + Environment.NewLine);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        /// <summary>Records a handled error with its properties.</summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var props = properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
            AppCenter.Log("TrackError: " + exception + props);
        }
    }
}
