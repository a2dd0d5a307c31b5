/*
 * Backs a screen for assigning an existing task item to chosen staff or units. OnNavigationAsync
 * receives the parent item under "GiaoViecObj" and prepares its 200-character preview. It also
 * picks up the staff/unit selection that the picker page returns under "UserDonVi" into
 * _ListSelect. The attachment commands add ListFile_Upload entries and start background uploads,
 * whose callbacks set UrlFile or drop the entry. PhanCongCommand validates the form, joins
 * finished upload URLs, inserts the assignment, refreshes cached statistics, sends a realtime
 * notice and navigates back. A separate modal lets the user copy, share or forward a piece of
 * text.
 */
using System;
using System.Reactive.Linq;
using System.Diagnostics;
using AppDashBoard.Models.Media;

using Xamarin.Forms;
using System.Net.Http;
using NugetNavigation;
using NugetNavigation.Mvvm;
using AppDashBoard.DataGetOnService;
using Acr.UserDialogs;
using AppDashBoard.Models.Main;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using FileManager.Plugin.Abstractions;
using FileManager.Plugin;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Microsoft.AppCenter.Crashes;
using System.Linq;
using Akavache;
using Plugin.Clipboard;
using Xamarin.Essentials;

namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    /// <summary>
    /// Shared state: GiaoViecParams accumulates the request, ListFileUpLoad holds attachments, and
    /// _ListSelect holds the selection. Each command property getter builds a new Command on every
    /// read.
    /// </summary>
    public class PhanCongViewModel : ViewModelBase
    {
        /// <summary>
        /// Default label; OnNavigationAsync restores this same text when the returned selection is
        /// empty.
        /// </summary>
        private string _textChonCanBo = "Chọn cán bộ/đơn vị phân công";
        public string TextChonCanBo
        {
            get => _textChonCanBo;
            set => SetProperty(ref _textChonCanBo, value);
        }

        GiaoViec_Params _giaoViecParams;
        public GiaoViec_Params GiaoViecParams
        {
            get => _giaoViecParams;
            set => SetProperty(ref _giaoViecParams, value);
        }

        /// <summary>
        /// Starts true and is set false once multi-select adds at least one file; nothing here sets
        /// it back to true.
        /// </summary>
        bool _isShowTep = true;
        public bool IsShowTep
        {
            get => _isShowTep;
            set => SetProperty(ref _isShowTep, value);
        }

        /// <summary>
        /// Date and time are held separately and added in PhanCongCommand. Both initial values are
        /// taken when the view model is created.
        /// </summary>
        DateTime _dateHanXuLy = DateTime.Now.Date;
        public DateTime DateHanXuLy
        {
            get => _dateHanXuLy;
            set => SetProperty(ref _dateHanXuLy, value);
        }

        /// <summary>
        /// Added to DateHanXuLy to form the deadline; a date at midnight plus a span of 14:30 gives
        /// that day at 14:30.
        /// </summary>
        TimeSpan _timeHanXuLy = DateTime.Now.TimeOfDay;
        public TimeSpan TimeHanXuLy
        {
            get => _timeHanXuLy;
            set => SetProperty(ref _timeHanXuLy, value);
        }

        /// <summary>
        /// Parent task item. PhanCongCommand, XemThemCommand and CheckHanXuLyPhanCong dereference
        /// it, so it must arrive via "GiaoViecObj" before they run.
        /// </summary>
        App_ThongKe_GiaoViecByUserID_Result _giaoViecItem;
        public App_ThongKe_GiaoViecByUserID_Result GiaoViecItem
        {
            get => _giaoViecItem;
            set => SetProperty(ref _giaoViecItem, value);
        }

        /// <summary>
        /// One entry per attachment; IsUpload stays true while its upload runs and UrlFile is
        /// filled on completion.
        /// </summary>
        ObservableCollection<ListFile_Upload> _listFileUpload;
        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get => _listFileUpload;
            set => SetProperty(ref _listFileUpload, value);
        }

        /// <summary>
        /// Passes the current selection under "UserDonVi"; OnNavigationAsync reads the same key
        /// back when the picker page navigates back.
        /// </summary>
        public Command GoListUser
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;

                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("UserDonVi", _ListSelect);

                await NavigationService.NavigateToAsync<ListUser_DonViViewModel>(navigationParameters);
                IsBusy = false;
            });
        }

        /// <summary>
        /// Steps run in order: combine the deadline, require a selection and content, check the
        /// deadline, gather attachment URLs, fill assigner/executor fields, insert, then notify and
        /// go back. Each early return hides the loading indicator and clears IsBusy itself.
        /// </summary>
        public Command PhanCongCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;

                App._common.ShowLoading("Đang xử lý");
                try
                {
                    IsLoading = true;

                    // Set before validation so CheckHanXuLyPhanCong receives the combined value.
                    GiaoViecParams.HanXuLyGV = (DateHanXuLy + TimeHanXuLy);

                    // A null or empty selection both stop here with an alert.
                    if (_ListSelect == null || _ListSelect?.Count == 0)
                    {
                        await Application.Current.MainPage.DisplayAlert("", "Vui lòng chọn Cán Bộ/Đơn Vị phân công", "Đồng ý");
                        IsBusy = false;
                        App._common.HideLoading();
                        return;
                    }

                    if (string.IsNullOrEmpty(GiaoViecParams.NoiDungGiaoViec))
                    {
                        await Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung phân công", "Đồng ý");
                        IsBusy = false;
                        App._common.HideLoading();
                        return;
                    }

                    // CheckHanXuLyPhanCong shows its own alert on failure, so this branch only
                    // unwinds.
                    var check = await CheckHanXuLyPhanCong(GiaoViecParams.HanXuLyGV);

                    if (!check)
                    {
                        IsBusy = false;
                        App._common.HideLoading();
                        return;
                    }

                    GiaoViec_Token_Result giaoviec_Token;

                    // TepTin is built by appending, so every abort or failure path resets it to
                    // empty. Without that reset, a retry would repeat URLs. Two finished files
                    // with URLs a and b give "a@b@".
                    if (ListFileUpLoad?.Count > 0)
                    {
                        foreach (var item in ListFileUpLoad)
                        {
                            // One attachment still uploading aborts the whole submit, because its
                            // UrlFile is not known yet.
                            if (item.IsUpload)
                            {
                                GiaoViecParams.TepTin = string.Empty;
                                await Application.Current.MainPage.DisplayAlert("", "Vui lòng chờ up xong tập tin", "Đồng ý");
                                IsBusy = false;
                                App._common.HideLoading();
                                return;
                            }
                            GiaoViecParams.TepTin += item.UrlFile + "@";
                        }
                    }

                    // Links the new assignment to the parent item and records the signed-in user
                    // as assigner.
                    GiaoViecParams.GiaoViec_ParentID = GiaoViecItem.GiaoViecID;
                    GiaoViecParams.NguoiGiaoViecID = App._appSetting.PortalID;
                    GiaoViecParams.TenNguoiGiaoViec = App._appSetting.FullName;

                    // listCB lists each selection's Loai followed by a comma, e.g. "x,y,"; it is
                    // sent in the realtime notice below.
                    string listCB = "";
                    foreach (var item in _ListSelect)
                    {
                        listCB += item.Loai + ",";

                        // Only entries with a positive UserID set the executor, and each one
                        // overwrites the last. With several users, the final one in the list ends
                        // up as the executor. Unit-only entries leave these fields unchanged.
                        if (item.UserID != null && item.UserID > 0)
                        {
                            GiaoViecParams.TenNguoiThucHien = item.FullName;
                            GiaoViecParams.NguoiThucHienID = item.UserID;
                        }
                    }

                    // A null result is treated as a failed send and shows a retry message.
                    giaoviec_Token = await DashBoardMainDb.App_PhanCong_Ins(GiaoViecParams);
                    if (giaoviec_Token != null)
                    {
                        #region Tính toán thống kê khi phân công

                        // Recomputes the assignment totals and stores them in
                        // BlobCache.LocalMachine under UserName + "_GiaoViec". The task is not
                        // awaited, so navigation continues without waiting for it.
                        Task.Run(async () =>
                        {
                            var Kq_Tonng = await DashBoardMainDb.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.RoleName);
                            if (Kq_Tonng != null)
                            {
                                var ch_tonng_giaoviec = BlobCache.LocalMachine.InsertObject(App._appSetting.UserName + "_GiaoViec", Kq_Tonng);
                                await ch_tonng_giaoviec.GetAwaiter();
                            }
                        });
                        #endregion

                        // The realtime notice is sent only while the client reports a connection;
                        // it carries the new item's id and listCB.
                        if (App._client.IsConnectedOrConnecting)
                        {
                            var data = new Models.MapRealtime.DataRealtime()
                            {
                                loai = "GV",
                                Id = giaoviec_Token.GiaoViecID,
                                groupId = 0,
                                list = listCB,
                                userId = 0,
                                donviId = 0
                            };
                            App._client.RealTimeToServer(data);
                        }

                        // Returns to the previous page with "IsGoBack" set to true, then shows the
                        // confirmation alert.
                        var navigationParameters = new NavigationParameters();
                        navigationParameters.Add("IsGoBack", true);
                        await NavigationService.NavigateBackAsync(navigationParameters);
                        await Application.Current.MainPage.DisplayAlert("", "Đã phân công giao việc", "Thoát");
                        IsLoading = false;
                    }
                    else
                    {
                        GiaoViecParams.TepTin = string.Empty;
                        await Application.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau", "Đồng ý");
                        IsLoading = false;
                    }
                }
                catch (Exception ex)
                {
                    GiaoViecParams.TepTin = string.Empty;
                    IsLoading = false;
                    Debugger.Break();
                    Crashes.TrackError(ex);
                }
                // Reached after success, after an insert failure and after an exception; the
                // validation branches above have already returned.
                App._common.HideLoading();
                IsBusy = false;
            });
        }

        /// <summary>
        /// Acts only on content longer than 200 characters. Here IsXemThem true means the text is
        /// currently collapsed. For 350 characters, the first tap shows the full text with the
        /// collapse label. The next tap cuts it back to 200 characters.
        /// </summary>
        public Command XemThemCommand
        {
            get => new Command(() =>
            {
                if (GiaoViecItem.NoiDungGiaoViec?.Length > 200)
                {
                    if (GiaoViecItem.IsXemThem)
                    {
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec;
                        GiaoViecItem.TextXemThem = " [Thu gọn]";
                    }
                    else
                    {
                        GiaoViecItem.noiDungRutGon = GiaoViecItem.NoiDungGiaoViec.Substring(0, 200);
                        GiaoViecItem.TextXemThem = " ...[Xem thêm]";
                    }

                    GiaoViecItem.IsXemThem = !GiaoViecItem.IsXemThem;
                }
            });
        }

        /// <summary>
        /// Rules are checked in this order, and the first failure shows an alert. The deadline must
        /// not be after the parent's HanXuLy, nor before its NgayGiaoViec. Its date also must not
        /// be before today. Any exception during the checks returns true.
        /// </summary>
        async Task<bool> CheckHanXuLyPhanCong(DateTime hxl)
        {
            try
            {
                if (hxl > GiaoViecItem.HanXuLy)
                {
                    await Application.Current.MainPage.DisplayAlert("", "Hạn xử lý phân công phải nhỏ hơn hoặc bằng hạn xử lý giao việc", "Đồng ý");
                    return false;
                }

                if (hxl < GiaoViecItem.NgayGiaoViec)
                {
                    await Application.Current.MainPage.DisplayAlert("", "Hạn xử lý phân công phải lớn hơn hoặc bằng ngày giao việc", "Đồng ý");
                    return false;
                }

                // Compares dates only, so an earlier time on the current day still passes.
                if (hxl.Date < DateTime.Now.Date)
                {
                    await Application.Current.MainPage.DisplayAlert("", "Hạn xử lý ko được nhỏ hơn thời gian hiện tại", "Đồng ý");
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                Debugger.Break();
                return true;
            }
        }

        /// <summary>
        /// Adds every selected file as an uploading entry with a new fileid, then starts its
        /// upload. Completion clears IsUpload and stores the returned URL. Failure removes the
        /// entry and decrements fileid.
        /// </summary>
        public Command CM_SelectPhoto
        {
            get => new Command(async () =>
            {
                var mediaFileList = await App._common.SelectMultiFile("", 5000);

                if (mediaFileList != null && mediaFileList.Count > 0)
                {
                    IsShowTep = false;

                    foreach (var item in mediaFileList)
                    {
                        // The display name is the last segment of the path after '/'.
                        string fileName = item.Path.Split('/').Last();
                        fileid++;
                        var itemFileUpload = new ListFile_Upload()
                        {
                            FileID = fileid,
                            FileName = fileName,
                            FilePath = item.Path,
                            IsUpload = true
                        };
                        ListFileUpLoad.Add(itemFileUpload);

                        var uploadFile = CrossFileManager.Current.CreateFileUpload("http://upload.example/ServiceAPI/api/UploadFileAlfresco/", fileName, item.Path);

                        uploadFile.FileUploadCallback += (obj, result) =>
                        {
                            var inFileUpload = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.Completed:
                                    itemFileUpload.IsUpload = false;
                                    // DataResult holds a JSON string literal, so deserializing to
                                    // string yields the plain URL.
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(inFileUpload.DataResult);
                                    break;
                                case FileStatus.Failed:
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
                }
            });
        }

        /// <summary>
        /// Same upload flow as CM_SelectPhoto for a single camera photo, guarded by IsBusy. A null
        /// photo, such as a cancelled capture, adds nothing.
        /// </summary>
        public Command CM_TakeImage
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    var photo = await App._common.TakePhoto();

                    if (photo != null)
                    {
                        fileid++;
                        // The null-conditional leaves fileName null when the photo has no path.
                        string fileName = photo.Path?.Split('/').Last();
                        var itemFileUpload = new ListFile_Upload()
                        {
                            FileID = fileid,
                            FileName = fileName,
                            FilePath = photo.Path,
                            IsUpload = true
                        };
                        ListFileUpLoad.Add(itemFileUpload);

                        var uploadFile = CrossFileManager.Current.CreateFileUpload("http://upload.example/ServiceAPI/api/UploadFileAlfresco/", fileName, photo.Path);

                        uploadFile.FileUploadCallback += (obj, result) =>
                        {
                            var inFileUpload = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.Completed:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(inFileUpload.DataResult);
                                    break;
                                case FileStatus.Failed:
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
        }

        /// <summary>
        /// A picked file is added first and then either uploaded or removed. In-memory bytes are
        /// size-checked with CheckFileSize and uploaded from the array. A file with no bytes is
        /// uploaded from its path.
        /// </summary>
        public Command CM_ChooseFile
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;

                    var file = await CrossFilePicker.Current.PickFile();

                    if (file != null)
                    {
                        fileid++;
                        ListFile_Upload itemFileUpload = new ListFile_Upload()
                        {
                            FileID = fileid,
                            FileName = file.FileName,
                            FilePath = file.FilePath,
                            IsUpload = true
                        };
                        ListFileUpLoad.Add(itemFileUpload);
                        IUploadFile uploadFile = null;

                        // Only the byte-array branch has a size check; a path-based upload goes
                        // ahead without one.
                        if (file.DataArray != null && file.DataArray.Length > 0)
                        {
                            if (App._common.CheckFileSize(file.DataArray))
                            {
                                uploadFile = CrossFileManager.Current.CreateFileUpload("http://upload.example/ServiceAPI/api/UploadFileAlfresco/", file.FileName, file.DataArray);
                            }
                            else
                            {
                                ListFileUpLoad.Remove(itemFileUpload);
                                fileid--;
                                App._common.Toast("File vượt quá dung lượng (<=30 MB)", 4000, 3, "style", "background");
                            }
                        }
                        else
                        {
                            uploadFile = CrossFileManager.Current.CreateFileUpload("http://upload.example/ServiceAPI/api/UploadFileAlfresco/", file.FileName, file.FilePath);
                        }

                        // A null uploadFile means the file was rejected, so no callbacks are
                        // attached and no upload starts.
                        if (uploadFile != null)
                        {
                            uploadFile.FileUploadCallback += (obj, result) =>
                            {
                                var inFileUpload = obj as IUploadFile;
                                switch (result.StatusCode)
                                {
                                    case FileStatus.Completed:
                                        itemFileUpload.IsUpload = false;
                                        itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(inFileUpload.DataResult);
                                        break;
                                    case FileStatus.Failed:
                                        ListFileUpLoad.Remove(itemFileUpload);
                                        fileid--;
                                        // Unlike the other two upload commands, a failure here
                                        // also tells the user with a toast.
                                        App._common.Toast("Có lỗi xảy ra. Vui lòng thử lại", 4000, 3, "style", "background");
                                        break;
                                }
                            };
                            uploadFile.FileUploadProgress += (obj, result) =>
                            {
                            };
                            CrossFileManager.Current.StartUploadFile(uploadFile);
                        }
                    }

                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Only removes the entry from the list. It calls nothing on the upload started for it and
        /// does not change fileid.
        /// </summary>
        public Command DeleteFile
        {
            get => new Command<ListFile_Upload>(obj =>
            {
                if (IsBusy) return;

                IsBusy = true;

                ListFileUpLoad.Remove(obj);

                IsBusy = false;
            });
        }

        /// <summary>
        /// Opens the file only after its upload has completed, because UrlFile stays empty until
        /// then.
        /// </summary>
        public Command XemFile
        {
            get => new Command<ListFile_Upload>(obj =>
            {
                if (IsBusy) return;

                IsBusy = true;

                if (!string.IsNullOrEmpty(obj.UrlFile))
                {
                    App._common.OpenFileDocument(obj.FileName, obj.UrlFile, "", "NhiemVu");
                }

                IsBusy = false;
            });
        }

        /// <summary>
        /// Shows a help dialog listing the supported document formats.
        /// </summary>
        public Command CommandHelp
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                await App._common.ConfirmYes("Chức năng", "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint", "Đóng");
                IsBusy = false;
            });
        }

        /// <summary>
        /// Opens an attachment of the parent item, using ListFile.path as the location and name as
        /// the title. Entries with an empty path are ignored.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get => new Command<ListFile>(obj =>
            {
                if (IsBusy) return;

                IsBusy = true;

                if (!string.IsNullOrEmpty(obj.path))
                {
                    App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu");
                }

                IsBusy = false;
            });
        }

        #region Constructors

        /// <summary>
        /// Both are created here because PhanCongCommand appends to GiaoViecParams.TepTin and the
        /// upload commands call Add on the list.
        /// </summary>
        public PhanCongViewModel(INavigationService navigationService) : base(navigationService)
        {
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
        }

        #endregion

        #region OnNavigateTo

        /// <summary>
        /// A selection is accepted only on back navigation from the picker. "GiaoViecObj" is read
        /// on any navigation type, so returning with a new one replaces the parent item.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Back)
            {
                if (parameters.ContainsKey("UserDonVi"))
                {
                    // The label shows the number of selected entries, or the default prompt when
                    // none are selected.
                    var UserDonVi = (List<ListUser_DonVi_Result>)parameters["UserDonVi"];

                    if (UserDonVi?.Count > 0)
                    {
                        TextChonCanBo = "Cán Bộ/Đơn Vị đã chọn: " + UserDonVi.Count;
                    }
                    else
                    {
                        TextChonCanBo = "Chọn cán bộ/đơn vị phân công";
                    }
                    // Copies the list so later changes to the picker's instance do not alter this
                    // selection; a null stays null.
                    _ListSelect = UserDonVi == null ? null : new List<ListUser_DonVi_Result>(UserDonVi);
                }
            }

            if (parameters.ContainsKey("GiaoViecObj"))
            {
                GiaoViecItem = (App_ThongKe_GiaoViecByUserID_Result)parameters["GiaoViecObj"];

                if (GiaoViecItem != null)
                {
                    // Sets up the collapsed state that XemThemCommand toggles. Shorter content is
                    // shown in full and gets no toggle label.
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
        #endregion

        /// <summary>
        /// Null until the picker returns a selection; PhanCongCommand refuses to submit while it is
        /// null or empty.
        /// </summary>
        List<ListUser_DonVi_Result> _ListSelect;

        /// <summary>
        /// Incremented for each new attachment and decremented when an upload fails or is rejected.
        /// It is used only as the FileID of new entries.
        /// </summary>
        int fileid = 0;

        #region ModalCopyText

        /// <summary>
        /// Visibility of the copy/share/forward modal; every action below closes it.
        /// </summary>
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }

        bool _isOption;
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }

        public Command ClickCloseModalCopy
        {
            get => new Command(() =>
            {
                IsModalCopy = false;
            });
        }
        /// <summary>
        /// Stores the long-pressed text and opens the modal; the copy, share and forward commands
        /// all act on TextCopy.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get => new Command<string>(item =>
            {
                TextCopy = item;
                IsModalCopy = true;
            });
        }

        /// <summary>
        /// Closes the modal, puts TextCopy on the system clipboard and confirms with a short toast.
        /// </summary>
        public Command ClickCopyText
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                CrossClipboard.Current.SetText(TextCopy);
                App._common.Toast("Đã sao chép", 3000, 3, "", "");
            });
        }
        /// <summary>
        /// Hands TextCopy to the platform share sheet through Xamarin.Essentials Share.
        /// </summary>
        public Command ShareApp
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = TextCopy,
                    Title = "Chia sẻ tin nhắn"
                });
            });
        }
        /// <summary>
        /// Forwards the text to the chat sharing page as "myUrl", with "img" set to "0". The modal
        /// closes only after that navigation completes.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    var navigationParameters = new NavigationParameters();
                    navigationParameters.Add("myUrl", TextCopy);
                    navigationParameters.Add("img", "0");
                    await NavigationService.NavigateToAsync<AppDashBoard.ViewModels.Chats.ChatSharedImageViewModel>(navigationParameters);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });
        }

        #endregion
    }
}
