/*
 * Shows a paged, searchable list of assigned-work statistics for the current portal and unit,
 * loaded through DashBoardMainDb.ThongKe_GiaoViecByUserID. Navigation, search and refresh all run
 * InitData, which swaps in a new InfiniteScrollCollection, fetches page 1 itself and lets the
 * collection's OnLoadMore callback fetch later pages. Both paths parse '@'-separated attachment
 * paths into file lists and cut long task text to 200 characters. The fields hanxuly, loaitk,
 * keySearch and pageNum feed every request, so changing one and calling InitData restarts paging
 * from the first page. The remaining commands toggle display flags on an item, open attachments,
 * copy, share or forward text, or navigate to chat, detail and report pages.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    public class GiaoViec_CV_ListViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Set only from the "hanxuly" navigation parameter and sent unchanged with every page
        /// request; it can be null if that parameter's value is null.
        /// </summary>
        private string hanxuly;
        InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        /// <summary>
        /// Constant request argument: the view model never changes it, so every request uses "XL".
        /// </summary>
        private string loaitk = "XL";
        /// <summary>
        /// One-based number of the last page requested; InitData resets it to 1, and OnLoadMore
        /// raises it before fetching and lowers it again on failure.
        /// </summary>
        private int pageNum;
        /// <summary>
        /// Also the paging threshold: a page with fewer than 20 rows means no further page is
        /// requested.
        /// </summary>
        private readonly int pageSize = 20;
        /// <summary>
        /// Search text from TimKiemCommand; it stays in effect for later pages and refreshes until
        /// the next search replaces it.
        /// </summary>
        private string keySearch = "";
        /// <summary>
        /// Replaced with a new collection on every InitData, so callbacks and loads tied to an old
        /// instance no longer affect what is shown.
        /// </summary>
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get { return _listData; }
            set { SetProperty(ref _listData, value); }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Starts in the initial-loading state with the empty-state view hidden until the first
        /// load finishes.
        /// </summary>
        public GiaoViec_CV_ListViewModel(INavigationService navigationService)
           : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;
        }
        #endregion
        #region Methods
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // A fresh navigation loads data only when "hanxuly" is supplied; without it the page
            // stays in its initial-loading state.
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("hanxuly"))
                {
                    hanxuly = parameters["hanxuly"]?.ToString();
                    InitData();
                }
            }
            else if (parameters.ContainsKey("IsGoBack"))
            {
                // The value must be a boxed bool, because the cast unboxes it directly.
                if ((bool)parameters["IsGoBack"])
                {
                    InitData();
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Declared async void, so callers resume as soon as the first await is reached and cannot
        /// observe when loading ends or whether it failed.
        /// </summary>
        private async void InitData()
        {
            try
            {
                // Page 1 is fetched further down in this method, so OnLoadMore's first call
                // requests page 2.
                pageNum = 1;
                IsHaveData = false;
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        // Runs only when OnCanLoadMore returns true; the list it returns is what
                        // the collection receives for the next page.
                        IsLoading = true;
                        try
                        {

                        // Incremented before the request; for example, after the first page
                        // pageNum goes from 1 to 2 and page "2" is requested.
                        pageNum++;
                        var result = await DashBoardMainDb.ThongKe_GiaoViecByUserID(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());

                        foreach (var item in result)
                        {
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                // Splits the stored paths on '@', skips empty segments and takes
                                // the text after the last '/' as the display name; for example
                                // "a/b/x.pdf@c/y.doc@" gives two entries named x.pdf and y.doc,
                                // and a path with no '/' keeps its whole text as the name.
                                string[] file = item.FileGiaoViec.Split('@');
                                var ls = new System.Collections.Generic.List<ListFile>();
                                foreach (var i in file)
                                {
                                    if (!string.IsNullOrEmpty(i))
                                    {
                                        var name = i.Split('/').Last();
                                        ls.Add(new ListFile { path = i, name = name });
                                    }
                                }
                                item.attachFileEntrys = ls;
                            }

                            // Report files are parsed the same way into a separate list with their
                            // own visibility flag.
                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                string[] filebc = item.FileBaoCao.Split('@');
                                var lsbc = new System.Collections.Generic.List<ListFile>();
                                foreach (var filePath in filebc)
                                {
                                    if (!string.IsNullOrEmpty(filePath))
                                    {
                                        var name = filePath.Split('/').Last();
                                        lsbc.Add(new ListFile { path = filePath, name = name });
                                    }
                                }
                                item.attachFileBaoCao = lsbc;
                            }

                            // Null content makes the comparison false, so the else branch stores
                            // null; a 250-character text keeps its first 200 characters plus the
                            // "Xem thêm" suffix and sets IsXemThem.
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
                        }
                        // A full page of 20 rows means more may exist; 19 rows or a null result
                        // stops further loads.
                        IsPhanTrang = result?.Count >= pageSize ? true : false;
                        IsLoading = false;

                        return await Task.FromResult(result);
                        }
                        catch (Exception)
                        {
                            // Undoes the increment so the next attempt asks for the same page
                            // again, and returns an empty list so nothing is appended.
                            pageNum--;
                            IsLoading = false;
                            return new System.Collections.Generic.List<App_ThongKe_GiaoViecByUserID_Result>();
                        }
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // Captures this call's collection so that, if another InitData replaces ListData
                // during the await below, this call's results are discarded.
                var current = ListData;


                var list = await DashBoardMainDb.ThongKe_GiaoViecByUserID(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                if (current != ListData) return;
                if (list?.Count > 0)
                {
                    // A first row whose GiaoViecID is -1 is treated as the server's no-data marker
                    // and switches on the empty state instead of listing rows.
                    if (list[0].GiaoViecID != -1)
                    {
                        foreach (var item in list)
                        {
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                string[] file = item.FileGiaoViec.Split('@');
                                var ls = new System.Collections.Generic.List<ListFile>();
                                foreach (var i in file)
                                {
                                    if (!string.IsNullOrEmpty(i))
                                    {
                                        var name = i.Split('/').Last();
                                        ls.Add(new ListFile { path = i, name = name });
                                    }
                                }
                                item.attachFileEntrys = ls;
                            }

                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                string[] filebc = item.FileBaoCao.Split('@');
                                var lsbc = new System.Collections.Generic.List<ListFile>();
                                foreach (var filePath in filebc)
                                {
                                    if (!string.IsNullOrEmpty(filePath))
                                    {
                                        var name = filePath.Split('/').Last();
                                        lsbc.Add(new ListFile { path = filePath, name = name });
                                    }
                                }
                                item.attachFileBaoCao = lsbc;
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
                            // Items are appended one at a time while they are shaped, so the list
                            // fills as the loop runs.
                            ListData.Add(item);
                        }
                    }
                    else
                    {
                        IsHaveData = true;
                    }
                }
                else
                {
                    IsHaveData = true;
                }

                // The same full-page rule as in OnLoadMore decides whether the first scroll to the
                // end may load page 2.
                IsPhanTrang = list?.Count >= pageSize ? true : false;

                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure the loading flags are cleared and the empty state is shown.
                IsLoading = false;
                IsLoadingInit = false;
                IsHaveData = true;
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion
        #region TimKiemCommand
        /// <summary>
        /// Each read of the property builds a new Command; the same holds for every command below.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((text) =>
                {
                    // The busy flag is cleared right after InitData reaches its first await, so it
                    // only blocks re-entry during the synchronous setup; overlapping loads are
                    // handled by the collection check inside InitData.
                    if (IsBusy) return;
                    IsBusy = true;

                    IsLoadingInit = true;
                    IsHaveData = false;

                    // Stored before InitData so page 1 and all later pages use the new search
                    // text.
                    keySearch = text;
                    InitData();

                    IsBusy = false;
                });
            }
        }
        #endregion
        #region GoCapNhat
        public Command GoCapNhat
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // Refresh keeps the current search text and filters; only the list and paging
                    // restart.
                    IsLoadingInit = true;
                    InitData();
                    IsBusy = false;
                });
            }
        }
        #endregion

        #region ShowCommand
        public Command ShowCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // Flips the item's detail-expanded flag; the element written is looked up by
                    // IndexOf in the current list.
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
        }
        #endregion

        #region ShowCommand_BC
        public Command ShowCommand_BC
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // Same toggle as ShowCommand, but for the report section's IsShow_BC flag.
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
        }
        #endregion
        #region  TapTinDinhKiem
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // Entries with an empty path are ignored; otherwise name and path go to the
                    // shared opener together with the fixed "NhiemVu" argument.
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu");
                    }
                    IsBusy = false;
                });
            }
        }
        #endregion
        #region XemThemCommand
        public Command XemThemCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    // Only texts longer than 200 characters can toggle; IsXemThem true means the
                    // text is currently cut short, so a tap shows the full text with "Thu gọn",
                    // and the next tap cuts it back to 200 characters.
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

                        // Flipped after the text is updated, so the flag describes the state just
                        // left and guides the next tap.
                        obj.IsXemThem = !(obj.IsXemThem);
                    }
                });
            }
        }
        #endregion
        #region GoChat
        public Command GoChat
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    try
                    {
                        // The guard sits inside the try, so the early return skips the loading
                        // indicator and leaves the busy flag unchanged.
                        if (IsBusy) return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        var giaoviecID = obj.GiaoViecID;
                        // The task content doubles as the group name sent to the check call and
                        // shown on the chat page.
                        var GroupName = obj.NoiDungGiaoViec;

                        var responseData = await ChatsDb.CheckGroupCongViec(GroupName, "17", giaoviecID, App._appSetting.UserID, App._appSetting.DonViID);

                        // A null response just hides the indicator and stays on this page.
                        if (responseData != null)
                        {
                            var parameters = new NavigationParameters();
                            var infoGroup = new LichSuModel();
                            infoGroup.groupCode = responseData.groupCode;
                            infoGroup.groupId = responseData.groupId;
                            // The display name is derived from the returned group code, while
                            // groupName keeps the task content.
                            infoGroup.FullName = App._common.GetNameGroupCongViec(responseData.groupCode);
                            infoGroup.groupName = GroupName;
                            infoGroup.FlagIDGroup = giaoviecID;
                            parameters.Add("infoGroup", infoGroup);

                            App._common.HideLoading();
                            // The indicator is hidden before navigating, and IsBusy is cleared
                            // only after navigation finishes, which blocks repeat taps.
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // Any failure, including from the group check or navigation, clears the
                        // busy flag and indicator so the command can be used again.
                        IsBusy = false;
                        App._common.HideLoading();
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }
        #endregion
        #region GoDetail
        public Command GoDetail
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    // Has no busy guard; the detail page receives only the task ID under the key
                    // "ID".
                    var parameters = new NavigationParameters();
                    parameters.Add("ID", obj.GiaoViecID);
                    await NavigationService.NavigateToAsync(typeof(GiaoViec_DetailViewModel), parameters);
                });
            }
        }
        #endregion
        #region
        /// <summary>
        /// Visibility of the copy dialog; TextCopy holds the text that the copy, share and forward
        /// actions act on.
        /// </summary>
        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }
        private string _textCopy;
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }
        private bool _isOption;
        public bool IsOption
        {
            get
            {
                return _isOption;
            }
            set
            {
                SetProperty(ref _isOption, value);
            }
        }
        public Xamarin.Forms.Command ClickCloseModalCopy
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    IsModalCopy = false;
                });
            }
        }
        public Xamarin.Forms.Command ClickOpenModalCopy
        {
            get
            {
                // Stores the chosen text first, so all three dialog actions use it once the dialog
                // is open.
                return new Xamarin.Forms.Command<string>((item) =>
                {
                    TextCopy = item;
                    IsModalCopy = true;
                });
            }
        }
        public Xamarin.Forms.Command ClickCopyText
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    // Closes the dialog, puts TextCopy on the clipboard and shows a three-second
                    // toast.
                    IsModalCopy = false;
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 3000, 3);
                });
            }
        }
        public Xamarin.Forms.Command ShareApp
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    IsModalCopy = false;
                    // Opens the platform share sheet from Xamarin.Essentials with the stored text
                    // and a fixed title.
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }
        }
        public Xamarin.Forms.Command ClickChuyenTiep
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    // The busy guard prevents two forward pages being opened; the dialog closes
                    // only after navigation completes.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var parameters = new NavigationParameters();
                        // Forwards the stored text under the key "myUrl", with "img" set to "0".
                        parameters.Add("myUrl", TextCopy);
                        parameters.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), parameters);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        #endregion

        #region GoBaoCao
        public Command GoBaoCao
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var parameters = new NavigationParameters();
                    // Passes the whole item rather than its ID, so the report page gets every
                    // loaded field, including parsed file lists.
                    parameters.Add("GiaoViecObj", obj);
                    await NavigationService.NavigateToAsync(typeof(BaoCaoViewModel), parameters);
                    IsBusy = false;
                });
            }
        }
        #endregion
    }
}
