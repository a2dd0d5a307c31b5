/*
 * Records the carrying out of a decision on a report. IDs arrive through navigation parameters,
 * the report detail is loaded, and photos or videos are uploaded as soon as they are picked. Each
 * attachment sits in DanhSachMedia with IsUpload set while its upload is in flight. On submit, the
 * uploaded paths are joined with "@" into ParamService, the text is checked, IDs and user data are
 * filled in, and the result is sent through XuLyPhanAnhVPXDDb. A success navigates back and asks
 * the previous page to refresh. Every command shares the IsBusy flag, so only one of them runs its
 * guarded part at a time.
 */
using AppDashBoard.Commons;
using AppDashBoard.Interfaces;
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.Media;
using NugetNavigation;
using QLXayDungModule.Models;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    /// <summary>
    /// Holds the navigation IDs in private fields until submit, when they are copied into
    /// ParamService.
    /// </summary>
    internal class ThiHanhQuyetDinhViewModel : MainViewModelBase
    {
        #region Parametter param
        /// <summary>
        /// Keys read in OnNavigationAsync; the presence of this key alone decides whether the ID
        /// and type keys below are read.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string QUYETDINHID_PARAM = "QuyetDinhID";
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham";
        public const string QUYETDINHITEM_PARAM = "QuyetDinhItem";
        #endregion

        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly AppDashBoard.Services.Http.IHttpService httpService;
        public ICommand SubmitCommand { get; private set; }


        public ThiHanhQuyetDinhViewModel(
            INavigationService navigationService,
            ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
            IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
            AppDashBoard.Services.Http.IHttpService httpService) 
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.httpService = httpService;

            // InputValidation reads NoiDungXuLy from this object, so it has to exist before the
            // first submit; OnSubmitCommand fills in the rest of its fields.
            ParamService = new XuLy_PhanAnhVPXD_ThiHanhQuyetDinh_Param();
            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();

            // Attachments are checked before the text, so an empty or still-uploading attachment
            // list is reported first. A return inside the try still runs the finally block, so the
            // loading overlay is hidden and IsBusy is cleared on every path.
            SubmitCommand = new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                ConfigUtils.ShowLoading();
                try
                {
                    #region Validaiton then submit
                    if (!PushFilesXuLyToParamService()) return;
                    if (!InputValidation()) return;
                    await OnSubmitCommand();
                    #endregion
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed; the user sees no error toast.
                    WriteLogApp.ExceptionLog(ex, nameof(ThiHanhQuyetDinhViewModel), nameof(SubmitCommand));
                }
                finally
                {
                    ConfigUtils.HideLoading();
                    IsBusy = false;
                }
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a fresh navigation reads parameters, so returning to this page keeps the
            // entered data.
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey(VIPHAMID_PARAM))
                {
                    // This assumes the caller passes the type and decision ID whenever it passes
                    // the violation ID. Both IDs must be boxed as long, because unboxing another
                    // numeric type to long throws InvalidCastException.
                    _maLoaiViPham = parameters[MALOAIVIPHAM_PARAM].ToString();
                    _viPhamXayDungID = (long)parameters[VIPHAMID_PARAM];
                    _quyetDinhID = (long)parameters[QUYETDINHID_PARAM];
                    // Not awaited, so navigation finishes while the detail is still loading;
                    // IsLoadingInit tracks that time.
                    InitChiTietViPham(_viPhamXayDungID);
                }
                if (parameters.ContainsKey(QUYETDINHITEM_PARAM))
                {
                    QuyetDinhItem = parameters[QUYETDINHITEM_PARAM] as PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result;
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// If the lookup returns null, ChiTietViPham keeps its earlier value and only the loading
        /// flag is reset.
        /// </summary>
        private async void InitChiTietViPham(long viPhamID)
        {
            IsLoadingInit = true;
            PhanAnhVPXD_ChiTiet_Result chiTiet = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
            if (chiTiet != null)
            {
                // The stored value is a list of file paths joined with "@", the same separator
                // PushFilesXuLyToParamService uses. Each part is prefixed with the download base
                // address.
                chiTiet.ListURLFilePhanAnh = ConfigUtils.SplitStringToListFile(chiTiet.UrlFilePhanAnh, new string[] { "@" }, "http://files.example/App.Portal/website/");
                ChiTietViPham = chiTiet;
            }
            IsLoadingInit = false;
        }

        /// <summary>
        /// Each read of this property builds a new Command; IsBusy stops a second tap while the
        /// viewer opens.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get => new Command<string>(async url =>
            {
                if (IsBusy) return;
                IsBusy = true;
                await OnNavigationFileViewer(url);
                IsBusy = false;
            });
        }

        public ICommand XemTapTinAlfrescoCommand
        {
            get => new Command<string>(async url =>
            {
                if (IsBusy) return;
                IsBusy = true;
                await OnNavigationFileViewerAlfresco(url);
                IsBusy = false;
            });
        }

        public ICommand ChonTapTinCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // The sheet offers only these two labels; Cancel or a dismissed sheet matches no
                // case and nothing happens.
                string[] actionAttach = { "Chụp hình", "Album" };
                switch (await ConfigUtils.ActionSheet("Chọn chức năng",
                        "Hủy", null, actionAttach))
                {
                    case "Chụp hình":
                        // The pick and upload methods are async void and not awaited, so IsBusy is
                        // cleared before the file is chosen. Upload progress is tracked per item
                        // through IsUpload instead.
                        TakePhoto();
                        break;
                    case "Quay phim":
                        TakeVideo();
                        break;
                    case "Album":
                        PhotoAlbum();
                        break;
                }
                IsBusy = false;
            });
        }

        public ICommand ClickedCommand
        {
            get => new Command<CameraQLXDModel>(async item =>
            {
                // An item still uploading has no UrlIMG yet, so a tap on it is ignored.
                if (item.IsUpload) return;
                if (IsBusy) return;
                IsBusy = true;
                await OnNavigationFileViewerAlfresco(item.UrlIMG);
                IsBusy = false;
            });
        }

        public ICommand LongClickedCommand
        {
            get => new Command<CameraQLXDModel>(async (item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // Removing an item whose upload is still running does not stop the upload;
                // UploadFile keeps its own reference and later updates the detached object.
                if (await ConfigUtils.Confirm("Thông báo", "Bạn có muốn xóa không?", "Có", "Đóng"))
                {
                    XoaMedia(item);
                }
                IsBusy = false;
            });
        }

        public ICommand MediaSelectedCommand
        {
            get => new Command<CameraQLXDModel>(async camera =>
            {
                if (camera == null)
                    return;
                if (IsBusy)
                    return;
                IsBusy = true;
                string[] actionAttach = { "Xem", "Xóa" };
                switch (await ConfigUtils.ActionSheet("Chọn chức năng",
                        "Hủy", null, actionAttach))
                {
                    case "Xem":
                        XemMedia(_danhSachMedia.IndexOf(camera));
                        break;
                    case "Xóa":
                        XoaMedia(camera);
                        break;
                }
                IsBusy = false;
            });
        }

        private async void TakePhoto()
        {
            var file = await ConfigUtils.TakePhoto();
            // The upload starts only when a file with a non-empty path comes back from the camera.
            if (file != null && !string.IsNullOrEmpty(file.Path))
            {
                UploadFile(file.Path);
            }
        }

        private async void PhotoAlbum()
        {
            var file = await ConfigUtils.PickPhoto();
            if (file != null)
            {
                UploadFile(file.Path);
            }
        }
        private async void TakeVideo()
        {
            var file = await ConfigUtils.TakeVideo();
            if (file != null)
            {
                UploadFile(file.Path);
            }
        }

        /// <summary>
        /// The file name is built as the folder prefix, an underscore, a 17-digit local timestamp
        /// (yyyyMMddHHmmssfff) and the extension. The extension is the text after the last dot, so
        /// "a.b.jpg" gives "jpg", and a path with no dot gives the whole path.
        /// </summary>
        private async void UploadFile(string pathFile, byte[] byteFile = null)
        {
            try
            {
                var camera = new CameraQLXDModel();
                string FolderPrefix = "PhanAnhVPXD";
                string fileExtention = pathFile.Split('.').Last();
                string fileName = $"{FolderPrefix}_{DateTime.Now.ToString("yyyyMMddHHmmssfff")}.{fileExtention}";
                camera.TenFile = fileName;
                // The item is marked as uploading before it is added, so a submit blocks until the
                // upload ends.
                camera.IsUpload = true;
                // Images show their local file as the preview; other types show the icon returned
                // for their extension.
                var currentImage = ConfigUtils.GetImageByTypeFile(fileExtention, out bool isImage);
                if (isImage)
                {
                    camera.IMGShow = pathFile;
                }
                else
                {
                    camera.IMGShow = currentImage;
                }

                // The item is added before the request, so the user sees a placeholder at once.
                DanhSachMedia.Add(camera);
                IDictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("donViID", ConfigUtils.GetDonViID().ToString());
                string resultFile = null;
                string URLUpload = "http://files.example/App.Portal/Service_QLXD/api/UploadFileAlfrescoFTP";
                // A byte array, when given, is sent instead of reading the file from its path.
                if (byteFile != null)
                {
                    resultFile = await httpService.PostUploadFileAsync(URLUpload,
                        fileName, byteFile, parameters);
                }
                else
                {
                    resultFile = await httpService.PostUploadFileAsync(URLUpload,
                        fileName, pathFile, parameters);
                }

                // A non-empty reply is kept as UrlIMG; that stored path is later joined into
                // TepDinhKemXuLy and prefixed for viewing. An empty reply removes the placeholder
                // and shows a failure toast.
                if (!string.IsNullOrEmpty(resultFile))
                {
                    camera.UrlIMG = resultFile;
                    camera.IsUpload = false;
                }
                else
                {
                    camera.IsUpload = false;
                    XoaMedia(camera);
                    ConfigUtils.Toast("Tải tập tin không thành công!", 2000, 2, "", "");
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, nameof(ThiHanhQuyetDinhViewModel), nameof(UploadFile));
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Passes the list of URLs and the start position to MediaViewModel under the keys "ImgURL"
        /// and "Pos".
        /// </summary>
        private async Task NavigationMediaView(List<string> urlimage, int index)
        {
            var para = new NavigationParameters();
            para.Add("ImgURL", urlimage);
            para.Add("Pos", index);
            await NavigationService.NavigateToAsync(typeof(MediaViewModel), para);
        }

        private void XemMedia(int index)
        {
            List<string> gallery = new List<string>();
            if (DanhSachMedia != null)
            {
                string URLDownload = "http://files.example/App.Portal/website/";
                foreach (var f in DanhSachMedia)
                {
                    if (f != null && !string.IsNullOrEmpty(f.UrlIMG))
                    {
                        // Only items that have finished uploading have a UrlIMG, so only they make
                        // it into the gallery.
                        gallery.Add(URLDownload + "/" + f.UrlIMG);
                    }
                }
            }

            // Not awaited; the caller regains control before the viewer opens.
            NavigationMediaView(gallery, index);
        }
        private void XoaMedia(CameraQLXDModel item)
        {
            // ObservableCollection.Remove returns false and changes nothing when the item is
            // already gone, so a repeat removal is harmless.
            DanhSachMedia.Remove(item);
        }
        #region Xử Lý
        /// <summary>
        /// At least one attachment is required. Two finished items with paths "a" and "b" give
        /// "a@b@", with a trailing separator. If the loop meets an item still uploading, it stops,
        /// stores the partial string and returns false; the next submit rebuilds the string from
        /// the start.
        /// </summary>
        private bool PushFilesXuLyToParamService()
        {
            var result = true;
            if (DanhSachMedia.Count > 0)
            {
                var fileString = string.Empty;
                foreach (var item in DanhSachMedia)
                {
                    if (item.IsUpload)
                    {
                        ConfigUtils.ToastScroll("Tệp đính kèm đang được tải", 2000, 3, StyleToast.WARNING, "#00C853");
                        result = false;
                        break;
                    }
                    fileString += item.UrlIMG + "@";
                }
                ParamService.TepDinhKemXuLy = fileString;
            }
            else
            {
                ConfigUtils.ToastScroll("Vui lòng đính kèm thêm tập tin", 2000, 3, StyleToast.WARNING, "#00C853");
                result = false;
            }
            return result;
        }

        private ObservableCollection<CameraQLXDModel> _danhSachMedia;
        public ObservableCollection<CameraQLXDModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }

        private PhanAnhVPXD_ChiTiet_Result _chiTietViPham;

        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham
        {
            get { return _chiTietViPham; }
            set { SetProperty(ref _chiTietViPham, value); }
        }


        private PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result _quyetDinhItem;

        public PhanAnhVPXD_ThongTinQuyetDinh_ByPhanAnhID_Result QuyetDinhItem
        {
            get { return _quyetDinhItem; }
            set { SetProperty(ref _quyetDinhItem, value); }
        }

        private string _maLoaiViPham;
        private long _viPhamXayDungID;
        private long _quyetDinhID;
        public XuLy_PhanAnhVPXD_ThiHanhQuyetDinh_Param ParamService { get; set; }

        /// <summary>
        /// Only the content text is checked, and text made of whitespace alone counts as missing.
        /// </summary>
        private bool InputValidation()
        {
            if (string.IsNullOrWhiteSpace(ParamService.NoiDungXuLy))
            {
                ConfigUtils.ToastScroll("Chưa nhập nội dung", 2000, 3, StyleToast.WARNING, "#00C853");
                return false;
            }
            return true;
        }

        /// <summary>
        /// IDs from navigation and the user's name, unit and ID are copied in just before the call.
        /// NgayXuLy uses local time.
        /// </summary>
        private async Task OnSubmitCommand()
        {
            ParamService.ViPhamXayDungID = _viPhamXayDungID;
            ParamService.MaLoaiViPham = _maLoaiViPham;
            ParamService.QuyetDinhID = _quyetDinhID;
            ParamService.NgayXuLy = DateTime.Now;
            ParamService.CanBoXuLy = ConfigUtils.GetUserName();
            ParamService.TenCanBoXuLy = ConfigUtils.GetFullName();
            ParamService.MaDonVi = ConfigUtils.GetMaDonVi();
            ParamService.DonViID = ConfigUtils.GetDonViID();
            ParamService.UserID = ConfigUtils.GetUserID();

            bool? resultNotifySubmit = await XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_ThiHanhQuyetDinh(ParamService);
            // A null result is treated as a failure. On failure the page stays open with its data,
            // so the user can submit again.
            if (resultNotifySubmit != null && resultNotifySubmit == true)
            {
                ConfigUtils.ToastScroll("Lưu thành công", 2000, 3, StyleToast.SUCCESS, "#00C853");
                var para = new NavigationParameters();
                // The Refresh_Page flag is passed back so the previous page can reload its data.
                para.Add("Refresh_Page", true);
                await NavigationService.NavigateBackAsync(para);
            }
            else
            {
                ConfigUtils.ToastScroll("Lưu không thành công", 2000, 3, StyleToast.FAIL, "#00C853");
            }
        }
        #endregion
    }
}
