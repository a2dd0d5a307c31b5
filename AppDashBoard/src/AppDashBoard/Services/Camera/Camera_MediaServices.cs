/*
 * Wraps the media and file-picker plugins so callers can take or pick a photo, record a video, or
 * choose files, and get back something to upload. The photo and video methods return a FileModel
 * that pairs the plugin's MediaFile with PathFileCompress, the path to use afterward. For photos
 * that is the file's own path. For video it is a compressed copy when compression succeeds. All
 * methods return null for "nothing", whether from a denied permission, missing hardware support, a
 * cancelled picker or a caught exception. All but SelectMultiFile catch exceptions and log them
 * with Crashes.TrackError. The injected dialog service is used only to warn about oversized files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AppDashBoard.Interfaces;
using AppDashBoard.Models.Media;
using AppDashBoard.Services.UserDialog;
using Microsoft.AppCenter.Crashes;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.Services.Camera
{
    public class Camera_MediaServices : ICamera_MediaServices
    {
        private readonly IUserDialogServices userDialogServices;
        public const string Camera_Image_Default = "camera.png";
        public Camera_MediaServices(IUserDialogServices userDialogServices)
        {
            this.userDialogServices = userDialogServices;
        }
        public async Task<FileModel> TakePhoto()
        {
            try
            {
                // On Android the camera permission is only checked, not requested: if it has not
                // already been granted, the method returns null without prompting the user.
                if (Device.RuntimePlatform == Device.Android)
                {
                    var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();

                    if (status != PermissionStatus.Granted)
                    {
                        return null;
                    }
                }
                else
                {
                    // Initialize has to complete before IsCameraAvailable and IsTakePhotoSupported
                    // are read; on other platforms hardware support, not permission, decides
                    // whether to go on.
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        return null;
                    }
                }

                // The yyyyMMddHHmmssfff stamp is 17 digits down to milliseconds, so two photos
                // taken in the same second still get different names. PhotoSize.Small asks the
                // plugin to shrink the image, which is why the plain path is used as
                // PathFileCompress with no extra step.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "LanviRoTT",
                    Name = $"Photo_{DateTime.Now.ToString("yyyyMMddHHmmssfff")}.jpg",
                    SaveToAlbum = true,
                    PhotoSize = PhotoSize.Small,
                    DefaultCamera = CameraDevice.Rear
                });
                if (file != null)
                {
                    return new FileModel()
                    {
                        mediaFile = file,
                        PathFileCompress = file.Path
                    };
                }
                // A null file means the user left the camera without taking a photo.
                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        public async Task<FileModel> PickPhoto()
        {
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    // The Photos permission is only checked here too; if it is not granted, the
                    // picker is never opened.
                    var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Photos>();
                    if (status != PermissionStatus.Granted)
                    {
                        return null;
                    }
                }
                else
                {
                    await CrossMedia.Current.Initialize();
                    if (!CrossMedia.Current.IsPickPhotoSupported)
                    {
                        return null;
                    }
                }
                // Full keeps picked photos at their original size, unlike TakePhoto, which asks
                // for Small.
                var options = new PickMediaOptions() { PhotoSize = PhotoSize.Full };
                var file = await CrossMedia.Current.PickPhotoAsync(options);

                if (file != null)
                {
                    return new FileModel()
                    {
                        mediaFile = file,
                        PathFileCompress = file.Path
                    };
                }
                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        public async Task<FileModel> TakeVideo()
        {
            try
            {
                // The same timestamped name is used for the recording and for the compressed
                // copy's destination in the pictures directory.
                var _name = $"{DateTime.Now.ToString("yyyyMMddHHmmssfff")}.mp4";
                var _destFile = DependencyService.Get<IFilePath>().PictureDirectoryPath(_name);
                var existFile = File.Exists(_destFile);

                await CrossMedia.Current.Initialize();
                // Unlike the photo methods, video has no Android permission branch; it relies only
                // on the plugin's camera and video support flags.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakeVideoSupported)
                {
                    return null;
                }
                // Asks the platform recorder for a 10-second clip from the rear camera.
                var _mediaFile = await CrossMedia.Current.TakeVideoAsync(new StoreVideoOptions
                {
                    Name = _name,
                    DesiredLength = new TimeSpan(0, 0, 0, 10, 0),
                    DefaultCamera = CameraDevice.Rear
                });
                if (_mediaFile != null)
                {
                    var iCompress = DependencyService.Get<ICompressFile>();
                    // CompressVideo writes into _destFile; when it reports false, the original
                    // recording path is used, so the caller still gets a playable file.
                    bool isCompress = await iCompress.CompressVideo(_mediaFile.Path, _destFile);

                    return new FileModel()
                    {
                        mediaFile = _mediaFile,
                        PathFileCompress = isCompress ? _destFile : _mediaFile.Path
                    };
                }
                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        public async Task<FileData> TakeFile()
        {
            try
            {
                // PickFile gives null when the user cancels, which falls through to the final
                // return null.
                FileData fileData = await CrossFilePicker.Current.PickFile();
                if (fileData != null)
                {
                    if (fileData.DataArray != null)
                    {
                        // Null or empty content is dropped without a message. Only files of at
                        // most 30,000,000 bytes are returned: for example, 25,000,000 bytes
                        // passes, while 30,000,001 bytes shows the warning toast and gives null.
                        if (fileData.DataArray.Length > 0)
                        {
                            long size = fileData.DataArray.Length;
                            if (size <= 30000000)
                            {
                                return fileData;
                            }
                            else
                            {
                                userDialogServices.ToastScroll("File vượt quá dung lượng (<=30 MB)", 3000, 3, StyleToast.WARNING, "#00C853");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            // Reached on cancel, empty content, oversize or a caught exception.
            return null;
        }

        public async Task<List<FilePickerModel>> SelectMultiFile(LoaiFile loaiFile, long maxSize)
        {
            // The platform picker applies the type filter and maxSize itself. There is no
            // try/catch here, so its exceptions reach the caller. An empty selection is turned
            // into null so callers need only one check.
            var _files = await DependencyService.Get<IMultiFilePicker>().PickMultiImage(loaiFile, maxSize);
            if (_files != null)
            {
                if (_files.Count > 0)
                {
                    return _files;
                }
            }
            return null;
        }
    }
}
