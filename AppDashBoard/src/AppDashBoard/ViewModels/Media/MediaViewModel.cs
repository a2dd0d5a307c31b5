/*
 * An attachment viewer. On forward navigation it turns URL strings passed under "ImgURL", each
 * optionally prefixed with "SubURL", into a MediaModel list and sorts each entry into image, video
 * or document by its extension. Document URLs are wrapped in the Google Docs viewer address, and
 * videos get a thumbnail. Pos picks the current item and rewrites the title as position over
 * total, using count. Commands save the current item to the device, share it to a chat screen, go
 * back, or download a document to a local folder and hand it to IDocumentViewer. Every command
 * returns at once while the shared IsBusy flag is set.
 */
using AppDashBoard.Interfaces;
using AppDashBoard.Commons;
using AppDashBoard.Models.Media;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace AppDashBoard.ViewModels.Media
{
    public class MediaViewModel : ViewModelBase
    {
        readonly ICommon common;

        private const string UrlDocGoogle = "https://docs.google.com/gview?embedded=true&url=";
        public const string ListFileStrParam = "ImgURL";
        public const string SubUrlFileParam = "SubURL";
        public const string PositionsParam = "Pos";
        public const string FileLocal = "FileLocal";
        private List<MediaModel> _arrImage;
        public List<MediaModel> ArrImage
        {
            get => _arrImage;
            set => SetProperty(ref _arrImage, value);
        }

        /// <summary>
        /// Holds the total shown in the title, so it must be set before Pos for the title to use
        /// the right number.
        /// </summary>
        int count;
        int _pos;
        /// <summary>
        /// The title shows a 1-based position, so _pos 2 with count 5 gives "Đính kèm 3/5". The
        /// change is raised under the name held in PositionsParam, which is "Pos".
        /// </summary>
        public int Pos
        {
            get => _pos;
            set
            {
                SetProperty(ref _pos, value, PositionsParam);
                Title = string.Format("Đính kèm {0}/{1}", _pos + 1, count);
            }
        }

        public MediaViewModel(INavigationService navigationService, ICommon common)
            : base(navigationService)
        {
            this.common = common;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // Only forward navigation carrying "ImgURL" rebuilds the list; returning to this
                // page leaves the current list and position as they were.
                if (navigationType == NavigationType.Forward && parameters.ContainsKey(ListFileStrParam))
                {
                    // The as-cast yields null when the parameter is not a List<string>, and the
                    // null check below then skips the whole build.
                    List<string> arrUrl = parameters[ListFileStrParam] as List<string>;
                    string subUrl = string.Empty;
                    if (parameters.ContainsKey(SubUrlFileParam))
                    {
                        subUrl = parameters[SubUrlFileParam].ToString();
                    }
                    if (arrUrl != null)
                    {
                        List<MediaModel> lst = new List<MediaModel>();
                        // count first bounds the loop over every entry, and is then set to the
                        // number of pages kept so the title total matches the pages shown.
                        count = arrUrl.Count();
                        for (int i = 0; i < count; i++)
                        {
                            // Entries that are null, empty or three characters or shorter are
                            // skipped, but their index i is still used, so IDs keep the original
                            // positions.
                            if (!string.IsNullOrEmpty(arrUrl[i]) && arrUrl[i].Length > 3)
                            {
                                string url = arrUrl[i];
                                // An entry that is not an absolute URI once unquoted and prefixed
                                // with SubURL throws here, and the catch below drops the whole list.
                                Uri uri = new Uri(subUrl + url.Trim('\''));
                                string path = uri.OriginalString;
                                string duoiFile = Path.GetExtension(path);
                                LoaiTapTin typeFile = GetLoaiFile(duoiFile);
                                // This is the same unquoted, prefixed string that was given to the
                                // Uri above.
                                string _url = subUrl + url.Trim('\'');
                                if (typeFile == LoaiTapTin.Documents)
                                {
                                    // The file URL is appended to the viewer address as it stands,
                                    // without escaping.
                                    _url = UrlDocGoogle + _url;
                                }
                                // ID is the entry's 1-based position in the input list, so with
                                // entry 1 skipped the IDs are 1, 3, 4.
                                MediaModel media = new MediaModel
                                {
                                    ID = i + 1,
                                    ImageURL = _url,
                                    LoaiFile = typeFile,
                                    VideoThumb = GetVideoThumb(duoiFile, _url)
                                };
                                lst.Add(media);
                            }
                        }
                        if (lst.Count >= 1)
                        {
                            // The cast throws when "Pos" is missing or is not an int; the catch
                            // then logs it and ArrImage is not replaced.
                            int pos = (int)parameters[PositionsParam];
                            // This finds the first kept item whose original 1-based ID is greater
                            // than pos, which is the item at 0-based position pos if it was kept,
                            // or else the next kept one. Example: IDs 1, 3, 4 and pos 1 give index
                            // 1 (ID 3). When pos is past every ID, index is -1 and the last item
                            // is chosen.
                            int index = lst.FindIndex(m => m.ID > pos);
                            count = lst.Count;
                            Pos = index >= 0 ? index : lst.Count - 1;
                            ArrImage = lst;
                        }
                        else
                        {
                            // With no usable entries, ArrImage is not replaced, and count still
                            // holds the number of entries received.
                            Pos = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(MediaViewModel), nameof(OnNavigationAsync));
            }
            // The base handler runs even when the build above threw.
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public ICommand SavePhoto
        {
            get
            {
                return new Command(async () => {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    try
                    {
                    // ElementAt throws when ArrImage is null or Pos is out of range; the outer
                    // catch hides loading and logs it.
                    string link = ArrImage.ElementAt(Pos).ImageURL;
                    if (!string.IsNullOrEmpty(link)) 
                    {
                        // On iOS the URL goes straight to the platform album saver, and the
                        // success toast follows once it returns.
                        if (Device.RuntimePlatform == "iOS")
                        {
                            await DependencyService.Get<CustomRenderers.ISavePhotosToAlbum>().SavePhotosWithFilePath(link);
                            common.Toast("Đã lưu vào thiết bị.", 2000, 3, "", "");
                        }
                        else
                        {
                            // The file name is the last path segment of the link, so a Google
                            // viewer link yields the segment after its final slash.
                            var title = link.Split('/').Last();
                            // The MIME lookup takes the text after the last dot, so for "a.b.png"
                            // it gets "png".
                            string typeMime = common.GetTypeMime(title.Split('.').Last());
                            common.ShowLoading("Đang tải ảnh");
                            string pathFile = common.GetPathFileBase64(title, title);
                            // An existing file at the target path is not downloaded again; only
                            // the "already exists" toast is shown.
                            if (!File.Exists(pathFile))
                            {
                                try
                                {
                                    string str64 = common.ConvertURLToBase64(link);
                                    if (!string.IsNullOrEmpty(str64))
                                    {
                                        // Convert.FromBase64String throws FormatException on text
                                        // that is not base64, and the inner catch turns that into
                                        // the error toast.
                                        File.WriteAllBytes(pathFile, Convert.FromBase64String(str64));
                                        common.Toast("Đã lưu vào thiết bị.", 2000, 3, "", "");
                                    }
                                    else
                                    {
                                        common.Toast("Tập tin đã tồn tại.", 2000, 3, "", "");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    common.Toast("Đường dẫn file Không tồn tại!", 2000, 3, "style", "background");
                                    Console.WriteLine("open File Lỗi:" + ex);
                                }
                            }
                            else
                            {
                                common.Toast("Tập tin đã tồn tại.", 2000, 3, "", "");
                            }
                        }
                        common.HideLoading();
                    }
                    }
                    catch (Exception ex)
                    {
                        common.HideLoading();
                        WriteLogApp.ExceptionLog(ex, nameof(MediaViewModel), nameof(SavePhoto));
                    }
                    // IsBusy is cleared on both the success and the exception path.
                    IsBusy = false;
                });
            }
        }
        public ICommand ShareImage
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    // The null-conditionals give a null url when ArrImage is null, but ElementAt
                    // still throws when Pos is outside the list.
                    string url = ArrImage?.ElementAt(Pos)?.ImageURL;
                    // The comparison is case-sensitive, so only a lowercase "mp4" ending gives
                    // type "2". A null url or any other ending, ".MP4" included, gives "1".
                    string loaitapTin = url?.Split('.')?.Last() == "mp4" ? "2" : "1";
                    // The url is read before IsBusy is set, so the busy flag only covers the
                    // navigation.
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    param.Add("myUrl", url);
                    param.Add("img", loaitapTin);
                    await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), param);
                    IsBusy = false;
                });
            }
        }
        public ICommand ThoatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    // This goes back without PageMode.Modal, unlike the calendar picker's back
                    // command.
                    await NavigationService.NavigateBackAsync();
                    IsBusy = false;
                });
            }
        }
        LoaiTapTin GetLoaiFile(string duoiFile)
        {
            // The extension is compared with its leading dot and ignoring case. An empty
            // extension, or any unlisted one, counts as a document.
            switch (duoiFile.ToLower())
            {
                case ".jpg":
                case ".jpeg":
                case ".heic":
                case ".png":
                    return LoaiTapTin.Image;
                case ".mp4":
                    return LoaiTapTin.Video;
                default:
                    return LoaiTapTin.Documents;
            }
        }
        ImageSource GetVideoThumb(string duoiFile, string url)
        {
            // The match is exact, so ".MP4" is classed as Video by GetLoaiFile but gets no
            // thumbnail here.
            if (duoiFile == ".mp4")
            {
                return DependencyService.Get<IThumbnailVideo>().GenerateThumbImage(url.ToString(), 1);
            }
            return null;
        }

        public ICommand XemFileCommand
        {
            get
            {
                // OpenFileDocument is started without await, so IsBusy is cleared once it returns
                // its task, not when the download ends.
                return new Command<string>((url) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(url))
                    {
                        // "ModalSlide" becomes the prefix of the local file name.
                        OpenFileDocument(url, "ModalSlide", true);
                    }
                    else
                    {
                        common.Toast("Đường dẫn file Không tồn tại!", 2000, 2, "", "");
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Hàm lưu tập tin từ server vào điện thoại
        /// </summary>
        /// <param name="url"></param>
        /// <param name="loai"></param>
        /// <param name="isLinkOnline"></param>
        /// <returns></returns>
        public async Task OpenFileDocument(string url, string loai, bool isLinkOnline)
        {
            // new Uri runs before the try, so an invalid or relative url faults the returned task
            // before loading is shown and without a toast.
            Uri uri = new Uri(url);
            string path = uri.AbsoluteUri;
            string duoiFile = Path.GetExtension(path);
            // The name is the prefix, "_", a 17-digit timestamp down to milliseconds and the
            // extension. Each call therefore gets a new name, and the cached branch below runs
            // only if a file with that exact stamp already exists.
            string filename = loai + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + duoiFile;
            common.ShowLoading("Đang tải tập tin", Acr.UserDialogs.MaskType.Gradient);
            try
            {
                // On Android the storage-read permission is only checked, not requested. If it is
                // not granted, the method hides loading and returns with no message.
                if (Device.RuntimePlatform == "Android")
                {
                    var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                    if (status != PermissionStatus.Granted)
                    {
                        common.HideLoading();
                        return;
                    }
                }
                IDocumentViewer _dependency = DependencyService.Get<IDocumentViewer>();
                // GetPathFile returns null on failure. File.Exists(null) is then false, and the
                // write below throws into the catch, which shows the toast.
                string filedir = GetPathFile(filename);
                if (!File.Exists(filedir))
                {
                    string strBase64;
                    // Online links are fetched through common.ConvertURLToBase64 on a thread-pool
                    // thread. Other links use DownloadFileBase64, which returns the response body
                    // as the base64 text.
                    if (isLinkOnline)
                    {
                        strBase64 = await Task.Run(() => common.ConvertURLToBase64(url));
                    }
                    else
                    {
                        strBase64 = await DownloadFileBase64(url);
                    }
                    // The literal text "null" is treated as a failed download, like an empty
                    // result.
                    if (!string.IsNullOrEmpty(strBase64) && strBase64 != "null")
                    {
                        File.WriteAllBytes(filedir, Convert.FromBase64String(strBase64));
                        _dependency.ShowDocumentFile(filedir);
                    }
                    else
                    {
                        common.Toast("Tải không thành công", 2000, 3);
                    }
                }
                else
                {
                    _dependency.ShowDocumentFile(filedir);
                }
            }
            catch (Exception ex)
            {
                common.Toast("Đường dẫn file Không tồn tại!", 2000, 3, "", "");
                WriteLogApp.ExceptionLog(ex, nameof(MediaViewModel), nameof(OpenFileDocument));
            }
            // Loading is hidden after both the success path and the catch; only the early
            // permission return hides it itself.
            common.HideLoading();
        }
        /// <summary>
        /// Returns the path of filename inside the platform folder "fileDBValroRix" and creates
        /// that folder if it is missing. On any exception it logs and returns null.
        /// </summary>
        public string GetPathFile(string filename)
        {
            try
            {
                var dependency = new Dependency();
                string DirectoryPath = dependency.CreateDirectory().DirectoryPath("fileDBValroRix");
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
        /// Issues a GET with Accept set to application/json and returns the body text unchanged. A
        /// non-success status gives null, and any exception is logged and gives null. A new
        /// HttpClient is created and disposed on every call.
        /// </summary>
        public async Task<string> DownloadFileBase64(string _url)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {  
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    using (var response = await httpClient.GetAsync(_url))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            string apiResponse = await response.Content.ReadAsStringAsync();
                            return apiResponse;
                        }
                        return null;
                    }  
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(MediaViewModel), nameof(DownloadFileBase64));
                return null;
            }
        }
    }
}
