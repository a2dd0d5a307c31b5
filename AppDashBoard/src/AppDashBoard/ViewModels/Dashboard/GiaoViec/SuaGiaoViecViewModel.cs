/*
 * Edits an existing assignment record. The record's ID comes in through navigation, its details
 * are loaded into GiaoViecParams, and the user can change the assignee, content, deadline and
 * attached files. Each attached file is uploaded as soon as it is picked, and its upload callback
 * writes the server path back onto its ListFile_Upload item. The save command then joins those
 * paths with '@' into TepTin, rebuilds the deadline from the date and time pickers, and calls
 * App_GiaoViec_Edit. All commands share ListFileUpLoad and the fileid counter, and most of them
 * are guarded by IsBusy.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using NugetNavigation;
using System.Threading.Tasks;
using AppDashBoard.Models.Main;
using System.Linq;
using Microsoft.AppCenter.Crashes;
using System.Collections.ObjectModel;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Media;
using FileManager.Plugin;
using FileManager.Plugin.Abstractions;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Newtonsoft.Json;

namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    public class SuaGiaoViecViewModel : ViewModelBase
    {
        /// <summary>
        /// Every upload created by the three file commands goes to this single fixed endpoint.
        /// </summary>
        private const string UrlUploadFile = "http://files.example/App.Example/ServiceAPI/api/UploadFileAlfresco/";

        private GiaoViec_Params _giaoViecParams;
        public GiaoViec_Params GiaoViecParams
        {
            get { return _giaoViecParams; }
            set { SetProperty(ref _giaoViecParams, value); }
        }
        private App_ThongKe_GiaoViecByUserID_Result _giaoViecItem;
        public App_ThongKe_GiaoViecByUserID_Result GiaoViecItem
        {
            get { return _giaoViecItem; }
            set { SetProperty(ref _giaoViecItem, value); }
        }

        /// <summary>
        /// Together with _timeHanXuLy this makes the default deadline roughly the moment the view
        /// model was created, until GetChiTietGiaoViec overwrites both from the loaded record.
        /// </summary>
        private DateTime _dateHanXuLy = DateTime.Now.Date;
        public DateTime DateHanXuLy
        {
            get { return _dateHanXuLy; }
            set { SetProperty(ref _dateHanXuLy, value); }
        }

        private TimeSpan _timeHanXuLy = DateTime.Now.TimeOfDay;
        public TimeSpan TimeHanXuLy
        {
            get { return _timeHanXuLy; }
            set { SetProperty(ref _timeHanXuLy, value); }
        }

        private ObservableCollection<ListFile_Upload> _listFileUpload;
        /// <summary>
        /// Running counter used as FileID for newly picked files. It goes up when an item is added
        /// and back down when that item's upload fails or is rejected for size.
        /// </summary>
        private int fileid = 0;
        private bool _isShowTep = true;

        public bool IsShowTep
        {
            get { return _isShowTep; }
            set { SetProperty(ref _isShowTep, value); }
        }

        private string _textChonCanBo = "Chọn Cán Bộ/Đơn Vị phân công";
        public string TextChonCanBo
        {
            get { return _textChonCanBo; }
            set { SetProperty(ref _textChonCanBo, value); }
        }

        /// <summary>
        /// Because this is an expression-bodied property, each read builds a new Command. The
        /// IsBusy check is what keeps a second tap from starting another save while one is in
        /// flight.
        /// </summary>
        public Command EditGiaoViecCommand => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            App._common.ShowLoading();
            //Xử lý lưu danh sách file
            try
            {
                IsLoading = true;
                // An assignee is required, either a person ID or a unit ID. Each early return
                // resets IsLoading, IsBusy and the loading overlay itself, because returning skips
                // the shared cleanup at the end of the lambda.
                if(!GiaoViecParams.NguoiThucHienID.HasValue && !GiaoViecParams.DonViThucHienID.HasValue)
                {
                    await App.Current.MainPage.DisplayAlert("", "Vui lòng chọn cán bộ/đơn vị phân công", "Đồng ý");
                    IsLoading = false;
                    IsBusy = false;
                    App._common.HideLoading();
                    return;
                }    
                
                if(string.IsNullOrEmpty(GiaoViecParams.NoiDungGiaoViec))
                {
                    await App.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung giao việc", "Đồng ý");
                    IsLoading = false;
                    IsBusy = false;
                    App._common.HideLoading();
                    return;
                }    

                // TepTin is built by appending each file's UrlFile followed by '@', so two files
                // give "a/x.pdf@b/y.doc@" with a trailing separator. If any file still has
                // IsUpload set, the save is refused and TepTin is cleared, so a later retry does
                // not append onto a partial list.
                if(ListFileUpLoad?.Count > 0)
                {
                    foreach(var p in ListFileUpLoad)
                    {
                        if(p.IsUpload)
                        {
                            GiaoViecParams.TepTin = string.Empty;
                            await App.Current.MainPage.DisplayAlert("", "Vui lòng chờ up xong tập tin", "Đồng ý");
                            IsLoading = false;
                            IsBusy = false;
                            App._common.HideLoading();
                            return;
                        }    
                        GiaoViecParams.TepTin += p.UrlFile +"@";
                    } 
                }    
                // A date at midnight plus a TimeSpan gives that day at that time. For example, the
                // picked day plus 14:30 yields 14:30 on that day.
                GiaoViecParams.HanXuLyGV = this.DateHanXuLy + this.TimeHanXuLy;

                var result_UpdateGiaoViec = await DashBoardMainDb.App_GiaoViec_Edit(this.GiaoViecParams);
                // A non-null result counts as success. The page then navigates back with IsGoBack
                // set to true, so the previous page can tell an edit happened, and the
                // confirmation alert appears after the navigation.
                if (result_UpdateGiaoViec != null)
                {
                    var para = new NavigationParameters();
                    para.Add("IsGoBack", true);
                    await NavigationService.NavigateBackAsync(para);
                    await App.Current.MainPage.DisplayAlert("", "Đã chỉnh sửa thành công", "Thoát");
                    IsLoading = false;
                    App._common.HideLoading();
                    IsBusy = false;
                    return;
                }

                // A null result from the edit call leaves the page open. TepTin is reset so the
                // next attempt rebuilds it from the current file list.
                GiaoViecParams.TepTin = string.Empty;
                await App.Current.MainPage.DisplayAlert("", "Không gửi được vui lòng thử lại sau", "Đồng ý");
                IsLoading = false;
            }
            catch (Exception e)
            {
                // On an exception TepTin is cleared and the error is reported to App Center.
                // Control then falls through to the shared cleanup below, which hides the overlay
                // and clears IsBusy.
                GiaoViecParams.TepTin = string.Empty;
                IsLoading = false;
                System.Diagnostics.Debugger.Break();
                Crashes.TrackError(e);
            }
            App._common.HideLoading();
            IsBusy = false;
        });

        public ObservableCollection<ListFile_Upload> ListFileUpLoad
        {
            get { return _listFileUpload; }
            set { SetProperty(ref _listFileUpload, value); }
        }

        /// <summary>
        /// Lets the user pick several files at once and starts one upload per file. Unlike the
        /// other file commands, this one has no IsBusy guard.
        /// </summary>
        public Command CM_SelectPhoto => new Command(
            async () =>
            {
                var file = await App._common.SelectMultiFile("", 5000);
                if (file != null && file.Count > 0)
                {
                    IsShowTep = false;
                    foreach (var p in file)
                    {
                        // The display name is the last segment of the path, so
                        // "/storage/x/photo.jpg" becomes "photo.jpg".
                        var filename = p.Path.Split('/').LastOrDefault();
                        fileid = ++fileid;
                        var itemFileUpload = new ListFile_Upload
                        {
                            FileID = fileid,
                            FileName = filename,
                            FilePath = p.Path,
                            IsUpload = true
                        };
                        // The item goes into the list with IsUpload true before its upload starts.
                        // That is the flag the save command checks to refuse saving while files
                        // are still in transit.
                        ListFileUpLoad.Add(itemFileUpload);

                        var upLoad = CrossFileManager.Current.CreateFileUpload(UrlUploadFile, filename, p.Path);
                        // On completion the response body is parsed as a JSON string, so a body of
                        // "\"dir/photo.jpg\"" gives UrlFile dir/photo.jpg, and the item is marked
                        // as done. On failure the item is removed and the counter is stepped back.
                        // Any other status is ignored.
                        upLoad.FileUploadCallback += (object obj, FileResultStatus result) =>
                        {
                            var _result = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.REQUEST_COMPLETED:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(_result.DataResult);
                                    break;

                                case FileStatus.REQUEST_FAILED:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid = --fileid;
                                    break;
                            }
                        };

                        upLoad.FileUploadProgress += (object obj, FileResultProgress result) =>
                        {
                        };

                        CrossFileManager.Current.StartUploadFile(upLoad);
                    }
                }
            });

        /// <summary>
        /// Captures one photo with the camera and uploads it the same way as the picked files, with
        /// the same completion and failure handling.
        /// </summary>
        public Command CM_TakeImage => new Command(
            async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var file = await App._common.TakePhoto();
                if (file != null)
                {
                    fileid = ++fileid;
                    // The null-conditional means a null Path gives a null file name instead of
                    // throwing here.
                    var filename = file.Path?.Split('/').Last();
                    var itemFileUpload = new ListFile_Upload
                    {
                        FileID = fileid,
                        FileName = filename,
                        FilePath = file.Path,
                        IsUpload = true
                    };
                    ListFileUpLoad.Add(itemFileUpload);

                    var upLoad = CrossFileManager.Current.CreateFileUpload(UrlUploadFile, filename, file.Path);
                    upLoad.FileUploadCallback += (object obj, FileResultStatus result) =>
                    {
                        var _result = obj as IUploadFile;
                        switch (result.StatusCode)
                        {
                            case FileStatus.REQUEST_COMPLETED:
                                itemFileUpload.IsUpload = false;
                                itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(_result.DataResult);
                                break;

                            case FileStatus.REQUEST_FAILED:
                                ListFileUpLoad.Remove(itemFileUpload);
                                fileid = --fileid;
                                break;
                        }
                    };

                    upLoad.FileUploadProgress += (object obj, FileResultProgress result) =>
                    {
                    };

                    CrossFileManager.Current.StartUploadFile(upLoad);
                }
                IsBusy = false;
            });

        /// <summary>
        /// Picks one document. If the picker returned bytes, they are size-checked and uploaded
        /// directly; otherwise the upload reads from the file path.
        /// </summary>
        public Command CM_ChooseFile => new Command(
            async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                var file = await CrossFilePicker.Current.PickFile();
                if (file != null)
                {
                    fileid = ++fileid;
                    var itemFileUpload = new ListFile_Upload
                    {
                        FileID = fileid,
                        FileName = file.FileName,
                        FilePath = file.FilePath,
                        IsUpload = true
                    };
                    ListFileUpLoad.Add(itemFileUpload);
                    IUploadFile upLoad = null;
                    if (file.DataArray != null && file.DataArray.Length > 0)
                    {
                        // An oversized file is taken back out of the list and the counter is
                        // rolled back. In that case upLoad stays null, so no upload is started
                        // below.
                        if (App._common.CheckFileSize(file.DataArray))
                        {
                            upLoad = CrossFileManager.Current.CreateFileUpload(UrlUploadFile,
                                                file.FileName, file.DataArray);
                        }
                        else
                        {
                            ListFileUpLoad.Remove(itemFileUpload);
                            fileid = --fileid;
                            App._common.Toast("File vượt quá dung lượng (<=30 MB)");
                        }
                    }
                    else
                    {
                        upLoad = CrossFileManager.Current.CreateFileUpload(UrlUploadFile,
                                                file.FileName, file.FilePath);
                    }
                    if (upLoad != null)
                    {
                        upLoad.FileUploadCallback += (object obj, FileResultStatus result) =>
                        {
                            var _result = obj as IUploadFile;
                            switch (result.StatusCode)
                            {
                                case FileStatus.REQUEST_COMPLETED:
                                    itemFileUpload.IsUpload = false;
                                    itemFileUpload.UrlFile = JsonConvert.DeserializeObject<string>(_result.DataResult);
                                    break;

                                // Unlike the photo paths, a failed document upload also shows a
                                // toast, after the item has been removed.
                                case FileStatus.REQUEST_FAILED:
                                    ListFileUpLoad.Remove(itemFileUpload);
                                    fileid = --fileid;
                                    App._common.Toast("Có lỗi xảy ra. Vui lòng thử lại");
                                    break;
                            }
                        };

                        upLoad.FileUploadProgress += (object obj, FileResultProgress result) =>
                        {
                        };

                        CrossFileManager.Current.StartUploadFile(upLoad);
                    }
                }
                IsBusy = false;
            });

        /// <summary>
        /// Only removes the entry from the list. The saved file string is rebuilt from the list on
        /// each save, so a removed entry is simply left out of the next save.
        /// </summary>
        public Command DeleteFile => new Command<ListFile_Upload>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            ListFileUpLoad.Remove(obj);

            IsBusy = false;
        });

        public Command XemFile => new Command<ListFile_Upload>(async (obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // UrlFile is set only after an upload has completed or when the entry came from the
            // loaded record, so a file that is still uploading cannot be opened.
            if (!string.IsNullOrEmpty(obj.UrlFile))
            {
                App._common.OpenFileDocument(obj.FileName, obj.UrlFile, "", "NhiemVu", false);
            }
            IsBusy = false;
        });

        public Command CommandHelp => new Command(async () =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await App._common.ConfirmYes("Chức năng", "Hỗ trợ các định dạng Pdf, Word, Excel, PowerPoint");
            IsBusy = false;
        });

        /// <summary>
        /// Both objects are created here so that the navigation handler, the loader and the file
        /// commands can write into them without null checks.
        /// </summary>
        public SuaGiaoViecViewModel(INavigationService navigationService) : base(navigationService)
        {
            GiaoViecParams = new GiaoViec_Params();
            ListFileUpLoad = new ObservableCollection<ListFile_Upload>();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Returning from the assignee picker overwrites the person. The unit ID becomes the
            // chosen unit, or the chosen person's unit.
            if (navigationType == NavigationType.Return)
            {
                if (parameters.ContainsKey("UserDonVi"))
                {
                    // The assignee ID is read with .Value, so the returned entry is expected to
                    // carry a UserID.
                    var result = (ListUser_DonVi_Result)parameters["UserDonVi"];
                    GiaoViecParams.NguoiThucHienID = result.UserID.Value;
                    GiaoViecParams.TenNguoiThucHien = result.FullName;
                    TextChonCanBo = result.FullName;
                    // For a unit entry the unit ID is unwrapped with .Value. For a person entry it
                    // is copied as a nullable, so it may stay null.
                    if (result.IsDonVi)
                    {
                        GiaoViecParams.DonViThucHienID = result.DonViID.Value;
                    }
                    else
                    {
                        GiaoViecParams.DonViThucHienID = result.DonViID;
                    }
                }
            }

            // This call is not awaited, because GetChiTietGiaoViec is async void. The fields fill
            // in after this method has already returned, and any failure is handled inside the
            // loader.
            if (parameters.ContainsKey("GiaoViecObj"))
            {
                var data = (App_ThongKe_GiaoViecByUserID_Result)parameters["GiaoViecObj"];
                GetChiTietGiaoViec(data.GiaoViecID);
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Loads the record by ID and copies its fields into GiaoViecParams and the picker
        /// properties. GiaoViecID must be set here for the later save to target the right record.
        /// </summary>
        async void GetChiTietGiaoViec(long giaoViecID)
        {
            try
            {
            GiaoViecItem = await DashBoardMainDb.ThongKe_GiaoViecChiTiet(giaoViecID.ToString());
            if (GiaoViecItem != null)
            {
                this.GiaoViecParams.GiaoViecID = GiaoViecItem.GiaoViecID;
                GiaoViecParams.NoiDungGiaoViec = GiaoViecItem.NoiDungGiaoViec;
                TextChonCanBo = GiaoViecItem.TenNguoiThucHien;
                // HanXuLy is split into its date and time-of-day parts to feed the two pickers,
                // and the save command adds them back together. The .Value means the record is
                // expected to carry a deadline.
                this.DateHanXuLy = GiaoViecItem.HanXuLy.Value.Date;
                this.TimeHanXuLy = GiaoViecItem.HanXuLy.Value.TimeOfDay;
                GiaoViecParams.NguoiThucHienID = GiaoViecItem.NguoiThucHienID;
                GiaoViecParams.TenNguoiThucHien = GiaoViecItem.TenNguoiThucHien;
                GiaoViecParams.DonViThucHienID = GiaoViecItem.DonViThucHienID;

                // The stored file string uses the same '@' separator the save command writes, so
                // the empty piece after the trailing '@' is skipped below. A null FileGiaoViec
                // leaves cases null, and no files are added.
                var cases = GiaoViecItem?.FileGiaoViec?.Split('@')?.ToList();
                if(cases?.Count > 0)
                {
                    IsShowTep = false;
                    foreach (var p in cases)
                    {
                        if (!string.IsNullOrEmpty(p))
                        {
                            // Existing files come in already uploaded: UrlFile is set and IsUpload
                            // is left at its default. Their IDs come from the list position rather
                            // than from fileid.
                            this.ListFileUpLoad.Add(new ListFile_Upload
                            {
                                FileID = this.ListFileUpLoad.Count() + 1,
                                FileName = p.Split('/').LastOrDefault(),
                                UrlFile = p
                            });
                        }
                    }
                }    
            }
            }
            catch (Exception e)
            {
                // Any failure while loading or mapping the record is reported to App Center, and
                // whatever fields were already set stay as they are.
                Crashes.TrackError(e);
            }
            
        }
    }
}
