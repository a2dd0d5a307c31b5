/*
 * Supports a screen where a decision is recorded against a violation record. On navigation it
 * starts loading the decision types and, if a ViPhamID is passed, the violation detail, whose
 * relative media paths get a fixed site prefix. Photos are added through the camera or the album.
 * Each photo goes into DanhSachMedia as a placeholder CameraModel keyed by the running counter
 * stthinh, is uploaded through IFileServices, and is then updated with the returned path.
 * Submitting checks the inputs in a fixed order, joins the uploaded paths into an '@'-separated
 * file string and sends it through PhanAnhVPTTDb.GuiQuyetDinh. On success it broadcasts through
 * MessagingCenter, sends a push through IFirebaseService and navigates back.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Media;
using AppDashBoard.Services.Files;
using AppDashBoard.Services.Firebase;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AppDashBoard.ViewModels.Media;
using FFImageLoading.Transformations;
using AppDashBoard.Interfaces;
namespace AppDashBoard.ViewModels.XuLyViPham.QuyetDinh
{
    public class LapQuyetDinhViewModel : ViewModelBase
    {
        readonly IFileServices fileServices;
        readonly IFirebaseService firebaseService;
        private bool _isChiTiet;
        private bool _isQuanTam;
        ICommon _common;
        /// <summary>
        /// Each read of the getter builds a new Command. The bound object supplies its "Vitri"
        /// position, and its "Url" value is read and discarded. The viewer gets the non-empty URL1
        /// to URL3 of ChitietVP, which GetChiTietVP has already made absolute, in "Link" mode.
        /// </summary>
        public Command XemMediaCommand
        {
            get
            {
                return new Command<object>(async ( url) =>
                {
                    try
                    {
                        // IsBusy blocks a second navigation from repeated taps. It is cleared on
                        // both the success path and the exception path, so the command can be used
                        // again after a failure.
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        NavigationParameters parameters = new NavigationParameters();
                        var pos = (int?)App._common.GetValObjDy(url, "Vitri");
                        _ = (string)App._common.GetValObjDy(url, "Url");
                        var listUrl = new List<string>();
                        if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                        {
                            listUrl.Add(ChitietVP?.URL1);
                        }
                        if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                        {
                            listUrl.Add(ChitietVP?.URL2);
                        }
                        if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                        {
                            listUrl.Add(ChitietVP?.URL3);
                        }
                        parameters.Add("ImgURL", listUrl);
                        parameters.Add("Loai", "Link");
                        parameters.Add("Pos", pos);
                        await NavigationService.NavigateToAsync<MediaViewModel>(parameters);
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }
        /// <summary>
        /// The string argument is ignored. The only work is making sure the media list exists
        /// before Cam offers camera or album.
        /// </summary>
        public Command ChupHinhBBCommnand
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    if (DanhSachMedia == null)
                        DanhSachMedia = new ObservableCollection<CameraModel>();

                    Cam();
                });
            }
        }
        public bool IsQuanTam
        {
            get
            {
                return _isQuanTam;
            }
            set
            {
                SetProperty(ref _isQuanTam, value);
            }
        }  
        /// <summary>
        /// Sends the follow toggle for the current record, user and unit. A null result leaves the
        /// state and the other screens untouched.
        /// </summary>
        public ICommand QuanTamCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy || ChitietVP == null)
                        return;
                    IsBusy = true;
                    var result = await PhanAnhVPTTDb.ViPhamQuanTam(ChitietVP.ViPhamID.ToString(), App._appSetting.UserID.ToString(), App._appSetting.DonViID.ToString());
                    if (result != null)
                    {
                        // Broadcasts the record's ID on "_itemViPham" so other screens can refresh
                        // it. IsQuanTam then takes the server value from the first returned row,
                        // or keeps its current value if no row came back.
                        MessagingCenter.Send<String>(ChitietVP.ViPhamID.ToString(), "_itemViPham");
                        IsQuanTam = result.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
                    }
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Taps on an item that is still uploading are ignored. The index is taken before the
        /// action sheet opens. "Hủy", or closing the sheet (a null result), matches no action and
        /// does nothing.
        /// </summary>
        public Command MediaSelect
        {
            get
            {
                return new Command<CameraModel>(async (ItemMedia) =>
                {
                    if (ItemMedia.IsUpload)
                        return;
                    var pos = DanhSachMedia.IndexOf(ItemMedia);
                    var result = await (Application.Current).MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
                    switch (result)
                    {
                        case "Xem":
                            XemMedia(pos);
                            break;
                        case "Xóa":
                            XoaMedia(ItemMedia);
                            break;
                        case "Hủy":
                            break;
                    }
                });
            }
        }
        public ICommand XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters parameters = new NavigationParameters();
                    var listUrl = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        foreach (var item in tep.Split('@'))
                        {
                            if (!string.IsNullOrEmpty(item))
                                listUrl.Add("http://portal.example/App.Web/website/" + item);
                        }
                    }
                    parameters.Add("ImgURL", listUrl);
                    parameters.Add("Loai", "Link");
                    parameters.Add("Pos", 0);
                    await NavigationService.NavigateToAsync<MediaViewModel>(parameters);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Defaults to the moment the view model is created. PostDataToServer sends it formatted as
        /// yyyy-MM-dd.
        /// </summary>
        DateTime? _ngayQD = DateTime.Now;
        /// <summary>
        /// The media list is created here, so the photo methods can call Add without a null check.
        /// </summary>
        public LapQuyetDinhViewModel(INavigationService navigationService, IFileServices fileServices,
            IFirebaseService firebaseService)
            : base(navigationService)
        {
            DanhSachMedia = new ObservableCollection<CameraModel>();
            _common = App._common;
            this.fileServices = fileServices;
            this.firebaseService = firebaseService;
        }
        /// <summary>
        /// GetQuyetDinh and GetChiTietVP are async void, so they start but are not awaited. The
        /// base call returns before their data arrives, and the bound properties fill in later
        /// through change notification. IsChiTiet is only read when a ViPhamID is present.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            GetQuyetDinh();
            if (parameters.ContainsKey("ViPhamID"))
            {
                GetChiTietVP((parameters["ViPhamID"]).ToString());
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)(parameters["IsChiTiet"]);
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private ViPhamDetail _chitietVP;
        public ViPhamDetail ChitietVP
        {
            get { return _chitietVP; }
            set
            {
                SetProperty(ref _chitietVP, value);
            }
        }
        public DateTime? NgayQD
        {
            get
            {
                return _ngayQD;
            }
            set
            {
                SetProperty(ref _ngayQD, value);
            }
        }

        private ObservableCollection<LoaiQuyetDinh> dMQuyetDinh;
        public ObservableCollection<LoaiQuyetDinh> DMQuyetDinh
        {
            get { return dMQuyetDinh; }
            set
            {
                SetProperty(ref dMQuyetDinh, value);
            }
        }
        private LoaiQuyetDinh _quyetDinhItem;
        public LoaiQuyetDinh QuyetDinhItem
        {
            get { return _quyetDinhItem; }
            set
            {
                SetProperty(ref _quyetDinhItem, value);
            }
        }
        private string _noiDungQD;
        public string NoiDungQD
        {
            get { return _noiDungQD; }
            set
            {
                SetProperty(ref _noiDungQD, value);
            }
        }
        /// <summary>
        /// Takes the first row returned for the ID. If the result is null, ChitietVP becomes an
        /// empty ViPhamDetail. If the result has no rows, FirstOrDefault makes ChitietVP null, and
        /// QuanTamCommnand then returns early. An exception is only written to the console and
        /// leaves ChitietVP unchanged.
        /// </summary>
        private async void GetChiTietVP(string viphamID)
        {
            try
            {
                ViPhamDetail chitiet = new ViPhamDetail();
                var result = await PhanAnhVPTTDb.ChiTietViPham(viphamID);
                if (result != null)
                {
                    chitiet = result.FirstOrDefault();
                    if (chitiet != null)
                    {
                        if (chitiet != null && !string.IsNullOrEmpty(chitiet.URL1))
                        {
                            // Prefixing here lets XemMediaCommand pass these values straight to
                            // the viewer as absolute links.
                            chitiet.URL1 = "http://portal.example/App.Web/website/" + chitiet.URL1;
                        }
                        if (!string.IsNullOrEmpty(chitiet.URL2))
                        {
                            chitiet.URL2 = "http://portal.example/App.Web/website/" + chitiet.URL2;
                        }
                        if (!string.IsNullOrEmpty(chitiet.URL3))
                        {
                            chitiet.URL3 = "http://portal.example/App.Web/website/" + chitiet.URL3;
                        }
                        // Seeds the follow toggle from the stored record so it opens in the
                        // server's state.
                        IsQuanTam = chitiet.QuanTam;
                    }
                }
                ChitietVP = chitiet;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// A null result keeps the previous list of decision types.
        /// </summary>
        private async void GetQuyetDinh()
        {
            var result = await PhanAnhVPTTDb.GetDMQuyetDinh();
            if (result != null)
            {
                DMQuyetDinh = result;
            }
        }
        public Command GuiTinCommnand
        {
            get
            {
                // PostDataToServer is async void, so the command returns at once while the checks
                // and the send continue.
                return new Command(() =>
                {
                    PostDataToServer();
                });
            }
        }
        /// <summary>
        /// Only the first failing check shows its alert, in this order: missing decision number, a
        /// photo still uploading, no photo with an uploaded path, no decision type, content that is
        /// null. An empty content string passes the last check because only null is tested.
        /// </summary>
        private async void PostDataToServer()
        {
            try
            {
                _common.ShowLoading("Đang xử lý");
                // ChitietVP is dereferenced directly. If it is null, the NullReferenceException
                // falls to the catch below, which hides the loading overlay.
                if (string.IsNullOrEmpty(ChitietVP.SoQD))
                {
                    await (Application.Current).MainPage.DisplayAlert("Thông báo", "Chưa nhập số quyết định", "Đóng");
                }
                else if (DanhSachMedia?.Any(x => x != null && x.IsUpload) == true)
                {
                    await (Application.Current).MainPage.DisplayAlert("Thông báo", "Hình đang được tải lên", "Đóng");
                }
                else if (DanhSachMedia == null || !DanhSachMedia.Any(x => x != null && !string.IsNullOrEmpty(x.UrlIMG)))
                {
                    await (Application.Current).MainPage.DisplayAlert("Thông báo", "Chưa chụp hình biên bản", "Đóng");
                }
                else if (QuyetDinhItem == null)
                {
                    await (Application.Current).MainPage.DisplayAlert("Thông báo", "Chưa chọn loại quyết định", "Đóng");
                }
                else if (NoiDungQD == null)
                {
                    await (Application.Current).MainPage.DisplayAlert("Thông báo", "Chưa nhập nhập nội dung", "Đóng");
                }
                else
                {
                    // Null entries and items whose upload never returned a path are skipped.
                    // Every remaining item's UrlIMG is appended.
                    var fileQD = ChitietVP.FileQD;
                    foreach (CameraModel item in DanhSachMedia)
                    {
                        if (item != null && !string.IsNullOrEmpty(item.UrlIMG))
                        {
                            fileQD += item.UrlIMG + "@";
                        }
                    }
                    // NgayQD.Value throws if the date was cleared to null. That exception is
                    // caught below, and nothing is sent.
                    var itemBB = await PhanAnhVPTTDb.GuiQuyetDinh(ChitietVP.ViPhamID.ToString(), App._appSetting.UserName,
                    NoiDungQD, ChitietVP.SoQD, App._appSetting.DonViID.ToString(), QuyetDinhItem.ID.ToString(), fileQD,
                    NgayQD.Value.ToString("yyyy-MM-dd"));
                    if (itemBB != null)
                    {
                        // Listeners of "_itemQuyetDinh" receive the record ID. The push goes to
                        // the single token returned by the server, with its ViTri text and the
                        // "LQD" code.
                        MessagingCenter.Send<String>(ChitietVP.ViPhamID.ToString(), "_itemQuyetDinh");
                        var tokens = new List<string> { itemBB.Token };
                        await firebaseService.PushNotifiAsync(tokens, "Có phản hồi",
                             itemBB.ViTri, ChitietVP.ViPhamID.ToString(), "LQD");
                        // The overlay is hidden before the alert so it does not cover the dialog.
                        _common.HideLoading();
                        await (Application.Current).MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                        await NavigationService.NavigateBackAsync();
                    }
                    else {
                        _common.HideLoading();
                        await (Application.Current).MainPage.DisplayAlert("Thông báo", "Gửi thông tin không thành công", "Đóng");
                    }
                    
                }
              
                // Reached after every validation alert and after both send outcomes, so the
                // overlay shown at the start is cleared on every path without an exception. The
                // catch clears it on the exception path.
                _common.HideLoading();
            }
            catch (Exception ex)
            {
                _common.HideLoading();
                System.Console.WriteLine(ex);
            }
        }
        private ObservableCollection<CameraModel> _danhSachMedia;
        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get
            {
                return _danhSachMedia;
            }
            set
            {
                SetProperty(ref _danhSachMedia, value);
            }
        }
        private async void Cam() {

            // Choosing "Hủy", or closing the sheet, adds nothing.
            var result = await (Application.Current).MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
            switch (result)
            {
                case "Chụp hình":
                    TakePhoto();
                    break;
                case "Album":
                    PhotoAlbum();
                    break;
                case "Hủy":
                    break;
            }

        }
        /// <summary>
        /// The counter only grows, so each placeholder gets its own PicID even after deletions. For
        /// example, two photos get 1 and 2; if 1 is deleted, the next photo gets 3. It is also
        /// incremented when the picker is cancelled.
        /// </summary>
        int stthinh=0;
        private async void PhotoAlbum()
        {
            try
            {
                stthinh++;
                var CamRes = await App._common.PickPhoto();
                if (CamRes != null)
                {
                    DanhSachMedia.Add(new CameraModel
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    MessagingCenter.Send<String>("true", "VisibleDSMedia");
                    // Only the item with the current PicID is marked uploading and updated. If the
                    // upload returns empty, the item is unflagged but keeps the placeholder image
                    // and has no path.
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            item.IsUpload = true;
                            // The returned path loses its first character before it is stored as
                            // UrlIMG. PostDataToServer collects UrlIMG values, and XemTapTin-style
                            // viewing adds the site prefix to them.
                            var imgB = await fileServices.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(imgB))
                            {
                                // After an album pick the preview shows the local file path.
                                // TakePhoto instead shows the server URL.
                                item.IMGShow = CamRes.Path;
                                item.UrlIMG = imgB.Substring(1, imgB.Length - 1);
                            }
                            item.IsUpload = false;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Follows the same placeholder, upload and update sequence as PhotoAlbum. The differences
        /// are that "VisibleDSMedia" is sent only once the matching item is found, and the preview
        /// becomes the absolute server URL built from the uploaded path.
        /// </summary>
        private async void TakePhoto()
        {
            try
            {
                stthinh++;
                var CamRes = await _common.TakePhoto();
                if (CamRes != null)
                {
                    DanhSachMedia.Add(new CameraModel
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            MessagingCenter.Send<String>("true", "VisibleDSMedia");
                            item.IsUpload = true;
                            var imgB = await fileServices.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(imgB))
                            {
                                item.IMGShow = "http://portal.example/App.Web/website/" + imgB.Substring(1, imgB.Length - 1);
                                item.UrlIMG = imgB.Substring(1, imgB.Length - 1);
                            }
                            item.IsUpload = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Adds one placeholder per selected file, each with a new PicID, and uploads the files one
        /// after another into the "VPTT" folder. Each await finishes before the next file starts.
        /// </summary>
        private async void MultipleAlbum()
        {
            var fileData = await App._common.SelectMultiFile("");
            if (fileData?.Count > 0)
            {
                #region Load data hình vào model
                MessagingCenter.Send<String>("true", "VisibleDSMedia");
                for (int i = 0; i < fileData.Count(); i++)
                {
                    stthinh++;
                    DanhSachMedia.Add(new CameraModel
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    for (int j = 0; j < DanhSachMedia.Count; j++)
                    {
                        if (DanhSachMedia[j].PicID == stthinh)
                        {
                            DanhSachMedia[j].IsUpload = true;
                            var imgB = string.Empty;
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                // On Android a new file is made from the picked path with
                                // NewFilePart, and that file is uploaded and then cleared. On
                                // other platforms the picked file itself is uploaded and then
                                // cleared.
                                var newpart = DependencyService.Get<ISelectMultiMedia>().NewFilePart(fileData[i].Path);
                                imgB = await fileServices.UploadFile(newpart, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(newpart);
                            }
                            else
                            {
                                imgB = await fileServices.UploadFile(fileData[i].Path, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(fileData[i].Path);
                            }
                            if (!string.IsNullOrEmpty(imgB))
                            {
                                DanhSachMedia[j].UrlIMG = imgB.Substring(1, imgB.Length - 1);
                                DanhSachMedia[j].IMGShow = "http://portal.example/App.Web/website/" + DanhSachMedia[j].UrlIMG;
                            }
                            DanhSachMedia[j].IsUpload = false;
                        }
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// Opens the viewer in "Obj" mode at the tapped index. The list gathered here includes
        /// "camera.png" placeholders whose upload has not replaced their preview.
        /// </summary>
        private async void XemMedia(int pos)
        {
            NavigationParameters parameters = new NavigationParameters();
            var listUrl = new List<string>();
            if (DanhSachMedia?.Count > 0)
            {
                foreach (CameraModel item in DanhSachMedia)
                {
                    if (!string.IsNullOrEmpty(item.IMGShow))
                    {
                        listUrl.Add(item.IMGShow);
                    }
                }
            }
            parameters.Add("Loai", "Obj");
            parameters.Add("Pos", pos);
            await NavigationService.NavigateToAsync<MediaViewModel>(parameters);
        }
        /// <summary>
        /// Matching uses PicID rather than the object reference. Because PicIDs are unique, at most
        /// one item is removed.
        /// </summary>
        private void XoaMedia(CameraModel pic)
        {
            for (int i = 0; i < DanhSachMedia.Count; i++)
            {
                if (DanhSachMedia[i].PicID == pic.PicID)
                {
                    DanhSachMedia.RemoveAt(i);
                    if (DanhSachMedia.Count() == 0)
                    {
                        // "NullMedia" tells listeners the list is now empty, so they can hide the
                        // media area.
                        MessagingCenter.Send<String>("", "NullMedia");
                    }
                }
            }
        }
        /// <summary>
        /// Removes this view model's subscriptions to the three message keys when the page is torn
        /// down, so later messages no longer reach it.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<String, string>(this, "TepTinQD");
            MessagingCenter.Unsubscribe<String>(this, "NullMedia");
            MessagingCenter.Unsubscribe<String>(this, "VisibleDSMedia");
        }
      
    }
}
