/*
 * A view model for the form that creates a new GiaoViec record from three inputs: chosen
 * recipients, a deadline and attached files. Recipients are picked on ListUser_DonViViewModel and
 * arrive back through OnNavigationAsync into _ListSelect. Each attached file, whether from the
 * multi-file picker, the camera or the file picker, is added to ListFileUpLoad with the next
 * fileid and uploaded at once. Its callback then either stores the returned URL or removes the
 * entry. ThemGiaoViecCommand checks the inputs and joins the uploaded URLs and recipient values
 * into strings. It inserts the record, refreshes the cached totals, sends a realtime notice and
 * goes back. Most commands share the IsBusy flag, so a second tap is ignored while one runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using System.Reactive.Linq;
using Acr.UserDialogs;
using AppDashBoard.Models.Main;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System.Diagnostics;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.MapRealtime;
using NugetNavigation.Interfaces.ViewModel;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Akavache;
using Plugin.Media;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using AppDashBoard.Models.Media;
using NugetNavigation;
using NugetNavigation.Interfaces;
using NugetNavigation.Mvvm;

namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    public class ThemGiaoViecViewModel:ViewModelBase
    {
        /// <summary>
        /// Running counter for FileID values. Each added file increments it, and a failed or
        /// rejected upload decrements it again. For example, two picked files get IDs 1 and 2; if
        /// the second fails, the counter drops back to 1 and the next file is numbered 2 again.
        /// DeleteFile does not decrement it.
        /// </summary>
        private   int fileid;
        /// <summary>
        /// Starts at today's date with a midnight time part. Only the date part is compared against
        /// today when submitting.
        /// </summary>
        private DateTime _dateHanXuLy = DateTime.Now.Date;

        public DateTime DateHanXuLy
        {
            get => _dateHanXuLy;
            set => SetProperty(ref _dateHanXuLy, value);
        }
        /// <summary>
        /// Captured as the time of day when the view model is created. It is added to DateHanXuLy
        /// to form the full deadline.
        /// </summary>
        private TimeSpan _timeHanXuLy = DateTime.Now.TimeOfDay;

        public TimeSpan TimeHanXuLy
        {
            get => _timeHanXuLy;
            set => SetProperty(ref _timeHanXuLy, value);
        }

   
        private string _textChonCanBo = "Vui lòng chọn Cán Bộ/Đơn Vị phân công";
        public string TextChonCanBo
        {
            get => _textChonCanBo;
            set => SetProperty(ref _textChonCanBo, value);
        }
        /// <summary>
        /// Recipients returned by the selection page, set only in OnNavigationAsync. A null or
        /// empty list blocks submission.
        /// </summary>
        private List<ListUser_DonVi_Result> _ListSelect;
        /// <summary>
        /// Files attached to the form. Each entry's IsUpload stays true until its upload reports
        /// success, and submission waits for all of them.
        /// </summary>
        private ObservableCollection<ListFile_Upload> _listFileUpload;
        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get => _listFileUpload;
            set => SetProperty(ref _listFileUpload, value);
        }

        public GiaoViec_Params GiaoViecParams
        {
            get => _giaoViecParams;
            set => SetProperty(ref _giaoViecParams, value);
        }

        public ThemGiaoViecViewModel(INavigationService navigationService) : base(navigationService)
        {
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
        }

        private bool _isShowTep = true;

        public bool IsShowTep
        {
            get => _isShowTep;
            set => SetProperty(ref _isShowTep, value);
        }

        private GiaoViec_Params _giaoViecParams;

        /// <summary>
        /// Each read of this property builds a new Command instance; the other commands here do the
        /// same.
        /// </summary>
        public Command GoListUser
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var nav = new NavigationParameters();
                    // Passes the current selection under the same "UserDonVi" key that
                    // OnNavigationAsync reads back when this page is returned to.
                    nav.Add("UserDonVi", _ListSelect);
                    await NavigationService.NavigateToAsync(typeof(ListUser_DonViViewModel), nav);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Unlike the other commands, this one does not check or set IsBusy, so it can run while
        /// another command is active.
        /// </summary>
        public Command CM_SelectPhoto
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        var data = await App._common.SelectMultiFile("", 5000L);
                        if (data != null && data.Count > 0)
                        {
                            // Once at least one file is chosen, IsShowTep is switched off. None of
                            // the commands here set it back to true, even when later uploads fail
                            // or files are deleted.
                            IsShowTep = false;

                            foreach (var item in data)
                            {
                                // The file name is the last '/'-separated segment of the path. For
                                // example, "/storage/docs/a.pdf" gives "a.pdf".
                                var fileName = item.Path.Split('/').LastOrDefault();
                                fileid++;
                                var itemFileUpload = new ListFile_Upload
                                {
                                    FileID = fileid,
                                    FileName = fileName,
                                    FilePath = item.Path,
                                    IsUpload = true
                                };
                                // The entry is added to the list before the upload starts, so it
                                // shows at once with IsUpload true.
                                ListFileUpLoad.Add(itemFileUpload);
                                var file = CrossFileManager.Current.CreateFileUpload("https://upload.example/App/ServiceAPI/api/UploadFileAlfresco/", fileName,
                                    item.Path, null, null, null);
                                // The callback captures itemFileUpload, so each upload updates
                                // only its own list entry. On success the service's DataResult is
                                // read as a JSON string, and the unquoted value becomes UrlFile.
                                file.FileUploadCallback += (object obj, FileResultStatus result) =>
                                {
                                    var linkResult = obj as IUploadFile;
                                    switch (result.StatusCode)
                                    {
                                        case FileStatus.Success:
                                            itemFileUpload.IsUpload = false;
                                            itemFileUpload.UrlFile =
                                                JsonConvert.DeserializeObject<string>(linkResult.DataResult);
                                            break;
                                        case FileStatus.Fail:
                                            // A failed upload removes the entry and gives its
                                            // number back to the counter.
                                            ListFileUpLoad.Remove(itemFileUpload);
                                            fileid--;
                                            break;
                                    }
                                };
                                file.FileUploadProgress += (object obj, FileResultProgress result) =>
                                {
                                };
                                CrossFileManager.Current.StartUploadFile(file);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions from picking or starting uploads are only written to the
                        // debug output; the user sees no message.
                        Debug.WriteLine("Loi :" + e.Message);
                    }
                });
            }
        }

        public Command CM_TakeImage
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // If the camera returns nothing, no entry is added and the busy flag is simply
                    // released.
                    var data = await App._common.TakePhoto();
                    if (data != null)
                    {
                        fileid++;
                        // With a null Path the file name stays null, but the entry is still added
                        // and the upload is still created.
                        string fileName = data.Path?.Split('/').Last();
                        var itemFileUpload = new ListFile_Upload
                        {
                            FileID = fileid,
                            FileName = fileName,
                            FilePath = data.Path,
                            IsUpload = true
                        };
                        ListFileUpLoad.Add(itemFileUpload);
                        var file = CrossFileManager.Current.CreateFileUpload("https://upload.example/App/ServiceAPI/api/UploadFileAlfresco/", fileName,
                            data.Path, null, null, null);
                        // Same success and failure handling as in CM_SelectPhoto. On failure the
                        // entry is removed and the counter is decremented.
                        file.FileUploadCallback += (object obj, FileResultStatus result) =>
                        {
                            var linkResult = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.Success:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile =
                                        JsonConvert.DeserializeObject<string>(linkResult.DataResult);
                                    break;
                                case FileStatus.Fail:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    break;
                            }
                        };
                        file.FileUploadProgress += (object obj, FileResultProgress result) =>
                        {
                        };
                        CrossFileManager.Current.StartUploadFile(file);
                    }
                    IsBusy = false;
                });
            }
        }

        public Command CM_ChooseFile
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // PickFile may return null when nothing is chosen; in that case the command
                    // only releases IsBusy.
                    var fileData = await CrossFilePicker.Current.PickFile();
                    if (fileData != null)
                    {
                        fileid++;
                        var itemFileUpload = new ListFile_Upload
                            {
                                FileID = fileid,
                                FileName = fileData.FileName,
                                FilePath = fileData.FilePath,
                                IsUpload = true
                            };
                        ListFileUpLoad.Add(itemFileUpload);
                        IUploadFile file = null;
                        // When the picker supplies the file contents, the size is checked first
                        // and the upload is built from the bytes. When no bytes are available, the
                        // upload is built from the file path and no size check is made.
                        if (fileData.DataArray != null && fileData.DataArray.Length > 0)
                        {
                            var kt = App._common.CheckFileSize(fileData.DataArray);
                            if (kt)
                            {
                                file = CrossFileManager.Current.CreateFileUpload("https://upload.example/App/ServiceAPI/api/UploadFileAlfresco/",
                                    fileData.FileName,
                                    fileData.DataArray, null, null, null);
                            }
                            else
                            {
                                // A file over the size limit is removed from the list, its number
                                // is given back and a toast is shown. file stays null, so the
                                // block after this one starts no upload.
                                ListFileUpLoad.Remove(itemFileUpload);
                                fileid--;
                                App._common.Toast("File vượt quá dung lượng (<=30 MB)");
                            }
                        }
                        else
                        {
                            file = CrossFileManager.Current.CreateFileUpload("https://upload.example/App/ServiceAPI/api/UploadFileAlfresco/", fileData.FileName,
                                fileData.FilePath, null, null, null);
                        }

                        if (file != null)
                        {
                            file.FileUploadCallback += (object obj, FileResultStatus result) =>
                            {
                                var linkResult = obj as IUploadFile;
                                switch (result.StatusCode)
                                {
                                    case FileStatus.Success:
                                        itemFileUpload.IsUpload = false;
                                        itemFileUpload.UrlFile =
                                            JsonConvert.DeserializeObject<string>(linkResult.DataResult);

                                        break;
                                    case FileStatus.Fail:
                                        ListFileUpLoad.Remove(itemFileUpload);
                                        fileid--;
                                        // Only this command shows a toast on upload failure; the
                                        // photo and camera commands drop the entry silently.
                                        App._common.Toast(
                                            "Có lỗi xảy ra. Vui lòng thử lại");
                                        break;
                                }
                            };
                            file.FileUploadProgress += (object obj, FileResultProgress result) =>
                            {
                            };
                            CrossFileManager.Current.StartUploadFile(file);
                        }
                    }
                    IsBusy = false;
                });
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // The selection is read only when returning to this page by back navigation, and only
            // when the "UserDonVi" key is present. Other navigations leave _ListSelect untouched.
            if (navigationType == NavigationType.Back)
            {
                if (parameters.ContainsKey("UserDonVi"))
                {
                    var data = (List<ListUser_DonVi_Result>) parameters["UserDonVi"];
                    // The label shows how many recipients were chosen. For example, three selected
                    // items give the fixed prefix followed by "3". A null or empty result shows
                    // the prompt text instead.
                    if (data?.Count > 0)
                    {
                        TextChonCanBo = "Cán Bộ/Đơn Vị đã chọn: " + data.Count;
                    }
                    else
                    {
                        TextChonCanBo = "Chọn cán bộ/đơn vị phân công";
                    }
                    // Stores a shallow copy of the returned list, so later changes to the list
                    // object passed back do not alter _ListSelect. A null result clears the
                    // selection.
                    _ListSelect = data == null ? null : new List<ListUser_DonVi_Result>(data);
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        public Command ThemGiaoViecCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Every early return below hides the loading indicator and releases IsBusy
                    // itself. Those returns happen inside the try block and skip the shared
                    // cleanup at the end.
                    App._common.ShowLoading("Đang xử lý", MaskType.Black);
                    try
                    {
                        IsLoading = true;
                        // The checks run in a fixed order: recipients, then content, then deadline
                        // date, then upload state. Only the first failing check is reported.
                        if (_ListSelect == null || _ListSelect?.Count == 0)
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Vui lòng chọn Cán Bộ/Đơn Vị phân công",
                                "Đồng ý");
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }

                        if (string.IsNullOrEmpty(GiaoViecParams.NoiDungGiaoViec))
                        {
                            await Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung giao việc",
                                "Đồng ý");
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }

                        // Only the date is compared, so a deadline today with a time already past
                        // is accepted.
                        if (DateHanXuLy < DateTime.Now.Date)
                        {
                            await Application.Current.MainPage.DisplayAlert("",
                                "Hạn xử lý ko được nhỏ hơn thời gian hiện tại", "Đồng ý");
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }

                        if (ListFileUpLoad?.Count > 0)
                        {
                            // Builds TepTin by appending each uploaded URL followed by "@". For
                            // example, URLs "a" and "b" give "a@b@". If any file is still
                            // uploading, TepTin is cleared so a later attempt does not keep URLs
                            // from this pass.
                            foreach (var item in ListFileUpLoad)
                            {
                                if (item.IsUpload)
                                {
                                    GiaoViecParams.TepTin = string.Empty;
                                    await Application.Current.MainPage.DisplayAlert("", "Vui lòng chờ up xong tập tin",
                                        "Đồng ý");
                                    IsBusy = false;
                                    App._common.HideLoading();
                                    return;
                                }
                                else
                                {
                                    GiaoViecParams.TepTin += item.UrlFile + "@";
                                }
                            }
                        }

                        // Adds the time of day to the midnight-based date. For example, a chosen
                        // day plus 14:30 gives that day at 14:30.
                        GiaoViecParams.HanXuLyGV = DateHanXuLy + TimeHanXuLy;
                        GiaoViecParams.NguoiGiaoViecID = App._appSetting.PortalID;
                        GiaoViecParams.TenNguoiGiaoViec = App._appSetting.FullName;
                        var listCB = "";
                        // Joins each recipient's Loai value followed by a comma. For example,
                        // values 5 and 7 give "5,7,". The same string is sent both to the insert
                        // call and in the realtime message.
                        foreach (var item in _ListSelect)
                        {
                            listCB += item.Loai + ",";
                        }

                        GiaoViecParams.ListCB = listCB;
                        var result = await DashBoardMainDb.App_GiaoViec_Ins(GiaoViecParams);
                        // The insert counts as successful only when a result comes back and
                        // Row_Inserted is positive.
                        if (result != null && result.Row_Inserted > 0)
                        {
                            // After a successful insert, the totals are fetched again and cached
                            // in the Akavache local machine cache under the user name plus
                            // "_GiaoViec". They are cached only if the fetch returns a result.
                            var resultThongKeTong =
                                await DashBoardMainDb.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(),App._appSetting.DonViID.ToString(), App._appSetting.RoleName);
                            if (resultThongKeTong != null)
                            {
                                await BlobCache.LocalMachine.InsertObject(
                                    App._appSetting.UserName + "_GiaoViec",
                                    resultThongKeTong);
                            }

                            // The realtime notice is sent only when the client is connected or
                            // connecting. It carries the new record's GiaoViecID and the recipient
                            // string, with the other ids set to zero.
                            if (App._client.IsConnectedOrConnecting)
                            {
                                var data = new DataRealtime()
                                {
                                    loai = "GV",
                                    Id = result.GiaoViecID,
                                    groupId = 0,
                                    list = listCB,
                                    userId = 0,
                                    donviId = 0,
                                };
                                App._client.RealTimeToServer(data);
                            }

                            // Shows the server's message, then navigates back. Control then falls
                            // through to the shared cleanup below.
                            await Application.Current.MainPage.DisplayAlert("", result.ThongBao, "Đóng");
                            await this.NavigationService.NavigateBackAsync();
                            IsLoading = false;
                        }
                        else
                        {
                            // On a failed insert, TepTin is cleared because the next attempt
                            // rebuilds it by appending.
                            GiaoViecParams.TepTin = string.Empty;
                            await Application.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau",
                                "Đồng ý");
                            IsLoading = false;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception clears TepTin and is reported to App Center Crashes.
                        // Debugger.Break pauses here when a debugger is attached. The cleanup
                        // after the catch then hides the loading indicator and releases IsBusy.
                        GiaoViecParams.TepTin = string.Empty;
                        IsLoading = false;
                        Debugger.Break();
                        Crashes.TrackError(e);
                    }

                    App._common.HideLoading();
                    IsBusy = false;
                });
            }
        }

        public Command DeleteFile
        {
            get
            {
                // Removes the tapped entry from the list only. Its upload is not stopped here, and
                // its callback may still update or remove the already-removed item.
                return new Command<ListFile_Upload>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    ListFileUpLoad.Remove(obj);
                    IsBusy = false;
                });
            }
        }

        public Command CommandHelp
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await App._common.ConfirmYes("Chức năng",
                        "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint", "Đóng");
                    IsBusy = false;
                });
            }
        }

        public Command XemFile
        {
            get
            {
                return new Command<ListFile_Upload>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // The file opens only after its upload has succeeded, because UrlFile is set
                    // only in the success callback. Entries still uploading do nothing when
                    // tapped.
                    if (!string.IsNullOrEmpty(obj.UrlFile))
                    {
                        App._common.OpenFileDocument(obj.FileName, obj.UrlFile,"","NhiemVu");
                    }

                    IsBusy = false;
                });
            }
        }
    }
}
