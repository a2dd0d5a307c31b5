// Stand-in for Plugin.FilePicker.CrossFilePicker (Xamarin.Plugin.FilePicker): with no device picker,
// PickFile hands the first file of the sample folder (APPDASHBOARD_SAMPLES, else `samples` beside the
// entry assembly) whose type is allowed, or null, as the plugin does when the user cancels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        private static readonly IFilePicker current = new SampleFolderFilePicker();

        public static IFilePicker Current => current;
    }

    internal sealed class SampleFolderFilePicker : IFilePicker
    {
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [".pdf"] = "application/pdf",
            [".doc"] = "application/msword",
            [".docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            [".xls"] = "application/vnd.ms-excel",
            [".xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            [".ppt"] = "application/vnd.ms-powerpoint",
            [".pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            [".zip"] = "application/zip",
            [".rar"] = "application/vnd.rar",
            [".txt"] = "text/plain",
            [".jpg"] = "image/jpeg",
            [".jpeg"] = "image/jpeg",
            [".png"] = "image/png",
            [".gif"] = "image/gif",
            [".mp4"] = "video/mp4",
            [".mov"] = "video/quicktime",
            [".mp3"] = "audio/mpeg",
        };

        /// <summary>
        /// Unlike the plugin, which opens the platform's picker and waits for the user, this
        /// chooses with no user: the allowed file whose name sorts first in ordinal order.
        /// </summary>
        public Task<FileData> PickFile(string[] allowedTypes = null) => Task.Run(() =>
        {
            var folder = SampleFolder();
            if (!Directory.Exists(folder))
                return null;
            var path = Directory.GetFiles(folder)
                .Where(f => IsAllowed(f, allowedTypes))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
            return path == null ? null : new FileData(path, Path.GetFileName(path));
        });

        private static bool IsAllowed(string path, string[] allowedTypes)
        {
            if (allowedTypes == null || allowedTypes.Length == 0)
                return true;
            var ext = Path.GetExtension(path);
            var mime = MimeTypes.TryGetValue(ext, out var m) ? m : "application/octet-stream";
            foreach (var type in allowedTypes)
            {
                if (string.IsNullOrEmpty(type))
                    continue;
                if (type.StartsWith(".", StringComparison.Ordinal))
                {
                    if (string.Equals(type, ext, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                else if (type == "*/*" || string.Equals(type, mime, StringComparison.OrdinalIgnoreCase)
                    || (type.EndsWith("/*", StringComparison.Ordinal)
                        && mime.StartsWith(type.Substring(0, type.Length - 1), StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }
            return false;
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
    }
}
