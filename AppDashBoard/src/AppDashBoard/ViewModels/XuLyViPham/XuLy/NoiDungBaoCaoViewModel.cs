/*
 * Collects a text report and photos for one violation, uploads each photo as soon as it is added,
 * then submits the text and the uploaded paths and notifies the reporter. Navigation supplies the
 * violation id, which PostData sends later. ChupHinhBBCommnand opens Cam, which routes to
 * TakePhoto or PhotoAlbum. Each of those appends a placeholder tile to DanhSachMedia, uploads the
 * file and fills in the tile's paths. MediaSelect lets the user view or delete a finished tile,
 * and GoSaveCommnand runs PostData, which will not send while a tile lacks an uploaded path.
 */
using Acr.UserDialogs;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.Models;
using AppDashBoard.Models.Media;
using AppDashBoard.Services.Files;
using AppDashBoard.Services.Firebase;
using AppDashBoard.ViewModels.Media;
using Newtonsoft.Json;
using NugetNavigation;
using NugetNavigation.Mvvm;
using PushNotifyLocal.Plugin;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace AppDashBoard.ViewModels.XuLyViPham.XuLy
{
    public class NoiDungBaoCaoViewModel:ViewModelBase
    {
        #region  Khai Báo Services
        private readonly IFileServices fileServices;
        /// <summary>
        /// Used only after a successful save, to push a notice to the token that the save returns.
        /// </summary>
        private readonly IFirebaseService firebaseService;
        #endregion

        #region  Khai Báo
        /// <summary>
        /// Violation id taken from navigation. It stays null if the ViPhamID parameter is absent,
        /// and is then passed on unchanged to the save and the messages.
        /// </summary>
        private string _viphamID;
        public string _noiDungBC;
        public string NoiDungBC
        {
            get { return _noiDungBC; }
            set
            {
                SetProperty(ref _noiDungBC, value);
            }
        }

        #endregion

        /// <summary>
        /// Expression-bodied, so each read builds a new command. The string parameter is ignored.
        /// The constructor does not create DanhSachMedia, so this creates it on first use, then
        /// starts Cam without awaiting it.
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
        /// Starts PostData without awaiting it. PostData is async void and catches its own
        /// exceptions.
        /// </summary>
        public Command GoSaveCommnand =>
                        new Command(delegate ()
                        {
                            PostData();
                        });
        /// <summary>
        /// The id is read with ToString, and IsChiTiet is read only when ViPhamID is present. The
        /// cast throws if IsChiTiet holds anything other than a bool.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType) 
        {
            if (parameters.ContainsKey("ViPhamID"))
            {
                _viphamID = parameters["ViPhamID"].ToString();
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)parameters["IsChiTiet"];
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private bool _isChiTiet = false;

        #region Ảnh Media
        /// <summary>
        /// Running picture counter used as PicID. It grows before each pick even when the pick is
        /// cancelled, so ids are unique and rising within this instance but may have gaps. XoaMedia
        /// and the upload loops rely on that uniqueness.
        /// </summary>
        private int stthinh;

        /// <summary>
        /// Checks run in a fixed order before sending. Null content is rejected, but an empty
        /// string passes. Next come no tiles at all, then any tile without an uploaded path, which
        /// covers both tiles still uploading and tiles whose upload failed. The user must wait for
        /// such tiles or delete them first.
        /// </summary>
        private async void PostData() 
        {
            try
            {
                App._common.ShowLoading("Đang xử lý");
                // Starts as null. Concatenating onto null yields only the appended text, so two
                // uploaded paths "a" and "b" build "a@b@", ending with a trailing separator.
                string ListMedia = null;
                if (NoiDungBC == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");
                    
                }
                else if(DanhSachMedia == null || DanhSachMedia.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa chụp hình biên bản", "Đóng");
                }
                else if(DanhSachMedia.Any(x => x != null && string.IsNullOrEmpty(x.UrlIMG)))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Hình biên bản chưa tải lên xong", "Đóng");
                }    
                else
                {
                    foreach(var item in DanhSachMedia)
                    {
                        if(item != null && !string.IsNullOrEmpty(item.UrlIMG))
                        {
                            ListMedia = ListMedia + item.UrlIMG + "@";
                        }    
                    }
                    // Sends the signed-in user's name and full name from app settings, the
                    // content, "4" and the joined paths. A null result is treated as a failed
                    // save.
                    var data = await PhanAnhVPTTDb.NoiDungBaoCao(_viphamID, App._appSetting.UserName, App._appSetting.FullName , NoiDungBC, "4", ListMedia);
                    if(data != null)
                    {
                        // Broadcasts the violation id under _itemBaoCao so subscribers can refresh
                        // that record before this page closes.
                        MessagingCenter.Send(_viphamID, "_itemBaoCao");
                        List<string> ReceiverID = new List<string>();
                        ReceiverID.Add(data.Token);
                        // Targets the single token the save returned, passing the record's ViTri
                        // and the violation id. If this throws, the success alert and back
                        // navigation are skipped and control lands in the catch.
                        await this.firebaseService.PushNotifiAsync(ReceiverID, "Phản ánh của bạn đã được xử lý!", data.ViTri, _viphamID, "SXL");
                        // Hidden before the alert so the loading overlay does not cover it.
                        App._common.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");                        
                        await this.NavigationService.NavigateBackAsync();
                    }                      
                    else
                    {
                        App._common.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa gửi được thông tin vui lòng thử lại sau", "Đóng");
                    }
                      
                    
                }
                // Reached after each validation alert as well, so the overlay shown at the start
                // is closed on every path that does not throw.
                App._common.HideLoading();
            }
            catch (Exception ex)
            {
                // Errors are only logged. The user sees no message and stays on the page with
                // their input intact.
                App._common.HideLoading();
                Console.WriteLine(ex);
            }            
        }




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

        /// <summary>
        /// Tiles shown in the view, one per picked photo. Each upload finds its tile again by
        /// PicID, and UrlIMG stays empty until the upload returns a path.
        /// </summary>
        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set
            {
                SetProperty(ref _danhSachMedia, value);
            }
        }
        public NoiDungBaoCaoViewModel(INavigationService navigationService, IFileServices fileServices, IFirebaseService firebaseService) : base(navigationService)
        {
            this.fileServices = fileServices;
            this.firebaseService = firebaseService;
        }

        private ObservableCollection<CameraModel> _danhSachMedia;

        private CameraModel _itemMedia;
        private string _destFile = String.Empty;

        /// <summary>
        /// The sheet returns the text of the tapped button. "Hủy" does nothing, and the chosen
        /// handler is started without being awaited.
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

        private async void TakePhoto()
        {
            try
            {
                stthinh = stthinh + 1;
                var CamRes = await App._common.TakePhoto();

                if (CamRes != null)
                {

                    // A placeholder tile with the stock camera image is added before the upload,
                    // so it appears while the file is still being sent.
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",

                    });
                    // Finds the new tile by PicID instead of keeping a reference to it. Because
                    // PicIDs are unique, only that tile is updated.
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            MessagingCenter.Send("true", "VisibleDSMedia");
                            // IsUpload is cleared after the upload, so a failed tile can be
                            // removed; its empty path is not sent.
                            item.IsUpload = true;
                            var UrlImageResults = await fileServices.UploadFile(CamRes.Path, null, false);

                            if (!string.IsNullOrEmpty(UrlImageResults))
                            {
                                // Substring(1, Length - 1) drops only the first character of the
                                // returned path, so "Xab" becomes "ab". UrlIMG stores that trimmed
                                // form, and IMGShow is the same path after the site prefix.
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
        /// Follows the same flow as TakePhoto for an album image, with two differences. The tile
        /// shows the local file path rather than the uploaded one, and VisibleDSMedia is sent
        /// before the loop.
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

                    MessagingCenter.Send("true", "VisibleDSMedia");
                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {

                            item.IsUpload = true;
                            var UrlImageResults = await fileServices.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(UrlImageResults))
                            {
                                item.IMGShow = CamRes.Path;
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
        /// Adds and uploads several picked files one after another, each with its own tile and
        /// PicID. On Android each file is first copied through ISelectMultiMedia.NewFilePart, and
        /// the copy is uploaded and then cleared. On other platforms the picked path itself is
        /// uploaded and then cleared. "VPTT" is passed where the single-photo paths pass null.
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
                                // then built from the trimmed UrlIMG.
                                DanhSachMedia[j].UrlIMG = UrlImageResults.Substring(1, UrlImageResults.Length - 1);

                                DanhSachMedia[j].IMGShow = "http://reports.example/website/" + DanhSachMedia[j].UrlIMG;
                                DanhSachMedia[j].IsUpload = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Taps on tiles still uploading are ignored. pos is the tile's index in the whole
        /// collection and is passed to the viewer as its starting position.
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

        #region Xử lý Ảnh Media
        /// <summary>
        /// Builds the viewer list only from tiles that have an uploaded path, each prefixed with
        /// the site address. It then opens MediaViewModel with that list, the type "Obj" and the
        /// start position.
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
        /// Matches by PicID rather than by reference. When the last tile is removed, NullMedia is
        /// sent with an empty string so listeners know the list is now empty.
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
    }
}
