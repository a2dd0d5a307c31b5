/*
 * Collects content and photos for one violation, uploads each photo as soon as it is chosen, then
 * submits the content with the uploaded paths and notifies the reporter. Navigation supplies the
 * violation id. ChupHinhBBCommnand leads through Cam to TakePhoto or PhotoAlbum, each of which
 * appends a placeholder tile to DanhSachMedia, uploads the file and fills in the tile's paths.
 * MediaSelect views or deletes finished tiles. GoSaveCommnand validates, joins the uploaded paths
 * and sends them, and IsBusy lets only one send run at a time.
 */
using Acr.UserDialogs;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.Models;
using AppDashBoard.Models.Media;
using AppDashBoard.Services.Files;
using AppDashBoard.Services.Firebase;
using AppDashBoard.ViewModels.Media;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.XuLy
{
    public class XuLyTaiChoViewModel : ViewModelBase
    {
        #region Khai Báo Services
        private readonly IFileServices fileServices;
        private readonly IFirebaseService firebaseService;
        #endregion

        #region Khai Báo
        /// <summary>
        /// Backing field of the content that GoSaveCommnand checks and sends.
        /// </summary>
        public string _noiDungBC;
        public string NoiDungBC
        {
            get { return _noiDungBC; }
            set
            {
                SetProperty(ref _noiDungBC, value);
            }
        }
        public string _lyDoHuy;
        public string LyDoHuy
        {
            get { return _lyDoHuy; }
            set
            {
                SetProperty(ref _lyDoHuy, value);
            }
        }


        #endregion
        /// <summary>
        /// Builds a new command on each read. The null check only matters if DanhSachMedia was
        /// later set to null, because the constructor already creates the list.
        /// </summary>
        public Command ChupHinhBBCommnand =>
                        new Command<string>((string loai) =>
                        {

                            if (DanhSachMedia == null)
                            {
                                DanhSachMedia = new ObservableCollection<CameraModel>();
                            }
                            Cam();
                        });
        /// <summary>
        /// Creating DanhSachMedia here lets GoSaveCommnand and the upload methods use it without a
        /// null check.
        /// </summary>
        public XuLyTaiChoViewModel(INavigationService navigationService, IFileServices fileServices, IFirebaseService firebaseService) : base(navigationService)
        {
            DanhSachMedia = new ObservableCollection<CameraModel>();
            this.fileServices = fileServices;
            this.firebaseService = firebaseService;
        }

        /// <summary>
        /// Violation id from navigation. It stays null if ViPhamID was not passed, and is then sent
        /// unchanged to the save, the push and the message.
        /// </summary>
        private string _viphamid;
        private bool _isChiTiet = false;

        /// <summary>
        /// Reads parameters the same way as the report page. Here exceptions, such as a failed
        /// IsChiTiet cast, are logged and rethrown, so the navigation call fails instead of
        /// continuing.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (parameters.ContainsKey("ViPhamID"))
                {
                    _viphamid = parameters["ViPhamID"].ToString();
                    if (parameters.ContainsKey("IsChiTiet"))
                    {
                        _isChiTiet = (bool)parameters["IsChiTiet"];
                    }

                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }



        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set
            {
                SetProperty(ref _danhSachMedia, value);
            }
        }

        /// <summary>
        /// The sheet returns the tapped button text. "Hủy" does nothing, and the chosen handler is
        /// started without being awaited.
        /// </summary>
        private async void Cam()
        {
            var action = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null,
                                    new string[] { "Chụp hình", "Album" });
            switch (action)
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

        #region Ảnh Media
        /// <summary>
        /// Counter used as PicID. It grows before each pick even when the pick is cancelled, so ids
        /// stay unique within this instance but may have gaps. Tile lookup and deletion rely on
        /// that uniqueness.
        /// </summary>
        private int stthinh;

        private ObservableCollection<CameraModel> _danhSachMedia;

        private string _destFile = String.Empty;



        private async void TakePhoto()
        {
            try
            {
                stthinh = stthinh + 1;
                var CamRes = await App._common.TakePhoto();

                if (CamRes != null)
                {
                    // A placeholder tile with the stock camera image is shown while the upload
                    // runs.
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    // Finds the new tile again by its PicID, so only that tile is updated.
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            MessagingCenter.Send("true", "VisibleDSMedia");
                            item.IsUpload = true;
                            // IsUpload is cleared after the upload, so a failed tile can be
                            // removed; its empty path is not sent.
                            var UrlImageResults = await fileServices.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(UrlImageResults))
                            {
                                // Drops the first character of the returned path, so "Xab" is
                                // stored as "ab", and the shown image is that path after the site
                                // prefix.
                                item.IMGShow = "http://reports.example/website/" + UrlImageResults.Substring(1, UrlImageResults.Length - 1);
                                item.UrlIMG = UrlImageResults.Substring(1, UrlImageResults.Length - 1);
                            }
                            item.IsUpload = false;

                        }
                    }
                }
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);

            }
        }

        /// <summary>
        /// Same flow as TakePhoto for an image picked from the album. The tile also shows the
        /// uploaded path with the site prefix once the upload succeeds.
        /// </summary>
        private async void PhotoAlbum()
        {
            try
            {
                stthinh = stthinh + 1;
                var CamRes = await App._common.PickPhoto();

                if (CamRes != null)
                {
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            MessagingCenter.Send("true", "VisibleDSMedia");
                            item.IsUpload = true;

                            var UrlImageResults = await fileServices.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(UrlImageResults))
                            {

                                item.IMGShow = "http://reports.example/website/" + UrlImageResults.Substring(1, UrlImageResults.Length - 1);
                                item.UrlIMG = UrlImageResults.Substring(1, UrlImageResults.Length - 1);
                            }
                            item.IsUpload = false;
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);

            }
        }

        /// <summary>
        /// Tiles still uploading are ignored. pos is the tile's index in the full collection and
        /// becomes the viewer's starting position.
        /// </summary>
        public Command MediaSelect => new Command<CameraModel>(async (CameraModel ItemMedia) =>
                {
                    if(ItemMedia.IsUpload)
                    {
                        return;
                    }    
                    var pos = DanhSachMedia.IndexOf(ItemMedia);
                    var action = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null,
                                            new string[] { "Xem", "Xóa" });
                    switch (action)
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
                }
            );
        /// <summary>
        /// Adds and uploads several picked files in sequence, each with its own tile and PicID.
        /// VisibleDSMedia is sent once before the loop. On Android each file is copied through
        /// NewFilePart, and that copy is uploaded and cleared. Elsewhere the picked path itself is
        /// uploaded and cleared. "VPTT" is passed where single-photo uploads pass null.
        /// </summary>
        private async void MultipleAlbum()
        {

            var fileData = await App._common.SelectMultiFile("", 5000L);
            if (fileData?.Count > 0)
            {
                MessagingCenter.Send("true", "VisibleDSMedia");
                for (int i = 0; i < fileData.Count(); i++)
                {
                    stthinh = stthinh + 1;

                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    for (int j = 0; j < DanhSachMedia.Count; j++)
                    {
                        if (DanhSachMedia[j].PicID == stthinh)
                        {
                            DanhSachMedia[j].IsUpload = true;
                            string UrlImageResults = String.Empty;
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                var newpart = DependencyService.Get<ISelectMultiMedia>().NewFilePart(fileData[i].Path);
                                UrlImageResults = await fileServices.UploadFile(newpart, "VPTT", false);

                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(newpart);
                            }
                            else
                            {
                                UrlImageResults = await fileServices.UploadFile(fileData[i].Path, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(fileData[i].Path);
                            }

                            if (!string.IsNullOrEmpty(UrlImageResults))
                            {

                                // Same one-character trim as the single-photo paths. IMGShow is
                                // derived from the trimmed UrlIMG.
                                DanhSachMedia[j].UrlIMG = UrlImageResults.Substring(1, UrlImageResults.Length - 1);

                                DanhSachMedia[j].IMGShow = "http://reports.example/website/" + DanhSachMedia[j].UrlIMG;
                                DanhSachMedia[j].IsUpload = false;
                            }
                        }
                    }
                }
            }
        }

        #region Xử lý Ảnh Media
        /// <summary>
        /// Lists only tiles with an uploaded path, each prefixed with the site address, and opens
        /// MediaViewModel with that list, "Obj" and the start position.
        /// </summary>
        private async void XemMedia(int pos)
        {
            var navigationParams = new NavigationParameters();
            var ChiTietBienBan = new List<string>();
            if (DanhSachMedia != null)
            {
                foreach (CameraModel item in DanhSachMedia)
                {
                    if (!string.IsNullOrEmpty(item.UrlIMG))
                    {
                        var Path = "http://reports.example/website/" + item.UrlIMG;

                        ChiTietBienBan.Add(Path);
                    }
                }
            }
            navigationParams.Add("ImgURL", ChiTietBienBan);
            navigationParams.Add("Loai", "Obj");
            navigationParams.Add("Pos", pos);
            await NavigationService.NavigateToAsync(typeof(MediaViewModel), navigationParams);
        }
        /// <summary>
        /// Removes the tile whose PicID matches. When the list becomes empty, NullMedia is sent
        /// with an empty string so listeners know no photos remain.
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
                        MessagingCenter.Send("", "NullMedia");
                    }
                }
            }
        }
        #endregion
        #endregion


        /// <summary>
        /// Validates, sends and reports the result in one awaited delegate. Unlike a
        /// fire-and-forget call, this lets IsBusy bracket the whole send.
        /// </summary>
        public Command GoSaveCommnand =>
                        new Command(async delegate ()
                        {
                            // A second tap while a send is running returns at once, so the report
                            // is not submitted twice.
                            if (IsBusy)
                                return;

                            IsBusy = true;
                            try
                            {
                                App._common.ShowLoading("Đang xử lý");
                                string ListMedia = null;
                                // Null content is rejected but empty text is not. A photo still
                                // uploading holds the send, and the photo check counts only tiles
                                // whose upload returned a path.
                                if (NoiDungBC == null)
                                {
                                    await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");
                                }
                                else if (DanhSachMedia.Any(m => m != null && m.IsUpload))
                                {
                                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Hình đang được tải lên", "Đóng");
                                }
                                else if (!DanhSachMedia.Any(m => m != null && !string.IsNullOrEmpty(m.UrlIMG)))
                                {
                                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa chụp hình", "Đóng");
                                }
                                else
                                {
                                    // ListMedia starts as null, and concatenating onto null keeps
                                    // only the appended text. Uploaded paths "a" and "b" therefore
                                    // join to "a@b@", with a trailing separator.
                                    foreach (var item in DanhSachMedia)
                                    {
                                        if (item != null && !string.IsNullOrEmpty(item.UrlIMG))
                                        {
                                            ListMedia = ListMedia + item.UrlIMG + "@";
                                        }
                                    }
                                    // Sends the signed-in user's name and full name from app
                                    // settings, the content, "5" and the joined paths. A null
                                    // result is treated as a failed save.
                                    var data = await PhanAnhVPTTDb.NoiDungBaoCao(_viphamid, App._appSetting.UserName, App._appSetting.FullName, NoiDungBC, "5", ListMedia);
                                    if (data != null)
                                    {
                                        List<string> ReceiverID = new List<string>();
                                        ReceiverID.Add(data.Token);
                                        // Notifies the single token returned by the save, passing
                                        // the record's ViTri and the violation id. An exception
                                        // here skips the message, the alert and back navigation,
                                        // and goes to the catch.
                                        await this.firebaseService.PushNotifiAsync(ReceiverID, "Phản ánh của bạn đã được xử lý!", data.ViTri, _viphamid, "SXL");
                                        // Broadcasts the violation id under _itemBienBan so
                                        // subscribers can refresh that record.
                                        MessagingCenter.Send(_viphamid, "_itemBienBan");

                                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                                        App._common.HideLoading();
                                        await this.NavigationService.NavigateBackAsync();
                                    }
                                    else
                                    {
                                        App._common.HideLoading();
                                        await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa gửi được", "Đóng");
                                    }

                                }
                                // Reached after validation alerts too, so the overlay from the
                                // start is closed on every path that does not throw.
                                App._common.HideLoading();
                            }
                            catch (Exception ex)
                            {
                                App._common.HideLoading();
                                // Errors are only logged. The user stays on the page with no
                                // message.
                                Console.WriteLine(ex);
                            }
                            // Runs after the try/catch, and the catch does not rethrow, so the
                            // busy guard is released after failures too.
                            IsBusy = false;
                        });
        /// <summary>
        /// Drops this instance's subscriptions to the two media messages before the base cleanup
        /// runs.
        /// </summary>
        public override void Destroy()
        {
            MessagingCenter.Unsubscribe<string>(this, "NullMedia");
            MessagingCenter.Unsubscribe<string>(this, "VisibleDSMedia");
            base.Destroy();
        }
    }
}
