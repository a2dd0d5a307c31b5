// Stand-in for the device camera and gallery behind Plugin.Media: "taking" or "picking" hands a copy
// of the first matching file from the sample folder (APPDASHBOARD_SAMPLES, else `samples` beside the
// entry assembly), stored under the data folder (APPDASHBOARD_DATA, else
// LocalApplicationData/AppDashBoard) the way the plugin stores a shot in the app's pictures folder.
// With no sample to hand it returns null, as the plugin does when the user cancels.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    internal sealed class SampleFolderMedia : IMedia
    {
        private static readonly string[] PhotoExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp", ".heic" };
        private static readonly string[] VideoExtensions = { ".mp4", ".mov", ".m4v", ".3gp", ".avi", ".mkv" };

        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public bool IsTakeVideoSupported => true;

        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) =>
            Task.Run(() => Hand(PhotoExtensions, options?.Directory, options?.Name, "Pictures", options?.SaveToAlbum == true));

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) =>
            Task.Run(() => Hand(PhotoExtensions, null, null, "Pictures", false));

        public Task<MediaFile> TakeVideoAsync(StoreVideoOptions options) =>
            Task.Run(() => Hand(VideoExtensions, options?.Directory, options?.Name, "Movies", options?.SaveToAlbum == true));

        private static MediaFile Hand(string[] extensions, string directory, string name, string kind, bool saveToAlbum)
        {
            var sample = FirstSample(extensions);
            if (sample == null)
                return null;
            var folder = Path.Combine(DataFolder(), kind);
            if (!string.IsNullOrEmpty(directory))
                folder = Path.Combine(folder, directory);
            var path = CopyTo(sample, folder, string.IsNullOrEmpty(name) ? Path.GetFileName(sample) : name);
            var albumPath = saveToAlbum ? CopyTo(sample, Path.Combine(DataFolder(), "Album", kind), Path.GetFileName(path)) : null;
            return new MediaFile(path, albumPath);
        }

        // Like the plugin, a name already taken gets a number added rather than being overwritten.
        private static string CopyTo(string source, string folder, string name)
        {
            Directory.CreateDirectory(folder);
            var stem = Path.GetFileNameWithoutExtension(name);
            var ext = Path.GetExtension(name);
            var path = Path.Combine(folder, name);
            for (var i = 1; File.Exists(path); i++)
                path = Path.Combine(folder, stem + "_" + i + ext);
            File.Copy(source, path);
            return path;
        }

        private static string FirstSample(string[] extensions)
        {
            var folder = SampleFolder();
            if (!Directory.Exists(folder))
                return null;
            return Directory.GetFiles(folder)
                .Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }

        private static string SampleFolder()
        {
            var env = Environment.GetEnvironmentVariable("APPDASHBOARD_SAMPLES");
            if (!string.IsNullOrEmpty(env))
                return env;
            var entry = Assembly.GetEntryAssembly()?.Location;
            var dir = string.IsNullOrEmpty(entry) ? AppContext.BaseDirectory : Path.GetDirectoryName(entry);
            return Path.Combine(dir, "samples");
        }

        private static string DataFolder()
        {
            var env = Environment.GetEnvironmentVariable("APPDASHBOARD_DATA");
            return !string.IsNullOrEmpty(env)
                ? env
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppDashBoard");
        }
    }
}
