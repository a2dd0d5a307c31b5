// Stand-in for the Plugin.FilePicker.Abstractions types of Xamarin.Plugin.FilePicker: the picker
// contract and FileData, the picked file.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.FilePicker.Abstractions
{
    public interface IFilePicker
    {
        // allowedTypes: MIME types ("application/*", "image/png") or extensions (".pdf"); null allows any file.
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    public class FileData : IDisposable
    {
        private byte[] data;
        private bool disposed;

        public FileData(string filePath, string fileName)
        {
            FilePath = filePath;
            FileName = fileName;
        }

        public string FileName { get; set; }

        public string FilePath { get; }

        // The whole file's bytes, read on first use.
        public byte[] DataArray
        {
            get
            {
                if (data == null)
                {
                    using var stream = GetStream();
                    using var memory = new MemoryStream();
                    stream.CopyTo(memory);
                    data = memory.ToArray();
                }
                return data;
            }
        }

        public Stream GetStream()
        {
            if (disposed)
                throw new ObjectDisposedException(nameof(FileData));
            return File.OpenRead(FilePath);
        }

        public void Dispose()
        {
            disposed = true;
            data = null;
        }
    }
}
