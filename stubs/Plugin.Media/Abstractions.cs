// Stand-in for the Plugin.Media.Abstractions types of Xam.Plugin.Media: the media contract, its
// option classes and MediaFile.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();

        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        bool IsTakeVideoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        Task<MediaFile> TakeVideoAsync(StoreVideoOptions options);
    }

    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full
    }

    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class StoreMediaOptions
    {
        public string Directory { get; set; }

        public string Name { get; set; }
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }

        public bool SaveToAlbum { get; set; }

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        // 0-100; 100 keeps the full quality.
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreVideoOptions : StoreCameraMediaOptions
    {
        public TimeSpan DesiredLength { get; set; } = TimeSpan.FromMinutes(10);
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int CompressionQuality { get; set; } = 100;
    }

    public class MediaFile : IDisposable
    {
        private bool disposed;

        public MediaFile(string path, string albumPath = null)
        {
            Path = path;
            AlbumPath = albumPath;
        }

        // Where the app's own copy of the photo or video is.
        public string Path { get; }

        // The copy kept in the public album, when SaveToAlbum asked for one.
        public string AlbumPath { get; }

        /// <summary>
        /// Each call opens the file at Path for reading, whereas the plugin's MediaFile is built
        /// with a stream getter and returns whatever that getter gives.
        /// </summary>
        public Stream GetStream()
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(MediaFile));
            return File.OpenRead(Path);
        }

        public void Dispose() => disposed = true;
    }
}
