/*
 * Three view models back the pages for acting on one record, chosen by the "ViPhamID" navigation
 * parameter: one transfers it to a selected unit, one sends a reply text, and one prepares and
 * submits a report with a reserved number and uploaded photos. Each reads its record id in
 * OnNavigationAsync, so that call must come before any command runs. Each calls static
 * PhanAnhVPTTDb methods and guards re-entry with IsBusy. After a successful submit, each sends a
 * MessagingCenter message whose sender is the record id, shows an alert and navigates back.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Services.Firebase;
using AppDashBoard.Services.Files;
using AppDashBoard.Interfaces;
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.Models.Main;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.XuLy
{
    /// <summary>
    /// Transfer form. OnNavigationAsync loads the unit list and stores the record id and ChuyenVP
    /// flag. The user picks a unit through SelectPhuong and may pick a VP_DM_LinhVuc through
    /// SelectLinhVuc. After entering NoiDungChuyen, the user runs ChuyenCommnand, which sends
    /// everything in one ChuyenViPham call.
    /// </summary>
    public class LapBienBanChuyenViewModel : ViewModelBase
    {
        private readonly IFirebaseService firebaseService;
        /// <summary>
        /// Bound list of selectable units. It stays null until GetPhuong receives a non-empty
        /// result.
        /// </summary>
        private ObservableCollection<ListDonVi> _dmPhuongs;

        private ListDonVi _phuongItem;
        private string _noiDungChuyen;
        private List<VP_DM_LinhVuc> _VP_DM_LinhVuc;
        /// <summary>
        /// Copied from the navigation parameters and passed unchanged by ChuyenCommnand to Chuyen,
        /// where _chuyenvp picks the message key.
        /// </summary>
        private string _viphamid;
        private string _chuyenvp;

        public ObservableCollection<ListDonVi> DmPhuongs
        {
            get { return _dmPhuongs; }
            set { SetProperty(ref _dmPhuongs, value); }
        }

        public ListDonVi PhuongItem
        {
            get { return _phuongItem; }
            set { SetProperty(ref _phuongItem, value); }
        }

        public string NoiDungChuyen
        {
            get { return _noiDungChuyen; }
            set { SetProperty(ref _noiDungChuyen, value); }
        }

        public List<VP_DM_LinhVuc> VP_DM_LinhVuc
        {
            get => _VP_DM_LinhVuc;
            set => SetProperty(ref _VP_DM_LinhVuc, value);
        }
        private bool _isChiTiet;

        public bool IsHanhViKhac {
            get => _isHanhViKhac;
            set => SetProperty(ref _isHanhViKhac, value);
        }
        private bool _isHanhViKhac;

        /// <summary>
        /// Starts as an empty instance, so the reference Chuyen reads is non-null before any
        /// selection is made. SelectLinhVuc replaces it.
        /// </summary>
        VP_DM_LinhVuc _linhVucItem = new VP_DM_LinhVuc();
        public LapBienBanChuyenViewModel(INavigationService navigationService,IFirebaseService firebaseService) : base(navigationService)
        {
            this.firebaseService = firebaseService;
        }


        /// <summary>
        /// Every get builds a new Command. A null parameter is ignored, so clearing the picker
        /// keeps the previously chosen PhuongItem.
        /// </summary>
        public Command SelectPhuong
        {
            get
            {
                return new Command<ListDonVi>(item =>
                {
                    if (item == null)
                        return;
                    PhuongItem = item; });
            }
        }
        /// <summary>
        /// Writes only the private field, so no property change is raised. The value matters only
        /// when Chuyen builds its request.
        /// </summary>
        public Command SelectLinhVuc
        {
            get
            {
                return new Command<VP_DM_LinhVuc>(item =>
                {
                    if (item == null)
                        return;
                    _linhVucItem = item; });
            }
        }


        /// <summary>
        /// Chuyen is async void, so the command returns before the request finishes. Only IsBusy,
        /// set inside Chuyen, blocks a second tap.
        /// </summary>
        public Command ChuyenCommnand => new Command(() =>
        {
            Chuyen(_viphamid, _chuyenvp);


        });

        /// <summary>
        /// GetPhuong starts without being awaited, so the unit list can arrive after navigation
        /// completes. ChuyenVP is read only when ViPhamID is present. IsChiTiet is unboxed
        /// directly, so it has to be passed as a bool.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            GetPhuong();
            if (parameters.ContainsKey("ViPhamID"))
            {
                _viphamid = parameters["ViPhamID"].ToString();
                _chuyenvp = parameters["ChuyenVP"].ToString();
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)parameters["IsChiTiet"];

                }

            }


            return base.OnNavigationAsync(parameters, navigationType);
        }



        /// <summary>
        /// Requests the unit list with the argument "0". Exceptions are written to the console and
        /// never reach OnNavigationAsync, because this method is async void.
        /// </summary>
        private async void GetPhuong()
        {
            try
            {
                var data = await PhanAnhVPTTDb.GetDMPhuong_DonVi("0");
                // The lifted comparison is false both for a null result and for zero items, so in
                // either case the previous DmPhuongs stays.
                if (data?.Count > 0)
                {
                    DmPhuongs =  new ObservableCollection<ListDonVi>(data);

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);

            }

        }




        /// <summary>
        /// The unit is validated before the content, so when both are missing only the unit alert
        /// appears. A non-empty result counts as success. Any other result shows a failure alert
        /// and keeps the page open, so the user can retry.
        /// </summary>
        private async  void Chuyen(string viphamid, string _chuyenqd)
        {
            if (IsBusy)
                return;
            IsBusy = true;

try
{
    App._common.ShowLoading("Đang xử lý");
            if (PhuongItem == null)
            {
                await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa chọn đơn vị chuyển", "Đóng");
            }
            else if (NoiDungChuyen == null)
            {
                await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa nhập nội dung", "Đóng");

            }
            else
            {
                // The arguments are, in order: record id, user name, full name, user unit id,
                // flag, target unit ID, content, field name and field id.
                var kq = await PhanAnhVPTTDb.ChuyenViPham(viphamid, App._appSetting.UserName,App._appSetting.FullName, App._appSetting.DonViID.ToString(), _chuyenqd, PhuongItem.ID.ToString(), NoiDungChuyen,_linhVucItem.TenLinhVuc,_linhVucItem.LinhVucID.ToString());
                if (kq?.Count > 0)
                {
                    // Only the exact string "false" sends "_itemBienBan". Any other value, "False"
                    // included, sends "_itemQuyetDinh".
                    if (_chuyenqd == "false")
                    {
                        MessagingCenter.Send<string>(_viphamid, "_itemBienBan");
                    }
                    else
                    {
                        MessagingCenter.Send<string>(_viphamid, "_itemQuyetDinh");
                    }
                    App._common.HideLoading();
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                    await NavigationService.NavigateBackAsync();
                }
                else
                {
                    App._common.HideLoading();
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin không thành công", "Đóng");
                }



            }

            // Runs after every branch, so the loading indicator is also hidden on the two
            // validation paths, which have no earlier hide call.
            App._common.HideLoading();

}
catch (Exception e)
{
    App._common.HideLoading();
    
}
            // Also reached after the catch, because the exception is swallowed, so a failed
            // request still clears IsBusy.
            IsBusy = false;

        }
    }

    /// <summary>
    /// Reply form. OnNavigationAsync stores the record id, and GuiPhanHoiCommnand sends NoiDungPH
    /// with the current user name and full name through LapBBPhanHon.
    /// </summary>
    public class LapBienBanPhanHoiViewModel : ViewModelBase
    {
        private string _noiDungPH;
        private string _viphamid;
        private bool _isChiTiet;
        public string NoiDungPH
        {
            get { return _noiDungPH; }
            set { SetProperty(ref _noiDungPH, value); }
        }




        public LapBienBanPhanHoiViewModel(INavigationService navigationService) : base(navigationService)
        {
        }



        /// <summary>
        /// Only a null NoiDungPH is rejected. On success it broadcasts "_itemBienBan" with the
        /// record id, shows an alert and navigates back. IsBusy is cleared after the catch, so an
        /// exception does not lock the command.
        /// </summary>
        public Command GuiPhanHoiCommnand => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                App._common.ShowLoading("Đang xử lý");
                if (NoiDungPH == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa nhập nội dung", "Đóng");

                }
                else
                {
                    var kq = await PhanAnhVPTTDb.LapBBPhanHon(_viphamid, NoiDungPH, App._appSetting.UserName, App._appSetting.FullName);
                    // A null or empty reply string counts as failure. No alert is shown in that
                    // case; only the loading indicator is hidden and the page stays open.
                    if (!string.IsNullOrEmpty(kq))
                    {

                        MessagingCenter.Send<string>(_viphamid, "_itemBienBan");
                        App._common.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");

                        await NavigationService.NavigateBackAsync();
                    }
                    App._common.HideLoading();

                }

                App._common.HideLoading();
            }
            catch (Exception e)
            {
                App._common.HideLoading();
            }

            IsBusy = false;

        });



        /// <summary>
        /// ViPhamID is required before IsChiTiet is read, and IsChiTiet has to be a boxed bool for
        /// the cast to succeed.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("ViPhamID"))
            {
                _viphamid = parameters["ViPhamID"].ToString();
                if (parameters.ContainsKey("IsChiTiet"))
                {
                    _isChiTiet = (bool)parameters["IsChiTiet"];

                }

            }


            return base.OnNavigationAsync(parameters, navigationType);
        }
    }
    /// <summary>
    /// Report form. Forward navigation loads ChitietVP. LaySBBCommand reserves a report number, and
    /// ChupHinhBBCommnand adds photos that upload into DanhSachMedia. GuiTinCommnand submits the
    /// report. DongYHuy cancels the number with a reason, and Destroy releases it when the page
    /// closes without a submit.
    /// </summary>
    public class LapBienBanViewModel : ViewModelBase
    {

        private readonly IFileServices fileServices;
        private readonly IFirebaseService firebaseService;

        private bool _isSoBB;
        private string _lyDoHuy;
        /// <summary>
        /// Set only after a successful submit. Destroy reads it to decide whether the reserved
        /// number must be released.
        /// </summary>
        private bool _daXuLy;
        private bool _isChiTiet;
        private ViPhamDetail _chitietVP;
        private bool _isQuanTam;
     


        /// <summary>
        /// True once LaySBBCommand has reserved a number, and false again after DongYHuy cancels
        /// it.
        /// </summary>
        public bool IsSoBB
        {
            get => _isSoBB;
            set => SetProperty(ref _isSoBB, value);
        }

        public string LyDoHuy
        {
            get => _lyDoHuy;
            set => SetProperty(ref _lyDoHuy, value);
        }

        public ViPhamDetail ChitietVP
        {
            get => _chitietVP;
            set => SetProperty(ref _chitietVP, value);
        }

        public LapBienBanViewModel(INavigationService navigationService,IFileServices fileServices, IFirebaseService firebaseService) : base(navigationService)
        {

            // Created here so the photo methods can Add without a null check. DongYHuy sets it to
            // null, and ChupHinhBBCommnand recreates it before the next photo.
            DanhSachMedia = new ObservableCollection<CameraModel>();
            this.fileServices = fileServices;
            this.firebaseService = firebaseService;
        }



        /// <summary>
        /// Only a Forward navigation loads the record. Any other navigation type leaves the loaded
        /// detail and the photo list as they are.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
                if (parameters.ContainsKey("ViPhamID"))
                {
                    GetChiTietVP(parameters["ViPhamID"].ToString());
                    if (parameters.ContainsKey("IsChiTiet"))
                    {

                        // IsChiTiet is skipped when its value is null or renders as an empty
                        // string, and otherwise unboxed as a bool.
                        if (!string.IsNullOrEmpty(parameters["IsChiTiet"]?.ToString()))
                        {
                            _isChiTiet = (bool)parameters["IsChiTiet"];
                        }

                    }


                }

            return base.OnNavigationAsync(parameters, navigationType);
        }


        private string _destFile = string.Empty;


        /// <summary>
        /// Asks for the detail with a null second argument and uses the first row. A non-null but
        /// empty result makes FirstOrDefault return null, so ChitietVP becomes null. A null result
        /// leaves ChitietVP unchanged. OnNavigationAsync does not await this method, so commands
        /// can run before the detail arrives.
        /// </summary>
        private async void GetChiTietVP(string viphamID)
        {
            try
            {
                ViPhamDetail item = new ViPhamDetail();

                var resLoadTS = await PhanAnhVPTTDb.ChiTietViPham(viphamID, null);
                if (resLoadTS != null)
                {
                    item = resLoadTS.FirstOrDefault();
                    if (item != null)
                    {
                        if (item != null && !string.IsNullOrEmpty(item.URL1))
                        {
                            // Relative image paths are turned into full site URLs here, so
                            // XemMediaCommand can pass them to the viewer as links.
                            item.URL1 = "http://vptt.example/App.Site/website/" + item.URL1;
                        }

                        if (!string.IsNullOrEmpty(item.URL2))
                        {
                            item.URL2 = "http://vptt.example/App.Site/website/" + item.URL2;
                        }

                        if (!string.IsNullOrEmpty(item.URL3))
                        {
                            item.URL3 = "http://vptt.example/App.Site/website/" + item.URL3;
                        }

                        IsQuanTam = item.QuanTam;
                    }

                    ChitietVP = item;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);

            }



        }

        /// <summary>
        /// PostDataToServer is async void, so this returns immediately. Unlike the other commands,
        /// no IsBusy guard applies.
        /// </summary>
        public Command GuiTinCommnand => new Command(() =>
        {
            PostDataToServer();

        });

        /// <summary>
        /// Requires ChitietVP to be loaded; if it is not, the first check throws and the catch only
        /// hides the loading indicator. The checks run in order: number, content, any upload still
        /// running, at least one uploaded photo. Only the first failing check shows an alert.
        /// </summary>
        private async void PostDataToServer()
        {
            try
            {
                App._common.ShowLoading("Đang xử lý");
                if (ChitietVP.SoBB == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa lấy số biên bản", "Đóng");

                }
                else if (string.IsNullOrEmpty(ChitietVP.NoiDungXuLy))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa nhập nội dung", "Đóng");

                }
                else if (DanhSachMedia.Any(x => x != null && x.IsUpload))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Hình đang được tải lên", "Đóng");

                }
                else if (!DanhSachMedia.Any(x => x != null && !string.IsNullOrEmpty(x.UrlIMG)))
                {
                    await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa chụp hình biên bản", "Đóng");

                }
                else
                {
                    var fileBB = ChitietVP.FileBB;
                    foreach (var item in DanhSachMedia)
                    {
                        if (item != null && !string.IsNullOrEmpty(item.UrlIMG))
                        {
                            fileBB = fileBB + item.UrlIMG + "@";
                        }

                    }

                    // The arguments are record id, user name, content, report number, user unit
                    // id, owner name and the joined file list.
                    var kq = await PhanAnhVPTTDb.GuiXuLy(ChitietVP.ViPhamID.ToString(), App._appSetting.UserName, ChitietVP.NoiDungXuLy, ChitietVP.SoBB, App._appSetting.DonViID.ToString(), ChitietVP.TenChuViPham,fileBB);

                    if (kq != null)
                    {

                        MessagingCenter.Send<string>(ChitietVP.ViPhamID.ToString(), "_itemBienBan");
                        // A non-null result carries the recipient token and the ViTri text for a
                        // push sent to that single token, tagged "LBB" with the record id.
                        var token = new List<string> { kq.Token };
                        await firebaseService.PushNotifiAsync(token, "Có phản hồi", kq.ViTri, ChitietVP.ViPhamID.ToString(), "LBB");
                        App._common.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Thông báo", "Đã gửi thông tin thành công", "Đóng");
                        // Set before navigating back, so it is already true whenever Destroy runs
                        // after this page closes.
                        _daXuLy = true;
                        await NavigationService.NavigateBackAsync();
                    }
                    else
                    {
                        App._common.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Thông Báo", "Chưa gửi được", "Đóng");

                    }
                }

                App._common.HideLoading();
            }
            catch (Exception e)
            {
                App._common.HideLoading();
                Console.WriteLine(e);
            }
        }

        public bool IsQuanTam
        {
            get => _isQuanTam;
            set => SetProperty(ref _isQuanTam, value);
        }

        /// <summary>
        /// Sends the follow toggle for the current user and unit, and broadcasts "_itemViPham" with
        /// the record id so other pages can refresh. Nothing happens until ChitietVP has loaded.
        /// </summary>
        public ICommand QuanTamCommnand => new Command(async () =>
        {
            if (IsBusy || ChitietVP == null)
                return;

            IsBusy = true;
            var dt = await PhanAnhVPTTDb.ViPhamQuanTam(ChitietVP.ViPhamID.ToString(), App._appSetting.UserID.ToString(),
                App._appSetting.DonViID.ToString());
            if (dt != null)
            {
                MessagingCenter.Send<string>(ChitietVP.ViPhamID.ToString(), "_itemViPham");

                // The first returned row decides the follow state; an empty list keeps it.
                IsQuanTam = dt.FirstOrDefault()?.IsQuanTam ?? IsQuanTam;
            }

            IsBusy = false;
        });

        /// <summary>
        /// Requests one number for the user's unit with the argument "1" and stamps NgayLapBB with
        /// the device's local time. This needs ChitietVP to be loaded.
        /// </summary>
        public Command LaySBBCommand => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;


            var Lay = await PhanAnhVPTTDb.GetSoBienBan(App._appSetting.DonViID.ToString(), "1");

            // Only the first element of the returned list is used as the reserved number. An empty
            // or null result takes no number.
            if (Lay?.Length > 0)
            {
                ChitietVP.SoBB = Lay[0];
                ChitietVP.NgayLapBB = DateTime.Now;

                IsSoBB = true;
            }
            IsBusy = false;

        });

        /// <summary>
        /// Recreates the list when DongYHuy has cleared it, then opens the camera-or-album chooser.
        /// </summary>
        public Command ChupHinhBBCommnand => new Command<string>((loai) =>
        {
            if (DanhSachMedia == null)
                DanhSachMedia = new ObservableCollection<CameraModel>();
            Cam();

        });



        /// <summary>
        /// Needs a non-empty reason. A nonzero HuySoBienBan result counts as a completed cancel. It
        /// then resets the number, date, files, reason and photo list, and broadcasts "HuyBB" and
        /// "NullMedia" with an empty sender. A zero result changes nothing.
        /// </summary>
        public Command DongYHuy => new Command(async () =>
        {
            if (IsBusy)
                return;


            IsBusy = true;
            if (string.IsNullOrEmpty(LyDoHuy) || LyDoHuy == "")
            {
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Chưa nhập lý do hủy", "Đóng");

            }
            else
            {
                var dt = await PhanAnhVPTTDb.HuySoBienBan(ChitietVP.ViPhamID.ToString(), App._appSetting.UserName, "1",
                    ChitietVP.SoBB, App._appSetting.DonViID.ToString(), LyDoHuy);
                if (dt != 0)
                {
                    IsSoBB = false;
                    ChitietVP.SoBB = null;
                    LyDoHuy = null;
                    ChitietVP.NgayLapBB = null;
                    ChitietVP.FileBB = null;
                    DanhSachMedia = null;
                    MessagingCenter.Send<string>("", "HuyBB");
                    MessagingCenter.Send<string>("", "NullMedia");

                }

            }
            IsBusy = false;
        });

        /// <summary>
        /// The "Vitri" value from the bound object is passed as the start position. The list holds
        /// only non-empty URL1 to URL3, so Pos indexes the compacted list. Example: with URL1 empty
        /// and URL2 and URL3 set, the list is [URL2, URL3] and Pos 0 opens URL2. XemMedia sends
        /// "Obj" instead of "Link" for local photos.
        /// </summary>
        public Command XemMediaCommand => new Command<object>(async url =>
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                var navigationParameters = new NavigationParameters();
                int? value = (int?)App._common.GetValObjDy(url, "Vitri");
                string url2 = (string)App._common.GetValObjDy(url, "Url");

                var imgUrls = new List<string>();
                if (!string.IsNullOrEmpty(ChitietVP?.URL1))
                    imgUrls.Add(ChitietVP?.URL1);
                if (!string.IsNullOrEmpty(ChitietVP?.URL2))
                    imgUrls.Add(ChitietVP?.URL2);
                if (!string.IsNullOrEmpty(ChitietVP?.URL3))
                    imgUrls.Add(ChitietVP?.URL3);


                navigationParameters.Add("ImgURL", imgUrls);
                navigationParameters.Add("Loai", "Link");
                navigationParameters.Add("Pos", value);

                await NavigationService.NavigateToAsync(typeof(ViewModels.Media.MediaViewModel), navigationParameters);


                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                System.Diagnostics.Debugger.Break();
            }

        });


        public ObservableCollection<CameraModel> DanhSachMedia
        {
            get => _danhSachMedia;
            set => SetProperty(ref _danhSachMedia, value);
        }

        /// <summary>
        /// Cancelling, or a dismissed sheet returning null, matches no action, so nothing happens.
        /// </summary>
        private async void Cam()
        {
            var result = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");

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
        /// Counter for unique photo PicIDs. It is incremented before the photo is taken or picked,
        /// so a cancelled pick still uses up a number. Example: two photos, a cancel, then another
        /// photo give PicIDs 1, 2 and 4. The upload loop and XoaMedia both find items by this id.
        /// </summary>
        int stthinh = 0;
        private ObservableCollection<CameraModel> _danhSachMedia;


        /// <summary>
        /// A placeholder showing "camera.png" is added first, so the list shows an entry during the
        /// upload. The placeholder is then found by PicID and flagged IsUpload. After a successful
        /// upload its image switches to the local file path. IsUpload is cleared whatever the
        /// upload returned, so a failed upload leaves a visible placeholder with no UrlIMG.
        /// </summary>
        private async void TakePhoto()
        {
            try
            {
                stthinh++;

                var CamRes = await App._common.TakePhoto();
                if (CamRes != null)
                {
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png"
                    });
                    MessagingCenter.Send<string>("true", "VisibleDSMedia");

                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            item.IsUpload = true;
                            var urlImage = await fileServices.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(urlImage))
                            {
                                item.IMGShow = CamRes.Path;
                                // The first character of the returned path is dropped, so "/x.jpg"
                                // becomes "x.jpg". The file URL is later built by prefixing this
                                // stored form. An upload that returns empty leaves the item with
                                // no UrlIMG.
                                item.UrlIMG = urlImage.Substring(1, urlImage.Length - 1);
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
        /// Same placeholder, PicID and upload steps as TakePhoto, but the source is a photo picked
        /// from the album.
        /// </summary>
        private async void PhotoAlbum()
        {
            try
            {
                stthinh++;


                var CamRes = await App._common.PickPhoto();
                if (CamRes != null)
                {
                    DanhSachMedia.Add(new CameraModel()
                    {
                        PicID = stthinh,
                        IMGShow = "camera.png"
                    });
                    MessagingCenter.Send<string>("true", "VisibleDSMedia");

                    foreach (var item in DanhSachMedia)
                    {
                        if (item.PicID == stthinh)
                        {
                            item.IsUpload = true;
                            var urlImage = await fileServices.UploadFile(CamRes.Path, null, false);
                            if (!string.IsNullOrEmpty(urlImage))
                            {
                                item.IMGShow = CamRes.Path;
                                item.UrlIMG = urlImage.Substring(1, urlImage.Length - 1);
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
        /// Uploads each selected file to the "VPTT" folder. On Android a separate file copy from
        /// NewFilePart is uploaded and then cleared; other platforms clear the original path after
        /// upload. The preview shows the uploaded site URL, not the local path. IsUpload is cleared
        /// only when the upload returns a path.
        /// </summary>
        private async void MultipleAlbum()
        {

            try
            {
                var fileData = await App._common.SelectMultiFile("", 5000);
                if (fileData?.Count > 0)
                {
                    MessagingCenter.Send<string>("true", "VisibleDSMedia");
                    for (int s = 0; s < fileData.Count(); s++)
                    {
                        stthinh++;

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
                                var url2 = string.Empty;
                                if (Device.RuntimePlatform == "Android")
                                {
                                    var newpart = DependencyService.Get<ISelectMultiMedia>().NewFilePart(fileData[s].Path);
                                    url2 = await fileServices.UploadFile(newpart, "VPTT", false);
                                    DependencyService.Get<ISelectMultiMedia>().ClearFiles(newpart);
                                }
                                else
                                {

                                    url2 = await fileServices.UploadFile(fileData[s].Path, "VPTT", false);
                                    DependencyService.Get<ISelectMultiMedia>().ClearFiles(fileData[s].Path);
                                }

                                if (!string.IsNullOrEmpty(url2))
                                {
                                    DanhSachMedia[i].UrlIMG = url2.Substring(1, url2.Length - 1);
                                    DanhSachMedia[i].IMGShow = "http://vptt.example/App.Site/website/" + DanhSachMedia[i].UrlIMG;
                                    DanhSachMedia[i].IsUpload = false;
                                }
                            }
                        }
                    }


                }


            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }


        }
        /// <summary>
        /// Taps on items that are still uploading are ignored. The index is taken before the action
        /// sheet opens and is later used as the viewer position.
        /// </summary>
        public Command MediaSelect => new Command<CameraModel>(async ItemMedia =>
        {
            if (ItemMedia.IsUpload)
                return;

            var pos = DanhSachMedia.IndexOf(ItemMedia);
            var result = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");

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

        /// <summary>
        /// Every item added in this class has a non-empty IMGShow, so the index from MediaSelect
        /// matches the position in this list. Placeholders are included as "camera.png".
        /// </summary>
        private async void XemMedia(int pos)
        {
            NavigationParameters navigationParameters = new NavigationParameters();

            List<string> mediaFiles = new List<string>();

            if (DanhSachMedia?.Count > 0)
            {
                foreach (var item in DanhSachMedia)
                {
                    if (!string.IsNullOrEmpty(item.IMGShow))
                        mediaFiles.Add(item.IMGShow);
                }
            }

            navigationParameters.Add("ImgURL", mediaFiles);
            navigationParameters.Add("Loai", "Obj");
            navigationParameters.Add("Pos", pos);

            await NavigationService.NavigateToAsync(typeof(ViewModels.Media.MediaViewModel), navigationParameters);
        }

        /// <summary>
        /// PicIDs come from the incrementing counter, so at most one item matches. Removing the
        /// last item broadcasts "NullMedia" so the page can hide the empty list.
        /// </summary>
        private void XoaMedia(CameraModel pic)
        {
            for (int i = 0; i < DanhSachMedia.Count; i++)
            {
                if (DanhSachMedia[i].PicID == pic.PicID)
                {
                    DanhSachMedia.RemoveAt(i);
                    if (DanhSachMedia.Count() == 0)
                        MessagingCenter.Send<string>("", "NullMedia");


                }
            }
        }

        /// <summary>
        /// Unsubscribes the three message keys. If the report was not submitted and a detail is
        /// loaded, it calls HuySoBienBan with the current number and reason. That call is not
        /// awaited, and it is made whether or not SoBB holds a number.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            MessagingCenter.Unsubscribe<List<string>>(this, "HuyBB");
            MessagingCenter.Unsubscribe<string>(this, "NullMedia");
            MessagingCenter.Unsubscribe<string>(this, "VisibleDSMedia");



            if (!_daXuLy && ChitietVP != null)
            {
                PhanAnhVPTTDb.HuySoBienBan(ChitietVP.ViPhamID.ToString(), App._appSetting.UserName, "1",
                    ChitietVP.SoBB, App._appSetting.DonViID.ToString(), LyDoHuy);
            }
        }
    }
}
