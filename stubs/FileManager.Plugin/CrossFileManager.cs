// Stand-in for the FileManager.Plugin package: CrossFileManager.Current, uploads and downloads over
// HttpClient to the URL the caller gives. An upload posts multipart/form-data: the caller's parameters
// as text parts and the file as part "file" (with its file name), the caller's header as request
// headers. A download is saved in <data folder>/Downloads (env var APPDASHBOARD_DATA, else
// LocalApplicationData/AppDashBoard). Results come back through the file's events, on a worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FileManager.Plugin.Abstractions;

namespace FileManager.Plugin
{
    public static class CrossFileManager
    {
        private static readonly IFileManager Instance = new FileManagerImplementation();

        public static IFileManager Current => Instance;
    }

    internal sealed class UploadFile : IUploadFile
    {
        public string Url { get; set; }
        public string FileName { get; set; }
        public string FilePath;
        public byte[] Data;
        public IDictionary<string, string> Header;
        public IDictionary<string, string> Parameters;
        public string ContentType;
        public string DataResult { get; set; }

        public event EventHandler<FileResultStatus> FileUploadCallback;
        public event EventHandler<FileResultProgress> FileUploadProgress;

        public void Report(FileStatus status) => FileUploadCallback?.Invoke(this, new FileResultStatus(status));
        public void Report(double percentage) => FileUploadProgress?.Invoke(this, new FileResultProgress(percentage));
    }

    internal sealed class DownloadFile : IDownloadFile
    {
        public string Url { get; set; }
        public string DestinationPathName { get; set; }

        public event EventHandler<FileResultStatus> FileDownloadCallback;
        public event EventHandler<FileResultProgress> FileDownloadProgress;

        public void Report(FileStatus status) => FileDownloadCallback?.Invoke(this, new FileResultStatus(status));
        public void Report(double percentage) => FileDownloadProgress?.Invoke(this, new FileResultProgress(percentage));
    }

    internal sealed class FileManagerImplementation : IFileManager
    {
        public IUploadFile CreateFileUpload(string url, string fileName, string filePath, IDictionary<string, string> header = null,
            IDictionary<string, string> parameters = null, string contentType = null)
            => new UploadFile { Url = url, FileName = fileName, FilePath = filePath, Header = header, Parameters = parameters, ContentType = contentType };

        public IUploadFile CreateFileUpload(string url, string fileName, byte[] data, IDictionary<string, string> header = null,
            IDictionary<string, string> parameters = null, string contentType = null)
            => new UploadFile { Url = url, FileName = fileName, Data = data, Header = header, Parameters = parameters, ContentType = contentType };

        public void StartUploadFile(IUploadFile file) => Task.Run(() => UploadAsync((UploadFile)file));

        private static async Task UploadAsync(UploadFile file)
        {
            FileStatus status;
            try
            {
                var bytes = file.Data ?? await File.ReadAllBytesAsync(file.FilePath);
                using var form = new MultipartFormDataContent();
                foreach (var p in file.Parameters ?? new Dictionary<string, string>())
                    form.Add(new StringContent(p.Value ?? ""), p.Key);
                var part = new ByteArrayContent(bytes);
                part.Headers.TryAddWithoutValidation("Content-Type", file.ContentType ?? "application/octet-stream");
                form.Add(part, "file", file.FileName ?? Path.GetFileName(file.FilePath ?? "file"));

                using var request = new HttpRequestMessage(HttpMethod.Post, file.Url) { Content = form };
                foreach (var h in file.Header ?? new Dictionary<string, string>())
                    request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using var client = new HttpClient();
                using var response = await client.SendAsync(request);
                file.DataResult = await response.Content.ReadAsStringAsync();
                file.Report(100d);
                status = response.IsSuccessStatusCode ? FileStatus.S200_Ok
                    : response.StatusCode == HttpStatusCode.Unauthorized ? FileStatus.E401_Unauthorized
                    : FileStatus.Failed;
            }
            catch (Exception ex)
            {
                file.DataResult = ex.Message;
                status = FileStatus.Failed;
            }
            file.Report(status);
        }

        public IDownloadFile CreateFileDownload(string url)
        {
            var name = Uri.TryCreate(url, UriKind.Absolute, out var uri) ? Uri.UnescapeDataString(Path.GetFileName(uri.AbsolutePath)) : Path.GetFileName(url);
            if (string.IsNullOrEmpty(name))
                name = "download";
            name = string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            return new DownloadFile { Url = url, DestinationPathName = Path.Combine(DataFolder(), "Downloads", name) };
        }

        public void StartDownloadFile(IDownloadFile file) => Task.Run(() => DownloadAsync((DownloadFile)file));

        private static async Task DownloadAsync(DownloadFile file)
        {
            file.Report(FileStatus.Downloading);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file.DestinationPathName));
                using var client = new HttpClient();
                using var response = await client.GetAsync(file.Url, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();
                var total = response.Content.Headers.ContentLength;
                using (var input = await response.Content.ReadAsStreamAsync())
                using (var output = File.Create(file.DestinationPathName))
                {
                    var buffer = new byte[81920];
                    long done = 0;
                    int read;
                    while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        await output.WriteAsync(buffer, 0, read);
                        done += read;
                        if (total > 0)
                            file.Report(100d * done / total.Value);
                    }
                }
                if (!(total > 0))
                    file.Report(100d);
                file.Report(FileStatus.DownloadComplete);
            }
            catch (Exception)
            {
                try
                {
                    File.Delete(file.DestinationPathName);
                }
                catch (IOException)
                {
                }
                file.Report(FileStatus.DownloadFailed);
            }
        }

        private static string DataFolder()
        {
            var dir = Environment.GetEnvironmentVariable("APPDASHBOARD_DATA");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AppDashBoard");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
