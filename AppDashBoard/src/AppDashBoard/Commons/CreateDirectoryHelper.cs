using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;

namespace AppDashBoard.Commons
{
    public static class CreateDirectoryHelper
    {
        /// <summary>
        /// A new path, in the app's own video folder, for a compressed copy of a video.
        /// </summary>
        public static string CreateNewVideoPath()
        {
            var folder = Path.Combine(FileSystem.AppDataDirectory, "Videos");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "VID_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".mp4");
        }

        /// <summary>
        /// A copy of a request that was already sent, to send again with a new token: the same
        /// method, address, content and headers, less the old Authorization header.
        /// </summary>
        public static HttpRequestMessage Clone(HttpRequestMessage request)
        {
            var clone = new HttpRequestMessage(request.Method, request.RequestUri)
            {
                Content = request.Content,
                Version = request.Version
            };
            foreach (var header in request.Headers.Where(h => h.Key != "Authorization"))
                clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
            return clone;
        }
    }
}
