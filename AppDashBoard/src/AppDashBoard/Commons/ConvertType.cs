/*
 * Turns a picked media file into bytes or base64 by copying its whole stream into memory. URL and
 * image conversions are passed to a Common instance that is built with null arguments.
 */
using Plugin.Media.Abstractions;
using System;
using System.IO;
using System.Threading.Tasks;

namespace AppDashBoard.Commons
{
    /// <summary>
    /// Conversions of media files, images and dates. The URL and image ones are Common's.
    /// </summary>
    public class ConvertType : IConvertType
    {
        private readonly Common common = new Common(null, null);

        public async Task<string> MediaFile2Base64(MediaFile mediaFile)
        {
            using (var stream = mediaFile.GetStream())
            using (var memory = new MemoryStream())
            {
                // The whole file is held in memory, and for base64 it is held a second time as a
                // larger string.
                await stream.CopyToAsync(memory);
                return Convert.ToBase64String(memory.ToArray());
            }
        }

        public byte[] MediaFile2ByteArray(MediaFile mediaFile)
        {
            using (var stream = mediaFile.GetStream())
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// Task.Run moves the synchronous Common conversion off the caller's thread.
        /// </summary>
        public Task<string> URLToBase64(string url) => Task.Run(() => common.ConvertURLToBase64(url));

        /// <summary>
        /// Gives a two-digit day, a two-digit month and a four-digit year. The "/" is replaced by
        /// the current culture's date separator, and null gives an empty string.
        /// </summary>
        public string DateTimeToString(Nullable<DateTime> ngay) => ngay.HasValue ? ngay.Value.ToString("dd/MM/yyyy") : string.Empty;

        public string ImageToBase64(string path) => common.ImageToBase64(path);
    }
}
