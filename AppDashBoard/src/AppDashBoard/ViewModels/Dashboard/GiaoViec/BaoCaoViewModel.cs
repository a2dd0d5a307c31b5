/*
 * Backs a page where the user writes a report on a task item and attaches files before sending it.
 * Navigation hands in the task row under "GiaoViecObj"; OnNavigationAsync copies its ID into
 * GiaoViecParams and prepares a 200-character preview of its content. Files from the gallery, the
 * camera or the file picker go into ListFileUpLoad marked as uploading, and each one uploads in
 * the background. Each upload's callback then either stores the returned URL or drops the entry.
 * GuiBaoCaoCommand refuses to send while any entry is still uploading, joins the URLs into TepTin
 * and submits. A separate copy modal keeps TextCopy for copying, sharing or forwarding.
 */
#region Using Directives
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Newtonsoft.Json;
using Plugin.Clipboard;
using Plugin.FilePicker;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
#endregion
namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    public class BaoCaoViewModel : ViewModelBase
    {
        #region [Khai báo biến]
        /// <summary>
        /// Request sent on submit. The constructor creates it, OnNavigationAsync sets GiaoViecID,
        /// and the submit command checks NoiDungGiaoViec and fills TepTin.
        /// </summary>
        GiaoViec_Params _giaoViecParams;
        public GiaoViec_Params GiaoViecParams
        {
            get { return _giaoViecParams; }
            set { SetProperty(ref _giaoViecParams, value); }
        }
        /// <summary>
        /// Task row from navigation. OnNavigationAsync and XemThemCommand change its display fields
        /// in place rather than copying them.
        /// </summary>
        App_ThongKe_GiaoViecByUserID_Result _giaoViecItem;
        public App_ThongKe_GiaoViecByUserID_Result GiaoViecItem
        {
            get { return _giaoViecItem; }
            set { SetProperty(ref _giaoViecItem, value); }
        }
        ObservableCollection<ListFile_Upload> _listFileUpload;

        /// <summary>
        /// Starts true and becomes false once the multi-file picker returns files; the camera and
        /// file-picker paths leave it unchanged.
        /// </summary>
        private bool _isShowTep = true;
        public bool IsShowTep
        {
            get { return _isShowTep; }
            set { SetProperty(ref _isShowTep, value); }
        }

        #endregion
        #region [Command]
        public Xamarin.Forms.Command GuiBaoCaoCommand => new Xamarin.Forms.Command(async () => 
        {
            // The IsBusy guard ignores repeated taps while a send is running. Each early return
            // inside the try resets IsBusy and hides the loading itself, because a return skips
            // the two lines after the try/catch.
            if (IsBusy)
                return;
            IsBusy = true;
            App._common.ShowLoading("Đang xử lý");
            try
            {
                IsLoading = true;
                // A null or empty report body stops the send before any attachment is read or
                // anything goes to the server.
                if (string.IsNullOrEmpty(GiaoViecParams.NoiDungGiaoViec))
                {
                    await Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung báo cáo", "Đồng ý");
                    IsBusy = false;
                    App._common.HideLoading();
                    return;
                }
                // With a null list, ?. gives null and the comparison is false, so sending goes
                // ahead without attachments.
                if (ListFileUpLoad?.Count > 0)
                {
                    foreach (var item in ListFileUpLoad)
                    {
                        // A single entry still uploading aborts the whole send. TepTin is cleared
                        // so URLs already appended by earlier iterations are not left behind.
                        if(item.IsUpload)
                        {
                            GiaoViecParams.TepTin = string.Empty;
                            await Application.Current.MainPage.DisplayAlert("", "Vui lòng chờ up xong tập tin", "Đồng ý");
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }
                        // Each URL gets a trailing "@": starting empty, entries with URLs u1 and
                        // u2 give "u1@u2@".
                        GiaoViecParams.TepTin += item.UrlFile + "@";
                    }
                }
                // A null result counts as a failed send; any non-null object counts as success.
                var objResult = await DashBoardMainDb.App_BaoCaoGiaoViec(GiaoViecParams);
                if (objResult != null)
                {
                    NavigationParameters parameters = new NavigationParameters
                    {
                        { "IsGoBack",true}
                    };
                    // Goes back with IsGoBack set to true for the page returned to, then shows the
                    // success alert.
                    await NavigationService.NavigateBackAsync(parameters);
                    await Application.Current.MainPage.DisplayAlert("", "Đã báo cáo thành công", "Thoát");
                    IsLoading = false;
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau", "Đồng ý");
                    IsLoading = false;
                    // Clears TepTin so a retry rebuilds it instead of appending to the URLs from
                    // this attempt.
                    GiaoViecParams.TepTin = string.Empty;
                }
            }
            catch (Exception ex)
            {
                // Same reset on an exception. The error is then reported through App Center
                // Crashes and the user sees no alert.
                GiaoViecParams.TepTin = string.Empty;
                IsLoading = false;
                Debugger.Break();
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
            // Reached after success, after the failure alert, or after a caught exception; not
            // reached by the early returns above.
            App._common.HideLoading();
            IsBusy = false;
        });
        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get { return _listFileUpload; }
            set { SetProperty(ref _listFileUpload, value); }
        }
        /// <summary>
        /// Source of FileID values. It goes up for each added entry and down when an entry is
        /// removed after a failed upload or a size rejection. DeleteFile does not change it.
        /// </summary>
        int fileid = 0;
        public Xamarin.Forms.Command CM_SelectPhoto => new Xamarin.Forms.Command(async () =>
        {
            var results = await App._common.SelectMultiFile("", 5000);

            if (results != null && results.Count > 0)
            {
                IsShowTep = false;
                foreach (var item in results)
                {
                    // The file name is the text after the last '/', so "/storage/docs/report.pdf"
                    // gives "report.pdf".
                    string filename = item.Path.Split('/').LastOrDefault();
                    fileid++;
                    // IsUpload true marks the entry as pending, which blocks GuiBaoCaoCommand
                    // until the callback clears it or removes the entry.
                    ListFile_Upload itemFileUpload = new ListFile_Upload() { FileID = fileid, FileName = filename, FilePath = item.Path, IsUpload = true };
                    ListFileUpLoad.Add(itemFileUpload);
                    IUploadFile file = CrossFileManager.Current.CreateFileUpload("http://upload.example/App.Portal/ServiceAPI/api/UploadFileAlfresco/", string.Format("{0}", filename),
                    item.Path);
                    // The handler captures this loop's itemFileUpload, so each upload updates its
                    // own entry even when several run at once.
                    file.FileUploadCallback += (obj, result) =>
                    {
                        IUploadFile uploadFile = obj as IUploadFile;
                        switch (result.StatusCode)
                        {
                            case FileStatus.Uploaded:
                                itemFileUpload.IsUpload = false;
                                // DataResult is read as a JSON string literal; deserializing it to
                                // string strips the quotes and escapes, so "\"abc\"" becomes abc.
                                itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(uploadFile.DataResult);
                                break;
                            case FileStatus.UploadFailed:
                                // Removing a failed entry keeps its IsUpload flag from blocking
                                // every later send.
                                ListFileUpLoad.Remove(itemFileUpload);
                                fileid--;
                                break;
                        }
                    };
                    file.FileUploadProgress += (obj, result) =>
                    {
                    };
                    // Starts the transfer only after both handlers are attached.
                    CrossFileManager.Current.StartUploadFile(file);
                }
            }
        });
        public Xamarin.Forms.Command CM_TakeImage => new Xamarin.Forms.Command(async () =>
        {
            // IsBusy covers only choosing the photo and starting the upload; it is released before
            // the upload finishes.
            if (!IsBusy)
            {
                IsBusy = true;
                MediaFile file = await App._common.TakePhoto();
                if (file != null)
                {
                    fileid++;
                    // A null Path gives a null file name here rather than an exception, unlike the
                    // picker path above, which calls Split directly.
                    string filename = file.Path?.Split('/').Last();
                    ListFile_Upload itemFileUpload = new ListFile_Upload() { FileID = fileid, FileName = filename, FilePath = file.Path, IsUpload = true };
                    ListFileUpLoad.Add(itemFileUpload);
                    IUploadFile uploadFile = CrossFileManager.Current.CreateFileUpload("http://upload.example/App.Portal/ServiceAPI/api/UploadFileAlfresco/", string.Format("{0}", filename),
                 file.Path);
                    uploadFile.FileUploadCallback += (obj, result) =>
                    {
                        IUploadFile fileUpLoad = obj as IUploadFile;
                        switch (result.StatusCode)
                        {
                            case FileStatus.Uploaded:
                                itemFileUpload.IsUpload = false;
                                itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(fileUpLoad.DataResult);
                                break;
                            case FileStatus.UploadFailed:
                                ListFileUpLoad.Remove(itemFileUpload);
                                fileid--;
                                break;
                        }
                    };
                    uploadFile.FileUploadProgress += (obj, result) =>
                    {
                    };
                    CrossFileManager.Current.StartUploadFile(uploadFile);
                }
                IsBusy = false;
            }
        });
        public Xamarin.Forms.Command CM_ChooseFile => new Xamarin.Forms.Command(async () =>
        {
            if (!IsBusy)
            {
                IsBusy = true;
                var file = await CrossFilePicker.Current.PickFile();
                if (file != null)
                {
                    fileid++;
                    ListFile_Upload itemFileUpload = new ListFile_Upload() { FileID = fileid, FileName = file.FileName, FilePath = file.FilePath, IsUpload = true };
                    ListFileUpLoad.Add(itemFileUpload);
                    IUploadFile fileUpLoad = null;
                    // When the picker returns the bytes, the upload is made from memory after a
                    // size check; otherwise it is made from the file path.
                    if (file.DataArray != null && file.DataArray.Length > 0)
                    {
                        // Despite the variable's name, a true result is the branch that creates
                        // the upload; false removes the entry and shows the size toast.
                        bool isBigSize = App._common.CheckFileSize(file.DataArray);
                        if (isBigSize)
                        {
                            fileUpLoad = CrossFileManager.Current.CreateFileUpload("http://upload.example/App.Portal/ServiceAPI/api/UploadFileAlfresco/", file.FileName, file.DataArray);
                        }
                        else
                        {
                            // The rejected entry is taken back out and the counter rolled back.
                            // fileUpLoad stays null, so the block below starts nothing.
                            ListFileUpLoad.Remove(itemFileUpload);
                            fileid--;
                            App._common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3, "style", "background");
                        }
                    }
                    else
                    {
                        fileUpLoad = CrossFileManager.Current.CreateFileUpload("http://upload.example/App.Portal/ServiceAPI/api/UploadFileAlfresco/", file.FileName,
                     file.FilePath);
                    }
                    // fileUpLoad is null only when the size check rejected the file.
                    if (fileUpLoad != null)
                    {
                        fileUpLoad.FileUploadCallback += (obj, result) =>
                        {
                            IUploadFile uploadFile = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.Uploaded:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(uploadFile.DataResult);
                                    break;
                                case FileStatus.UploadFailed:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid--;
                                    // Only this path also tells the user about a failed upload;
                                    // the gallery and camera paths remove the entry silently.
                                    App._common.Toast("Có lỗi xảy ra. Vui lòng thử lại", 4000, 3, "style", "background");
                                    break;
                            }
                        };
                        fileUpLoad.FileUploadProgress += (obj, result) =>
                        {
                        };
                        CrossFileManager.Current.StartUploadFile(fileUpLoad);
                    }
                }
                IsBusy = false;
            }
        });
        public Xamarin.Forms.Command DeleteFile => new Xamarin.Forms.Command<ListFile_Upload>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Removes just the list entry. If an upload callback for it fires later, Remove on a
            // missing item returns false, and setting fields on the detached object changes
            // nothing shown.
            ListFileUpLoad.Remove(obj);
            IsBusy = false;
        });
        public Xamarin.Forms.Command XemFile => new Xamarin.Forms.Command<ListFile_Upload>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Entries still uploading have no UrlFile yet, so tapping them does nothing.
            if (!string.IsNullOrEmpty(obj.UrlFile))
            {
                App._common.OpenFileDocument(obj.FileName, obj.UrlFile);
            }
            IsBusy = false;
        });
        public Xamarin.Forms.Command CommandHelp => new Xamarin.Forms.Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await App._common.ConfirmYes("Chức năng", "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint", "Đóng");
            IsBusy = false;
        });
        public Xamarin.Forms.Command TapTinDinhKiem => new Xamarin.Forms.Command<ListFile>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // An attachment with an empty or null path is ignored rather than opened.
            if (!string.IsNullOrEmpty(obj.path))
            {
                App._common.OpenFileDocument(obj.name, obj.path);
            }
            IsBusy = false;
        });
        public Command XemThemCommand => new Command(() =>
        {
            // Only content longer than 200 characters can be toggled. For 350 characters, each tap
            // switches the shown text between the first 200 characters and all 350.
            if (GiaoViecItem.NoiDungGiaoViec?.Length > 200)
            {
                // IsXemThem true means the preview is currently shortened, so this tap shows the
                // full text with the collapse label.
                if (GiaoViecItem.IsXemThem == true)
                {
                    GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec;
                    GiaoViecItem.TextXemThem = " [Thu gọn]";
                }
                else
                {
                    GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec.Substring(0, 200);
                    GiaoViecItem.TextXemThem = " ...[Xem thêm]";
                }

                // Flipping after either branch keeps the flag matching the text now shown.
                GiaoViecItem.IsXemThem = !GiaoViecItem.IsXemThem;
            }
        });
        #endregion
        public BaoCaoViewModel(INavigationService navigationService)
           : base(navigationService)
        {
            // Both are created here so the commands and navigation handler can use them without
            // creating them first.
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Without the key, GiaoViecItem and GiaoViecParams.GiaoViecID keep their previous
            // values.
            if (parameters.ContainsKey("GiaoViecObj"))
            {
                GiaoViecItem = (App_ThongKe_GiaoViecByUserID_Result)parameters["GiaoViecObj"];
                if (GiaoViecItem != null)
                {
                    GiaoViecParams.GiaoViecID = GiaoViecItem.GiaoViecID;
                    // Long content starts shortened with IsXemThem true. Short content is shown
                    // whole and its IsXemThem is left untouched, which XemThemCommand then
                    // ignores.
                    if (GiaoViecItem.NoiDungGiaoViec?.Length > 200)
                    {
                        GiaoViecItem.IsXemThem = true;
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec.Substring(0, 200);
                        GiaoViecItem.TextXemThem = " ...[Xem thêm]";
                    }
                    else
                    {
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec;
                    }
                }

            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// State of the copy modal. TextCopy is the text that the copy, share and forward commands
        /// act on.
        /// </summary>
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }
        string _textCopy;
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }
        bool _isOption;
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }
        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
        });
        /// <summary>
        /// The text to copy arrives as the command parameter and is kept until the modal is opened
        /// again.
        /// </summary>
        public Command ClickOpenModalCopy => new Command<string>((item) =>
        {
            this.TextCopy = item;
            this.IsModalCopy = true;
        });
        public Command ClickCopyText => new Command(async () =>
        {
            // The modal closes before copying, and the toast confirms the copy afterwards.
            IsModalCopy = false;
            CrossClipboard.Current.SetText(this.TextCopy);
            App._common.Toast("Đã sao chép", 3000, 3, "", "");
        });
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            // Hands TextCopy to the platform share sheet; the modal is closed before it appears.
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = this.TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });
        public Command ClickChuyenTiep => new Command(async () =>
        {
            if (IsBusy == false)
            {
                IsBusy = true;
                // Forwarding opens ChatSharedImageViewModel with the text under "myUrl" and "img"
                // set to the string "0".
                NavigationParameters param = new NavigationParameters();
                param.Add("myUrl", this.TextCopy);
                param.Add("img", "0");
                await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), param);
                // The modal closes and IsBusy is released only after the navigation call has
                // returned.
                IsModalCopy = false;
                IsBusy = false;
            }
        });
    }
}
