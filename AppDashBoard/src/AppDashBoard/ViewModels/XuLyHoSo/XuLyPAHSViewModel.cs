/*
 * Gathers a written report and its photos for one record, then submits them. OnNavigationAsync
 * keeps the record id. ChupHinhBBCommnand offers camera or album. Each photo becomes a placeholder
 * tile in DanhSachMedia, is uploaded through fileServices, and then gets its server path in
 * UrlIMG. MediaSelect lets the user view or delete a tile. GoSaveCommnand checks the text and that
 * every tile finished uploading, sends the joined paths to PhanAnhVPTTDb, pushes a Firebase
 * notification to the returned token and navigates back. MessagingCenter messages tell the view
 * when the photo list should appear or has become empty.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Interfaces;
using AppDashBoard.ViewModels.Modal;
using AppDashBoard.Models;
using AppDashBoard.Services.Files;
using AppDashBoard.Services.Firebase;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NugetNavigation;
using NugetNavigation.Mvvm.Commands;
using Plugin.Media.Abstractions;
using System;
using System.Reactive;
using System.Reactive.Subjects;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.IO;
using AppDashBoard.Models.Media;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;

namespace AppDashBoard.ViewModels.XuLyHoSo
{
    public class XuLyPAHSViewModel : ViewModelBase
    {
        #region Interface
        readonly IFileServices fileServices;
        readonly IFirebaseService firebaseService;
        #endregion
        #region Varible global
        private string _destFile = String.Empty;
        #endregion
        #region Khai báo
        /// <summary>
        /// Nội dung biên bản
        /// </summary>
        public string _noiDungBC;

        /// <summary>
        /// Lý do hủy
        /// </summary>
        public string _lyDoHuy;

        /// <summary>
        /// ID phản ánh hồ sơ
        /// </summary>
        private string _viphamid;

        /// <summary>
        /// Nội dung biên bản
        /// </summary>
        public string NoiDungBC
        {
            get => _noiDungBC;
            set => SetProperty(ref _noiDungBC, value);
        }

        /// <summary>
        /// Lý do hủy
        /// </summary>
        public string LyDoHuy
        {
            get => _lyDoHuy;
            set => SetProperty(ref _lyDoHuy, value);
        }

        /// <summary>
        /// command chup hình biên bản
        /// </summary>
        public Command ChupHinhBBCommnand => new Command<string>((loai) =>
        {
            // The string argument is not used. The constructor already creates the list, so it is
            // rebuilt here only if something set it to null. Because the property is
            // expression-bodied, each read of it builds a new Command.
            if (DanhSachMedia == null)
                DanhSachMedia = new ObservableCollection<CameraModel>();
            Cam();
        });
        #endregion
        #region Constructor
        public XuLyPAHSViewModel(INavigationService navigationService, IFileServices fileServices, IFirebaseService firebaseService)
           : base(navigationService)
        {
            this.fileServices = fileServices;
            this.firebaseService = firebaseService;
            DanhSachMedia = new ObservableCollection<CameraModel>();
        }

        #endregion
        #region Override
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                if (parameters.ContainsKey("PhanAnhHoSoID"))
                {
                    // If the key exists but holds null, ToString throws; the catch below logs it
                    // and _viphamid keeps its earlier value.
                    _viphamid = parameters["PhanAnhHoSoID"].ToString();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #endregion
        #region Lấy media đính kèm
        /// <summary>
        /// Source of PicID for new tiles. It only ever increases, so IDs stay unique within the
        /// list even after deletions. It is bumped before the picker returns, so a cancelled pick
        /// skips a number: cancel once, then shoot, and the photo gets PicID 2.
        /// </summary>
        int stthinh = 0;
        private ObservableCollection<CameraModel> _danhsachmedia;

        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get => _danhsachmedia; set => SetProperty(ref _danhsachmedia, value);
        }
        /// <summary>
        /// The chosen text is matched exactly against the button labels; dismissing the sheet
        /// yields null, which matches no case and does nothing.
        /// </summary>
        private async void Cam()
        {
            var ResChon = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
            switch (ResChon)
            {
                case "Chụp hình":
                    // Not awaited, so Cam returns while the photo is still being taken and
                    // uploaded.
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
                stthinh += 1;
                MediaFile CamRes = await App._common.TakePhoto();
                if (CamRes != null)
                {
                    // The tile appears at once with a placeholder image so the user sees progress
                    // before the upload finishes.
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    // The new tile is found again by its PicID so the upload result is written to
                    // the same object the view is bound to.
                    foreach (var i in DanhSachMedia)
                    {
                        if (i.PicID == stthinh)
                        {
                            MessagingCenter.Send("true", "VisibleDSMedia");
                            i.IsUpload = true;
                            string res = null;
                            try
                            {
                                // Upload exceptions are swallowed here, leaving res null so the
                                // failure branch below handles them.
                                res = await fileServices.UploadFile(CamRes.Path,null,false);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex);
                            }
                            if (!String.IsNullOrEmpty(res))
                            {
                                // The first character of the returned path is dropped. For
                                // example, a result "/a.jpg" gives UrlIMG "a.jpg", and IMGShow
                                // becomes the files base address followed by "a.jpg".
                                i.IMGShow = "http://files.example/website/" + res.Substring(1, res.Length - 1);
                                i.UrlIMG = res.Substring(1, res.Length - 1);
                                // On an empty upload result IsUpload is cleared so the tile can be
                                // removed; its empty UrlIMG blocks submit.
                                i.IsUpload = false;
                            }
                            else
                            {
                                // A failed tile stays in the list with an empty UrlIMG. Since
                                // IsUpload is false it can still be tapped and deleted, and
                                // GoSaveCommnand refuses to submit while it remains.
                                i.IsUpload = false;
                                await Application.Current.MainPage.DisplayAlert("Thông báo", "Tải hình lên không thành công", "Đóng");
                            }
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
        /// Same flow as TakePhoto but for a picked image. On success it shows the local file path
        /// instead of the server address, and it sends "VisibleDSMedia" before the search loop
        /// rather than inside it.
        /// </summary>
        private async void PhotoAlbum()
        {
            try
            {
                stthinh += 1;
                MediaFile CamRes = await App._common.PickPhoto();
                if (CamRes != null)
                {
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    MessagingCenter.Send("true", "VisibleDSMedia");
                    foreach (var i in DanhSachMedia)
                    {
                        if (i.PicID == stthinh)
                        {
                            i.IsUpload = true;
                            string res = null;
                            try
                            {
                                res = await fileServices.UploadFile(CamRes.Path, null,false);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex);
                            }
                            if (!String.IsNullOrEmpty(res))
                            {
                                i.IMGShow = CamRes.Path;
                                i.UrlIMG = res.Substring(1, res.Length - 1);
                                i.IsUpload = false;
                            }
                            else
                            {
                                i.IsUpload = false;
                                await Application.Current.MainPage.DisplayAlert("Thông báo", "Tải hình lên không thành công", "Đóng");
                            }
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
        /// Picks several files at once, passing "" and 5000 straight to SelectMultiFile, and
        /// uploads each under "VPTT". This path has no try/catch and shows no alert when an upload
        /// fails.
        /// </summary>
        private async void MultipleAlbum()
        {
            var fileData = await App._common.SelectMultiFile("", 5000);
            if (fileData?.Count > 0)
            {
                MessagingCenter.Send("true", "VisibleDSMedia");
                // The counters are advanced at the end of each loop body rather than in the
                // headers. For each file the inner loop scans the whole list to find the tile with
                // the current PicID.
                for (var i = 0; i < fileData.Count();)
                {
                    stthinh += 1;
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png",
                    });
                    for(var j = 0; j < DanhSachMedia.Count; )
                    {
                        if (DanhSachMedia[j].PicID == stthinh)
                        {
                            DanhSachMedia[j].IsUpload = true;
                            string res = String.Empty;
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                // On Android the upload uses the path returned by NewFilePart, and
                                // that path is cleared afterwards. On other platforms the picked
                                // path itself is uploaded and then cleared.
                                String newpart = DependencyService.Get<ISelectMultiMedia>().NewFilePart(fileData[i].Path);
                                res = await fileServices.UploadFile(newpart, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(newpart);
                            }
                            else
                            {
                                res = await fileServices.UploadFile(fileData[i].Path, "VPTT", false);
                                DependencyService.Get<ISelectMultiMedia>().ClearFiles(fileData[i].Path);

                            }
                            if (!String.IsNullOrEmpty(res))
                            {
                                DanhSachMedia[j].UrlIMG = res.Substring(1, res.Length - 1);
                                DanhSachMedia[j].IMGShow = "http://files.example/website/" + DanhSachMedia[j].UrlIMG;
                                DanhSachMedia[j].IsUpload = false;
                            }
                        }

                        j += 1;
                    }
                    i += 1;
                }
            }
        }

        public Command MediaSelect => new Command<CameraModel>(async (ItemMedia) =>
        {
            // Taps are ignored while a tile is still uploading.
            if (ItemMedia.IsUpload)
                return;
            // The index is taken before the action sheet opens, so the viewer starts at the tapped
            // tile.
            var res = DanhSachMedia.IndexOf(ItemMedia);
            var ResChon = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
            switch (ResChon)
            {
                case "Xem":
                    XemMedia(res);
                    break;
                case "Xóa":
                    XoaMedia(ItemMedia);
                    break;
                case "Hủy":
                    break;
            }

        });
        private async void XemMedia(int pos)
        {
            // Every tile gets at least "camera.png" as IMGShow, so normally no entry is skipped
            // and pos stays aligned with the viewer's list.
            NavigationParameters param = new NavigationParameters();
            List<string> _ListParam = new List<string>();
            foreach (var item in DanhSachMedia)
            {
                if (!String.IsNullOrEmpty(item?.IMGShow))
                    _ListParam.Add(item?.IMGShow);
            }
            param.Add("ImgURL", _ListParam);
            param.Add("Pos", pos);
            await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), param);
        }

        /// <summary>
        /// Matches by PicID rather than by reference. Since PicIDs are unique, at most one tile is
        /// removed. "NullMedia" is sent once the list becomes empty so the view can hide it.
        /// </summary>
        private void XoaMedia(CameraModel pic)
        {
            for (var i = 0; i < DanhSachMedia.Count; i++)
                if (DanhSachMedia[i].PicID == pic.PicID)
                {
                    DanhSachMedia.RemoveAt(i);
                    if (DanhSachMedia.Count() == 0)
                    {
                        MessagingCenter.Send("", "NullMedia");
                    }
                }
        }
        #endregion
        #region Xử lý biên bản
        /// <summary>
        ///Command Gửi thông tin xử lý biên bản
        /// </summary>
        public Command GoSaveCommnand => new Command(async () =>
        {
            try
            {
                // The loading indicator is hidden after every branch below and in the catch, so a
                // validation alert never leaves it showing.
                App._common.ShowLoading("Đang xử lý");
                string _medialist = null;
                // The checks run in order: report text first, then at least one photo, then upload
                // state. Only the first failing check is reported.
                if (String.IsNullOrEmpty(NoiDungBC))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");
                }
                else if (DanhSachMedia.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa chụp hình", "Đóng");
                }
                else if (DanhSachMedia.Any(x => x == null || x.IsUpload || String.IsNullOrEmpty(x.UrlIMG)))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Có hình chưa tải lên xong hoặc bị lỗi, vui lòng chờ hoặc xóa hình đó", "Đóng");
                }
                else
                {
                    foreach (var item in DanhSachMedia)
                    {
                        if (item != null)
                            _medialist += item.UrlIMG + '@';
                    }
                    // Sends the record id, the signed-in user's name and full name, the report
                    // text, a fixed code and the joined photo paths. A null result means the
                    // submit failed.
                    var data = await PhanAnhVPTTDb.XuLyTaiChoPAHS(_viphamid, App._appSetting.UserName, App._appSetting.FullName, NoiDungBC, "15", _medialist);
                    if (data != null)
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                        // Passes the record id so subscribers to "_itemBienBan" can update that
                        // record.
                        MessagingCenter.Send<string>(_viphamid, "_itemBienBan");

                        var _notiMessageToken = new List<string>() { data.Token };//token 
                        // The notification goes to the single token returned by the server, with
                        // the server's NoiDung as its body and "XLHS" as its type.
                        await firebaseService.PushNotifiAsync(_notiMessageToken, "Có phản hồi", data.NoiDung, _viphamid, "XLHS");
                        NavigationParameters param = new NavigationParameters();
                        // Tells the previous page to reload when it is shown again.
                        param.Add("loadPage", true);
                        await NavigationService.NavigateBackAsync(param);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa gửi được", "Đóng");
                    }
                }

                App._common.HideLoading();

            }
            catch (Exception ex)
            {
                App._common.HideLoading();
                Console.WriteLine(ex);
            }
        }
        );


        #endregion
        #region Desstroy
        public override void Destroy()
        {
            base.Destroy();
            // Removes any subscriptions this instance holds for the two message names used above,
            // so a destroyed page gets no more messages.
            MessagingCenter.Unsubscribe<string>(this, "NullMedia");
            MessagingCenter.Unsubscribe<string>(this, "VisibleDSMedia");
        }
        #endregion
    }
}
