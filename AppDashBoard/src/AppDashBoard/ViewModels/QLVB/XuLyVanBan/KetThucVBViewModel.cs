/*
 * Backs a screen that attaches files to one record and then closes it on the server. Navigation
 * parameters supply the record's id, number and date. Photos from the camera, several album files
 * or one picked file go into DanhSachMedia. Each add path follows the same steps: create a
 * placeholder, fill it, upload it with App.QLVanBanDb.UploadFileTemp, then clear IsUpload; if a
 * step throws, XoaMedia removes the placeholder. KetThucCommnand sends the upload ids together
 * with the record id and waits until every upload has finished. MessagingCenter messages
 * "VisibleDSMedia" and "NullMedia" tell the view when the list gains items or becomes empty.
 */
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.IO;
using System.Linq;
using NugetNavigation;
using System.Threading.Tasks;
using AppDashBoard.Models;
using Acr.UserDialogs;
using System.Net.NetworkInformation;
using Microsoft.AppCenter.Crashes;
using Plugin.FilePicker;

namespace AppDashBoard.ViewModels.QLVB.XuLyVanBan
{
    public class KetThucVBViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept as text from the navigation parameter and converted with Convert.ToInt32 only at
        /// submit time, so it must hold an integer string by then.
        /// </summary>
        private string VanBanID;

        /// <summary>
        /// Counter for PicID values. It is incremented before each use, so ids start at 1 and are
        /// never reused after a deletion. This keeps PicID unique within DanhSachMedia.
        /// </summary>
        private int stthinh;

        private string _soVanBan;
        public string SoVanBan
        {
            get { return _soVanBan; }
            set { SetProperty(ref _soVanBan, value); }
        }

        private string _ngayVB;
        public string NgayVB
        {
            get { return _ngayVB; }
            set { SetProperty(ref _ngayVB, value); }
        }

