// Stand-in for the FileManager.Plugin package: the types of FileManager.Plugin.Abstractions.
using System;
using System.Collections.Generic;

namespace FileManager.Plugin.Abstractions
{
    /// <summary>Every status the app's callbacks test. The stand-in reports: uploads S200_Ok (2xx),
    /// E401_Unauthorized (401) or Failed; downloads Downloading, then DownloadComplete or DownloadFailed.
    /// The upload callers name those two outcomes in several ways: the aliases at the end.</summary>
    public enum FileStatus
    {
        Unknown,
        Created,
        Started,
        InProgress,
        Downloading,
        Unzipping,
        Downloaded,
        DownloadComplete,
        DownloadFailed,
        S200_Ok,
        E401_Unauthorized,
        Failed,
        Error,
        Cancelled,
        Deleted,
        Uploaded = S200_Ok,
        Completed = S200_Ok,
        Finished = S200_Ok,
        Success = S200_Ok,
        REQUEST_COMPLETED = S200_Ok,
        UploadFailed = Failed,
        Fail = Failed,
        REQUEST_FAILED = Failed,
    }

    public class FileResultStatus
    {
        public FileResultStatus(FileStatus statusCode)
        {
            StatusCode = statusCode;
        }

        public FileStatus StatusCode { get; }
    }

    public class FileResultProgress
    {
        public FileResultProgress(double percentage)
        {
            Percentage = percentage;
        }

        /// <summary>0 to 100.</summary>
        public double Percentage { get; }
    }

    public interface IUploadFile
    {
        string Url { get; }
        string FileName { get; }
        /// <summary>The server's response body.</summary>
        string DataResult { get; }

        event EventHandler<FileResultStatus> FileUploadCallback;
        event EventHandler<FileResultProgress> FileUploadProgress;
    }

    public interface IDownloadFile
    {
        string Url { get; }
        /// <summary>Where the downloaded file is written.</summary>
        string DestinationPathName { get; }

        event EventHandler<FileResultStatus> FileDownloadCallback;
        event EventHandler<FileResultProgress> FileDownloadProgress;
    }

    public interface IFileManager
    {
        IUploadFile CreateFileUpload(string url, string fileName, string filePath, IDictionary<string, string> header = null,
            IDictionary<string, string> parameters = null, string contentType = null);

        IUploadFile CreateFileUpload(string url, string fileName, byte[] data, IDictionary<string, string> header = null,
            IDictionary<string, string> parameters = null, string contentType = null);

        void StartUploadFile(IUploadFile file);

        IDownloadFile CreateFileDownload(string url);

        void StartDownloadFile(IDownloadFile file);
    }
}

namespace Plugin.FileManager
{
    // The code imports Plugin.FileManager without using any of its types;
    // this marker only makes the namespace exist.
    internal static class NamespaceMarker
    {
    }
}
