/*
 * Backs the page that forwards an incoming document to people and departments: the user picks main
 * and secondary handlers on a picker page, attaches photos, album images or files, enters content
 * and a day count, then sends. Selections come back through the Return branch of OnNavigationAsync
 * and are kept twice: as comma-joined names for display and as id lists for the request. Every
 * attachment is first added as a placeholder in DanhSachMedia, then uploaded at once to temporary
 * storage, and the returned Upload_data is what the forward later sends. The "Chuyen" navigation
 * must set CongViecID before SoNgay is edited, and ChupHinhBBCommnand creates DanhSachMedia, which
 * the add methods need.
 */
using Acr.UserDialogs;
using AppDashBoard.Models;
using Microsoft.AppCenter.Crashes;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.QLVB.XuLyVanBan
{
    public class VanBanDen_ChuyenViewModel : ViewModelBase
    {
        /// <summary>
        /// Read from the "CongViecID" parameter; Get_HXL sends it as is, and the forward command
        /// passes it through Convert.ToInt32, so it has to hold digits by then.
        /// </summary>
        string CongViecID;
        /// <summary>
        /// Set from the "VanBanID" parameter when the page opens for a forward.
        /// </summary>
        string VanBanID;
        private bool _isXuLyChuyen;
        private string _noiDungC;
        private string _soNgay;
        private string _soVanBan;
        private string _ngayVB;
        /// <summary>
        /// Holds the last user list returned by the picker; it is rebuilt into the id lists below
        /// on every return.
        /// </summary>
        List<Model_XLChinh_Phu> lstParams;
        /// <summary>
        /// User ids for main and secondary handling; both use Model_XLChinh, and the xuLyChinh flag
        /// tells them apart in the request.
        /// </summary>
        List<Model_XLChinh> _xlChinh;
        List<Model_XLChinh> _xlPhu;

        /// <summary>
        /// Department counterparts of the user lists, filled from the "LstPBSelect" return value.
        /// </summary>
        List<Model_PB_XLChinh_Phu> lstPBParams;
        List<Model_PB_XLChinh> _pbXlChinh;
        List<Model_PB_XLChinh> _pbXlPhu;
        /// <summary>
        /// Display strings built by appending each name plus a comma, so picking A and B gives
        /// "A,B,".
        /// </summary>
        private string _lstXuLyChinh;

        private string _pblstXuLyChinh;
        private string _lstXuLyPhu;
        private string _pblstXuLyPhu;
        public bool IsXuLyChuyen
        {
            get { return _isXuLyChuyen; }
            set { SetProperty(ref _isXuLyChuyen, value); }
        }
        public string NoiDungC
        {
            get { return _noiDungC; }
            set { SetProperty(ref _noiDungC, value); }
        }
        public string SoNgay
        {
            get { return _soNgay; }
            set
            {
                // Each non-empty value starts a deadline request; for "5" it asks
                // TinhHanXL(CongViecID, "5"), and NgayXL changes only when the reply arrives,
                // after the setter has already returned.
                SetProperty(ref _soNgay, value);
                if (!string.IsNullOrEmpty(value))
                {

                    Get_HXL(CongViecID, value);
                }
            }
        }

        public string SoVanBan
        {
            get { return _soVanBan; }
            set { SetProperty(ref _soVanBan, value); }
        }
        public string NgayVB
        {
            get { return _ngayVB; }
            set { SetProperty(ref _ngayVB, value); }
        }
        public string LstXuLyChinh
        {
            get { return _lstXuLyChinh; }
            set
            {
                this.SetProperty(ref _lstXuLyChinh, value);
            }
        }
        public string PBLstXuLyChinh
        {
            get { return _pblstXuLyChinh; }
            set
            {
                this.SetProperty(ref _pblstXuLyChinh, value);
            }
        }
        public string LstXuLyPhu
        {
            get { return _lstXuLyPhu; }
            set
            {
                this.SetProperty(ref _lstXuLyPhu, value);
            }
        }
        public string PBLstXuLyPhu
        {
            get { return _pblstXuLyPhu; }
            set
            {
                this.SetProperty(ref _pblstXuLyPhu, value);
            }
        }
        /// <summary>
        /// Starts at today's date, which is also the earliest date the forward command accepts.
        /// </summary>
        private DateTime _ngayXL = DateTime.Now.Date;
        public DateTime NgayXL
        {
            get { return _ngayXL; }
            set
            {
                this.SetProperty(ref _ngayXL, value);

            }
        }

        public VanBanDen_ChuyenViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Placeholder labels shown until the picker returns; the lists are created here so
            // Clear, Add, Count and the copies in the forward command never meet null.
            LstXuLyChinh = "Xử lý chính";
            LstXuLyPhu = "Xử lý phụ";
            _xlChinh = new List<Model_XLChinh>();
            _xlPhu = new List<Model_XLChinh>();
            _pbXlChinh = new List<Model_PB_XLChinh>();
            _pbXlPhu = new List<Model_PB_XLChinh>();
        }
        /// <summary>
        /// Asks the server for the deadline and expects it as day/month/year text, parsed with the
        /// invariant culture; an empty reply leaves NgayXL unchanged, while text in another shape
        /// makes ParseExact throw.
        /// </summary>
        private async void Get_HXL(string congviecID, string soNgay)
        {
            string res = await App.QLVanBanDb.TinhHanXL(congviecID, soNgay);
            if (!string.IsNullOrEmpty(res))
            {
                CultureInfo provider = CultureInfo.InvariantCulture;
                NgayXL = DateTime.ParseExact(res, "dd/MM/yyyy", provider);
            }
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Two entry paths: a return from the picker rebuilds the selections, and a forward
            // navigation carrying "Chuyen" loads the document's identity.
            if (navigationType == NavigationType.Return)
            {
                if (parameters.ContainsKey("LstSelect"))
                {
                    if (parameters.ContainsKey("IsChinh"))
                    {
                        // When IsChinh is present, only the named group is emptied first, so a new
                        // selection replaces that group instead of adding to it.
                        if ((bool)parameters["IsChinh"])
                        {
                            LstXuLyChinh = "";
                            _xlChinh.Clear();
                            PBLstXuLyChinh = "";
                            _pbXlChinh.Clear();
                        }
                        else
                        {
                            LstXuLyPhu = "";
                            _xlPhu.Clear();
                            PBLstXuLyPhu = "";
                            _pbXlPhu.Clear();
                        }
                    }

                    // Requires the picker to return a List<Model_XLChinh_Phu>; each item is then
                    // sorted by its own IsXuLyChinh flag, not by the IsChinh key.
                    lstParams = (List<Model_XLChinh_Phu>)parameters["LstSelect"];
                    foreach (var item in lstParams)
                    {
                        if (item.IsXuLyChinh)
                        {
                            LstXuLyChinh += item.FullName + ",";
                            _xlChinh.Add(new Model_XLChinh()
                            {
                                nguoiNhanId = item.UserID,
                                xuLyChinh = true
                            });
                        }
                        else
                        {
                            LstXuLyPhu += item.FullName + ",";
                            _xlPhu.Add(new Model_XLChinh()
                            {
                                nguoiNhanId = item.UserID,
                                xuLyChinh = false
                            });
                        }
                    }
                    // Read whenever "LstSelect" is present, so both keys must come back together
                    // as lists.
                    lstPBParams = (List<Model_PB_XLChinh_Phu>)parameters["LstPBSelect"];
                    foreach (var item in lstPBParams)
                    {
                        if (item.IsXuLyChinh)
                        {
                            PBLstXuLyChinh += item.TenPhongBan + ",";
                            _pbXlChinh.Add(new Model_PB_XLChinh()
                            {
                                phongBanNhanId = item.PhongBanId,
                                xuLyChinh = true
                            });
                        }
                        else
                        {
                            PBLstXuLyPhu += item.TenPhongBan + ",";
                            _pbXlPhu.Add(new Model_PB_XLChinh()
                            {
                                phongBanNhanId = item.PhongBanId,
                                xuLyChinh = false
                            });
                        }
                    }
                }


                return base.OnNavigationAsync(parameters, navigationType);
            }

            if (parameters.ContainsKey("Chuyen"))
            {
                // Every value is read as text; NgayVB is kept as a string and only shown, while
                // NgayXL is the date that gets sent.
                this.Title = parameters["Chuyen"].ToString();
                this.VanBanID = parameters["VanBanID"].ToString();
                this.CongViecID = parameters["CongViecID"].ToString();
                this.IsXuLyChuyen = true;
                this.SoVanBan = parameters["SoVanBan"].ToString();
                this.NgayVB = parameters["NgayVB"].ToString();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Counter that gives each attachment its PicID; it only grows, starting at 1, so removed
        /// items never share an id with later ones.
        /// </summary>
        private int stthinh;
        public Command ChupHinhBBCommnand
        {
            get
            {
                return new Command<string>(loai =>
                {
                    // The collection is created on first use here, before Cam hands off to a
                    // source that calls DanhSachMedia.Add.
                    if (DanhSachMedia == null)
                    {
                        DanhSachMedia = new ObservableCollection<CameraModel>();
                    }
                    Cam();
                });
            }
        }
        public Command MediaSelect
        {
            get
            {
                return new Command<CameraModel>(async ItemMedia =>
                {
                    // Taps on an item still uploading are ignored.
                    if (ItemMedia.IsUpload)
                    {
                        return;
                    }
                    var pos = DanhSachMedia.IndexOf(ItemMedia);
                    var result = await App.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
                    switch (result)
                    {
                        case "Xem":
                            // An empty Image_DateCreate marks a camera or album image, which opens
                            // in the image viewer; picked documents carry their file name there
                            // instead.
                            if (string.IsNullOrEmpty(ItemMedia.Image_DateCreate))
                            {
                                XemMedia(pos);
                                break;
                            }
                            else
                            {
                                string pathToNewFile = App._common.GetPathFile(ItemMedia.Image_DateCreate);
                                // The stored bytes are written to a local file only once, and
                                // later views reuse the existing file.
                                if (!File.Exists(pathToNewFile))
                                {
                                    File.WriteAllBytes(pathToNewFile, ItemMedia.Bytedata);
                                }
                                App._dependency.DocumentViewer().ShowDocumentFile(pathToNewFile);
                            }

                            break;
                        case "Xóa":
                            XoaMedia(ItemMedia);
                            break;
                        case "Hủy"://nothing
                            break;
                        default://nothing
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Lets the user choose camera, album or file picker; each handler is async void, so Cam
        /// returns before any upload finishes.
        /// </summary>
        private async void Cam()
        {
            var result = await App.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album", "Tệp tin");
            switch (result)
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
        ObservableCollection<CameraModel> _danhSachMedia;
        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get { return _danhSachMedia; }
            set { SetProperty(ref _danhSachMedia, value); }
        }

        /// <summary>
        /// Adds a placeholder with the camera icon, then finds it by PicID and swaps in the photo
        /// path, a Base64 copy and the upload result; IsUpload is true during the upload so
        /// MediaSelect ignores the item.
        /// </summary>
        private async void TakePhoto()
        {
            int picId = 0;
            try
            {
                stthinh += 1;
                // The id is kept in a local before any await so the catch block can find this
                // photo's placeholder.
                picId = stthinh;
                var CamRes = await App._common.TakePhoto();
                if (CamRes != null)
                {
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png"
                    });

                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            MessagingCenter.Send("true", "VisibleDSMedia");
                            item.IsUpload = true;

                            item.IMGShow = CamRes.Path;
                            item.UrlIMG = Convert.ToBase64String(File.ReadAllBytes(CamRes.Path));
                            // The upload is sent under the photo's file name; its result is the
                            // temporary id the forward command later requires.
                            item.Upload_data = await App.QLVanBanDb
                                .UploadFileTemp(Path.GetFileName(item.IMGShow), File.ReadAllBytes(CamRes.Path));
                            item.IsUpload = false;
                        }
                    }


                    return;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                // A failed capture or upload removes the placeholder only if it got no
                // Upload_data, then tells the user.
                await UploadFailed(picId);
            }
        }
        private async void MultipleAlbum()
        {
            int picId = 0;
            try
            {
                // Files are handled one at a time: each gets its own placeholder and its upload is
                // awaited before the next one starts.
                var fileData = await App._common.SelectMultiFile("", 5000);
                if (fileData?.Count > 0)
                {
                    MessagingCenter.Send("true", "VisibleDSMedia");
                    for (int j = 0; j < fileData.Count(); j++)
                    {
                        stthinh += 1;
                        // picId follows the file being processed, so a failure on the third file
                        // removes only the third placeholder, and the two already uploaded stay.
                        picId = stthinh;
                        DanhSachMedia.Add(new CameraModel()
                        {
                            PicID = stthinh,
                            IMGShow = "camera.png"
                        });
                        for (int i = 0; i < DanhSachMedia.Count; i++)
                        {
                            if (DanhSachMedia[i].PicID == stthinh)
                            {
                                DanhSachMedia[i].IsUpload = true;
                                DanhSachMedia[i].IMGShow = fileData[j].Path;
                                DanhSachMedia[i].UrlIMG = Convert.ToBase64String(File.ReadAllBytes(fileData[j].Path));
                                DanhSachMedia[i].Upload_data = await App.QLVanBanDb.
                                    UploadFileTemp(Path.GetFileName(DanhSachMedia[i].IMGShow),
                                    File.ReadAllBytes(fileData[j].Path));
                                DanhSachMedia[i].IsUpload = false;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
                await UploadFailed(picId);
            }
        }
        /// <summary>Removes the placeholder of picId whose upload failed and tells the user.</summary>
        private async Task UploadFailed(int picId)
        {
            var failed = DanhSachMedia?.FirstOrDefault(m => m.PicID == picId && m.Upload_data == null);
            if (failed != null)
            {
                XoaMedia(failed);
            }
            await App.Current.MainPage.DisplayAlert("Thông Báo", "Không tải được tệp lên, vui lòng thử lại", "Đóng");
        }
        private async void XemMedia(int pos)
        {
            NavigationParameters navParams = new NavigationParameters();
            List<string> lstimgURL = new List<string>();
            if (DanhSachMedia?.Count > 0)
            {
                foreach (var item in DanhSachMedia)
                {
                    // Only camera and album images are passed to the viewer; picked documents are
                    // skipped, so pos is shifted down by the documents that precede the tapped
                    // image.
                    if (!string.IsNullOrEmpty(item.IMGShow) && string.IsNullOrEmpty(item.Image_DateCreate))
                    {
                        lstimgURL.Add(item.IMGShow);
                    }
                }
            }

            navParams.Add("ImgURL", lstimgURL);
            navParams.Add("Loai", "Obj");
            // For the list [document, image1, image2] with image2 tapped at pos 2, the viewer gets
            // [image1, image2] and Pos is 1, the number of images among the first two items.
            navParams.Add("Pos", DanhSachMedia.Take(pos).Count(m => !string.IsNullOrEmpty(m.IMGShow) && string.IsNullOrEmpty(m.Image_DateCreate)));

            await NavigationService.NavigateToAsync(typeof(AppDashBoard.ViewModels.Media.MediaViewModel), navParams);
        }
        /// <summary>
        /// Matches by PicID, not by reference, and sends "NullMedia" once the list becomes empty so
        /// the view can react.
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
        private async void SelectFile()
        {
            int picId = 0;
            try
            {
                // The filter asks the picker for MIME types under application/.
                FileData fileData = await CrossFilePicker.Current.PickFile(new string[] { "application/*" });
                if (fileData != null)
                {
                    MessagingCenter.Send("true", "VisibleDSMedia");
                    stthinh += 1;
                    picId = stthinh;
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png"
                    });
                    for (int i = 0; i < DanhSachMedia.Count; i++)
                    {
                        if (DanhSachMedia[i].PicID == stthinh)
                        {
                            DanhSachMedia[i].IsUpload = true;
                            // A document shows an icon chosen from its file name; the name goes
                            // into Image_DateCreate, which marks it as a document in MediaSelect
                            // and XemMedia, and the bytes are kept for local viewing.
                            DanhSachMedia[i].IMGShow = App._common.GetImageByTypeFile(fileData.FileName);
                            DanhSachMedia[i].UrlIMG = Convert.ToBase64String(fileData.DataArray);
                            DanhSachMedia[i].Image_DateCreate = fileData.FileName;
                            DanhSachMedia[i].Bytedata = fileData.DataArray;
                            DanhSachMedia[i].Upload_data = await App.QLVanBanDb
                                .UploadFileTemp(DanhSachMedia[i].Image_DateCreate, DanhSachMedia[i].Bytedata);
                            DanhSachMedia[i].IsUpload = false;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
                await UploadFailed(picId);
            }
        }


        public Command ChuyenVBCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    // IsBusy blocks a second tap while a send is running; every exit below resets
                    // it and hides the loading mask.
                    if (IsBusy == true)
                        return;
                    IsBusy = true;
                    //lay ds token file
                    App._common.ShowLoading("Đang tải dữ liệu", MaskType.Black);
                    List<File_UploadTemp> lstupload = new List<File_UploadTemp>();
                    if (DanhSachMedia?.Count > 0)
                    {
                        // Each attachment contributes its temporary upload id; an item whose
                        // upload has not finished or failed has no Upload_data and stops the forward.
                        foreach (var item in DanhSachMedia)
                        {
                            if (item.Upload_data == null)
                            {
                                await App.Current.MainPage.DisplayAlert("Thông Báo", "Vui lòng chờ tệp đính kèm tải lên xong", "Đóng");
                                App._common.HideLoading();
                                IsBusy = false;
                                return;
                            }
                            lstupload.Add(new File_UploadTemp()
                            {
                                fileTempId = item.Upload_data.Id
                            });
                        }
                    }
                    else
                    {
                        // At least one attachment is required before the forward can go on.
                        await App.Current.MainPage.DisplayAlert("Thông Báo", "Vui lòng thực hiện chụp hình văn bản", "Đóng");
                        App._common.HideLoading();
                        IsBusy = false;
                        return;
                    }
                    if (string.IsNullOrEmpty(NoiDungC))
                    {
                        await App.Current.MainPage.DisplayAlert("Thông Báo", "Vui lòng nhập nội dung chuyển", "Đóng");
                        App._common.HideLoading();
                        IsBusy = false;
                        return;
                    }
                    // Passes when either a person or a department is chosen for main handling.
                    if ((_xlChinh?.Count <= 0) && (_pbXlChinh?.Count <= 0))
                    {
                        await App.Current.MainPage.DisplayAlert("Thông Báo", "Vui lòng chọn người/đơn vị chuyển chính", "Đóng");
                        App._common.HideLoading();
                        IsBusy = false;
                        return;
                    }

                    // Copies are used so that adding the secondary ids does not change the stored
                    // selections, which GoDSUserCommand hands back to the picker.
                    List<Model_XLChinh> lstXuLy = new List<Model_XLChinh>(_xlChinh);
                    List<Model_PB_XLChinh> lstPBXuLy = new List<Model_PB_XLChinh>(_pbXlChinh);
                    if (_xlPhu?.Count > 0 || _pbXlPhu?.Count > 0)
                    {
                        lstXuLy.AddRange(_xlPhu);
                        lstPBXuLy.AddRange(_pbXlPhu);
                    }
                    // Only the date parts are compared, so a deadline of today passes.
                    if (NgayXL.Date < DateTime.Now.Date)
                    {
                        await App.Current.MainPage.DisplayAlert("Thông Báo", "Ngày xử lý phải lớn hơn hoặc bằng ngày hiện tại", "Đóng");
                        App._common.HideLoading();
                        IsBusy = false;
                        return;
                    }

                    // The deadline goes out as milliseconds since 1970 from DateTimeToUnix, with
                    // every id list and temporary file id collected above.
                    if (await App.QLVanBanDb.ChuyenVanBan(Convert.ToInt32(CongViecID)
                        , DateTimeToUnix(NgayXL.Date), NoiDungC, lstXuLy, lstPBXuLy, lstupload))
                    {
                        await App.Current.MainPage.DisplayAlert("Thông Báo", "Đã chuyển thành công", "Đồng ý");
                        NavigationParameters navParam = new NavigationParameters();
                        // The "Sent" flag tells the previous page that the forward went through.
                        navParam.Add("Sent", true);
                        await NavigationService.NavigateBackAsync(navParam);
                        App._common.HideLoading();
                    }
                    else
                    {
                        App._common.HideLoading();
                        await App.Current.MainPage.DisplayAlert("Thông Báo", "Chưa chuyển văn bản được vào lúc này!. vui lòng thử lại sau", "Đồng ý");
                    }


                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Subtracts midnight on the first day of 1970 and truncates to whole milliseconds, with no
        /// time-zone conversion; one day later gives 86,400,000.
        /// </summary>
        public long DateTimeToUnix(System.DateTime MyDateTime)
        {
            var timeSpan = (MyDateTime - new DateTime(1970, 1, 1, 0, 0, 0));

            return (long)timeSpan.TotalMilliseconds;
        }

        public Command GoDSUserCommand
        {
            get
            {
                return new Command<string>(async (loaixl) =>
                {
                    NavigationParameters navParams = new NavigationParameters();
                    // "XLC" opens the picker with the main selections; any other value opens it
                    // with the secondary ones, and IsChinh names the group that the Return branch
                    // of OnNavigationAsync clears.
                    if (loaixl == "XLC")
                    {
                        navParams.Add("lstUser", _xlChinh);
                        navParams.Add("lstPhongBan", _pbXlChinh);
                        navParams.Add("IsChinh", true);
                        await NavigationService.NavigateToAsync(typeof(AppDashBoard.ViewModels.QLVB.XuLyVanBan.DanhSachUserViewModel), navParams);
                    }
                    else
                    {
                        navParams.Add("lstUser", _xlPhu);
                        navParams.Add("lstPhongBan", _pbXlPhu);
                        navParams.Add("IsChinh", false);
                        await NavigationService.NavigateToAsync(typeof(AppDashBoard.ViewModels.QLVB.XuLyVanBan.DanhSachUserViewModel), navParams);
                    }

                });
            }
        }
    }
}
