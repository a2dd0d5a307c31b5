/*
 * Shows a paged list of work-assignment records for one user, fetched 20 at a time from
 * DashBoardMainDb.ThongKe_GiaoViecList into an infinite-scroll collection. On first navigation the
 * parameters choose the list kind, the user and an optional unit and assigner filter, and set the
 * title. InitData then builds a fresh collection whose load-more callback fetches the later pages.
 * Every fetched record is enriched the same way: '@'-separated attachment strings become file
 * entries, and content longer than 200 characters gets a shortened form with a toggle. Commands
 * open detail panels, attachments, the task's chat group and the detail page, and a copy modal
 * sends TextCopy to the clipboard, the share sheet or a forward page.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using Acr.UserDialogs;
using Newtonsoft.Json;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static AppDashBoard.Models.Chats.Lichsu.LichSuModel;

namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    public class GiaoViecListViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only from the "isDonVi" parameter and sent to the service as bool.ToString(), so
        /// "True" or "False".
        /// </summary>
        bool isDV;
        /// <summary>
        /// Picks the page title and is passed to the service as the list kind; stays "DGV" unless a
        /// "LoaiTK" parameter overrides it.
        /// </summary>
        string loaitk = "DGV";
        string userID = "";

        /// <summary>
        /// Stays empty unless the "isDonVi" parameter is present, in which case it comes from
        /// "nguoiGiaoID".
        /// </summary>
        string nguoiGiaoID = "";

        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        /// <summary>
        /// Replaced by a new instance on every InitData, so bindings see a whole new collection on
        /// refresh or search.
        /// </summary>
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get { return _listData; }
            set { SetProperty(ref _listData, value); }
        }

        /// <summary>
        /// A 1-based page index: InitData resets it to 1 and OnLoadMore increments it before
        /// fetching, so the first scroll asks for page 2.
        /// </summary>
        private int pageNum = 0;
        /// <summary>
        /// Also the paging threshold: a page of 20 rows means more may follow, while 19 or fewer
        /// stops further loading.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// Empty until TimKiemCommand sets it; it then applies to every later reload and load-more
        /// request.
        /// </summary>
        private string keySearch = "";


        /// <summary>
        /// When true, GoCapNhat goes back to the main page instead of reloading; it is set together
        /// with the home icon.
        /// </summary>
        private bool _isShowHome = false;

        private string _isTextIcon = "ic_refresh_white.png";
        public string IsTextIcon
        {
            get { return _isTextIcon; }
            set { SetProperty(ref _isTextIcon, value); }
        }
        public GiaoViecListViewModel(INavigationService navigationService) : base(navigationService)
        {

        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Data loads only on the initializing pass, so returning to this page does not reload
            // it.
            if (navigationType == NavigationType.Initializing)
            {
                // Without "LoaiTK" no title is set and no data is loaded.
                if (parameters.ContainsKey("LoaiTK"))
                {
                    loaitk = parameters["LoaiTK"]?.ToString();
                    userID = parameters["userID"]?.ToString();

                    if (parameters.ContainsKey("isDonVi"))
                    {
                        _isShowHome = true;
                        IsTextIcon = "home.png";
                        // The explicit cast needs the "isDonVi" value to be a boxed bool; any
                        // other type throws InvalidCastException.
                        isDV = (bool)parameters["isDonVi"];
                        nguoiGiaoID = parameters["nguoiGiaoID"]?.ToString();
                    }

                    if (loaitk == "DGV")
                    {
                        Title = "Công việc đã giao";
                    }
                    else if (loaitk == "DBC")
                    {
                        Title = "Công việc đã báo cáo";
                    }
                    else
                    {
                        Title = "Danh sách giao việc";
                    }

                    // InitData is async void and not awaited, so this method returns before the
                    // first page arrives.
                    InitData();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Builds a new infinite-scroll collection, fetches page 1 with the current filters,
        /// enriches each row and adds it. Exceptions from that first fetch are caught here, because
        /// an async void method cannot pass them to a caller.
        /// </summary>
        private async void InitData()
        {
            // Starts optimistic; it turns false only when the first page is null or empty.
            IsHaveData = true;
            IsLoadingInit = true;
            try
            {
                // Reset before the collection is built so that load-more continues from page 2.
                pageNum = 1;
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        // Each call first advances pageNum, so after page 1 the request is for
                        // page 2 with the same filters as the first fetch.
                        IsLoading = true;
                        pageNum++;
                        var item = await DashBoardMainDb.ThongKe_GiaoViecList(userID, "" + App._appSetting.DonViID, loaitk
                               , isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                        // A null result is read as an empty page here.
                        foreach (var it in item ?? Enumerable.Empty<App_ThongKe_GiaoViecByUserID_Result>())
                        {
                            // Attachment paths are joined with '@'. Empty segments from leading,
                            // trailing or doubled '@' are skipped, and the display name is the
                            // text after the last '/'. For example, "a/b.pdf@c/d.doc@" gives two
                            // entries, b.pdf and d.doc.
                            if (!string.IsNullOrEmpty(it.FileGiaoViec))
                            {
                                it.IsListFile = true;
                                var re = it.FileGiaoViec.Split('@');
                                List<ListFile> temp = new List<ListFile>();

                                foreach (var entry in re)
                                {
                                    if (!string.IsNullOrEmpty(entry))
                                    {
                                        string name = entry.Split('/').Last();
                                        temp.Add(new ListFile { path = entry, name = name });
                                    }
                                }
                                it.attachFileEntrys = temp;
                            }
                            // Report attachments are parsed by the same '@' and '/' rule into a
                            // separate list.
                            if (!string.IsNullOrEmpty(it.FileBaoCao))
                            {
                                it.IsListFileBaoCao = true;
                                var re = it.FileBaoCao.Split('@');
                                List<ListFile> temp = new List<ListFile>();
                                foreach (var entry in re)
                                {
                                    if (!string.IsNullOrEmpty(entry))
                                    {
                                        string name = entry.Split('/').Last();
                                        temp.Add(new ListFile { path = entry, name = name });
                                    }
                                }
                                it.attachFileBaoCao = temp;
                            }
                            // Null content compares as false here, so it falls to the else branch
                            // and leaves noiDungRutGon null. Content of 250 characters keeps its
                            // first 200 plus " ...[Xem thêm]", with IsXemThem true.
                            if (it.NoiDungGiaoViec?.Length > 200)
                            {
                                it.IsXemThem = true;
                                it.noiDungRutGon = it.NoiDungGiaoViec.Substring(0, 200);
                                it.TextXemThem = " ...[Xem thêm]";
                            }
                            else
                            {
                                it.noiDungRutGon = it.NoiDungGiaoViec;
                            }
                        }

                        // A null result makes the comparison false and stops paging; exactly 20
                        // rows keep it on, even if no further rows exist.
                        IsPhanTrang = item?.Count >= pageSize ? true : false;
                        IsLoading = false;
                        return item;
                    },

                    OnCanLoadMore = () =>
                    {
                        // Read by the collection before each load-more; it reflects the size of
                        // the most recent page.
                        return IsPhanTrang;
                    }
                };
                // Keeps the collection this call created. If a refresh or search replaces ListData
                // during the await, this stale page is dropped instead of mixed into the new list.
                var current = ListData;
                var ds = await DashBoardMainDb.ThongKe_GiaoViecList(userID, "" + App._appSetting.DonViID, loaitk
                       , isDV.ToString(), nguoiGiaoID, keySearch, pageNum.ToString(), pageSize.ToString());
                if (!ReferenceEquals(current, ListData)) return;
                // A null or empty first page marks the list as having no data.
                if (ds?.Count > 0)
                {
                    foreach (var it in ds)
                    {
                        if (!string.IsNullOrEmpty(it.FileGiaoViec))
                        {
                            it.IsListFile = true;
                            var re = it.FileGiaoViec.Split('@');
                            List<ListFile> temp = new List<ListFile>();

                            foreach (var entry in re)
                            {
                                if (!string.IsNullOrEmpty(entry))
                                {
                                    string name = entry.Split('/').Last();
                                    temp.Add(new ListFile { path = entry, name = name });
                                }
                            }
                            it.attachFileEntrys = temp;
                        }
                        if (!string.IsNullOrEmpty(it.FileBaoCao))
                        {
                            it.IsListFileBaoCao = true;
                            var re = it.FileBaoCao.Split('@');
                            List<ListFile> temp = new List<ListFile>();
                            foreach (var entry in re)
                            {
                                if (!string.IsNullOrEmpty(entry))
                                {
                                    string name = entry.Split('/').Last();
                                    temp.Add(new ListFile { path = entry, name = name });
                                }
                            }
                            it.attachFileBaoCao = temp;
                        }
                        if (it.NoiDungGiaoViec?.Length > 200)
                        {
                            it.IsXemThem = true;
                            it.noiDungRutGon = it.NoiDungGiaoViec.Substring(0, 200);
                            it.TextXemThem = " ...[Xem thêm]";
                        }
                        else
                        {
                            it.noiDungRutGon = it.NoiDungGiaoViec;
                        }
                        // Rows are added one at a time after enrichment, into the collection
                        // checked just above.
                        ListData.Add(it);
                    }
                }
                else IsHaveData = false;
                // Uses the same rule as load-more: only a full first page of 20 enables scrolling
                // for more.
                IsPhanTrang = ds?.Count >= pageSize ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // Clears both loading flags so the view does not stay in a loading state;
                // IsHaveData keeps whatever value it had.
                IsLoading = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        #region EVENT
        /// <summary>
        /// In home mode it navigates back to the main page; otherwise it reloads from page 1. The
        /// getter builds a new Command on every access. IsBusy clears right after InitData starts,
        /// because InitData is not awaited.
        /// </summary>
        public Command GoCapNhat
        {
            get
            {
                return new Command((async () =>
                {
                    if (IsBusy) return;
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
                }));
            }
        }

        /// <summary>
        /// Stores the search text, which then applies to every later page, and restarts the list
        /// from page 1.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((text =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    IsLoadingInit = true;
                    keySearch = text;
                    InitData();
                    IsBusy = false;
                }));
            }
        }
        /// <summary>
        /// Finds obj's index in ListData and flips IsShow on the element there. That element is obj
        /// itself when the tapped row comes from this list.
        /// </summary>
        public Command ShowCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    if (!obj.IsShow)
                    {
                        int vt = ListData.IndexOf(obj);
                        ListData[vt].IsShow = true;
                    }
                    else
                    {
                        int vt = ListData.IndexOf(obj);
                        ListData[vt].IsShow = false;
                    }
                    IsBusy = false;
                }));
            }
        }

        /// <summary>
        /// Works like ShowCommand but flips IsShow_BC, the flag for the report section.
        /// </summary>
        public Command ShowCommand_BC
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    if (!obj.IsShow_BC)
                    {
                        int vt = ListData.IndexOf(obj);
                        ListData[vt].IsShow_BC = true;
                    }
                    else
                    {
                        int vt = ListData.IndexOf(obj);
                        ListData[vt].IsShow_BC = false;
                    }
                    IsBusy = false;
                }));
            }
        }

        /// <summary>
        /// Opens one attachment through App._common.OpenFileDocument with its name, its path and
        /// the "NhiemVu" category. An entry with an empty path is ignored, though entries built in
        /// InitData always have one.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        App._common.OpenFileDocument(obj.name,obj.path, "", "NhiemVu");
                    }
                    IsBusy = false;
                }));
            }
        }

        /// <summary>
        /// Acts only on content longer than 200 characters. When IsXemThem is true the text is
        /// shortened: a tap shows the full text labelled " [Thu gọn]" and sets IsXemThem false. The
        /// next tap shortens it back to 200 characters.
        /// </summary>
        public Command XemThemCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj =>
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
                }));
            }
        }

        /// <summary>
        /// Asks ChatsDb.CheckGroupCongViec for the chat group tied to this assignment, using its
        /// content and id with the current user and unit. The result is passed as "infoGroup" to
        /// ChatCongViecViewModel. A null result just hides the loading overlay and stays on this
        /// page.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((async obj =>
                {
                    try
                    {
                        // ShowLoading runs only after this busy check, so an early return here
                        // leaves no loading overlay visible.
                        if (IsBusy) return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        long giaoviecID = obj.GiaoViecID;
                        string NoiDungGiaoViec = obj.NoiDungGiaoViec;
                        resultDanhSachNhom re = await ChatsDb.CheckGroupCongViec(NoiDungGiaoViec, "17", giaoviecID, App._appSetting.UserID, App._appSetting.DonViID);

                        if (re != null)
                        {
                            NavigationParameters nav = new NavigationParameters();
                            // The group's display name comes from its code, and its name is the
                            // assignment content; FlagIDGroup carries the assignment id.
                            Models.Chats.Lichsu.LichSuModel obj_ = new Models.Chats.Lichsu.LichSuModel();
                            obj_.groupCode = re.groupCode;
                            obj_.groupId = re.groupId;
                            obj_.FullName = App._common.GetNameGroupCongViec(re.groupCode);
                            obj_.groupName = NoiDungGiaoViec;
                            obj_.FlagIDGroup = giaoviecID;

                            nav.Add("infoGroup", obj_);
                            // The overlay is hidden before the navigation is awaited, and IsBusy
                            // is cleared only after that navigation completes.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), nav);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // Failures clear the busy flag and hide the overlay, so the next tap can
                        // try again.
                        IsBusy = false;
                        App._common.HideLoading();
                        Debugger.Break();
                    }
                }));
            }
        }
        #endregion

        #region Modal Copy
        /// <summary>
        /// Opened by ClickOpenModalCopy and closed by the close, copy, share and forward actions.
        /// </summary>
        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }
        /// <summary>
        /// The text that the copy, share and forward actions act on; it is set when the modal
        /// opens.
        /// </summary>
        private string _textCopy;
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }

        private bool _isOption;
        public bool IsOption
        {
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }

        public Command ClickCloseModalCopy
        {
            get
            {
                return new Command((() =>
                {
                    IsModalCopy = false;
                }));
            }
        }

        public Command ClickOpenModalCopy
        {
            get
            {
                // Stores the text first, so every action in the modal works on this item.
                return new Command<string>(((item) =>
                {
                    TextCopy = item;
                    IsModalCopy = true;
                }));
            }
        }

        #region TAC VU MENU MODAL
        /// <summary>
        /// Closes the modal, puts TextCopy on the clipboard and confirms with a toast.
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
                return new Command((async () =>
                {
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép");
                }));
            }
        }
        /// <summary>
        /// Closes the modal, then opens the system share sheet with TextCopy as the text.
        /// </summary>
        public Command ShareApp
        {
            get
            {
                return new Command((async () =>
                {
                    IsModalCopy = false;
                    await Share.RequestAsync(new ShareTextRequest { Text = TextCopy, Title = "Chia sẻ tin nhắn" });
                }));
            }
        }

        /// <summary>
        /// Forwards TextCopy as "myUrl" with "img" set to "0" to ChatSharedImageViewModel. The
        /// modal is closed only after that navigation returns.
        /// </summary>
        public Xamarin.Forms.Command ClickChuyenTiep
        {
            get
            {
                return new Xamarin.Forms.Command((async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("myUrl", TextCopy);
                        parameters.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), parameters);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                }));
            }
        }


        /// <summary>
        /// Passes the row's GiaoViecID as "ID" to GiaoViec_DetailViewModel; unlike most commands
        /// here it has no IsBusy check.
        /// </summary>
        public Command GoDetail
        {
            get
            {
                return new Command <App_ThongKe_GiaoViecByUserID_Result>((async obj =>
                {
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("ID", obj.GiaoViecID);
                    await NavigationService.NavigateToAsync(typeof(GiaoViec_DetailViewModel), parameters);

                }));
            }
        }
        #endregion
        #endregion
    }
}
