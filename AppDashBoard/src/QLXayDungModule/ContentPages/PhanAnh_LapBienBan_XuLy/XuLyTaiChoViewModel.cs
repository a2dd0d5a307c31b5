/*
 * Loads one detail record by ID when the page is first opened, lets the user attach camera or
 * album files that are uploaded as soon as they are picked, and submits a parameter object built
 * from the record, the attachments and the signed-in user. The data path runs from
 * OnNavigationAsync to InitChiTietViPham, which fills ChiTietViPham. Each picked file goes through
 * UploadFile into DanhSachMedia. SubmitCommand then calls PushFilesXuLyToParamService,
 * InputValidation and OnSubmitCommand in that order. A shared IsBusy flag keeps a second tap from
 * starting another command while one is running.
 */
using AppDashBoard.Commons;
using AppDashBoard.Services.Http;
using AppDashBoard.ViewModels.Media;
using Acr.UserDialogs;
using NugetNavigation;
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
using Xamarin.Forms.Xaml;
using AppDashBoard.Interfaces;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    internal class XuLyTaiChoViewModel : MainViewModelBase
    {
        /// <summary>
        /// Data services and the HTTP client come in through the constructor; the two data services
        /// are used for loading the detail record and for the final submit.
        /// </summary>
        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        private readonly IHttpService httpService;
        /// <summary>
        /// Navigation parameter keys; the caller must pass both keys, though only the ID key is
        /// checked before reading.
        /// </summary>
        public const string VIPHAMID_PARAM = "ViPhamID";
        public const string MALOAIVIPHAM_PARAM = "MaLoaiViPham"; 
        /// <summary>
        /// Set once from navigation parameters and copied into ParamService at submit time.
        /// </summary>
        private string _maLoaiViPham;
        private long _viPhamXayDungID;
        /// <summary>
        /// Attachments in the order they were picked; an item whose IsUpload is true is still
        /// uploading and has no UrlIMG yet.
        /// </summary>
        private ObservableCollection<CameraQLXDModel> _danhSachMedia;
        private PhanAnhVPXD_ChiTiet_Result _chiTietViPham;

        #region Properties
        public ICommand SubmitCommand { get; private set; }
        public ObservableCollection<CameraQLXDModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }
        public PhanAnhVPXD_ChiTiet_Result ChiTietViPham
        {
            get { return _chiTietViPham; }
            set { SetProperty(ref _chiTietViPham, value); }
        }
        /// <summary>
        /// Created once in the constructor and reused, so fields from an earlier failed submit stay
        /// set until they are overwritten.
        /// </summary>
        public XuLy_PhanAnhVPXD_XuLyTaiCho_Param ParamService { get; set; }
        #endregion
        /// <summary>
        /// The getter builds a new Command on every read; IsBusy blocks overlapping viewer
        /// navigations.
        /// </summary>
        public ICommand XemTapTinCommand => new Command<string>(async url =>
                                  {
                                      if (IsBusy)
                                          return;

                                      IsBusy = true;

                                      await OnNavigationFileViewer(url);

                                      IsBusy = false;
                                  });
        public ICommand XemTapTinAlfrescoCommand => new Command<string>(async url =>
        {
            if (IsBusy)
                return;

            IsBusy = true;

            await OnNavigationFileViewerAlfresco(url);

            IsBusy = false;
        });

        public XuLyTaiChoViewModel(INavigationService navigationService,
                                 ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
                                 IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb,
                                 IHttpService httpService) 
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.httpService = httpService;

            ParamService = new XuLy_PhanAnhVPXD_XuLyTaiCho_Param();
            DanhSachMedia = new ObservableCollection<CameraQLXDModel>();
            // Attachments are checked before the text content, so a missing or unfinished upload
            // is reported first. Each early return still runs the finally block, which hides the
            // loading indicator and clears IsBusy. Exceptions are only logged, and the user sees
            // no message.
            SubmitCommand = new Command(async () =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                ConfigUtils.ShowLoading();
                try
                {

                    if (!PushFilesXuLyToParamService())
                        return;

                    if (!InputValidation())
                        return;

                    await OnSubmitCommand();
                }
                catch (Exception ex)
                {
                    WriteLogApp.ExceptionLog(ex, "XuLyTaiChoViewModel", "SubmitCommand");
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
            // The non-short-circuit & evaluates both operands; loading happens only for a new
            // navigation that carries the ID key.
            if (navigationType == NavigationType.New & parameters.ContainsKey(VIPHAMID_PARAM))
            {
                _maLoaiViPham = parameters[MALOAIVIPHAM_PARAM].ToString();
                _viPhamXayDungID = (long)parameters[VIPHAMID_PARAM]; 
                // InitChiTietViPham is async void and is not awaited, so the base call runs at
                // once and ChiTietViPham stays null until the lookup finishes. A submit before
                // then throws in OnSubmitCommand, and SubmitCommand's catch logs it.
                InitChiTietViPham(_viPhamXayDungID);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// IsLoadingInit brackets the lookup. A null result leaves ChiTietViPham unchanged.
        /// </summary>
        private async void InitChiTietViPham(long viPhamID)
        {
            IsLoadingInit = true;
            var rs = await TraCuuPhanAnhVPXDDb.ChiTietPhanAnh(viPhamID);
            if(rs != null)
            {
                // The stored file field is an '@'-joined list, the same form
                // PushFilesXuLyToParamService builds; it is passed with a base URL to
                // ConfigUtils.SplitStringToListFile.
                rs.ListURLFilePhanAnh = ConfigUtils.SplitStringToListFile(rs.UrlFilePhanAnh, new string[] { "@" }, "http://portal.example/App.AlteZa/website/");
                ChiTietViPham = rs;
            }
            IsLoadingInit = false;
            
        }
        public ICommand ChonTapTinCommand
        {
            get
            {
                return new Command(async () =>
                {
                    
                    if (IsBusy)
                        return;
                    IsBusy = true;

                   

                    var buttonQuestion = new string[] { "Chụp hình", "Album" };
                    string action = await ConfigUtils.ActionSheet("Chọn chức năng", "Hủy", null, buttonQuestion);
                    // TakePhoto, TakeVideo and PhotoAlbum are async void, so this command does not
                    // wait for picking or uploading. IsBusy is cleared as soon as the picker has
                    // been started.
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
                        default:
                            IsBusy = false;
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
                return new Command<CameraQLXDModel>(async (item) =>
                {
                    // Items still uploading are ignored because their UrlIMG is not set yet.
                    if (item.IsUpload)
                    {
                        return;
                    }

                    if (IsBusy)
                        return;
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
                return new Command<CameraQLXDModel>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    // The item is removed only after the user confirms; declining leaves the list
                    // unchanged.
                    if (await ConfigUtils.Confirm("Thông báo", "Bạn có muốn xóa không?", "Có", "Đóng"))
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
                return new Command<CameraQLXDModel>(async camera =>
                {
                    // A null selection is ignored before IsBusy is touched.
                    if (camera == null)
                        return;

                    if (IsBusy)
                        return;
                    IsBusy = true;

                    var buttonQuestion = new string[] { "Xem", "Xóa" };
                    string action = await ConfigUtils.ActionSheet("Chọn chức năng", "Hủy", null, buttonQuestion);
                    switch (action)
                    {
                        case "Xem":
                            // The position passed is the item's index in DanhSachMedia.
                            XemMedia(_danhSachMedia.IndexOf(camera));
                            break;
                        case "Xóa":
                            XoaMedia(camera);
                            break;
                        default:
                            IsBusy = false;
                            break;
                    }
                  
                    IsBusy = false;
                });
            }
        }
        private async void TakePhoto()
        {
            var image = await ConfigUtils.TakePhoto();
            // A cancelled capture or an empty path adds nothing to the list.
            if (image != null && !string.IsNullOrEmpty(image.Path))
            {
                UploadFile(image.Path);
            }
        }
        private async void PhotoAlbum()
        {
            var mediaResult = await ConfigUtils.PickPhoto();
            if (mediaResult != null)
            {
                UploadFile(mediaResult.Path);
            }
        }
        private async void TakeVideo()
        {
            var videoResult = await ConfigUtils.TakeVideo();
            if (videoResult != null)
            {
                UploadFile(videoResult.Path);
            }
        }
        /// <summary>
        /// A placeholder entry with IsUpload set is added before the request starts, so the list
        /// shows it at once and submit stays blocked until it finishes. With byteFile given, the
        /// bytes are uploaded; otherwise the file at pathFile is. Either way the generated name is
        /// sent, not the original.
        /// </summary>
        private async void UploadFile(string pathFile, byte[] byteFile = null)
        {
            var camera = new CameraQLXDModel();
            try
            {

                var typeFile = "PhanAnhVPXD";
                // The extension is the text after the last dot: "/x/clip.mp4" gives "mp4". A path
                // with no dot yields the whole path.
                var typeTepTin = pathFile.Split('.').Last();
                // The name is "PhanAnhVPXD_", a 17-digit local timestamp down to milliseconds, a
                // dot, and the extension.
                var _FileName = typeFile + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + typeTepTin;

                camera.TenFile = _FileName;
                camera.IsUpload = true;
                bool IsMedia;
                // For media types the local file path is shown as the preview; for other types the
                // icon from GetImageByTypeFile is used.
                var IMG = ConfigUtils.GetImageByTypeFile(typeTepTin, out IsMedia);
                if (IsMedia)
                {
                    camera.IMGShow = pathFile;
                }
                else
                {
                    camera.IMGShow = IMG;
                }

                DanhSachMedia.Add(camera);

                IDictionary<string, string> headers = new Dictionary<string, string>();
                // The unit ID goes in a request header with each upload.
                headers.Add("donViID", ConfigUtils.GetDonViID().ToString());

                    var rs = string.Empty;
                var url = "http://portal.example/App.AlteZa/Service_QLXD/api/UploadFileAlfrescoFTP";
                

                if (byteFile != null)
                    rs = await httpService.PostUploadFileAsync(url: url, _FileName, byteFile, headers);
                else
                    rs = await httpService.PostUploadFileAsync(url: url, _FileName, pathFile, headers);

                // A non-empty response is kept as the file's UrlIMG and later joined into the
                // submitted attachment string. An empty response or an exception removes the
                // placeholder and shows a failure toast.
                if (!string.IsNullOrEmpty(rs))
                {
                    camera.UrlIMG = rs;
                    camera.IsUpload = false;
                }
                else
                {
                    camera.IsUpload = false;
                    XoaMedia(camera);
                    ConfigUtils.Toast("Tải tập tin không thành công!");
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LapBienBanViewModel", "UploadFile");
                Console.WriteLine(ex);
                camera.IsUpload = false;
                XoaMedia(camera);
                ConfigUtils.Toast("Tải tập tin không thành công!");
            }
        }
        private async Task NavigationMediaView(List<String> urlimage, int index)
        {
            // MediaViewModel receives the URL list under "ImgURL" and the starting position under
            // "Pos".
            var pageParam = new NavigationParameters();
            pageParam.Add("ImgURL", urlimage);
            pageParam.Add("Pos", index);
            var mediaRoute = typeof(MediaViewModel);
            await NavigationService.NavigateToAsync(mediaRoute, pageParam);
        }
        private void XemMedia(int index)
        {
            List<string> collection = new List<string>();
            // Only items with a non-empty UrlIMG are listed, each prefixed with url_root.
            if (DanhSachMedia != null)
            {
                string url_root = "http://portal.example/App.AlteZa/website/";
                foreach (var item in DanhSachMedia)
                {
                    if (item != null && !string.IsNullOrEmpty(item.UrlIMG))
                    {
                        collection.Add($"{url_root}/{item.UrlIMG}");
                    }
                }
            }
            NavigationMediaView(collection, index);
        }
        private void XoaMedia(CameraQLXDModel item)
        {
            DanhSachMedia.Remove(item);
        }
        /// <summary>
        /// Returns false, and shows a warning, when the list is empty or when any item is still
        /// uploading. Attachments are therefore required.
        /// </summary>
        private bool PushFilesXuLyToParamService()
        {
            var isPush = true;
            if (DanhSachMedia.Count > 0)
            {
                var files = string.Empty;
                foreach (var MediaItem in DanhSachMedia)
                {
                    if (MediaItem.IsUpload)
                    {
                        ConfigUtils.ToastScroll("Tệp đính kèm đang được tải", 2000, 3, StyleToast.WARNING,
                                                "#00C853");
                        isPush = false;
                        break;
                    }

                    files += MediaItem.UrlIMG + "@";
                }

                // This is assigned even after an early break, but submit is then aborted and the
                // next attempt rebuilds the string.
                ParamService.TepDinhKemXuLy = files;
            }
            else
            {
                ConfigUtils.ToastScroll("Vui lòng đính kèm thêm tập tin", 2000, 3, StyleToast.WARNING,
                                                "#00C853");
                isPush = false;
            }
            return isPush;
        }
        private bool InputValidation()
        {
            // NoiDungXuLy is not set in this class. It is read from the public ParamService, and
            // content made only of whitespace is rejected.
            if(string.IsNullOrWhiteSpace(ParamService.NoiDungXuLy))
            {
                ConfigUtils.ToastScroll("Chưa nhập nội dung", 2000, 3, StyleToast.WARNING,
                                                "#00C853");
                return false;
            }
            return true;
        }
        private async Task OnSubmitCommand()
        {
            // Most fields are copied from the loaded record, so ChiTietViPham must be non-null
            // here.
            ParamService.ViPhamXayDungID = _viPhamXayDungID ;
            ParamService.ChuDauTu = ChiTietViPham.ChuDauTu;
            ParamService.SoNha = ChiTietViPham.SoNha;
            ParamService.ToKhom = ChiTietViPham.ToKhom;
            ParamService.DuongID = ChiTietViPham.DuongID;
            ParamService.TenDuong = ChiTietViPham.TenDuong;
            ParamService.MaPhuong = ChiTietViPham.MaPhuong;
            ParamService.TenPhuong = ChiTietViPham.TenPhuong;
            ParamService.MaQuan = ChiTietViPham.MaQuan;
            ParamService.TenQuan = ChiTietViPham.TenQuan;
            ParamService.GPS_Lat = ChiTietViPham.GPS_Lat;
            ParamService.GPS_Lng = ChiTietViPham.GPS_Lng;
            ParamService.NoiDungPhanAnh = ChiTietViPham.NoiDungPhanAnh;
            ParamService.UrlFilePhanAnh = ChiTietViPham.UrlFilePhanAnh;
            ParamService.ThongTinNguoiPhanAnh = ChiTietViPham.ThongTinNguoiPhanAnh;

            ParamService.NgayViPham = ChiTietViPham.ThoiGianPhanAnh;
            ParamService.MaLoaiViPham = _maLoaiViPham;

            // Local device time is used as the handling date.
            ParamService.NgayXuLy = DateTime.Now;
            ParamService.GiayPhepXayDungID = ChiTietViPham.GiayPhepXayDungID;
            ParamService.ChuDauTu = ChiTietViPham.ChuDauTu;
            ParamService.DiaChiXayDung = ChiTietViPham.DiaChi;
            ParamService.SoGiayPhep = ChiTietViPham.SoGiayPhep;
            ParamService.NgayCap = ChiTietViPham.NgayCap;
            // The handling officer and unit come from the signed-in user through ConfigUtils.
            ParamService.CanBoXuLy = ConfigUtils.GetUserName();
            ParamService.TenCanBoXuLy = ConfigUtils.GetFullName();

            ParamService.MaDonVi = ConfigUtils.GetMaDonVi();
            ParamService.DonViID = ConfigUtils.GetDonViID();
            ParamService.UserID = ConfigUtils.GetUserID();

            var rs = await XuLyPhanAnhVPXDDb.XuLy_PhanAnhVPXD_XuLyTaiCho(ParamService);
            // Only a non-null result equal to true counts as success; null or false shows the
            // failure toast and stays on the page.
            if (rs != null && (bool)rs == true)
            {
                ConfigUtils.ToastScroll("Lưu thành công", 2000, 3, StyleToast.SUCCESS,
                                                     "#00C853");

                var param = new NavigationParameters();
                // The "Refresh_Page" flag tells the previous page to reload after a successful
                // save.
                param.Add("Refresh_Page", true);
                await NavigationService.NavigateBackAsync(param);
            }
            else
            {
                ConfigUtils.ToastScroll("Lưu không thành công", 2000, 3, StyleToast.FAIL,
                                                    "#00C853");
            }
        }
    }
}