        public KetThucVBViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Fields are set only when the "KetThuc" key is present, and the other three keys are
            // then read as well. Without that key, the values from an earlier navigation stay in
            // place.
            if (parameters.ContainsKey("KetThuc"))
            {
                Title = parameters["KetThuc"].ToString();
                VanBanID = parameters["VanBanID"].ToString();
                SoVanBan = parameters["SoVanBan"].ToString();
                NgayVB = parameters["NgayVB"].ToString();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region xử lý hình ảnh văn bản đi
        /// <summary>
        /// Command chụp Hồ Sơ khác
        /// </summary>
        /// <value>The chup hinh bb commnand.</value>
        public Command ChupHinhBBCommnand
        {
            get
            {
                // The string argument is ignored. The list is created here lazily, and the add
                // paths after Cam assume it already exists.
                return new Command<string>(loai =>
                {
                    if (DanhSachMedia == null)
                    {
                        DanhSachMedia = new ObservableCollection<CameraModel>();
                    }
                    Cam();
                });
            }
        }

        /// <summary>
        /// Hiển thị Máy Chụp - Album - Tệp Tin
        /// </summary>
        private async void Cam()
        {
            string action = await App.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album", "Tệp tin");
            // DisplayActionSheet returns the text of the tapped button, so each case label must
            // match a button string exactly.
            switch (action)
            {
                case "Chụp hình":
                    TakePhoto();
                    break;
                case "Album":
                    MultipleAlbum();
                    break;
                case "Tệp tin":
                    SelectFile();
                    break;
                case "Hủy":
                    break;
            }
        }

        private async void TakePhoto()
        {
            int picID = 0;
            try
            {
                // The id is captured before any await so the catch block can remove this
                // placeholder. If the throw happens before this line, picID stays 0, which matches
                // no item because ids start at 1.
                picID = ++stthinh;
                MediaFile CamRes = await App._common.TakePhoto();
                if (CamRes != null)
                {
                    // The placeholder shows camera.png until the real path is assigned below.
                    DanhSachMedia.Add(new CameraModel { PicID = stthinh, IMGShow = "camera.png" });
                    foreach (CameraModel item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            MessagingCenter.Send("true", "VisibleDSMedia");
                            // While IsUpload is true, MediaSelect ignores taps on the item and
                            // KetThucCommnand refuses to submit.
                            item.IsUpload = true;
                            item.IMGShow = CamRes.Path;
                            // The photo is read twice, once for the base64 copy and once for the
                            // upload.
                            item.UrlIMG = Convert.ToBase64String(File.ReadAllBytes(CamRes.Path));
                            // The returned object's Id is what KetThucCommnand later sends to the
                            // server.
                            item.Upload_data = await App.QLVanBanDb.UploadFileTemp((Path.GetFileName(item.IMGShow)), File.ReadAllBytes(CamRes.Path));
                            item.IsUpload = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Only the item with this PicID is removed; items added earlier stay.
                XoaMedia(new CameraModel { PicID = picID });
            }
        }
        private async void MultipleAlbum()
        {
            var fileData = await App._common.SelectMultiFile("", 5000L);
            if (fileData != null && fileData.Count > 0)
            {
                MessagingCenter.Send("true", "VisibleDSMedia");
                // Every picked file gets its own PicID and its own try block. If one file fails,
                // only that item is removed and the loop moves on to the next file.
                for (int i = 0; i < fileData.Count(); i++)
                {
                    int picID = ++stthinh;
                    DanhSachMedia.Add(new CameraModel { PicID = stthinh, IMGShow = "camera.png" });
                    for (int j = 0; j < DanhSachMedia.Count; j++)
                    {
                        if (DanhSachMedia[j].PicID == stthinh)
                        {
                            try
                            {
                                DanhSachMedia[j].IsUpload = true;
                                DanhSachMedia[j].IMGShow = fileData[i].Path;
                                DanhSachMedia[j].UrlIMG = Convert.ToBase64String(File.ReadAllBytes(fileData[i].Path));
                                DanhSachMedia[j].Upload_data = await App.QLVanBanDb.UploadFileTemp((Path.GetFileName(DanhSachMedia[j].IMGShow)), File.ReadAllBytes(fileData[i].Path));
                                DanhSachMedia[j].IsUpload = false;
                            }
                            catch (Exception ex)
                            {
                                Crashes.TrackError(ex);
                                XoaMedia(new CameraModel { PicID = picID });
                            }
                        }
                    }
                }
            }
        }
        private async void SelectFile()
        {
            int picID = 0;
            try
            {
                var fileData = await CrossFilePicker.Current.PickFile(new string[] { "application/*" });
                if (fileData != null)
                {
                    MessagingCenter.Send("true", "VisibleDSMedia");
                    picID = ++stthinh;
                    DanhSachMedia.Add(new CameraModel { PicID = stthinh, IMGShow = "camera.png" });
                    for (int i = 0; i < DanhSachMedia.Count; i++)
                    {
                        if (DanhSachMedia[i].PicID == stthinh)
                        {
                            DanhSachMedia[i].IsUpload = true;
                            // For picked files, IMGShow holds an icon chosen from the file name,
                            // not the file path.
                            DanhSachMedia[i].IMGShow = App._common.GetImageByTypeFile(fileData.FileName);
                            DanhSachMedia[i].UrlIMG = Convert.ToBase64String(fileData.DataArray);
                            // A non-empty Image_DateCreate marks an item as a file rather than a
                            // photo. XemMedia leaves such items out, and MediaSelect opens them in
                            // a document viewer instead.
                            DanhSachMedia[i].Image_DateCreate = fileData.FileName;
                            // The raw bytes are kept so MediaSelect can later write the file to
                            // disk before opening it.
                            DanhSachMedia[i].Bytedata = fileData.DataArray;
                            DanhSachMedia[i].Upload_data = await App.QLVanBanDb.UploadFileTemp(DanhSachMedia[i].Image_DateCreate, DanhSachMedia[i].Bytedata);
                            DanhSachMedia[i].IsUpload = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                XoaMedia(new CameraModel { PicID = picID });
                // The placeholder is removed before the alert is awaited, so the list is already
                // updated when the message appears.
                await App.Current.MainPage.DisplayAlert("Thông Báo", "Không tải được tệp tin, vui lòng thử lại", "Đóng");
            }
        }
        #endregion


        #region Hiển thị Hình Ảnh - Xử lý hình ảnh - Thao Tác

        /// <summary>
        /// pos is an index into the list built below, which leaves out document items.
        /// </summary>
        private async void XemMedia(int pos)
        {
            NavigationParameters @params = new NavigationParameters();
            List<string> UrlIMG = new List<string>();
            if (DanhSachMedia?.Count > 0)
            {
                foreach (CameraModel item in DanhSachMedia)
                {
                    // This filter must stay identical to the one in MediaSelect so that pos points
                    // to the same item. For example, with [photo A, file B, photo C], tapping C
                    // gives pos 1 in the list [A, C].
                    if (!string.IsNullOrEmpty(item.IMGShow) && string.IsNullOrEmpty(item.Image_DateCreate))
                    {
                        UrlIMG.Add(item.IMGShow);
                    }
                }
            }

            @params.Add("ImgURL", UrlIMG);
            @params.Add("Loai", "Obj");
            @params.Add("Pos", pos);
            await NavigationService.NavigateToAsync(typeof(AppDashBoard.ViewModels.Media.MediaViewModel), @params);
        }

        private void XoaMedia(CameraModel pic)
        {
            // Only PicID is compared, so callers can pass a new CameraModel that carries nothing
            // but the id. Because ids are unique, at most one item matches.
            for (int i = 0; i < DanhSachMedia.Count; i++)
            {
                if (DanhSachMedia[i].PicID == pic.PicID)
                {
                    DanhSachMedia.RemoveAt(i);
                    if (DanhSachMedia.Count() == 0)
                    {
                        // Tells the view that the list is now empty.
                        MessagingCenter.Send("", "NullMedia");
                    }
                }
            }
        }
        #endregion

        public Command MediaSelect
        {
            get
            {
                return new Command<CameraModel>(async ItemMedia =>
                {
                    // Taps on an item that is still uploading are ignored.
                    if (ItemMedia.IsUpload)
                    {
                        return;
                    }

                    if (string.IsNullOrEmpty(ItemMedia.Image_DateCreate))
                    {
                        // Computes the position among photo items only, matching the list XemMedia
                        // builds.
                        int pos = DanhSachMedia.Where(m => !string.IsNullOrEmpty(m.IMGShow) && string.IsNullOrEmpty(m.Image_DateCreate)).ToList().IndexOf(ItemMedia);
                        string action = await App.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
                        switch (action)
                        {
                            case "Hủy":
                                break;
                            case "Xem":
                                XemMedia(pos);
                                break;
                            case "Xóa":
                                XoaMedia(ItemMedia);
                                break;
                        }
                    }
                    else
                    {
                        // A file item is written to its local path only if nothing exists there
                        // yet. An existing file with the same name is opened as it is.
                        string filepath = App._common.GetPathFile(ItemMedia.Image_DateCreate);
                        if (!File.Exists(filepath))
                        {
                            File.WriteAllBytes(filepath, ItemMedia.Bytedata);
                        }
                        // The file is opened in the platform document viewer reached through
                        // App._dependency.
                        App._dependency.DocumentViewer().ShowDocumentFile(filepath);
                    }

                });
            }
        }

        #region Hình ảnh
        private ObservableCollection<CameraModel> _danhSachMedia;
        /// <summary>
        /// Gets or sets the danh sach media.
        /// </summary>
        /// <value>The danh sach media.</value>
        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }
        #endregion

        #region Lấy hồ sơ Khác

        /// <summary>
        /// Gets the ke thuc commnand.
        /// </summary>
        /// <value>The ke thuc commnand.</value>
        public Command KetThucCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    // The IsBusy flag stops a second tap from submitting twice. Every exit path
                    // below resets IsBusy and hides the loading indicator.
                    if (IsBusy)
                    {
                        return;
                    }

                    IsBusy = true;
                    App._common.ShowLoading("Đang tải dữ liệu");
                    List<File_UploadTemp> dsUploadTemp = new List<File_UploadTemp>();
                    if (DanhSachMedia?.Count > 0)
                    {
                        // Submission waits until no item is uploading and every item has upload
                        // data. An item whose upload returned null also blocks submission here.
                        if (DanhSachMedia.Any(m => m.IsUpload || m.Upload_data == null))
                        {
                            App._common.HideLoading();
                            await App.Current.MainPage.DisplayAlert("Thông Báo", "Vui lòng chờ tải tệp tin xong", "Đóng");
                            IsBusy = false;
                            return;
                        }
                        // Only the temporary upload ids are sent; the base64 data and bytes stay
                        // on the device.
                        foreach (var listHSKhac in DanhSachMedia)
                        {
                            dsUploadTemp.Add(new File_UploadTemp
                            {
                                fileTempId = listHSKhac.Upload_data.Id
                            });
                        }
                    }
                    else
                    {
                        // At least one attachment is required before the record can be closed.
                        await App.Current.MainPage.DisplayAlert("Thông Báo", "Vui lòng thực hiện chụp hình văn bản", "Đóng");
                        App._common.HideLoading();
                        IsBusy = false;
                        return;
                    }

                    // The id string is converted to an integer here. A true result means the
                    // server accepted the close request.
                    if (await App.QLVanBanDb.KetThucVanBan(Convert.ToInt32(VanBanID), dsUploadTemp))
                    {
                        App._common.ToastScroll("Đã kết thúc văn bản", 2, 3, Interfaces.StyleToast.SUCCESS, "#00C853");
                        INavigationParameters parameters = new NavigationParameters();
                        // "Sent" set to true tells the previous page that the close succeeded.
                        parameters.Add("Sent", true);
                        await NavigationService.NavigateBackAsync(parameters);
                        App._common.HideLoading();
                    }
                    else
                    {
                        App._common.HideLoading();
                        await App.Current.MainPage.DisplayAlert("Thông Báo", "Chưa xử lý kết thúc văn bản được vào lúc này!. vui lòng thử lại sau", "Đồng ý");
                    }
                    // Reached after both the success and the failure branch, so the command can be
                    // run again.
                    IsBusy = false;
                });
            }
        }
        #endregion
    }
}
