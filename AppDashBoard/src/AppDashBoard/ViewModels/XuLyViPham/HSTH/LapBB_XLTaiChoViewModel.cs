/*
 * Backs a form for one record, whose ID arrives as "PhanAnhHoSoID", with a text field NoiDungPH
 * and a single photo slot in ItemMedia. The slot shows "camera.png" while empty. Tapping it opens
 * a capture-or-album menu when empty and a view-or-delete menu otherwise. A chosen photo is
 * uploaded through IFileServices, and the returned path, without its first character, is kept both
 * in ItemMedia and in URL for the viewer.
 */
using AppDashBoard.Models;
using AppDashBoard.Models.Main;
using AppDashBoard.Services.Files;
using NugetNavigation;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.HSTH
{
    public class LapBB_XLTaiChoViewModel : ViewModelBase
    {
        readonly IFileServices fileServices;
        public LapBB_XLTaiChoViewModel(INavigationService navigationService
            , IFileServices fileServices)
            : base(navigationService)
        {
            this.fileServices = fileServices;

        }
        private CameraModel _itemMedia;

        public CameraModel ItemMedia
        {
            get { return _itemMedia; }
            set
            {
                SetProperty(ref _itemMedia, value);
            }
        }

        public Command GuiPhanHoiCommnand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsBusy = false;
                });
            }
        }
        private string _viphanID;

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // The ID is kept only when the key is present. The photo slot is reset on every
            // navigation into the page, discarding any earlier photo.
            if (parameters.ContainsKey("PhanAnhHoSoID"))
                _viphanID = parameters["PhanAnhHoSoID"].ToString();
            ItemMedia = new CameraModel()
            {
                IMGShow = "camera.png"
            };
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private string _NoiDungPH;

        public string NoiDungPH
        {
            get { return _NoiDungPH; }
            set { SetProperty(ref _NoiDungPH, value); }
        }
        /// <summary>
        /// Relative path of the last uploaded image, handed to the media viewer by XemMedia.
        /// </summary>
        private string URL;
        public Command ClickCAM
        {
            get
            {
                return new Command(() =>
                {
                    CameraSelect();
                });
            }
        }
        private void CameraSelect()
        {
            // The placeholder image name is what marks the slot as empty, so anything that sets
            // IMGShow to another value switches the tap to the view/delete menu.
            if (ItemMedia.IMGShow != "camera.png")
            {
                OptionCamera();
            }
            else
            {
                Cam();
            }
        }
        async void Cam()
        {
            // DisplayActionSheet returns the tapped button's text, so the case labels below must
            // match these button strings exactly.
            string acc = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Chụp hình", "Album");
            switch (acc)
            {
                case "Chụp hình":
                    {
                        MediaFile media = await App._common.TakePhoto();
                        // When capture is cancelled, media is null and a null path is passed to
                        // the upload.
                        string path = await fileServices.UploadFile(media?.Path, null, false);
                        // ItemMedia changes only when the upload returns a non-empty path.
                        if (!String.IsNullOrEmpty(path))
                        {
                            // Drops the path's first character. Example: "/img/a.jpg" becomes
                            // "img/a.jpg", which is appended to the site prefix for display and
                            // stored alone in UrlIMG.
                            ItemMedia.IMGShow = $"http://records.example/website/{path.Substring(1, path.Length - 1)}";
                            ItemMedia.UrlIMG = path.Substring(1, path.Length - 1);
                            ItemMedia.IsUpload = false;
                        }
                        // Copies whatever UrlIMG holds, which is the previous value when the
                        // upload returned nothing.
                        URL = _itemMedia.UrlIMG;
                        break;
                    }
                case "Album":
                    {
                        // The album option picks an existing photo from the gallery.
                        MediaFile media = await App._common.PickPhoto();
                        string path = await fileServices.UploadFile(media?.Path, null, false);
                        if (!String.IsNullOrEmpty(path))
                        {
                            ItemMedia.IMGShow = $"http://records.example/website/{path.Substring(1, path.Length - 1)}";
                            ItemMedia.UrlIMG = path.Substring(1, path.Length - 1);
                            ItemMedia.IsUpload = false;
                        }
                        URL = _itemMedia.UrlIMG;
                        break;
                    }
                case "Hủy":
                    {
                        break;
                    }
            }
        }

        async void OptionCamera()
        {
            string acc = await Application.Current.MainPage.DisplayActionSheet("Chọn chức năng", "Hủy", null, "Xem", "Xóa");
            switch (acc)
            {
                case "Xem":
                    {
                        XemMedia(0);
                        break;
                    }
                case "Xóa":
                    {
                        XoaMedia(0);
                        break;
                    }
                case "Hủy":
                    {
                        break;
                    }
            }
        }
        /// <summary>
        /// The argument is not used. The whole CameraModel is replaced with a fresh placeholder,
        /// which also clears its UrlIMG and IsUpload.
        /// </summary>
        private void XoaMedia(int picid)
        {
            ItemMedia = new CameraModel()
            {
                IMGShow = "camera.png",
            };
        }
        async void XemMedia(int picid)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // The viewer receives a one-item list holding URL, the type "Link" and start position
            // 0.
            NavigationParameters parameters = new NavigationParameters()
                {
                    {"ImgURL", new System.Collections.Generic.List<string>()
                    {
                       URL
                    } },
                    { "Loai", "Link" },
                    { "Pos", 0 },
                };
            await NavigationService.NavigateToAsync(typeof(Media.MediaViewModel), parameters);

            IsBusy = false;
        }
    }
}
