/*
 * Produces a JPEG thumbnail of a video frame as a Xamarin.Forms ImageSource, or returns null. Null
 * comes back without touching the source when the device lacks internet access, and also for an
 * empty url, a frame that cannot be extracted, or any exception. The finally block releases both
 * metadata retrievers on every path after the connectivity check.
 */
using Android.Graphics;
using Android.Media;
using AppDashBoard.Droid.Interfaces;
using AppDashBoard.DTO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using AppDashBoard.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using Java.IO;
using ASizeF = Android.Util.SizeF;
using ASize = Android.Util.Size;
using Com.Coremedia.Iso.Boxes;
using Wseemann.Media;

[assembly: Dependency(typeof(ThumbnailVideo_Droid))]
namespace AppDashBoard.Droid.Interfaces
{
    public class ThumbnailVideo_Droid : IThumbnailVideo
    {
        public ImageSource GenerateThumbImage(string url, long usecond = 1)
        {
            var connect = Connectivity.NetworkAccess;
            if (connect != NetworkAccess.Internet)
            {
                return null;
            }
            var retriever = new MediaMetadataRetriever();
            var ffmpeg = new FFmpegMediaMetadataRetriever();
            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    // A url containing the fixed media-host prefix is read over the network with
                    // empty request headers. Anything else is opened as a local file, passed by
                    // descriptor, and closed once the retriever has it.
                    if (url.Contains("http://media.example/App/website/"))
                    {
                        retriever.SetDataSource(url, new Dictionary<string, string>());
                    }
                    else
                    {
                        FileInputStream inputStream = new FileInputStream(url);
                        try
                        {
                            retriever.SetDataSource(inputStream.FD);
                        }
                        finally
                        {
                            inputStream.Close();
                        }
                    }
                    Byte[] bitmapData;
                    // usecond is the frame time in microseconds and defaults to 1, so the nearest
                    // sync frame to the start of the video is taken.
                    var bmFrame = retriever?.GetFrameAtTime(usecond);
                    if (bmFrame != null)
                    {
                        var stream = new MemoryStream();
                        // Quality 20 keeps the thumbnail small. The bytes are captured once and
                        // the factory builds a new MemoryStream on every call, so the ImageSource
                        // can be read more than once.
                        bmFrame.Compress(Bitmap.CompressFormat.Jpeg, 20, stream);
                        bitmapData = stream.ToArray();
                        return ImageSource.FromStream(() => new MemoryStream(bitmapData));
                    }
                }
                return null;
            }
            catch (Exception ex)
            {

                return null;
            }
            finally
            {
                retriever.Release();
                ffmpeg.Release();
            }
        }
    }
}
