/*
 * Shared helpers for the app, reached through ICommon: input checks, Vietnamese text
 * normalization, base64 conversion, camera and gallery capture through Plugin.Media behind
 * Xamarin.Essentials permission checks, downloading and caching documents before handing them to a
 * platform viewer, dialogs, loading indicators and toasts, Firebase push requests, and chat-list
 * data read from a Realm database. Platform work goes through static entry points (Device,
 * Permissions, CrossMedia, DependencyService, App._dependency), while the two injected services
 * handle file downloads and Firebase sending. A document open runs in this order: show loading,
 * build a cache path, reuse the cached file or fetch base64, decode and write it, open the viewer,
 * then hide loading. ShowLoading and HideLoading share the static LoadingDialog, so every path
 * that shows it must also clear it. Many methods catch exceptions and return null, an empty value
 * or a toast instead of throwing.
 */
using Acr.UserDialogs;
using ShareXayDung.Models;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Media;
using AppDashBoard.Models.Realm_data;
using AppDashBoard.Services.Files;
using AppDashBoard.Services.Firebase;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.Commons
{
    /// <summary>
    /// Only the two document-open overloads use the injected file service, and only
    /// SendMessageFirebase uses the Firebase service. Every other helper relies on static platform
    /// APIs, so it works the same on any instance.
    /// </summary>
    public class Common : ICommon
    {
        private IFileServices fileServices;
        private IFirebaseService firebaseService;
        /// <summary>
        /// Static, so one indicator is shared by every Common instance. ShowLoading does nothing
        /// while this is non-null, and HideLoading sets it back to null. A ShowLoading with no
        /// matching HideLoading therefore blocks every later indicator.
        /// </summary>
        public static IProgressDialog LoadingDialog;
        /// <summary>
        /// TimeAgo is the only reader; it parses stored date strings in the vi-VN culture's
        /// day-first order.
        /// </summary>
        private readonly System.Globalization.CultureInfo cul = System.Globalization.CultureInfo.GetCultureInfo("vi-VN");
        public Common(IFileServices fileServices, IFirebaseService firebaseService)
        {
            this.fileServices = fileServices;
            this.firebaseService = firebaseService;
        }

        /// <summary>
        /// Any text that double.TryParse accepts in the current culture counts, including "-3",
        /// "12.5" or "1e5", and a leading "+" is also accepted. A null input makes TryParse return
        /// false.
        /// </summary>
        public bool IsPhoneNumber(string number)
        {
            try
            {
                return double.TryParse(number, out _);
            }
            catch
            {
                return false;
            }
        }

        public bool IsValidEmail(string email)
        {
            try
            {
                var regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
                var match = regex.Match(email);
                return match.Success;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Empty text gives 0. Text longer than the idiom's threshold (200 characters on Phone, 300
        /// on Tablet) gives 52, and all other text gives 32. A 250-character text gives 52 on a
        /// phone but 32 on a tablet, and non-empty text on any other idiom always gives 32. A null
        /// text throws, since nothing here catches it.
        /// </summary>
        public int GetHeightXemThem(string text)
        {
            var device = Device.Idiom;
            int height = 0;
            if (text.Length == 0)
            {
                height = 0;
            }
            else if (device == TargetIdiom.Phone && text.Length > 200)
            {
                height = 52;
            }
            else if (device == TargetIdiom.Tablet && text.Length > 300)
            {
                height = 52;
            }
            else
            {
                height = 32;
            }
            return height;
        }

        /// <summary>
        /// Removes every "~", not only a leading one, so "~/images/a.png" becomes "/images/a.png".
        /// Both null and empty input return null.
        /// </summary>
        public string ReplaceImg(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                return url.Replace("~", "");
            }
            return null;
        }

        /// <summary>
        /// FormD splits each accented letter into its base letter plus combining marks, and the
        /// regex deletes those marks. "đ" and "Đ" do not decompose, so they are replaced by hand.
        /// "Đặng" becomes "dang". GetDataLocal runs search keys through this method before matching
        /// them.
        /// </summary>
        public string RemoveUnicode(string text)
        {
            Regex regex = new Regex("\\p{IsCombiningDiacriticalMarks}+");
            String strFormD = text.Normalize(System.Text.NormalizationForm.FormD);
            return regex.Replace(strFormD, String.Empty).Replace('đ', 'd').Replace('Đ', 'D').ToLower();
        }


        /// <summary>
        /// The extension must come without a dot and is matched case-sensitively, so "DOCX" and
        /// unknown extensions return "". The keys are distinct, so at most one branch sets the
        /// result.
        /// </summary>
        public string GetTypeMime(string str)
        {
            string mimeType = "";
            if (str == "docx")
            { mimeType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document"; }

            if (str == "xml")
            {
                mimeType = "application/xml";
            }
            if (str == "pdf")
            {
                mimeType = "application/pdf";
            }
            if (str == "doc")
            {
                mimeType = "application/msword";
            }
            if (str == "xlsx")
            {
                mimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            }
            if (str == "xlsb")
            {
                mimeType = "application/vnd.ms-excel.sheet.binary.macroenabled.12";
            }
            if (str == "xltx")
            {
                mimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.template";
            }
            if (str == "ppt")
            {
                mimeType = "application/vnd.ms-powerpoint";
            }
            if (str == "xls")
            {
                mimeType = "application/vnd.ms-excel";
            }
            if (str == "txt")
            {
                mimeType = "text/plain";
            }
            if (str == "mp3")
            {
                mimeType = "audio/mp3";
            }
            if (str == "mp4")
            {
                mimeType = "video/mp4";
            }
            return mimeType;
        }

        public string EncodeTo64(string toEncode)
        {
            // UTF-8 gives ASCII text the same bytes and keeps Vietnamese text through a round trip
            // with DecodeFrom64.
            byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(toEncode);
            return System.Convert.ToBase64String(toEncodeAsBytes);
        }
        /// <summary>
        /// FromBase64String throws FormatException on malformed input, and nothing here catches it.
        /// </summary>
        public string DecodeFrom64(string encodedData)
        {
            byte[] encodedDataAsBytes
                = System.Convert.FromBase64String(encodedData);
            string returnValue =
               System.Text.Encoding.UTF8.GetString(encodedDataAsBytes);
            return returnValue;
        }
        /// <summary>
        /// On Android the camera permission is only checked, never requested, so null comes back
        /// unless it was granted earlier (CheckAndRequestPermissionAsync can ask for it). On other
        /// platforms CrossMedia must be initialized before its capability flags are read. A
        /// cancelled capture and any exception also give null.
        /// </summary>
        public async Task<MediaFile> TakePhoto()
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    var camStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
                    if (camStatus != PermissionStatus.Granted)
                    {
                        return null;
                    }
                }
                else
                {
                    // Check CrossMdeia IOS khi vào ứng dụng lần đầu
                    await CrossMedia.Current.Initialize();
                    // Trường hợp không hỗ trợ camera ảo
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        return null;
                    }
                }
                // The millisecond timestamp gives each capture a distinct name in the "VPTT"
                // directory. SaveToAlbum also keeps a copy in the device gallery.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "VPTT",
                    Name = "Photo_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg",
                    CompressionQuality = 20,
                    SaveToAlbum = true,
                    PhotoSize = PhotoSize.Full,
                    DefaultCamera = CameraDevice.Rear
                });
                if (file != null)
                {
                    return file;
                }
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Uses the same permission and capability gate as TakePhoto, but with the photos
        /// permission and the pick-photo flag. The picked image is recompressed at quality 20 and
        /// scaled to PhotoSize.Medium.
        /// </summary>
        public async Task<MediaFile> PickPhoto()
        {
            try
            {
                // Khi khối build là Android
                if (Device.RuntimePlatform == Device.Android)
                {
                    var storageStatus = await Permissions.CheckStatusAsync<Permissions.Photos>();
                    if (storageStatus != PermissionStatus.Granted)
                    {
                        return null;
                    }
                }
                // Khi khối build là IOS
                else
                {
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        return null;
                    }
                }

                var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    CompressionQuality = 20,
                    PhotoSize = PhotoSize.Medium,
                });
                if (file != null)
                {
                    return file;
                }
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Same gate as PickPhoto, then the platform multi-picker from App._dependency is used.
        /// Both a null result and an empty list become null, so callers need only a null test.
        /// </summary>
        public async Task<IList<MediaFile_Custom>> SelectMultiFile(string loaiFile, long maxSize)
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    var storageStatus = await Permissions.CheckStatusAsync<Permissions.Photos>();
                    if (storageStatus != PermissionStatus.Granted)
                    {
                        return null;
                    }
                }
                else
                {
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        return null;
                    }
                }
                var photos = await App._dependency.MultiMediaPickerService().PickPhotosAsync(false);
                return photos?.Count > 0 ? photos : null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike TakePhoto, the non-Android path shows an alert before returning null when no
        /// camera is usable. The recording is requested with a 10-second length.
        /// </summary>
        public async Task<MediaFile> TakeVideo()
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    var camStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
                    if (camStatus != PermissionStatus.Granted)
                    {
                        return null;
                    }
                }
                else
                {
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                    {
                        await Application.Current.MainPage.DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                        return null;
                    }
                }
                var file = await CrossMedia.Current.TakeVideoAsync(new
                    StoreVideoOptions
                {
                    Name = "Video_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".mp4",
                    DesiredLength = new TimeSpan(0, 0, 0, 10),
                    DefaultCamera = CameraDevice.Rear
                });
                if (file != null)
                {
                    return file;
                }
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// The phone permission must already be granted; otherwise null is returned without asking.
        /// The identifier comes from the platform IDevice service.
        /// </summary>
        public async Task<string> GetImei()
        {
            var storageStatus = await Permissions.CheckStatusAsync<Permissions.Phone>();
            if (storageStatus != PermissionStatus.Granted)
            {
                return null;
            }
            return await DependencyService.Get<IDevice>().GetIdentifier();
        }

        /// <summary>
        /// Returns the output argument exactly as passed. If MobileFeature() yields null, the
        /// null-conditional call skips compression and output is still returned; with the default
        /// "" the result is "".
        /// </summary>
        public string CompressVideo(string input, string output = "")
        {
            try
            {
                App._dependency.MobileFeature()?.CompressVideo(input, output);
                return output;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Runs a blocking HTTP GET and reads exactly ContentLength bytes. GetResponse throws on
        /// network errors and error statuses. When the server sends no length, ContentLength is -1
        /// and ReadBytes throws. The catch turns every such failure into null.
        /// </summary>
        private byte[] GetImg(string url)
        {
            Stream stream = null;
            byte[] buffer;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                stream = response.GetResponseStream();
                using (BinaryReader br = new BinaryReader(stream))
                {
                    int len = (int)(response.ContentLength);
                    buffer = br.ReadBytes(len);
                    br.Close();
                }
                stream.Close();
                response.Close();
            }
            catch (Exception)
            {
                buffer = null;
            }
            return buffer;
        }

        /// <summary>
        /// "profile.png", null and empty are returned unchanged rather than encoded. Any other URL
        /// is downloaded with GetImg and base64-encoded, and a failed download gives null.
        /// </summary>
        public string ConvertURLToBase64(string url)
        {
            try
            {
                if (url == "profile.png" || string.IsNullOrEmpty(url))
                {
                    return url;
                }
                StringBuilder _sb = new StringBuilder();

                Byte[] _byte = GetImg(url);
                if (_byte == null)
                {
                    return null;
                }

                _sb.Append(Convert.ToBase64String(_byte, 0, _byte.Length));
                if (_sb != null)
                {
                    return string.Format(_sb.ToString());
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the whole file into memory. A missing or unreadable path throws to the caller.
        /// </summary>
        public string ImageToBase64(string path)
        {
            Byte[] bytes = File.ReadAllBytes(path);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Creates the platform's DCIM folder if it is missing and returns fileid joined to it.
        /// Nothing is written to disk here.
        /// </summary>
        public string GetPathFileBase64(string tenfile, string fileid)
        {
            try
            {
                string folder = App._dependency.CreateDirectory().DirectoryPath("DCIM");
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                var docsName = fileid;
                return Path.Combine(folder, docsName);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Only the top folder is created here. A filename that contains subfolders, as
        /// OpenFileDocument passes, needs its own CreateDirectory by the caller. Any failure gives
        /// null.
        /// </summary>
        public string GetPathFile(string filename)
        {
            try
            {
                string folder = App._dependency.CreateDirectory().PictureDirectoryPath("filedataAlteZa");
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                return Path.Combine(folder, filename);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        //- Load file tài liệu
        public async void OpenFileDocument(string tenfile, string fileid, string url = "", string loai = "", bool isLinkOnline = false)
        {
            // Declared async void, so callers cannot await it or see errors. Its progress shows
            // only through the loading indicator and toasts, and every exception is caught below.
            try
            {
                ShowLoading("Đang tải tập tin");
                // The cached copy keeps its name (loai and tenfile) in a folder of its own per loai
                // and fileid; a fileid that is a path has its slashes replaced.
                string tenfilemoi = Path.Combine((loai + '_' + fileid).Replace('/', '_'), loai + '_' + tenfile);
                // With loai "VB_CD", fileid "a/b" and tenfile "x.pdf", the path ends in
                // VB_CD_a_b/VB_CD_x.pdf. If GetPathFile returned null, the next line throws and
                // the catch shows its toast.
                string filedir = GetPathFile(tenfilemoi);
                // Creates the per-file subfolder that GetPathFile leaves uncreated. Without it,
                // WriteAllBytes would fail for a first download.
                Directory.CreateDirectory(Path.GetDirectoryName(filedir));
                string fileConvertBase64 = "";
                // A file already at this path is shown as is, with no download.
                if (!File.Exists(filedir))
                {
                    if (isLinkOnline)
                    {
                        // GetImg blocks, so the online download runs on a thread-pool thread
                        // instead of the caller's.
                        fileConvertBase64 = await Task.Run(() => ConvertURLToBase64(url));
                    }
                    else
                    {
                        // loai picks the download service by exact, case-sensitive comparison. Any
                        // other value, including "", uses the generic URL download.
                        if (loai == "NhiemVu")
                        {
                            fileConvertBase64 = await fileServices.DownloadFileBase64_Alfresco(tenfile, fileid);
                        }
                        else if (loai == "VB_CD")
                        {
                            fileConvertBase64 = await fileServices.DownloadFileBase64_ChiDao(tenfile, fileid);
                        }
                        else if (loai == "TK_VB")
                        {
                            fileConvertBase64 = await fileServices.DownloadFileBase64_VanBan(fileid);
                        }
                        else if (loai == "VanBanDen")
                        {
                            fileConvertBase64 = await fileServices.DownloadFileBase64_VanBanDen(fileid, url);
                        }
                        else if (loai.Equals("QLVB"))
                        {
                            // QLVB returns raw bytes. They are re-encoded so all branches share
                            // the decode below. A null result throws into the catch.
                            var file = await fileServices.DownloadFile_QLVB(fileid, loai);
                            fileConvertBase64 = Convert.ToBase64String(file.bytes);
                        }
                        else
                        {
                            fileConvertBase64 = await fileServices.DownloadFileBase64(url);
                        }
                    }
                    // Both an empty result and the literal text "null" count as a failed download.
                    if (!string.IsNullOrEmpty(fileConvertBase64) && fileConvertBase64 != "null")
                    {
                        // Malformed base64 throws FormatException here, which leads to the catch's
                        // toast and HideLoading.
                        File.WriteAllBytes(filedir, Convert.FromBase64String(fileConvertBase64));
                        // The null-conditional call means a missing viewer leaves the file saved
                        // but not shown.
                        App._dependency.DocumentViewer()?.ShowDocumentFile(filedir);
                    }
                    else
                    {
                        Toast("Tải không thành công", 2000, 3);
                    }
                }
                else
                {
                    App._dependency.DocumentViewer()?.ShowDocumentFile(filedir);
                }
                // Hiding on both the success and catch paths clears the shared LoadingDialog;
                // otherwise the next ShowLoading would silently do nothing.
                HideLoading();
            }
            catch (Exception ex)
            {
                Toast("Đường dẫn file Không tồn tại!", 2000, 3);
                HideLoading();
            }
        }

        //- Load file tài liệu
        public string PathFile(string tenfile, string fileid, string url, string loai, string base64)
        {
            // Writes caller-supplied base64 into a flat cache folder, or returns an existing file
            // without rewriting it. Returns null, with a toast, on empty or "null" data and on any
            // exception.
            try
            {
                string folder = App._dependency.OpenFileDirectory()?.DirectoryPath("filedataAlteZa");
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                // Takes the extension from the last dot of the trimmed name. For loai "QLVB",
                // fileid "42" and tenfile " report.final.pdf " the name is "QLVB_42.pdf". A name
                // with no dot makes Substring get -1 and throw, which the catch turns into null.
                var fileext = tenfile.Trim().Substring(tenfile.Trim().LastIndexOf("."), tenfile.Trim().Length - tenfile.Trim().LastIndexOf("."));
                string filenamenew = loai + '_' + fileid + fileext;
                string filedir = Path.Combine(folder, filenamenew);
                if (!File.Exists(filedir))
                {
                    if (!string.IsNullOrEmpty(base64) && base64 != "null")
                    {
                        File.WriteAllBytes(filedir, Convert.FromBase64String(base64));
                        return filedir;
                    }
                    else
                    {
                        Toast("Tải không thành công", 2000, 3);
                        return null;
                    }
                }
                else
                {
                    return filedir;
                }
            }
            catch (Exception ex)
            {
                Toast("Mở file không thành công", 2000, 3);
                return null;
            }
        }

        /// <summary>
        /// Returns the text of the button the user picked on the current MainPage.
        /// </summary>
        public async Task<string> ActionSheet(string title, string cancelText, string destruction, string[] buttons)
        {
            return await Application.Current.MainPage.DisplayActionSheet(title, cancelText, destruction, buttons);
        }

        /// <summary>
        /// True when the user picks okText. CheckAndRequestPermissionAsync relies on this.
        /// </summary>
        public async Task<bool> Confirm(string title, string message, string okText, string cancelText)
        {

            return await Application.Current.MainPage.DisplayAlert(title, message, okText, cancelText);
        }

        /// <summary>
        /// Shown through Acr.UserDialogs instead of MainPage. It completes when the dialog is
        /// closed and returns no choice.
        /// </summary>
        public async Task ConfirmYes(string title, string message, string okText = "Đóng")
        {
            await UserDialogs.Instance.AlertAsync(message, title, okText);
        }

        /// <summary>
        /// The alert task is not awaited, so this returns before the user closes the alert.
        /// </summary>
        public void Alert(string title, string message, string cancelText)
        {
            Application.Current.MainPage.DisplayAlert(title, message, cancelText);
        }

        /// <summary>
        /// If nothing is held, a hidden dialog is created only so Hide has a target. After Hide, a
        /// dialog that still reports IsShowing is hidden again through recursion until it stops.
        /// The field is then cleared so the next ShowLoading can create a new one.
        /// </summary>
        public void HideLoading()
        {
            if (LoadingDialog == null)
                LoadingDialog = UserDialogs.Instance.Loading(show: false);

            LoadingDialog.Hide();
            if (LoadingDialog != null)
            {
                if (LoadingDialog.IsShowing)
                {
                    HideLoading();
                }
            }
            LoadingDialog = null;
        }

        /// <summary>
        /// While a dialog is held, later calls keep the first message and mask. The fourth argument
        /// shows the new dialog at once.
        /// </summary>
        public void ShowLoading(string message, MaskType mask = default(MaskType))
        {
            if (LoadingDialog != null)
                return;

            LoadingDialog = UserDialogs.Instance.Loading(message, null, null, true, mask);
        }

        /// <summary>
        /// style and background only act as switches. Empty values send "success" with "#05c46b",
        /// and any non-empty value sends "warning" with "#242729", so the text the caller passed is
        /// never forwarded.
        /// </summary>
        public void Toast(string message, int time = 3000, int viTri = 3, string style = "", string background = "")
        {
            style = string.IsNullOrEmpty(style) ? "success" : "warning";
            background = string.IsNullOrEmpty(background) ? "#05c46b" : "#242729";
            DependencyService.Get<IMessageToast>().ShowToast(message, time, viTri, style, background);
        }

        /// <summary>
        /// Reads a public instance property by exact name through reflection. A null obj or a
        /// missing property name throws, since GetProperty then returns null.
        /// </summary>
        public object GetValObjDy(object obj, string propertyName)
        {
            object result = obj.GetType().GetProperty(propertyName).GetValue(obj, null);
            if (result != null)
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// async void and fire-and-forget. Tokens are split on commas without trimming, so "a, b"
        /// sends " b" with its space. The same body goes into the notification and into data.text,
        /// and key travels as data.flagGroup. A null or empty token list sends nothing.
        /// </summary>
        public async void SendMessageFirebase(string lstTokens, string body, string title, string key)
        {
            if (!string.IsNullOrEmpty(lstTokens))
            {
                var strSplit = lstTokens?.Split(',');
                ClassFirebase objrequest = new ClassFirebase();
                objrequest.registration_ids = strSplit;
                objrequest.notification = new objNotifis();
                objrequest.notification.body = body;
                objrequest.notification.title = title;
                objrequest.notification.sound = "default";
                objrequest.data = new objdata();
                objrequest.data.text = body;
                objrequest.data.flagGroup = key;
                await firebaseService.sendFirebase(objrequest);
            }
        }

        /// <summary>
        /// Builds a new array on each call, so callers can change theirs freely. It lists document
        /// types only, with no audio or video entries.
        /// </summary>
        public string[] allowedTypeFile()
        {
            string[] array = { "application/vnd.openxmlformats-officedocument.wordprocessingml.document", "application/xml", "application/pdf", "application/msword", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "application/vnd.ms-excel.sheet.binary.macroenabled.12", "application/vnd.openxmlformats-officedocument.spreadsheetml.template", "application/vnd.ms-powerpoint", "application/vnd.ms-excel", "application/text/plain" };
            return array;
        }

        public async void OpenFileDocument(string url, string loai, bool isLinkOnline)
        {
            var model = DependencyService.Get<IDocumentViewer>();
            try
            {
                ShowLoading("Đang tải tập tin");
                // A malformed URL throws UriFormatException here, which leads to the catch's toast
                // at position 2.
                Uri u = new Uri(url);
                var ext = Path.GetExtension(u.AbsoluteUri);
                // The name is loai plus a millisecond timestamp plus the URL's extension. For loai
                // "TL" and ".../b.pdf" it is "TL_<timestamp>.pdf". Each call gets a new name, so
                // the File.Exists check below is normally false and the file is fetched again.
                string tenfilemoi = loai + '_' + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ext;
                string filedir = GetPathFile(tenfilemoi);
                string fileConvertBase64 = "";
                if (!File.Exists(filedir))
                {
                    if (isLinkOnline)
                    {
                        fileConvertBase64 = await Task.Run(() => ConvertURLToBase64(url));
                    }
                    else
                    {
                        fileConvertBase64 = await fileServices.DownloadFileBase64(url);
                    }
                    if (!string.IsNullOrEmpty(fileConvertBase64) && fileConvertBase64 != "null")
                    {
                        File.WriteAllBytes(filedir, Convert.FromBase64String(fileConvertBase64));
                        // This overload calls DocumentViewer() without a null check, so a missing
                        // viewer throws into the catch.
                        App._dependency.DocumentViewer().ShowDocumentFile(filedir);
                    }
                    else
                    {
                        Toast("Tải không thành công", 2000, 2);
                    }
                }
                else
                {
                    App._dependency.DocumentViewer().ShowDocumentFile(filedir);
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                Toast("Đường dẫn file Không tồn tại!", 2000, 2);
                HideLoading();
            }
        }

        /// <summary>
        /// arrSplit defaults to the single "☺" separator, and empty pieces are dropped.
        /// "a.pdf☺☺b.doc" with urlSub "/f/" gives ["/f/a.pdf", "/f/b.doc"]. Null or empty strFile
        /// gives an empty list, never null.
        /// </summary>
        public List<string> SplitStringToListFile(string strFile, string[] arrSplit, string urlSub)
        {
            List<string> lst = new List<string>();
            if (!string.IsNullOrEmpty(strFile))
            {

                arrSplit = arrSplit ?? new string[] { "☺" };
                string[] arrfileSp = strFile.Split(arrSplit, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in arrfileSp)
                {
                    string urlFile = urlSub + item;
                    lst.Add(urlFile);
                }

            }
            return lst;
        }

        /// <summary>
        /// The limit is inclusive: 30,000,000 bytes passes and 30,000,001 fails. A null array
        /// throws.
        /// </summary>
        public bool CheckFileSize(byte[] byteCount)
        {
            if (byteCount.Length > 30_000_000)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the listed codes have labels. Any other code, such as "2" or "6", returns "".
        /// </summary>
        public string GetNameGroupCongViec(string groupCode)
        {
            switch (groupCode)
            {
                case "1":
                    return "Trao đổi công việc";
                case "3":
                    return "Trao đổi hồ sơ";
                case "5":
                    return "Trao đổi vi phạm";
                case "12":
                    return "Trao đổi phản ánh hồ sơ";
                case "13":
                    return "Trao đổi khiếu nại tố cáo";
                case "14":
                    return "Trao đổi hồ sơ đất đai";
                case "15":
                    return "Trao đổi chỉ tiêu";
                case "16":
                    return "Trao đổi nhiệm vụ";
                case "17":
                    return "Trao đổi giao việc";
                case "18":
                    return "Trao đổi văn bản đến";
                default:
                    return "";
            }
        }

        /// <summary>
        /// A reply message holds its parts separated by "☹". A null message gives null instead of
        /// an array.
        /// </summary>
        public string[] CheckIsReply(string message)
        {
            return message?.Split('☹');
        }

        /// <summary>
        /// Code "2" is the only case that also reads groupID: -1 selects GroupAllUsers.png, and any
        /// other ID selects group.png. Unlisted codes return "".
        /// </summary>
        public string GetIconGroup(string groupCode, long groupID)
        {
            switch (groupCode)
            {
                case "1":
                    return "congviec.png";
                case "2":
                    if (groupID == -1)
                    {
                        return "GroupAllUsers.png";
                    }
                    return "group.png";
                case "3":
                    return "hoso.png";
                case "5":
                    return "vptt.png";
                case "12":
                    return "ic_PhanAnhHoSo.png";
                case "13":
                    return "ic_KhieuNaiToCao.png";
                case "14":
                    return "ic_HoSoDatDai.png";
                case "15":
                    return "ic_PhanCongNhiemVu.png";
                case "16":
                    return "ChiTieuHuyenXa.png";
                case "17":
                    return "ic_giaoviec.png";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Only "1", "2" and "4" have captions; every other value returns "".
        /// </summary>
        public string GetTitleByImgFlag(string typeFile)
        {
            switch (typeFile)
            {
                case "1":
                    return "Đã gửi 1 ảnh";
                case "2":
                    return "Đã gửi 1 video";
                case "4":
                    return "Đã gửi 1 tập tin";
                default:
                    return "";
            }
        }

        public string checkURL(string uriName)
        {
            string outputStr = "";
            Uri uri;
            var isHttpUrl = (Uri.TryCreate(uriName, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps));
            if (isHttpUrl)
            {
                return uriName;
            }
            else
            {
                Regex matchWebSite = new Regex(@"^(www.|[a-zA-Z].)[a-zA-Z0-9\-\.]+\.(com|edu|gov|mil|net|org|biz|info|name|museum|us|ca|uk)(\:[0-9]+)*(/($|[a-zA-Z0-9\.\,\;\?\'\\\+&amp;%\$#\=~_\-]+))*$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                var isWebSite = matchWebSite.IsMatch(uriName);
                if (isWebSite)
                {
                    return "http://" + uriName;
                }
                return outputStr;
            }
        }

        /// <summary>
        /// Parses with vi-VN and measures against the local clock; an unparsable string throws.
        /// Spans up to 60 seconds, including future times, give "1 phút". Other examples: 45
        /// minutes gives "45 phút", 5h20m gives "5 giờ", 10 days gives "10 ngày", 95 days gives "3
        /// tháng" (95/30), and 800 days gives "2 năm" (800/365).
        /// </summary>
        public string TimeAgo(string dateTime)
        {
            var strDate = DateTime.Parse(dateTime, cul);
            string result = string.Empty;
            var timeSpan = DateTime.Now.Subtract(strDate);

            if (timeSpan <= TimeSpan.FromSeconds(60))
            {
                result = string.Format("1 phút");
            }
            else if (timeSpan <= TimeSpan.FromMinutes(60))
            {
                result = string.Format("{0} phút", timeSpan.Minutes);
            }
            else if (timeSpan <= TimeSpan.FromHours(24))
            {
                result = string.Format("{0} giờ", timeSpan.Hours);
            }
            else if (timeSpan <= TimeSpan.FromDays(30))
            {
                result = string.Format("{0} ngày", timeSpan.Days);
            }
            else if (timeSpan <= TimeSpan.FromDays(365))
            {
                // Spans just over 30 days still have Days equal to 30, which is why the "1 tháng"
                // fallback exists. The year branch below does the same for Days equal to 365.
                result = timeSpan.Days > 30 ? string.Format("{0} tháng", timeSpan.Days / 30) : string.Format("1 tháng");
            }
            else
            {
                result = timeSpan.Days > 365 ? string.Format("{0} năm", timeSpan.Days / 365) : string.Format("1 năm");
            }
            return result;
        }

        /// <summary>
        /// Lấy dữ liệu tin nhắn cuối cùng
        /// </summary>
        /// <returns></returns>
        private string GetMessageLast(string message)
        {
            // For a reply message the third "☹"-separated part is returned: "a☹b☹text" gives
            // "text". A message with fewer than three parts is returned whole. For null,
            // message?.IndexOf yields null, which differs from -1, so CheckIsReply(null) runs and
            // null is returned.
            try
            {
                //- Kiểm tra xem mesage có phải tin nhắn reply không
                if (message?.IndexOf("☹") != -1)
                {
                    var arrIsReply = CheckIsReply(message);
                    if (arrIsReply != null && arrIsReply.Length > 2)
                    {
                        return arrIsReply[2];
                    }
                }
                return message;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return "";
            }
        }

        /// <summary>
        /// Returns history rows newest messageid first, optionally filtered. An empty table gives
        /// an empty list, but any exception while mapping, such as TimeAgo failing on one row's
        /// date, gives null for the whole list.
        /// </summary>
        public List<LichSuModel> GetDataLocal(string keySearch, Realms.Realm _realm)
        {
            try
            {
                List<TinNhanLichSu> responses = new List<TinNhanLichSu>();
                //- Check tìm kiến
                if (!string.IsNullOrEmpty(keySearch))
                {
                    // The key is lowercased and stripped of diacritics, so Contains finds rows
                    // only when Metatitles holds text in that same form.
                    string _keysearch = RemoveUnicode(keySearch.ToLower());
                    responses = _realm.All<TinNhanLichSu>().Where(x => x.Metatitles.Contains(_keysearch)).OrderByDescending(x => x.messageid)?.ToList();
                }
                else
                {
                    responses = _realm.All<TinNhanLichSu>().OrderByDescending(x => x.messageid)?.ToList();
                }
                List<LichSuModel> listGroup = new List<LichSuModel>();
                if (responses?.Count > 0)
                {
                    foreach (var item in responses)
                    {
                        // The display name is groupName for every groupCode except "6", which uses
                        // the row's FullName. getDate is the relative time from TimeAgo, and
                        // message is reduced by GetMessageLast to the reply text.
                        LichSuModel group = new LichSuModel()
                        {
                            createDate = item.createDate,
                            createdUserid = item.createdUserid,
                            donviID = item.donviID,
                            FlagIDGroup = item.FlagIDGroup,
                            FullName = (item.groupCode != "6" ? item.groupName : item.FullName),
                            getDate = TimeAgo(item.createDate),
                            groupCode = item.groupCode,
                            groupId = item.groupId,
                            groupName = item.groupName,
                            imgFlag = item.imgFlag,
                            IsOnline = item.IsOnline,
                            message = GetMessageLast(item.message),
                            Metatitles = item.Metatitles,
                            NotExist = item.NotExist,
                            receiverid = item.receiverid,
                            senderid = item.senderid,
                            unReadCount = item.unReadCount,
                            messageid = item.messageid,
                            Avatar = item.Avatar
                        };

                        listGroup.Add(group);
                    }
                }

                return listGroup;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        public List<Messageobj_v2> GetDataLocal_Detail(int _pageIndex, int pageSize, long groupId, Realms.Realm _realm)
        {
            try
            {
                // Only messages of the given group with non-empty text are kept, newest MessageID
                // first, and ToList loads all of them before paging.
                List<Messageobj_v2> responses = _realm.All<Messageobj_v2>().Where(x => x.groupId == groupId && !string.IsNullOrEmpty(x.Message))
                    .OrderByDescending(x => x.MessageID).ToList();
                // _pageIndex goes straight to Skip, so it counts items, not pages. _pageIndex 40
                // with pageSize 20 returns items 41–60.
                return responses?.Skip(_pageIndex).Take(pageSize).ToList();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        public string GetDateTime_Last(Realms.Realm _realm)
        {
            try
            {
                // Takes the row with the lowest MessageID. With no rows, today's date is returned
                // in the same yyyy-MM-dd form; any exception gives null.
                var responses = _realm.All<Messageobj_v2>().OrderBy(x => x.MessageID).FirstOrDefault();
                if (responses != null)
                {
                    return responses.dateGet.ToString("yyyy-MM-dd");
                }
                return DateTime.Now.ToString("yyyy-MM-dd");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Expects an extension without a dot, compared case-insensitively. Image types return a
        /// null source with isimage true, so the caller shows the picture itself. Other types get
        /// an icon, and unknown ones get "filenotfound.png". A null typeFile throws at ToLower.
        /// </summary>
        public ImageSource GetImageByTypeFile(string typeFile, out bool isimage)
        {
            ImageSource source = null;
            switch (typeFile.ToLower())
            {
                case "jpg":
                case "jpeg":
                case "png":
                    isimage = true;
                    return null;
                case "mp4":
                    // The string converts to a file-based ImageSource through Xamarin.Forms'
                    // implicit conversion.
                    source = "filevideo.png";
                    break;
                case "doc":
                case "docx":
                    source = "filedoc.png";
                    break;
                case "pdf":
                    source = "filepdf.png";
                    break;
                case "ppt":
                case "pptx":
                    source = "fileppt.png";
                    break;
                case "xls":
                case "xlsx":
                case "xlsm":
                    source = "filexls.png";
                    break;
                default:
                    source = "filenotfound.png";
                    break;
            }
            isimage = false;
            return source;
        }

        /// <summary>
        /// Unlike Toast, style and color reach the platform toast unchanged.
        /// </summary>
        public void ToastScroll(string message, int time, int viTri, StyleToast style, string color)
        {
            DependencyService.Get<IMessageToast>().ShowToast(message, time, viTri, style, color);
        }

        /// <summary>
        /// Only the switch uses the lowercased extension. The image name keeps the original case,
        /// so "a.JPG" gives "FileJPG.png" and "a.png" gives "Filepng.png". A path with no extension
        /// gives "" and falls to "filenotfound.png".
        /// </summary>
        public string GetImageByTypeFile(string FilePath)
        {
            string result = "";
            var extension = System.IO.Path.GetExtension(FilePath);
            switch (extension.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".png":
                    return "File" + extension.Trim('.') + ".png";
                case ".mp4":
                    result = "filevideo.png";
                    break;
                case ".doc":
                case ".docx":
                    result = "filedoc.png";
                    break;
                case ".pdf":
                    result = "filepdf.png";
                    break;
                case ".ppt":
                case ".pptx":
                    result = "fileppt.png";
                    break;
                case ".xls":
                case ".xlsx":
                case ".xlsm":
                    result = "filexls.png";
                    break;
                default:
                    result = "filenotfound.png";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Pass a permission instance such as new Permissions.Camera(). The capture methods above
        /// only check status, so a caller can use this first to make the system prompt appear.
        /// </summary>
        public async Task<bool> CheckAndRequestPermissionAsync<T>(T permission)
            where T : Permissions.BasePermission
        {
            // Only Granted returns true without side effects. Any other status either goes to the
            // settings prompt or the system request, and true is returned only when the system
            // request is granted.
            var result = await permission.CheckStatusAsync();
            if (result == PermissionStatus.Granted)
                return true;
            if (result == PermissionStatus.Denied)
            {
                // On Denied the system will not ask again, so the user is offered the app settings
                // instead. Choosing "Đồng ý" opens the settings and returns false, as no
                // permission has changed yet.
                if (await Confirm("Quyền của ứng dụng", "Vui lòng bạn bật quyền cho ứng dụng!", "Đồng ý", "Đóng"))
                {
                    DependencyService.Get<ISettingServices>().OpenAppSettings();
                    return false;
                }
                return false;
            }

            // The outcome of RequestAsync decides the result.
            return await permission.RequestAsync() == PermissionStatus.Granted;
        }
    }
}
