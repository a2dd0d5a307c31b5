// Stand-in for the Xamarin.Essentials package: AppInfo, VersionTracking, FileSystem, Platform.
using System;
using System.IO;
using System.Reflection;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        /// <summary>The app's id (on a phone, its package name).</summary>
        public static string PackageName => "AppDashBoard";
    }

    public static class VersionTracking
    {
        /// <summary>The running app's version: the entry assembly's informational version, else "1.0".</summary>
        public static string CurrentVersion
        {
            get
            {
                var version = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                if (string.IsNullOrEmpty(version))
                    return "1.0";
                var plus = version.IndexOf('+');
                return plus > 0 ? version.Substring(0, plus) : version;
            }
        }
    }

    public static class FileSystem
    {
        /// <summary>The app's data folder, shared by every stand-in that keeps files:
        /// env var APPDASHBOARD_DATA, else LocalApplicationData/AppDashBoard.</summary>
        public static string AppDataDirectory
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("APPDASHBOARD_DATA");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppDashBoard");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }

    /// <summary>Platform hooks of a phone; the app only imports it (using static), nothing is called.</summary>
    public static class Platform
    {
    }
}
