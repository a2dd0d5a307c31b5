/*
 * Shows one file held on an Alfresco server. Forward navigation carrying "ImgURL" passes the URL
 * and its last path segment to InitData. InitData reuses a local copy if one exists; otherwise it
 * downloads the file as base64 through IFileServices and writes it to disk. ImageURL is then set
 * to the local path for the view, and a loading indicator is shown for the whole operation.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models.Media;
using AppDashBoard.Services.Files;
using NugetNavigation;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Media
{
    public class Media_AlfrescoViewModel : ViewModelBase
    {
        readonly ICommon common;
        readonly IFileServices fileServices;

        private const string UrlDocGoogle = "https://docs.google.com/gview?embedded=true&url=";
        public const string ListFileStrParam = "ImgURL";
        public const string SubUrlFileParam = "SubURL";
        public const string PositionsParam = "Pos";

        string _imageURL;
        public string ImageURL
        {
            get { return _imageURL; }
            set { SetProperty(ref _imageURL, value); }
        }

        private List<MediaModel> _arrImage;
        public List<MediaModel> ArrImage
        {
            get => _arrImage;
            set => SetProperty(ref _arrImage, value);
        }

        int count = 1;
        int _pos;
        public Media_AlfrescoViewModel(INavigationService navigationService, 
            ICommon common, IFileServices fileServices)
            : base(navigationService)
        {
            this.common = common;
            this.fileServices = fileServices;
            // ArrImage starts as an empty list rather than null.
            ArrImage = new List<MediaModel>();
        }
        public override System.Threading.Tasks.Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (navigationType == NavigationType.Forward && parameters.ContainsKey(ListFileStrParam))
                {
                    string url = parameters[ListFileStrParam].ToString();
                    // The cast throws when "Pos" is missing or not an int, so the catch logs it
                    // and InitData is never called.
                    _pos = (int)parameters[PositionsParam];
                    // The last URL segment is the file name; the local copy is also keyed by the
                    // full URL.
                    string path = url.Split('/').Last();
                    // InitData is async void and not awaited, so navigation completes before the
                    // download does; its errors are handled inside it.
                    InitData(url, "", path);
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(MediaViewModel), nameof(OnNavigationAsync));
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private async void InitData(string url, string sub, string fileName)
        {
            if (!string.IsNullOrEmpty(url))
            {
                try
                {
                    common.ShowLoading("Đang tải dữ liệu");
                    // The cache name comes from GetLocalFileName, so two files with the same name
                    // but different URLs are kept apart.
                    string filedir = GetPathFile(GetLocalFileName(url, fileName));
                    // A cached file skips the download, and ImageURL points straight at it.
                    if (!File.Exists(filedir))
                    {
                        var str64 = await fileServices.DownloadFileBase64_Alfresco(fileName, url);
                        if (!string.IsNullOrEmpty(str64))
                        {
                            // Text that is not base64 throws FormatException; the catch logs it
                            // and ImageURL keeps its old value.
                            File.WriteAllBytes(filedir, Convert.FromBase64String(str64));
                        }
                        else
                        {
                            common.Toast("Tải không thành công", 2000, 3);
                            // This return still runs the finally block, so loading is hidden.
                            return;
                        }
                    }
                    ImageURL = filedir;
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, nameof(Media_AlfrescoViewModel), nameof(InitData));
                }
                finally
                {
                    common.HideLoading();
                }
            }
        }
        /// <summary>
        /// Hashes the UTF-8 bytes of the URL with SHA-256. BitConverter.ToString gives uppercase
        /// pairs like "AB-CD", and removing the hyphens leaves 64 hex characters, which are joined
        /// to the file name with "_". The same URL always maps to the same name.
        /// </summary>
        private static string GetLocalFileName(string url, string fileName)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(url));
                return BitConverter.ToString(hash).Replace("-", "") + "_" + fileName;
            }
        }
        /// <summary>
        /// Works like the other view model's GetPathFile but uses the folder "fileQLVPXD". When it
        /// returns null, InitData downloads anyway and the write throws into its catch.
        /// </summary>
        public string GetPathFile(string filename)
        {
            try
            {
                var dependency = new Dependency();
                string DirectoryPath = dependency.CreateDirectory().DirectoryPath("fileQLVPXD");
                if (!Directory.Exists(DirectoryPath))
                {
                    Directory.CreateDirectory(DirectoryPath);
                }
                return Path.Combine(DirectoryPath, filename);
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(MediaViewModel), nameof(GetPathFile));
                return null;
            }
        }
        /// <summary>
        /// Classifies by extension while ignoring case, and as a side effect sets Title to the
        /// Vietnamese label for image, video or attachment.
        /// </summary>
        LoaiTapTin GetLoaiFile(string duoiFile)
        {
            switch (duoiFile.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".heic":
                case ".png":
                    Title = "Hình ảnh";
                    return LoaiTapTin.Image;
                case ".mp4":
                    Title = "Video";
                    return LoaiTapTin.Video;
                default:
                    Title = "Tệp đính kèm";
                    return LoaiTapTin.Documents;
            }
        }
    }
}
