/*
 * Opens, uploads and downloads documents and media, working between the local documents folder
 * fileDBSoNV, the injected HTTP service and several fixed server endpoints. To open a document it
 * builds a local file name and reuses that file if it already exists. Otherwise it fetches base64
 * text, either from a full URL via IConvertType or from the service via DownloadFileBase64, writes
 * the decoded bytes to the file, and hands the path to the platform IDocumentViewer. Uploads add a
 * millisecond timestamp to the stored name and post either a file path or a byte array through
 * PostUploadFileAsync. The download helpers return base64 text or a deserialized object and turn
 * failures, and the literal response "null", into a C# null.
 */
using AppDashBoard.Commons;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Main;
using AppDashBoard.Services.Http;
using AppDashBoard.Services.UserDialog;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.Services.Files
{
    public class FileServices : IFileServices
    {
        private readonly IConvertType convertType;
        private readonly IUserDialogServices userDialog;
        private readonly IHttpService httpService;
        public FileServices(IHttpService httpService, IConvertType convertType, IUserDialogServices userDialog)
        {
            this.convertType = convertType;
            this.userDialog = userDialog;
            this.httpService = httpService;
        }

        /// <summary>
        /// Creates the cache folder on first use; the returned path is that folder joined with
        /// fileid alone, so tenfile does not change the result.
        /// </summary>
        public string GetPathFileBase64(string tenfile, string fileid)
        {
            try
            {
                var folderPath = DependencyService.Get<IFilePath>().DocumentDirectoryPath("fileDBSoNV");
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                var path = fileid;
                return Path.Combine(folderPath, path);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        /// <summary>
        /// The same folder serves as the cache for OnOpenFileDocument, so a file saved under a
        /// given name is found again on a later open. Returns null if the folder can't be resolved
        /// or created.
        /// </summary>
        public string GetPathFile(string filename)
        {
            try
            {
                var folderPath = DependencyService.Get<IFilePath>().DocumentDirectoryPath("fileDBSoNV");
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                return Path.Combine(folderPath, filename);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        public async Task OpenFileDocument(string url, string loai, bool isLinkOnline)
        {
            // For example, loai "VB" and a URL ending in "/docs/report.pdf" give "VB_" plus the
            // 17-digit timestamp plus ".pdf". Because the name changes on every call, this
            // overload doesn't reuse an earlier copy.
            var u = new Uri(url);
            var filename = Path.GetExtension(u.AbsoluteUri);
            var path = loai + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + filename;
            await OnOpenFileDocument(path, url, isLinkOnline);
        }

        /// <summary>
        /// async void: exceptions thrown before OnOpenFileDocument's own try, such as a null
        /// tenfile, are not observed by the caller.
        /// </summary>
        public async void OpenFileDocument(string tenfile, string fileid, string url, string loai, bool isLinkOnline)
        {
            // A tenfile with no dot gives an empty extension; "report.docx" gives
            // ".docx".
            var filename = tenfile.Trim().LastIndexOf(".") < 0 ? "" : tenfile.Trim().Substring(tenfile.Trim().LastIndexOf("."), tenfile.Trim().Length - tenfile.Trim().LastIndexOf("."));
            // The name is stable for the same loai and fileid: loai "VB", fileid "42" and tenfile
            // "report.docx" give "VB_42.docx". A second open therefore finds the cached file and
            // skips the download.
            var path = loai + "_" + fileid + filename;
            await OnOpenFileDocument(path, url, isLinkOnline);
        }
        private async Task OnOpenFileDocument(string filename, string url, bool isLinkOnline)
        {
            // The loading indicator is hidden on both exits: the early return after a refused
            // permission, and the HideLoading after the try/catch, which also covers exceptions.
            userDialog.ShowLoading("Đang tải tập tin", Acr.UserDialogs.MaskType.Gradient);
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    // The storage permission is only checked. If it is not granted, the method
                    // returns quietly with no toast and nothing opened.
                    var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                    if (status != PermissionStatus.Granted)
                    {
                        userDialog.HideLoading();
                        return;
                    }
                }
                var _dependency = DependencyService.Get<IDocumentViewer>();
                var filedir = GetPathFile(filename);
                if (!File.Exists(filedir))
                {
                    string _base64 = null;
                    // When isLinkOnline is true, url is a full address converted by IConvertType;
                    // otherwise it is a path relative to the service base, which
                    // DownloadFileBase64 prefixes.
                    if (isLinkOnline)
                    {
                        _base64 = await convertType.URLToBase64(url);
                    }
                    else
                    {
                        _base64 = await DownloadFileBase64(url);
                    }
                    // Only non-empty text other than "null" is written; anything else leaves no
                    // file behind, so the next open tries the download again.
                    if (!string.IsNullOrEmpty(_base64) && _base64 != "null")
                    {
                        // Malformed base64 makes FromBase64String throw a FormatException. That
                        // lands in the catch below, which shows the path-not-found toast.
                        File.WriteAllBytes(filedir, Convert.FromBase64String(_base64));
                        _dependency.ShowDocumentFile(filedir);
                    }
                    else
                    {
                        userDialog.Toast("Tải không thành công", 2000, 3);
                    }
                }
                else
                {
                    _dependency.ShowDocumentFile(filedir);
                }
            }
            catch (Exception ex)
            {
                userDialog.Toast("Đường dẫn file Không tồn tại!", 2000, 3);
                Crashes.TrackError(ex);
            }
            userDialog.HideLoading();
        }

        public string[] allowedTypeFile()
        {
            // A new array is built on each call, so a caller may change its copy without affecting
            // others.
            return new[] {
                    "application/vnd.openxmlformats-officedocument.wordprocessingml.document", //docx
					"application/xml", //xml
					"application/pdf", //pdf
					"application/msword", //doc
					"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", //xlsx
					"application/vnd.ms-excel.sheet.binary.macroenabled.12", //xlsb
					"application/vnd.openxmlformats-officedocument.spreadsheetml.template", //xltx
					"application/vnd.ms-powerpoint", //ppt
					"application/vnd.ms-excel", //xls
                    "application/text/plain" // txt
				};
        }

        public async Task<string> UploadFile(string path, string tenFile, bool isFile)
        {
            try
            {
                // The extension is whatever follows the last dot: "/tmp/clip.mp4" gives "mp4", but
                // a path with no dot gives the whole path.
                var _extension = path.Split('.').Last();
                // UploadChatMedia passes false for images, so they go to the handler endpoint;
                // true sends other files to the support endpoint.
                var url = isFile ? "http://office.example/App/WebSite/Support/receiTypeFileFromApp" : "http://office.example/App/WebSite/upload.ashx";
                var t = $"{tenFile}_{DateTime.Now.ToString("yyyyMMddHHmmssfff")}.{_extension}";
                return await httpService.PostUploadFileAsync(url, t, path, null);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        public async Task<string> UploadChatMedia(string path, string messageType)
        {
            // "1" selects the image path, and any "~" is stripped from the returned address; every
            // other messageType is treated as video.
            if (messageType == "1")
                return (await UploadFile(path, "ChatImg_", false))?.Replace("~", "");
            var folderNew = CreateDirectoryHelper.CreateNewVideoPath();
            // The video is first compressed into a fresh path. If compression fails, value stays
            // null and nothing is uploaded.
            var value = await DependencyService.Get<IMobileFeature>().CompressVideo(path, folderNew) ? await UploadFile(folderNew, "ChatVideo_", true) : null;
            // The server's answer loses its first and last characters, so a quoted "\"/v/a.mp4\""
            // becomes "/v/a.mp4". Null or empty results are returned unchanged.
            return string.IsNullOrEmpty(value) ? value : value.Substring(1, value.Length - 2);
        }

        public async Task<string> UploadFileByte(string tenFile, byte[] fileBytes)
        {
            try
            {
                var _extension = tenFile.Split('.').Last();
                var t = $"{tenFile.Split('.')[0] + "_"}{DateTime.Now.ToString("yyyyMMddHHmmssfff")}.{_extension}";
                t = App._common.RemoveUnicode(t);
                // Passes the extension as typeFile and the original tenFile, so the byte-array
                // overload adds the stamp: "report.pdf" is stored as "report.pdf_" plus the
                // timestamp plus ".pdf".
                return await UploadFile(_extension, tenFile, fileBytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> UploadFile(string typeFile, string tenFile, byte[] b)
        {
            try
            {
                // An empty type returns null before any request is sent.
                if (string.IsNullOrEmpty(typeFile))
                {
                    return null;
                }
                var tenFileLuuTru = $"{tenFile}_{DateTime.Now.ToString("yyyyMMddHHmmssfff")}.{typeFile}";
                return await httpService.PostUploadFileAsync("http://office.example/App/WebSite/Support/receiTypeFileFromApp", tenFileLuuTru, b, null);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        public async Task<bool?> Upload_File(Upload_DownloadFile file)
        {
            // The ids are sent as strings. There is no try/catch, so transport errors reach the
            // caller, while an empty or "null" response gives null.
            var param = new Dictionary<string, object>()
            {
                { "base64", file.base64 },
                { "fileName", file.fileName },
                { "userId", file.userId.ToString() },
                { "donviId", file.donviId.ToString() }
            };
            string URL = "http://office.example/App/ServiceAPI/api/DVC_DonViThietKe_Delete";
            HttpResponse response = await httpService.PostAsync(URL, param);
            if (!string.IsNullOrEmpty(response.Content) && response.Content != "null") //Nếu ko có dữ liệu trả về thì response.Content="null" giá trị bắn ra là chuỗi null
            {
                return JsonConvert.DeserializeObject<bool?>(response.Content);
            }
            else
            {
                return null;
            }

        }

        public async Task<string> DownloadFileBase64(string _url)
        {
            try
            {
                // _url must be a path that carries on from the service base, such as
                // "/api/X?id=1". The body is returned raw, so it must be bare base64 for
                // OnOpenFileDocument to decode it.
                _url = "http://office.example/App/ServiceAPI" + _url;
                // A new HttpClient is created per call and disposed when the using block ends.
                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await httpClient.GetAsync(_url);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        return null;
                    }
                };
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Chỉ đạo
        /// </summary>
        public async Task<string> DownloadFileBase64_ChiDao(string fileName, string url)
        {
            try
            {
                var param = new Dictionary<string, object>()
                {
                    { "tenTepTin", fileName},
                    { "url", url}
                };
                string URL = "http://office.example/App/ServiceAPI/api/DownLoadFileVBCD";
                HttpResponse response = await httpService.PostAsync(URL, param);
                // Unlike DownloadFileBase64, this response is a JSON-encoded string, so it is
                // deserialized to remove the JSON quoting before the base64 is returned.
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null") //Nếu ko có dữ liệu trả về thì response.Content="null" giá trị bắn ra là chuỗi null
                {
                    return JsonConvert.DeserializeObject<string>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        public async Task<string> DownloadFileBase64_VanBan(string fileId)
        {
            try
            {
                string url = "https://docs.example/tepdinhkem/get_taixuongbase64/" + fileId;
                using (var httpClient = new HttpClient())
                {
                    // Returns the raw body without setting a JSON Accept header, and gives null on
                    // any non-success status or exception.
                    HttpResponseMessage response = await httpClient.GetAsync(url);

                    if (response.IsSuccessStatusCode)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        return null;
                    }
                };
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// lấy file từ alfresco
        /// </summary>
        public async Task<string> DownloadFileBase64_Alfresco(string fileName, string fileUrl)
        {
            try
            {
                var param = new Dictionary<string, object>()
                {
                    { "fileName", fileName},
                    { "fileUrl", fileUrl}
                };
                string URL = "http://office.example/App/ServiceAPI/api/DownloadFile";
                HttpResponse response = await httpService.PostAsync(URL, param);
                // Same pattern as DownloadFileBase64_ChiDao, but with fileName and fileUrl as the
                // posted keys.
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null") //Nếu ko có dữ liệu trả về thì response.Content="null" giá trị bắn ra là chuỗi null
                {
                    return JsonConvert.DeserializeObject<string>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> DownloadFileBase64_VanBanDen(string fileEntryId, string type)
        {
            // Goes through App.QLVanBanDb rather than HTTP directly here. A missing file or an
            // empty Base64File both give null.
            var file = await App.QLVanBanDb.GetFileVanBan(fileEntryId, type);
            if (file != null && !string.IsNullOrEmpty(file.Base64File))
            {
                return file.Base64File;
            }
            return null;
        }
        public async Task<GetImageDownload> DownloadFile_QLVB(string fileID, string loaiFile = null)
        {
            try
            {
                // UserID and DonViID are read from App._appSetting at call time, so they reflect
                // the current settings. A null loaiFile is sent as a null value.
                var param = new Dictionary<string, object>()
                {
                    { "fileID", fileID},
                    { "loaiFile", loaiFile},
                    { "UserID",App._appSetting.UserID.ToString()},
                    { "DonViID",App._appSetting.DonViID.ToString()}
                };
                string URL = "http://office.example/App/ServiceAPI/api/DownloadFileQLVB/";
                HttpResponse response = await httpService.PostAsync(URL, param);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null") //Nếu ko có dữ liệu trả về thì response.Content="null" giá trị bắn ra là chuỗi null
                {
                    // Newtonsoft maps a base64 JSON string onto the bytes property of
                    // GetImageDownload.
                    return JsonConvert.DeserializeObject<GetImageDownload>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
    /// <summary>
    /// Result shape for DownloadFile_QLVB: the server's file name and the decoded content bytes.
    /// </summary>
    public class GetImageDownload
    {
        public string fileName { get; set; }
        public byte[] bytes { get; set; }
    }
}
