/*
 * Backs a page where the user builds a list of decision entries for the record named by the
 * ViPhamID navigation parameter, then sends them all in one submit. On a new navigation it starts
 * two background loads: the record details and the decision-type catalog. Each entry is edited in
 * the XuLyLapQuyetDinhTemp form. It needs at least one finished attachment upload before it is
 * added to XuLyLapQuyetDinhs or replaces an entry there; entry IDs in that list match positions
 * starting at 1. Submit serializes the list to JSON in ParamService, adds the user and unit
 * identity, and calls the service. The shared IsBusy flag stops most commands from running over
 * one another.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.Interfaces;
using AppDashBoard.Services.Http;
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.Media;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Media.Abstractions;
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
    internal class LapQuyetDinhViewModel : MainViewModelBase
    {
        /// <summary>
        /// Reads the record details shown on the page; XuLyPhanAnhVPXDDb receives the final
        /// submission.
        /// </summary>
        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        /// <summary>
        /// Used only by UploadFile to post attachments; danhMucDb supplies the decision-type
        /// catalog.
        /// </summary>
        private readonly IHttpService httpService;
        private readonly IDanhMucDb danhMucDb;

        public LapQuyetDinhViewModel(ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
                                     IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
                                     IHttpService httpService,
                                     IDanhMucDb danhMucDb)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.httpService = httpService;
            this.danhMucDb = danhMucDb;

            // Collections and the form model are created here so bindings see non-null values
            // before any async load finishes.
            ParamService = new XuLy_PhanAnhVPXD_LapQuyetDinh_Param();
            XuLyLapQuyetDinhs = new ObservableCollection<XuLyLapQuyetDinhModel>();
            XuLyLapQuyetDinhTemp = new XuLyLapQuyetDinhModel();
            XuLyLapQuyetDinhTemp.NgayXuLy = DateTime.Now;
            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();

            // Validates the form, attaches the uploaded files, then adds or replaces the entry. On
            // any early return the finally block still clears IsBusy, so the user can correct the
            // form and retry.
            CapNhatXuLyQDCommand = new Command(() =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                try
                {
                    // Checks run in this order and stop at the first failure, so only one warning
                    // toast shows at a time. LoaiQuyetDinh must be non-null here because
                    // PushXuLyQDToParamService later reads its fields without a null check.
                    if (XuLyLapQuyetDinhTemp.LoaiQuyetDinh == null)
                    {
                        ConfigUtils.ToastScroll("Vui lòng chọn loại quyết định", 2000, 3, StyleToast.WARNING, "#00C853");
                        return;
                    }

                    if (XuLyLapQuyetDinhTemp.SoQuyetDinh <= 0)
                    {
                        ConfigUtils.ToastScroll("Vui lòng nhập số quyết định", 2000, 3, StyleToast.WARNING, "#00C853");
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(XuLyLapQuyetDinhTemp.SufixSoQuyetDinh))
                    {
                        ConfigUtils.ToastScroll("Vui lòng nhập kí hiệu", 2000, 3, StyleToast.WARNING, "#00C853");
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(XuLyLapQuyetDinhTemp.NoiDungXuLy))
                    {
                        ConfigUtils.ToastScroll("Vui lòng nhập nội dung", 2000, 3, StyleToast.WARNING, "#00C853");
                        return;
                    }

                    // Runs after the field checks so attachments are copied onto the form only
                    // when every other field is valid.
                    if (!PushFilesXuLyToXuLyLapQuyetDinhs()) return;

                    // List IDs start at 1, so an ID above zero means the form holds a copy of an
                    // existing entry opened through SuaXuLyQDCommand.
                    if (XuLyLapQuyetDinhTemp.ID > 0)
                    {
                        UpdateItemXuLyQuyetDinh();
                    }
                    else
                    {
                        //Thêm mới
                        AddItemXuLyQuyetDinh();
                    }

                    // Resetting the form gives XuLyLapQuyetDinhTemp a new object. An updated entry
                    // placed in the list is then no longer the object the form edits.
                    HuyXuLyQDCommand.Execute(null);
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, nameof(LapQuyetDinhViewModel), "CapNhatXuLyQDCommand");
                }
                finally
                {
                    IsBusy = false;
                }
            });

            // Clears the form by copying a blank model with today's date. It leaves edit mode and
            // starts a new attachment collection, so the next save takes the add path.
            HuyXuLyQDCommand = new Command(() =>
            {
                XuLyLapQuyetDinhModel xuLyLapQuyetDinhModel = new XuLyLapQuyetDinhModel();
                xuLyLapQuyetDinhModel.NgayXuLy = DateTime.Now;
                XuLyLapQuyetDinhTemp = UpdateViewXuLyQuyetDinh(xuLyLapQuyetDinhModel);
                IsSuaXuLyQD = false;
                DanhSachMedia = new ObservableCollection<CameraQLXDModel>();
            });
            // Edits a copy of the chosen entry, so the list item stays unchanged until
            // CapNhatXuLyQDCommand replaces it. The attachment collection is rebuilt from the
            // entry's Medias for the same reason.
            SuaXuLyQDCommand = new Command<XuLyLapQuyetDinhModel>((item) =>
            {
                XuLyLapQuyetDinhTemp = UpdateViewXuLyQuyetDinh(item);
                IsSuaXuLyQD = true;
                DanhSachMedia = new ObservableCollection<CameraQLXDModel>(item.Medias);
            });
            // Keeps IDs equal to list position plus one after a removal. For example, with IDs 1,
            // 2, 3, removing 2 leaves the old 3 renumbered to 2.
            XoaXuLyQDCommand = new Command<XuLyLapQuyetDinhModel>((item) =>
            {
                XuLyLapQuyetDinhs.Remove(item);
                foreach (var x in XuLyLapQuyetDinhs)
                {
                    if (x.ID > item.ID)
                    {
                        x.ID -= 1;
                    }
                }
                // The form's ID must follow the same renumbering, or a later update would replace
                // the wrong entry. If the removed entry is the one being edited, the form is
                // cleared instead.
                if (IsSuaXuLyQD && XuLyLapQuyetDinhTemp != null)
                {
                    if (XuLyLapQuyetDinhTemp.ID == item.ID)
                    {
                        HuyXuLyQDCommand.Execute(null);
                    }
                    else if (XuLyLapQuyetDinhTemp.ID > item.ID)
                    {
                        XuLyLapQuyetDinhTemp.ID -= 1;
                    }
                }

            });
            // Needs at least one entry in the list. The loading overlay and IsBusy are cleared in
            // finally, whether validation fails, the service fails or an exception is logged.
            SubmitCommand = new Command(async () =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                ConfigUtils.ShowLoading();
                try
                {
                    if (!PushXuLyQDToParamService()) return;
                    await OnSubmitCommand();
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, nameof(LapQuyetDinhViewModel), "SubmitCommand");
                }
                finally
                {
                    ConfigUtils.HideLoading();
                    IsBusy = false;
                }
            });
            // Opens the media viewer on the record's own files. It starts at the position of the
            // tapped URL within ChiTietViPham.ListURLFilePhanAnh.
            GoMediaViewCommand = new Command<string>(async (url) =>
            {
                if (IsBusy)
                {
                    return;
                }

                IsBusy = true;
                var index = ChiTietViPham.ListURLFilePhanAnh.IndexOf(url);
                await NavigationMediaView(ChiTietViPham.ListURLFilePhanAnh, index);
                IsBusy = false;
            });

        }

        #region //---Properties---
        private string _maLoaiViPham;
        /// <summary>
        /// Key for the navigation parameter read in OnNavigationAsync; its value is cast to long
        /// there.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        /// <summary>
        /// Navigation parameter key for a value stored as a string in _maLoaiViPham.
        /// </summary>
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham";

        private long _quyetDinhID;
        private PhanAnhVPXD_ChiTiet_Result _chiTietViPham;
        /// <summary>
        /// Filled asynchronously by InitChiTietViPham; OnSubmitCommand reads its ID and
        /// MaLoaiViPham.
        /// </summary>
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham
        {
            get { return _chiTietViPham; }
            set { SetProperty(ref _chiTietViPham, value); }
        }

        private bool _isSuaXuLyQD;
        /// <summary>
        /// True while the form holds a copy of an existing entry; XoaXuLyQDCommand checks it to
        /// keep the form's ID in step.
        /// </summary>
        public bool IsSuaXuLyQD
        {
            get { return _isSuaXuLyQD; }
            set { SetProperty(ref _isSuaXuLyQD, value); }
        }

        public ICommand CapNhatXuLyQDCommand { get; private set; }
        public ICommand SuaXuLyQDCommand { get; private set; }
        public ICommand XoaXuLyQDCommand { get; private set; }
        public ICommand HuyXuLyQDCommand { get; private set; }

        public ICommand SubmitCommand { get; private set; }
        public ICommand GoMediaViewCommand { get; private set; }
        public ICommand SelectedLoaiQuyetDinhCommand { get; private set; }

        /// <summary>
        /// A new command instance is built on each read of the property. Its IsBusy guard still
        /// blocks repeat taps while a viewer navigation is pending.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    await OnNavigationFileViewer(url);
                    IsBusy = false;
                });
            }
        }

        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Command<string>(async (url) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url);
                    IsBusy = false;
                });
            }
        }

        private ObservableCollection<CameraQLXDModel> _danhSachMedia;
        /// <summary>
        /// Attachments of the entry currently in the form. Items with IsUpload set are still
        /// uploading and have no UrlIMG yet.
        /// </summary>
        public ObservableCollection<CameraQLXDModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }

        private ObservableCollection<XuLyLapQuyetDinhModel> _xuLyLapQuyetDinhs;
        /// <summary>
        /// Entries waiting to be submitted, each with an ID equal to its position plus one.
        /// </summary>
        public ObservableCollection<XuLyLapQuyetDinhModel> XuLyLapQuyetDinhs
        {
            get { return _xuLyLapQuyetDinhs; }
            set { SetProperty(ref _xuLyLapQuyetDinhs, value); }
        }

        private XuLyLapQuyetDinhModel _xuLyLapQuyetDinhTemp;
        public XuLyLapQuyetDinhModel XuLyLapQuyetDinhTemp
        {
            get { return _xuLyLapQuyetDinhTemp; }
            set { SetProperty(ref _xuLyLapQuyetDinhTemp, value); }
        }

        private ObservableCollection<DM_LoaiQuyetDinh> _dm_LoaiQuyetDinhs;
        public ObservableCollection<DM_LoaiQuyetDinh> DM_LoaiQuyetDinhs
        {
            get { return _dm_LoaiQuyetDinhs; }
            set { SetProperty(ref _dm_LoaiQuyetDinhs, value); }
        }

        private List<DM_LoaiQuyetDinh> ListLoaiQuyetDinhsTemp { get; set; }
        public XuLy_PhanAnhVPXD_LapQuyetDinh_Param ParamService { get; set; }

        /// <summary>
        /// The upload helpers are async void and are not awaited. IsBusy is cleared as soon as the
        /// sheet closes, and uploads that are still running are tracked only by each item's
        /// IsUpload flag.
        /// </summary>
        public ICommand ChonTapTinCommand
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
                    var action = await ConfigUtils.ActionSheet("Chọn chức năng", "Hủy", null,
                                                                "Chụp hình", "Album");
                    switch (action)
                    {
                        case "Chụp hình":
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
        }

        public ICommand ClickedCommand
        {
            get
            {
                // Items still uploading are skipped because their UrlIMG is not set until the
                // upload returns.
                return new Command<CameraQLXDModel>(async (item) =>
                {
                    if (item.IsUpload) return;
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(item.UrlIMG);
                    IsBusy = false;
                });
            }
        }

        public ICommand LongClickedCommand
        {
            get
            {
                // Asks for confirmation before removing the attachment from the current form's
                // collection only; nothing is sent to the server.
                return new Command<CameraQLXDModel>(async (item) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    var checkOk = await ConfigUtils.Confirm("Thông báo", "Bạn có muốn xóa không?", "Có", "Đóng");
                    if (checkOk)
                    {
                        XoaMedia(item);
                    }
                    IsBusy = false;
                });
            }
        }

        public ICommand MediaSelectedCommand
        {
            get
            {
                // Offers view or remove for an attachment; view passes the item's position in
                // DanhSachMedia as the starting index.
                return new Command<CameraQLXDModel>(async (camera) =>
                {
                    if (camera == null)
                    {
                        return;
                    }
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    var action = await ConfigUtils.ActionSheet("Chọn chức năng", "Hủy", null,
                                                                "Xem", "Xóa");
                    switch (action)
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
        }

        #endregion

        #region //---Override Function---
        /// <summary>
        /// Loads data only on a new navigation, so returning to this page keeps the entries already
        /// built. The two init methods are async void and not awaited, so the base call runs before
        /// the loads finish.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey(VIPHAMID_PARAM))
                {
                    _maLoaiViPham = parameters[MALOAIVIPHAM_PARAM].ToString();
                    var viPhamID = (long)parameters[VIPHAMID_PARAM];
                    InitChiTietViPham(viPhamID);
                    InitLoaiQuyetDinh();
                }

            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #endregion

        #region //---Functions---
        async void InitChiTietViPham(long viPhamID)
        {
            // The lookup result is applied only when non-null; otherwise ChiTietViPham keeps its
            // previous value.
            var chitietItem = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
            if (chitietItem != null)
            {
                // UrlFilePhanAnh holds file paths separated by '@'. They are split and prefixed
                // with the server address to produce the list the media viewer uses.
                chitietItem.ListURLFilePhanAnh = ConfigUtils.SplitStringToListFile(chitietItem.UrlFilePhanAnh, new string[] { "@" }, "http://portal.example/website/");
                ChiTietViPham = chitietItem;
            }
        }
        /// <summary>
        /// Copies the form's attachments onto the entry. At least one attachment is required, and
        /// any item still uploading blocks the save. The form is changed only after every item has
        /// passed.
        /// </summary>
        bool PushFilesXuLyToXuLyLapQuyetDinhs()
        {
            if (DanhSachMedia.Count > 0)
            {
                var files = string.Empty;
                foreach (var item in DanhSachMedia)
                {
                    if (item.IsUpload)
                    {
                        ConfigUtils.ToastScroll("Tệp đính kèm đang được tải", 2000, 3, StyleToast.WARNING, "#00C853");
                        return false;
                    }
                    files += $"{item.UrlIMG}" + "@";
                }

                // A separate list copy, so later changes to DanhSachMedia do not change the saved
                // entry's Medias.
                XuLyLapQuyetDinhTemp.Medias = DanhSachMedia.ToList();
                XuLyLapQuyetDinhTemp.TepDinhKemQuyetDinh = files;
            }
            else
            {
                ConfigUtils.ToastScroll("Vui lòng đính kèm thêm tập tin", 2000, 3, StyleToast.WARNING, "#00C853");
                return false;
            }
            return true;


        }

        /// <summary>
        /// Stores a copy, not the form object itself, and gives it ID Count + 1. For example, a
        /// fourth entry gets ID 4.
        /// </summary>
        void AddItemXuLyQuyetDinh()
        {
            var item = UpdateViewXuLyQuyetDinh(XuLyLapQuyetDinhTemp);
            item.ID = _xuLyLapQuyetDinhs.Count + 1;
            XuLyLapQuyetDinhs.Add(item);
        }

        /// <summary>
        /// Finds the entry by the form's ID and puts the form object itself at that position. The
        /// caller then resets the form to a new object.
        /// </summary>
        void UpdateItemXuLyQuyetDinh()
        {
            var item = XuLyLapQuyetDinhs.FirstOrDefault(x => x.ID == XuLyLapQuyetDinhTemp.ID);
            var index = XuLyLapQuyetDinhs.IndexOf(item);
            XuLyLapQuyetDinhs[index] = XuLyLapQuyetDinhTemp;
        }

        /// <summary>
        /// Field-by-field copy into a new model. Medias is assigned by reference, so the copy and
        /// the source share the same list object.
        /// </summary>
        XuLyLapQuyetDinhModel UpdateViewXuLyQuyetDinh(XuLyLapQuyetDinhModel item)
        {
            return new XuLyLapQuyetDinhModel
            {
                ID = item.ID,
                LoaiQuyetDinh = item.LoaiQuyetDinh,
                SoQuyetDinh = item.SoQuyetDinh,
                SufixSoQuyetDinh = item.SufixSoQuyetDinh,
                NoiDungXuLy = item.NoiDungXuLy,
                NgayXuLy = item.NgayXuLy,
                Medias = item.Medias,
                TepDinhKemQuyetDinh = item.TepDinhKemQuyetDinh
            };
        }

        private async void TakePhoto()
        {
            var file = await ConfigUtils.TakePhoto();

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
        /// Shows a placeholder right away, with IsUpload set, and then uploads the file. On success
        /// the server's response becomes UrlIMG. On an empty response or an exception the
        /// placeholder is removed.
        /// </summary>
        private async void UploadFile(string pathFile, byte[] byteFile = null)
        {
            var camera = new CameraQLXDModel();

            try
            {
                var prefix = "PhanAnhVPXD";
                var typeFile = pathFile.Split('.').Last();
                // The name is the prefix, a millisecond timestamp (yyyyMMddHHmmssfff) and the
                // original extension, so two picks in the same second still get different names.
                string fileName = prefix + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + typeFile;
                camera.TenFile = fileName;
                camera.IsUpload = true;
                bool isVideo;
                // Videos show their local path; other types show the image source chosen from the
                // file extension.
                ImageSource source = ConfigUtils.GetImageByTypeFile(typeFile, out isVideo);
                if (isVideo)
                {
                    camera.IMGShow = pathFile;
                }
                else
                {
                    camera.IMGShow = source;
                }
                // Added before the upload starts, so the save check in
                // PushFilesXuLyToXuLyLapQuyetDinhs can see files still in progress.
                DanhSachMedia.Add(camera);

                IDictionary<string, string> dicFormData = new Dictionary<string, string>();
                dicFormData.Add("donViID", ConfigUtils.GetDonViID().ToString());

                string responeFile;
                string URL_UploadFileAlfrescoFTP = "http://portal.example/Service_QLXD/api/UploadFileAlfrescoFTP";

                // Posts the raw bytes when they are supplied and the file path otherwise. Each
                // caller shown passes only a path.
                if (byteFile != null)
                {
                    responeFile = await httpService.PostUploadFileAsync(URL_UploadFileAlfrescoFTP, fileName, byteFile, dicFormData);
                }
                else
                {
                    responeFile = await httpService.PostUploadFileAsync(URL_UploadFileAlfrescoFTP, fileName, pathFile, dicFormData);
                }

                if (!string.IsNullOrEmpty(responeFile))
                {

                    camera.UrlIMG = responeFile;
                    camera.IsUpload = false;
                }
                else
                {
                    // IsUpload is cleared before removal so a reference to the item elsewhere does
                    // not show it as still uploading.
                    camera.IsUpload = false;
                    XoaMedia(camera);
                    ConfigUtils.Toast("Tải tập tin không thành công!");
                }
            }
            catch (Exception ex)
            {
                camera.IsUpload = false;
                XoaMedia(camera);
                WriteLogApp.ExceptionLog(ex, nameof(LapQuyetDinhViewModel), nameof(UploadFile));
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Passes the URL list and the start position under the keys "ImgURL" and "Pos" to the
        /// media viewer page.
        /// </summary>
        private async Task NavigationMediaView(List<string> urlimage, int index)
        {
            NavigationParameters param = new NavigationParameters();
            param.Add("ImgURL", urlimage);
            param.Add("Pos", index);
            await NavigationService.NavigateToAsync(typeof(MediaViewModel), param);
        }

        /// <summary>
        /// Builds the viewer list from uploaded attachments only, skipping items with no UrlIMG,
        /// each prefixed with the server address.
        /// </summary>
        private void XemMedia(int index)
        {
            var urlImages = new List<string>();
            if (DanhSachMedia != null)
            {
                var serverUrl = "http://portal.example/website/";
                foreach (var item in DanhSachMedia)
                {
                    if (item != null && !string.IsNullOrEmpty(item.UrlIMG))
                    {
                        urlImages.Add($"{ serverUrl}/{item.UrlIMG}");
                    }
                }
            }

            NavigationMediaView(urlImages, index);
        }

        private void XoaMedia(CameraQLXDModel item)
        {
            DanhSachMedia.Remove(item);
        }

        //Validate
        bool PushXuLyQDToParamService()
        {
            bool checkPush = true;
            if (XuLyLapQuyetDinhs.Count > 0)
            {
                List<ThongTinXuLyQD_Param> ListXuLyLapQuyetDinhs = new List<ThongTinXuLyQD_Param>();
                foreach (var item in XuLyLapQuyetDinhs)
                {
                    // Non-null for every entry, because CapNhatXuLyQDCommand rejects a form with
                    // no decision type before the entry reaches the list.
                    var loaiQuyetDinh = item.LoaiQuyetDinh;
                    ListXuLyLapQuyetDinhs.Add(new ThongTinXuLyQD_Param
                    {
                        LoaiQuyetDinhID = loaiQuyetDinh.LoaiQuyetDinhID,
                        TenLoaiQuyetDinh = loaiQuyetDinh.TenLoaiQuyetDinh,
                        MaLoaiQuyetDinh = loaiQuyetDinh.MaLoaiQuyetDinh,
                        NgayXuLy = item.NgayXuLy,
                        SoQuyetDinh = item.SoQuyetDinh,
                        SufixSoQuyetDinh = item.SufixSoQuyetDinh,
                        NoiDungXuLy = item.NoiDungXuLy,
                        TepDinhKemQuyetDinh = item.TepDinhKemQuyetDinh
                    });
                }
                ParamService.StrThongTinXuLyQD = Newtonsoft.Json.JsonConvert.SerializeObject(ListXuLyLapQuyetDinhs);
            }
            else
            {
                ConfigUtils.ToastScroll("Vui lòng thêm quyết định!", 2000, 3, StyleToast.WARNING, "#00C853");
                checkPush = false;
            }
            return checkPush;
        }

        /// <summary>
        /// Fills the record and signed-in user fields just before the call, so the values come from
        /// the current session.
        /// </summary>
        async Task OnSubmitCommand()
        {
            ParamService.QuyetDinhID = _quyetDinhID;
            ParamService.ViPhamXayDungID = ChiTietViPham.ID;
            ParamService.MaLoaiViPham = ChiTietViPham.MaLoaiViPham;
            ParamService.CanBoXuLy = ConfigUtils.GetUserName();
            ParamService.TenCanBoXuLy = ConfigUtils.GetFullName();
            ParamService.MaDonVi = ConfigUtils.GetMaDonVi();
            ParamService.DonViID = ConfigUtils.GetDonViID();
            ParamService.UserID = ConfigUtils.GetUserID();

            var result = await XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_LapQuyetDinh(ParamService);
            // The result is a nullable bool. Only true counts as success and navigates back with
            // "Refresh_Page" set; null and false both fall through to the failure toast.
            if(result != null)
            {
                if(result == true)
                {
                    ConfigUtils.ToastScroll("Lưu thành công", 2000, 3, StyleToast.SUCCESS, "#00C853");
                    INavigationParameters param = new NavigationParameters();
                    param.Add("Refresh_Page", true);
                    await NavigationService.NavigateBackAsync(param);
                    return;
                }

            }

            ConfigUtils.ToastScroll("Lưu không thành công", 2000, 3, StyleToast.FAIL, "#00C853");
        }

        /// <summary>
        /// Loads decision types for the current user and unit. On a null result both the bound
        /// collection and the plain list copy stay unchanged.
        /// </summary>
        async void InitLoaiQuyetDinh()
        {
            DanhMucParam param = new DanhMucParam();
            param.UserID = ConfigUtils.GetUserID();
            param.MaDonVi = ConfigUtils.GetMaDonVi();
            param.DonViID = ConfigUtils.GetDonViID();
            var danhSach = await danhMucDb.GetListLoaiQuyetDinh(param);
            if (danhSach != null)
            {
                DM_LoaiQuyetDinhs = new ObservableCollection<DM_LoaiQuyetDinh>(danhSach);
                ListLoaiQuyetDinhsTemp = danhSach;
            }
        }
        #endregion
    }
}
