/*
 * Shows a paged list of task-assignment rows fetched from DashBoardMainDb.ThongKe_GiaoViecList and
 * lets the user act on them. InitData loads the first page into a fresh infinite-scroll
 * collection, and that collection's OnLoadMore callback fetches each following page with the same
 * arguments. Both loaders turn each row's '@'-separated file fields into attachment lists and cut
 * long content to a 200-character preview. The fields pageNum, keySearch, loadVersion and
 * IsPhanTrang are shared between the loaders, so a reload must reset them before paging resumes.
 * Commands toggle row sections, open files, join a chat group or open details, and a copy modal
 * stores one text for the copy, share and forward commands.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    public class GiaoViecDBCViewModel : ViewModelBase
    {
        /// <summary>
        /// Sent to the query as its ToString text, which is "False" while it keeps this value.
        /// </summary>
        private bool isDV = false;
        /// <summary>
        /// Fixed filter value passed as the third query argument on every page request.
        /// </summary>
        private string loaitk = "DBC";
        /// <summary>
        /// Read once when the view model is created, so later changes to PortalID do not reach the
        /// queries.
        /// </summary>
        private string userID = App._appSetting.PortalID.ToString();
        private string nguoiGiaoID = "";
        /// <summary>
        /// Page size for each request, and also the paging threshold: a page with 20 or more rows
        /// means another page may exist.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// One-based page index. InitData resets it to 1, and OnLoadMore increments it before
        /// fetching, so the first scroll request asks for page 2.
        /// </summary>
        private int pageNum;
        private string keySearch = "";
        /// <summary>
        /// Incremented by each InitData call. The first-page fetch keeps its own copy and drops its
        /// result if a newer reload started while it awaited, e.g. a search typed during an
        /// unfinished refresh.
        /// </summary>
        private int loadVersion;
        bool _isShowHome;
        /// <summary>
        /// Replaced with a new collection on each InitData, so rows from an earlier search are not
        /// kept.
        /// </summary>
        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get => _listData;
            set => SetProperty(ref _listData, value);
        }
        private string _isTextIcon = "ic_refresh_white.png";
        public string IsTextIcon
        {
            get => _isTextIcon;
            set => SetProperty(ref _isTextIcon, value);
        }
        /// <summary>
        /// InitData is async void and is not awaited, so the constructor returns before any data
        /// arrives; load errors are caught inside InitData.
        /// </summary>
        public GiaoViecDBCViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            InitData();
        }
        async void InitData()
        {
            // Assumes data until the first page proves empty, so an empty-state view from an
            // earlier search is cleared.
            IsHaveData = true;
            IsLoadingInit = true;
            var version = ++loadVersion;
            try
            {
                pageNum = 1;
                // The collection is created before the first fetch so that its load-more callback
                // exists when the list first asks for more rows.
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Incremented before the request, so a failed fetch still moves on to the
                        // next page number.
                        pageNum++;

                        var page = await DashBoardMainDb.ThongKe_GiaoViecList(userID,App._appSetting.DonViID.ToString(), loaitk,isDV.ToString(),nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                        
                        if (page != null) foreach(var item in page)
                        {
                            // FileGiaoViec holds paths joined by '@'. Each non-empty segment
                            // becomes an entry named after its last '/' part, e.g.
                            // "a/b/x.pdf@@c/y.doc" gives x.pdf and y.doc, and the empty segment
                            // between "@@" is skipped.
                            if (!String.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                string[] array = item.FileGiaoViec.Split('@');
                                List<ListFile> data = new List<ListFile>();
                                foreach (string substr in array)
                                {
                                    if (!string.IsNullOrEmpty(substr))
                                    {
                                        string name = substr.Split('/').Last();
                                        data.Add(new ListFile { path = substr, name = name });
                                    }
                                }
                                item.attachFileEntrys = data;
                            }
                            // Same parsing for FileBaoCao, which fills attachFileBaoCao and sets
                            // its own visibility flag.
                            if (!String.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                string[] array = item.FileBaoCao.Split('@');
                                List<ListFile> data = new List<ListFile>();
                                foreach (string substr in array)
                                {
                                    if (!string.IsNullOrEmpty(substr))
                                    {
                                        string name = substr.Split('/').Last();
                                        data.Add(new ListFile { path = substr, name = name });
                                    }
                                }
                                item.attachFileBaoCao = data;
                            }
                            // Content longer than 200 characters shows only its first 200 and
                            // marks the row as truncated, e.g. 250 characters show 200 with the
                            // "more" label. Null or shorter content is shown in full.
                            if (item.NoiDungGiaoViec?.Length>200)
                            {
                                item.IsXemThem = true;
                                item.noiDungRutGon = item.NoiDungGiaoViec.Substring(0,200);
                                item.TextXemThem = " ...[Xem thêm]";
                            }
                            else
                            {
                                item.noiDungRutGon = item.NoiDungGiaoViec;
                            }
                        }
                        // A null page gives a null count, which compares false and stops paging. A
                        // page of exactly 20 keeps paging on, so one more request is made, and it
                        // may come back empty.
                        IsPhanTrang = page?.Count >= pageSize;
                        IsLoading = false;
                        return page;
                    },
                    OnCanLoadMore = () =>
                    {
                        // The collection asks this before calling OnLoadMore, so paging stops once
                        // a short or null page has been seen.
                        return IsPhanTrang;
                    }
                };

                // First page request, made with pageNum 1 and the current keySearch.
                var data = await DashBoardMainDb.ThongKe_GiaoViecList(userID,App._appSetting.DonViID.ToString(), loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                // Stale result from a superseded reload, so nothing is applied, and the loading
                // flags are left for the newer call to clear.
                if (version != loadVersion)
                    return;
                if (data?.Count > 0)
                {
                    foreach (var item in data)
                    {
                        if (!String.IsNullOrEmpty(item.FileGiaoViec))
                        {
                            item.IsListFile = true;
                            string[] array = item.FileGiaoViec.Split('@');
                            List<ListFile> files = new List<ListFile>();
                            foreach (string substr in array)
                            {
                                if (!string.IsNullOrEmpty(substr))
                                {
                                    string name = substr.Split('/').Last();
                                    files.Add(new ListFile { path = substr, name = name });
                                }
                            }
                            item.attachFileEntrys = files;
                        }
                        if (!String.IsNullOrEmpty(item.FileBaoCao))
                        {
                            item.IsListFileBaoCao = true;
                            string[] array = item.FileBaoCao.Split('@');
                            List<ListFile> files = new List<ListFile>();
                            foreach (string substr in array)
                            {
                                if (!string.IsNullOrEmpty(substr))
                                {
                                    string name = substr.Split('/').Last();
                                    files.Add(new ListFile { path = substr, name = name });
                                }
                            }
                            item.attachFileBaoCao = files;
                        }
                        if (item.NoiDungGiaoViec?.Length > 200)
                        {
                            item.IsXemThem = true;
                            item.noiDungRutGon = item.NoiDungGiaoViec.Substring(0, 200);
                            item.TextXemThem = " ...[Xem thêm]";
                        }
                        else
                        {
                            item.noiDungRutGon = item.NoiDungGiaoViec;
                        }
                        // Rows are added one at a time to the collection that was just created for
                        // this load.
                        ListData.Add(item);
                    }
                }
                else
                {
                    // A null or empty first page switches the view to its empty state.
                    IsHaveData = false;
                }
                IsPhanTrang = data?.Count >= pageSize;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // Clears both loading flags so the UI does not stay stuck on a spinner.
                // Debugger.Break pauses an attached debugger, and the exception is otherwise
                // dropped.
                IsLoading = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// A new Command is built on each get. IsBusy is cleared as soon as InitData starts, not
        /// when it finishes, because InitData is not awaited; overlapping reloads are settled by
        /// the loadVersion check.
        /// </summary>
        public Command GoCapNhat
        {
            get => new Command(async () =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (_isShowHome)
                {
                    await NavigationService.NavigateBackToMainPageAsync();
                }
                else
                {
                    IsLoadingInit = true;
                    InitData();
                }
                IsBusy = false;
            });
        }
        /// <summary>
        /// Stores the search text and reloads from page 1. The term stays in keySearch, so later
        /// scroll pages are filtered the same way.
        /// </summary>
        public Command TimKiemCommand
        {
            get => new Command<string>((text) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;             
                IsLoadingInit = true;
                keySearch = text;
                InitData();
                IsBusy = false;
            });
        }
        /// <summary>
        /// Flips IsShow on the tapped row to show or hide its assignment attachments.
        /// </summary>
        public Command ShowCommand
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (!obj.IsShow)
                {
                    ListData[ListData.IndexOf(obj)].IsShow = true;
                }
                else
                {
                    ListData[ListData.IndexOf(obj)].IsShow = false;
                }
                IsBusy = false;
            });
        }
        /// <summary>
        /// Same toggle for the report-file section, using IsShow_BC.
        /// </summary>
        public Command ShowCommand_BC
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (!obj.IsShow_BC)
                {
                    ListData[ListData.IndexOf(obj)].IsShow_BC = true;
                }
                else
                {
                    ListData[ListData.IndexOf(obj)].IsShow_BC = false;
                }
                IsBusy = false;
            });
        }
        /// <summary>
        /// Opens the tapped attachment through App._common.OpenFileDocument. Entries with an empty
        /// path are ignored.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get => new Command<ListFile>((obj) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                if (!string.IsNullOrEmpty(obj.path))
                    App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu", false);
                IsBusy = false;
            });
        }
        /// <summary>
        /// IsXemThem true means the preview is currently cut short: tapping shows the full text
        /// with the collapse label, and tapping again restores the 200-character preview. The flag
        /// is flipped after the text changes, and content of 200 characters or fewer is left
        /// untouched.
        /// </summary>
        public Command XemThemCommand
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (obj.NoiDungGiaoViec?.Length > 200)
                {
                    if (obj.IsXemThem)
                    {
                        obj.noiDungRutGon = obj.NoiDungGiaoViec;
                        obj.TextXemThem = " [Thu gọn]";
                    }
                    else
                    {
                        obj.noiDungRutGon = obj.NoiDungGiaoViec.Substring(0, 200);
                        obj.TextXemThem = " ...[Xem thêm]";
                    }
                    obj.IsXemThem = !obj.IsXemThem;
                }
            });
        }
        /// <summary>
        /// Looks up the chat group for the task, using the task content as group name together with
        /// the task id and the user and unit ids. A null result just hides the loading overlay;
        /// otherwise a LichSuModel is passed under "infoGroup" to the chat page.
        /// </summary>
        public Command GoChat
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async obj =>
            {
                try
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    App._common.ShowLoading("Đang vào nhóm...");

                    var flagGiaoViecID = obj.GiaoViecID;
                    var groupName = obj.NoiDungGiaoViec;
                    var getGroup = await ChatsDb.CheckGroupCongViec(groupName, "17", flagGiaoViecID, App._appSetting.UserID, App._appSetting.DonViID);
                    if (getGroup != null)
                    {
                        NavigationParameters param = new NavigationParameters();
                        LichSuModel model = new LichSuModel();
                        model.groupCode = getGroup.groupCode;
                        model.groupId = getGroup.groupId;
                        model.FullName = App._common.GetNameGroupCongViec(getGroup.groupCode);
                        model.groupName = groupName;
                        model.FlagIDGroup = flagGiaoViecID;
                        param.Add("infoGroup", model);
                        // The overlay is hidden before navigating so it does not cover the chat
                        // page.
                        App._common.HideLoading();
                        await NavigationService.NavigateToAsync<ChatCongViecViewModel>(param);
                    }
                    else
                    {
                        App._common.HideLoading();
                    }
                    // Reset only after navigation completes, so repeated taps during the lookup
                    // are ignored.
                    IsBusy = false;
                }
                catch (Exception)
                {
                    // Clears the busy flag and the overlay so the command can run again after a
                    // failure.
                    IsBusy = false;
                    App._common.HideLoading();
                    Debugger.Break();
                }
            });
        }
        /// <summary>
        /// Passes the task id under the "ID" key to the detail page. Unlike most commands here, it
        /// has no busy guard.
        /// </summary>
        public Command GoDetail
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async obj =>
            {
                NavigationParameters param = new NavigationParameters();
                param.Add("ID", obj.GiaoViecID);
                await NavigationService.NavigateToAsync<GiaoViec_DetailViewModel>(param);
            });
        }
        #region modal copy
        /// <summary>
        /// Copy modal state. TextCopy is set when the modal opens and is read by the copy, share
        /// and forward commands, each of which closes the modal.
        /// </summary>
        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }
        private string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }
        private bool _isOption;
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
        public Command ClickOpenModalCopy
        {
            get => new Command<string>((item) =>
            {
                TextCopy = item;
                IsModalCopy = true;
            });
        }
        /// <summary>
        /// Closes the modal, puts TextCopy on the clipboard and then shows a confirmation toast.
        /// </summary>
        public Command ClickCopyText
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                CrossClipboard.Current.SetText(TextCopy);
                App._common.Toast("Đã sao chép");
            });
        }
        /// <summary>
        /// Opens the platform share sheet through Xamarin.Essentials with TextCopy as the shared
        /// text.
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
        /// Sends TextCopy under "myUrl", with "img" set to "0", to the shared-forward page. The
        /// modal closes only after that navigation completes.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    param.Add("myUrl", TextCopy);
                    param.Add("img", "0");
                    await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(param);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });
        }
        #endregion

    }
}
