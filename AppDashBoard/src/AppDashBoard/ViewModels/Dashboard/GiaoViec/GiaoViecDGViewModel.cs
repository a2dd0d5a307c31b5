/*
 * Backs a paged list of task-assignment statistics for the current user and unit, plus per-row
 * commands for opening files, chatting, sharing and viewing details. InitData builds a fresh
 * InfiniteScrollCollection whose OnLoadMore callback fetches pages 2 and up, while InitData itself
 * fetches and prepares page 1. Both paths share pageNum, the filter fields (loaitk, userID,
 * nguoiGiaoID, keySearch, pageSize) and IsPhanTrang, which decides whether more pages are
 * requested. The refresh and search commands re-run InitData, and loadVersion lets a newer run
 * discard an older run's late first page. Each fetched row is prepared the same way: its
 * '@'-separated file strings become ListFile lists and its content gets a 200-character preview.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using NugetNavigation.Mvvm;
using Xamarin.Forms;
using AppDashBoard.Models.Main;
using Plugin.Clipboard;
using Xamarin.Essentials;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    public class GiaoViecDGViewModel : ViewModelBase
    {
        /// <summary>
        /// Sent to the service as bool.ToString(), so the request always carries "False".
        /// </summary>
        bool isDV = false;
        /// <summary>
        /// Current page number; InitData resets it to 1, and OnLoadMore increments it before
        /// fetching, so the first load-more asks for page 2.
        /// </summary>
        int pageNum;
        /// <summary>
        /// Counter bumped by each InitData call; a run whose captured version no longer matches
        /// knows a newer run has started.
        /// </summary>
        int loadVersion;
        InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get { return _listData; }
            set { SetProperty(ref _listData, value); }
        }

        public GiaoViecDGViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            InitData();
        }
        async void InitData()
        {
            IsHaveData = true;
            IsLoadingInit = true;
            // Example: a search starts run 1 and a second search starts run 2 before run 1's
            // request returns; run 1 then sees 1 != 2 and returns without adding rows to the
            // collection that run 2 has already put in place.
            var version = ++loadVersion;
            try
            {
                pageNum = 1;
                // A new collection replaces the old one on every reload, so rows and load-more
                // state from an earlier search or refresh are dropped rather than merged.
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        pageNum++;
                        // The filter fields are read when the callback runs, so a later search or
                        // filter change applies to every page fetched after it.
                        var items = await DashBoardMainDb.ThongKe_GiaoViecList(userID, App._appSetting.DonViID.ToString(), loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                        // A null response is treated as an empty page so the loop is skipped
                        // instead of throwing.
                        foreach (App_ThongKe_GiaoViecByUserID_Result dt in items ?? Enumerable.Empty<App_ThongKe_GiaoViecByUserID_Result>())
                        {
                            if (!string.IsNullOrEmpty(dt.FileGiaoViec))
                            {
                                dt.IsListFile = true;
                                // Example: "a/b/x.pdf@@c/y.doc" splits into "a/b/x.pdf", "" and
                                // "c/y.doc"; the empty piece is skipped and the display names
                                // become "x.pdf" and "y.doc".
                                string[] filesEntry = dt.FileGiaoViec.Split('@');
                                List<ListFile> ListFileEntryNew = new List<ListFile>();
                                foreach (string p in filesEntry)
                                {
                                    if (!string.IsNullOrEmpty(p))
                                    {
                                        var name_file = p.Split('/').Last();
                                        ListFileEntryNew.Add(new ListFile { path = p, name = name_file });
                                    }
                                }
                                dt.attachFileEntrys = ListFileEntryNew;
                            }
                            if (!string.IsNullOrEmpty(dt.FileBaoCao))
                            {
                                dt.IsListFileBaoCao = true;
                                string[] filesBaoCao = dt.FileBaoCao.Split('@');
                                List<ListFile> ListFileBaoCaoNew = new List<ListFile>();
                                foreach (string p in filesBaoCao)
                                {
                                    if (!string.IsNullOrEmpty(p))
                                    {
                                        var name_file = p.Split('/').Last();
                                        ListFileBaoCaoNew.Add(new ListFile { path = p, name = name_file });
                                    }
                                }
                                dt.attachFileBaoCao = ListFileBaoCaoNew;
                            }
                            // With a null NoiDungGiaoViec the lifted comparison is false, so the
                            // else branch copies null into the preview.
                            if (dt.NoiDungGiaoViec?.Length > 200)
                            {
                                dt.IsXemThem = true;
                                // Example: a 250-character text keeps its first 200 characters and
                                // is marked expandable; XemThemCommand can later swap in the full
                                // text.
                                dt.noiDungRutGon = dt.NoiDungGiaoViec.Substring(0, 200);
                                dt.TextXemThem = " ...[Xem thêm]";
                            }
                            else
                            {
                                dt.noiDungRutGon = dt.NoiDungGiaoViec;
                            }
                        }
                        // Only a full page (20 rows by default) keeps paging on; a short page, an
                        // empty page or a null response makes Count >= pageSize false and stops
                        // further loads.
                        IsPhanTrang = items?.Count >= pageSize ? true : false;
                        IsLoading = false;
                        // The prepared rows are returned to the collection rather than added here.
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // The first page is fetched with pageNum = 1, set just above.
                var firstPage = await DashBoardMainDb.ThongKe_GiaoViecList(userID, App._appSetting.DonViID.ToString(), loaitk, isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                // This check comes after the await on purpose: it stops an outdated response from
                // filling the newer collection or overwriting its flags.
                if (version != loadVersion)
                    return;
                if (firstPage?.Count > 0)
                {
                    // Same row preparation as in OnLoadMore, but the rows are added to ListData
                    // one by one here.
                    foreach (App_ThongKe_GiaoViecByUserID_Result dt in firstPage)
                    {
                        if (!string.IsNullOrEmpty(dt.FileGiaoViec))
                        {
                            dt.IsListFile = true;
                            string[] filesEntry = dt.FileGiaoViec.Split('@');
                            List<ListFile> ListFileEntryNew = new List<ListFile>();
                            foreach (string p in filesEntry)
                            {
                                if (!string.IsNullOrEmpty(p))
                                {
                                    var name_file = p.Split('/').Last();
                                    ListFileEntryNew.Add(new ListFile { path = p, name = name_file });
                                }
                            }
                            dt.attachFileEntrys = ListFileEntryNew;
                        }
                        if (!string.IsNullOrEmpty(dt.FileBaoCao))
                        {
                            dt.IsListFileBaoCao = true;
                            string[] filesBaoCao = dt.FileBaoCao.Split('@');
                            List<ListFile> ListFileBaoCaoNew = new List<ListFile>();
                            foreach (string p in filesBaoCao)
                            {
                                if (!string.IsNullOrEmpty(p))
                                {
                                    var name_file = p.Split('/').Last();
                                    ListFileBaoCaoNew.Add(new ListFile { path = p, name = name_file });
                                }
                            }
                            dt.attachFileBaoCao = ListFileBaoCaoNew;
                        }
                        if (dt.NoiDungGiaoViec?.Length > 200)
                        {
                            dt.IsXemThem = true;
                            dt.noiDungRutGon = dt.NoiDungGiaoViec.Substring(0, 200);
                            dt.TextXemThem = " ...[Xem thêm]";
                        }
                        else
                        {
                            dt.noiDungRutGon = dt.NoiDungGiaoViec;
                        }
                        ListData.Add(dt);
                    }
                }
                else
                {
                    // An empty or null first page switches the view to its no-data state;
                    // IsHaveData was set true at the start of each run.
                    IsHaveData = false;
                }
                // Uses the same full-page rule as OnLoadMore to decide whether scrolling may load
                // page 2.
                IsPhanTrang = firstPage?.Count >= pageSize ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // On any failure both loading flags are cleared so the view does not stay in a
                // loading state; IsHaveData keeps the value it had.
                IsLoading = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        /// <summary>
        /// When _isShowHome is set, this navigates back to the main page; otherwise it reloads the
        /// list from page 1.
        /// </summary>
        public Command GoCapNhat
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy == true)
                        return;
                    IsBusy = true;
                    if (_isShowHome)
                    {
                        await NavigationService.NavigateBackToMainPageAsync();
                    }
                    else
                    {
                        IsLoadingInit = true;
                        // InitData is async void and not awaited, so IsBusy is cleared as soon as
                        // InitData reaches its first await, not when the reload finishes;
                        // overlapping reloads are sorted out by loadVersion.
                        InitData();
                    }
                    IsBusy = false;
                });
            }
        }
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>(
                    (text) =>
                    {
                        if (IsBusy == true)
                            return;
                        IsBusy = true;
                        IsLoadingInit = true;
                        // The search text is stored in keySearch before the reload so that both
                        // the first page and later load-more pages use it.
                        keySearch = text;
                        InitData();
                        IsBusy = false;
                    });
            }
        }
        /// <summary>
        /// Toggles a row's IsShow flag; the IsBusy guard drops taps that arrive while another
        /// guarded command is running.
        /// </summary>
        public Command ShowCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(
                    (obj) =>
                    {
                        if (IsBusy == true)
                            return;
                        IsBusy = true;
                        if (obj.IsShow == false)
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
        }
        /// <summary>
        /// Toggles a row's IsShow_BC flag, using the same guard and lookup as ShowCommand.
        /// </summary>
        public Command ShowCommand_BC
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(
                    (obj) =>
                    {
                        if (IsBusy == true)
                            return;
                        IsBusy = true;
                        if (obj.IsShow_BC == false)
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
        }
        /// <summary>
        /// Opens a tapped attachment by passing its display name and full path to OpenFileDocument;
        /// entries with no path are ignored.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>(
                    (obj) =>
                    {
                        if (IsBusy == true)
                            return;
                        IsBusy = true;
                        if (!string.IsNullOrEmpty(obj.path))
                        {
                            App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu", false);
                        }
                        IsBusy = false;
                    });
            }
        }

        /// <summary>
        /// Flips a long row between the full text with " [Thu gọn]" and the 200-character preview
        /// with " ...[Xem thêm]"; rows of 200 characters or fewer are not changed.
        /// </summary>
        public Command XemThemCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(
                    (obj) =>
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
                            // IsXemThem is flipped after the text is set, so true means the
                            // preview is currently shown and the next tap expands it.
                            obj.IsXemThem = !obj.IsXemThem;
                        }
                    });
            }
        }
        /// <summary>
        /// Asks the chat service for the group tied to this task, using the task content as the
        /// group name and GiaoViecID as the key, then opens that group's chat.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(
                 async (obj) =>
                 {
                     try
                     {
                         if (IsBusy == true)
                             return;
                         IsBusy = true;
                         App._common.ShowLoading("Đang vào nhóm...", Acr.UserDialogs.MaskType.None);
                         var KeyID = obj.GiaoViecID;
                         var TenCV = obj.NoiDungGiaoViec;
                         resultDanhSachNhom _result = await ChatsDb.CheckGroupCongViec(TenCV, "17", KeyID, App._appSetting.UserID, App._appSetting.DonViID);
                         // A null result just hides the loading indicator and stays on this page.
                         if (_result != null)
                         {
                             NavigationParameters p = new NavigationParameters();
                             LichSuModel lstitem = new LichSuModel();
                             lstitem.groupCode = _result.groupCode;
                             lstitem.groupId = _result.groupId;
                             lstitem.FullName = App._common.GetNameGroupCongViec(_result.groupCode);
                             lstitem.groupName = TenCV;
                             lstitem.FlagIDGroup = KeyID;
                             // The chat view model reads the group details under the key
                             // "infoGroup".
                             p.Add("infoGroup", lstitem);
                             // The loading indicator is hidden before navigation, so it does not
                             // stay over the chat page.
                             App._common.HideLoading();
                             await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), p);
                         }
                         else
                         {
                             App._common.HideLoading();
                         }
                         IsBusy = false;
                     }
                     catch (Exception ex)
                     {
                         // The catch clears IsBusy and the loading indicator as well, so a failed
                         // lookup does not block later taps.
                         IsBusy = false;
                         App._common.HideLoading();
                         Debugger.Break();
                     }
                 });
            }
        }
        /// <summary>
        /// Visibility of the copy/share/forward modal, whose actions all act on TextCopy.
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

        public Command ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                });
            }
        }
        /// <summary>
        /// Stores the pressed text and opens the modal; the copy, share and forward commands read
        /// TextCopy later.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>(
                    (item) =>
                    {
                        TextCopy = item;
                        IsModalCopy = true;
                    });
            }
        }
        public Command ClickCopyText
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        // The modal is closed first, then TextCopy is put on the clipboard and a
                        // confirmation toast is shown.
                        IsModalCopy = false;

                        CrossClipboard.Current.SetText(TextCopy);
                        App._common.Toast("Đã sao chép", 3000);
                    });
            }
        }
        public Command ShareApp
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        // The modal is closed before the system share sheet opens with TextCopy as
                        // its text.
                        IsModalCopy = false;
                        await Share.RequestAsync(new ShareTextRequest
                        {
                            Text = TextCopy,
                            Title = "Chia sẻ tin nhắn"
                        });
                    });
            }
        }

        /// <summary>
        /// Forwards TextCopy to the shared-content chat page as "myUrl" with "img" set to "0"; the
        /// modal is closed only after the navigation call returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(
                    async () =>
                    {
                        if (IsBusy == false)
                        {
                            IsBusy = true;
                            NavigationParameters p = new NavigationParameters();
                            p.Add("myUrl", TextCopy);
                            p.Add("img", "0");
                            await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), p);
                            IsModalCopy = false;
                            IsBusy = false;
                        }
                    });
            }
        }

        /// <summary>
        /// Opens the detail page for a row, passing its GiaoViecID under the key "ID".
        /// </summary>
        public Command GoDetail
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(
                 async (obj) =>
                 {
                     NavigationParameters p = new NavigationParameters();
                     p.Add("ID", obj.GiaoViecID);
                     await NavigationService.NavigateToAsync(typeof(GiaoViec_DetailViewModel), p);
                 });
            }
        }
        /// <summary>
        /// These field initializers run before the constructor body, so the InitData call made
        /// there already sees them; userID is read from PortalID once, when the view model is
        /// created.
        /// </summary>
        string loaitk = "DGV";
        string userID = App._appSetting.PortalID.ToString();
        string nguoiGiaoID = "";
        /// <summary>
        /// Serves both as the page size sent to the service and as the full-page threshold for
        /// IsPhanTrang.
        /// </summary>
        int pageSize = 20;
        string keySearch = "";


        /// <summary>
        /// Bindable icon file name, starting as the refresh icon.
        /// </summary>
        string _isTextIcon = "ic_refresh_white.png";
        public string IsTextIcon
        {
            get { return _isTextIcon; }
            set { SetProperty(ref _isTextIcon, value); }
        }
        /// <summary>
        /// Chooses GoCapNhat's behaviour: true goes back to the main page, false reloads the list.
        /// </summary>
        bool _isShowHome;
    }
}
