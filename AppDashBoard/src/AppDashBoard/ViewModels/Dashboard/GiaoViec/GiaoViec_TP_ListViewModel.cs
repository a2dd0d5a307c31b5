/*
 * Drives a paged list of task rows for two tabs: tab "1" is fetched with "DV" and any other tab
 * with "XL", filtered by a value passed in at navigation and by a search text. InitData fetches
 * page 1 through DashBoardMainDb.ThongKe_GiaoViecByUserID and prepares each row (attachment lists,
 * shortened content, button visibility). It also wires ListData's OnLoadMore to fetch later pages
 * with the same fields, while IsPhanTrang decides whether another page is asked for. Commands
 * bound from the view toggle row sections, switch tabs, search, open files, chat, detail, edit,
 * assign and report pages, approve, return or delete a task, and copy, share or forward text. Many
 * commands share the inherited IsBusy flag as a re-entry guard. The option and return popups keep
 * the chosen row in _ItemOption and _tempItemDuyet for the command that follows.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.MapRealtime;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using Akavache;
using FFImageLoading.Forms;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;
using Plugin.FilePicker;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    /// <summary>
    /// Uses IsBusy, IsLoading, IsLoadingInit, IsHaveData, IsPhanTrang and NavigationService from
    /// its base class. Each read of a command property below builds a new Command instance.
    /// </summary>
    public class GiaoViec_TP_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Filter value taken from the "hanxuly" navigation parameter and sent unchanged with every
        /// page request; it may be null.
        /// </summary>
        private string hanxuly;
        /// <summary>
        /// Query type sent to the service. InitData resets it to "DV" for tab "1" and "XL" for any
        /// other tab before each first-page fetch.
        /// </summary>
        private string loaitk = "DV";
        /// <summary>
        /// Last page requested. InitData sets it to 1 and each OnLoadMore call increments it before
        /// fetching, so the first extra page asked for is 2.
        /// </summary>
        int pageNum;
        /// <summary>
        /// Rows per request. A page with at least this many rows (20 or more) is taken as a sign
        /// that another page may exist.
        /// </summary>
        int pageSize = 20;
        /// <summary>
        /// Search text set by TimKiemCommand and sent with every request; it starts empty.
        /// </summary>
        string keySearch = "";
        bool _isShowDuyet;
        /// <summary>
        /// Copied onto each row as it is loaded. ChonTap sets it true for tab "1" and false for
        /// other tabs, and rows pick up the new value only through the reload that follows.
        /// </summary>
        private bool _isHideButton = true;
        string _noiDungPhanHoi;
        /// <summary>
        /// Row picked by GoTraLaiGiaoViec, read when PopupCommand sends a return with "tuchoi".
        /// </summary>
        App_ThongKe_GiaoViecByUserID_Result _tempItemDuyet;
        /// <summary>
        /// Row picked by GoOption and read by GoSuaGiaoViec and GoDeleteGiaoViec, so those two rely
        /// on GoOption having run first.
        /// </summary>
        App_ThongKe_GiaoViecByUserID_Result _ItemOption;
        bool _isModalOption;
        bool _isModalCopy;
        string _textCopy;
        bool _isOption;
        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        /// <summary>
        /// Replaced by a new collection on each InitData call; SetProperty raises the change so the
        /// view rebinds, and InitData compares against it to spot a newer load.
        /// </summary>
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            get { return _listData; }
            set
            {
                SetProperty(ref _listData, value);
            }
        }
        /// <summary>
        /// Selected tab: "1" loads with "DV", any other value loads with "XL".
        /// </summary>
        string _loaiTap = "1";
        /// <summary>
        /// Tab labels hold the counts from the first row of the latest page-1 result and keep
        /// showing zero until a result with rows arrives.
        /// </summary>
        private string _tapname = "Tôi giao (0)";
        private string _tapname1 = "Cần làm (0)";
        public string LoaiTap
        {
            get { return _loaiTap; }
            set
            {
                SetProperty(ref _loaiTap, value);
            }
        }
        public string TapName
        {
            get { return _tapname; }
            set { SetProperty(ref _tapname, value); }
        }
        public string TapName_1
        {
            get { return _tapname1; }
            set { SetProperty(ref _tapname1, value); }
        }
        /// <summary>
        /// Shows the return popup; GoTraLaiGiaoViec sets it and PopupCommand clears it on "close"
        /// or after a successful return.
        /// </summary>
        public bool IsShowDuyet
        {
            get { return _isShowDuyet; }
            set { SetProperty(ref _isShowDuyet, value); }
        }
        /// <summary>
        /// Reason typed into the return popup; PopupCommand needs it to be non-empty before it
        /// sends "tuchoi".
        /// </summary>
        public string NoiDungPhanHoi
        {
            get { return _noiDungPhanHoi; }
            set { SetProperty(ref _noiDungPhanHoi, value); }
        }
        /// <summary>
        /// Starts with IsLoadingInit and IsHaveData true, and InitData's first result or its catch
        /// block changes them.
        /// </summary>
        public GiaoViec_TP_ListViewModel(INavigationService navigationService)
        : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = true;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // On a first visit, hanxuly becomes the deadline filter; on a return, the list reloads
            // only when IsGoBack is passed as true. Any other type under IsGoBack throws on the cast.
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("hanxuly"))
                {
                    hanxuly = parameters["hanxuly"]?.ToString();
                    InitData();
                }
            }
            else
            {
                if (parameters.ContainsKey("IsGoBack") && (bool)parameters["IsGoBack"])
                {
                    InitData();
                }
            }
            // InitData is not awaited, so the base call runs while the first page is still
            // loading.
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Rebuilds the list from page 1 for the current tab, filter and search. It is async void,
        /// so callers that set IsBusy around it release the guard before the fetch finishes. Any
        /// exception ends here without rethrowing; the loaders are cleared and a notice is shown.
        /// </summary>
        async void InitData()
        {
            try
            {
                pageNum = 1;
                // The new collection is set before the fetch, so the view clears at once and the
                // stale-result check below has a fresh reference to compare.
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // load the next page
                        pageNum++;
                        // Reads loaitk, hanxuly and keySearch at call time, so it uses the values
                        // the latest InitData set.
                        var items = await DashBoardMainDb.ThongKe_GiaoViecByUserID(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                        // A null result is treated as an empty page: nothing is prepared and
                        // IsPhanTrang becomes false.
                        foreach (App_ThongKe_GiaoViecByUserID_Result it in items ?? Enumerable.Empty<App_ThongKe_GiaoViecByUserID_Result>())
                        {
                            it.IsHideButton = _isHideButton;
                            if (!string.IsNullOrEmpty(it.FileGiaoViec))
                            {
                                it.IsListFile = true;
                                // Paths are joined by '@'. Empty segments are skipped and the
                                // display name is the text after the last '/', so
                                // "a/b/x.pdf@c/y.doc@" yields two entries named x.pdf and y.doc.
                                string[] worlds = it.FileGiaoViec.Split('@');
                                List<ListFile> config = new List<ListFile>();
                                foreach (string item in worlds)
                                {
                                    if (!string.IsNullOrEmpty(item))
                                    {
                                        string nameFile = item.Split('/').Last();
                                        config.Add(new ListFile
                                        {
                                            path = item,
                                            name = nameFile
                                        });
                                    }
                                }
                                it.attachFileEntrys = config;
                            }
                            // Report files get the same split into attachFileBaoCao, with their
                            // own IsListFileBaoCao flag.
                            if (!string.IsNullOrEmpty(it.FileBaoCao))
                            {
                                it.IsListFileBaoCao = true;
                                string[] worlds = it.FileBaoCao.Split('@');
                                List<ListFile> config = new List<ListFile>();
                                foreach (string item in worlds)
                                {
                                    if (!string.IsNullOrEmpty(item))
                                    {
                                        string nameFile = item.Split('/').Last();
                                        config.Add(new ListFile
                                        {
                                            path = item,
                                            name = nameFile
                                        });
                                    }
                                }
                                it.attachFileBaoCao = config;
                            }
                            // Content over 200 characters starts shortened: a 250-character text
                            // shows its first 200 plus the "Xem thêm" suffix. Null content makes
                            // the ?. comparison false and falls to the else branch.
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
                        // OnCanLoadMore returns this flag, so a short page stops further loading:
                        // 20 rows keep paging on, 13 rows end it.
                        IsPhanTrang = items?.Count >= pageSize ? true : false;
                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // Chosen after OnLoadMore is set up; the lambda reads loaitk only when called, so
                // later pages use this value too.
                if (LoaiTap == "1")
                {
                    loaitk = "DV";
                }
                else
                {
                    loaitk = "XL";
                }
                // Keeps the collection built by this call. If another InitData replaces ListData
                // during the await, this result belongs to an older request and is dropped,
                // leaving IsLoadingInit and IsPhanTrang to the newer call.
                var current = ListData;
                var listdata = await DashBoardMainDb.ThongKe_GiaoViecByUserID(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                if (current != ListData) return;
                // listdata?.Count > 0 is false for both null and empty results, and both show the
                // empty state. The tab counts are read from the first row only.
                if (listdata?.Count > 0)
                {
                    IsHaveData = true;
                    TapName = "Tôi giao (" + listdata[0].totalCount + ")";
                    TapName_1 = "Cần làm (" + listdata[0].totalCount_XuLy + ")";
                    // When the first row's GiaoViecID is -1, the labels are still updated but no
                    // rows are added, and IsHaveData stays true.
                    if (listdata[0].GiaoViecID != -1)
                    {
                        IsHaveData = true;
                        foreach (App_ThongKe_GiaoViecByUserID_Result it in listdata)
                        {
                            it.IsHideButton = _isHideButton;
                            if (!string.IsNullOrEmpty(it.FileGiaoViec))
                            {
                                it.IsListFile = true;
                                // Same '@' split and last-'/' naming as in OnLoadMore.
                                string[] worlds = it.FileGiaoViec.Split('@');
                                List<ListFile> config = new List<ListFile>();
                                foreach (string item in worlds)
                                {
                                    if (!string.IsNullOrEmpty(item))
                                    {
                                        string nameFile = item.Split('/').Last();
                                        config.Add(new ListFile
                                        {
                                            path = item,
                                            name = nameFile
                                        });
                                    }
                                }
                                it.attachFileEntrys = config;
                            }
                            if (!string.IsNullOrEmpty(it.FileBaoCao))
                            {
                                it.IsListFileBaoCao = true;
                                string[] worlds = it.FileBaoCao.Split('@');
                                List<ListFile> config = new List<ListFile>();
                                foreach (string item in worlds)
                                {
                                    if (!string.IsNullOrEmpty(item))
                                    {
                                        string nameFile = item.Split('/').Last();
                                        config.Add(new ListFile
                                        {
                                            path = item,
                                            name = nameFile
                                        });
                                    }
                                }
                                it.attachFileBaoCao = config;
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
                            // Each row is added only after its flags, file lists and shortened
                            // text are set.
                            ListData.Add((it));
                        }
                    }
                }
                else
                {
                    IsHaveData = false;
                }
                // A null or short first page turns paging off, so OnLoadMore is never asked for.
                IsPhanTrang = listdata?.Count >= pageSize ? true : false;
                IsLoadingInit = false;

            }
            catch (Exception ex)
            {
                // Both loaders are cleared so the view leaves its loading state after a failure,
                // and a toast reports that the data could not load.
                IsLoading = false;
                IsLoadingInit = false;
                App._common.Toast("Không tải được dữ liệu");
                Debugger.Break();
            }
        }


        /// <summary>
        /// Opens a file entry through App._common.OpenFileDocument with the "NhiemVu" tag; an entry
        /// with an empty path does nothing.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu");
                    }
                    IsBusy = false;
                    return;
                });
            }
        }
        /// <summary>
        /// Flips the row's IsShow flag. The row is looked up with IndexOf, so it has to be an item
        /// of ListData.
        /// </summary>
        public Command ShowCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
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
                    return;
                });
            }
        }
        /// <summary>
        /// Same toggle as ShowCommand, applied to IsShow_BC.
        /// </summary>
        public Command ShowCommand_BC
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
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
                    return;
                });
            }
        }
        /// <summary>
        /// Manual refresh. It sets IsLoadingInit before starting InitData so the full-page loader
        /// shows, and keeps the current tab, filter and search text.
        /// </summary>
        public Command GoCapNhat
        {
            get
            {
                return new Command((obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    IsLoadingInit = true;
                    InitData();
                    IsBusy = false;
                    return;
                });
            }
        }
        /// <summary>
        /// Toggles between shortened and full content for rows over 200 characters. IsXemThem true
        /// means the row is now shortened, so a tap shows the full text with the "Thu gọn" suffix
        /// and clears the flag. Shorter rows are left alone.
        /// </summary>
        public Command XemThemCommand
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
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
                    return;
                });
            }
        }
        /// <summary>
        /// Tapping the current tab does nothing, even while busy. A new tab sets the row button
        /// visibility and reloads from page 1 with the same search text.
        /// </summary>
        public Command ChonTap
        {
            get
            {
                return new Command<string>((loai) =>
                {
                    if (loai != LoaiTap)
                    {
                        if (IsBusy)
                        {
                            return;
                        }
                        IsBusy = true;
                        LoaiTap = loai;
                        if (LoaiTap != "1")
                        {
                            _isHideButton = false;
                        }
                        else
                        {
                            _isHideButton = true;
                        }
                        InitData();
                        IsBusy = false;
                    }
                    return;
                });
            }
        }
        /// <summary>
        /// Stores the search text and reloads. IsHaveData is set false first, and InitData sets it
        /// back to true only when rows come back.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((text) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    IsLoadingInit = true;
                    IsHaveData = false;
                    keySearch = text;
                    InitData();
                    IsBusy = false;
                    return;
                });

            }
        }
        /// <summary>
        /// Asks ChatsDb.CheckGroupCongViec for the task's group, using the task content as the
        /// group name, then opens ChatCongViecViewModel with a LichSuModel built from the reply.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy) { return; }
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        long giaoviecID = obj.GiaoViecID;
                        string nameGroup = obj.NoiDungGiaoViec;
                        resultDanhSachNhom result = await ChatsDb.CheckGroupCongViec(nameGroup, "17", giaoviecID, App._appSetting.UserID, App._appSetting.DonViID);
                        // A null reply only hides the loader: no page opens and no message is
                        // shown.
                        if (result != null)
                        {
                            NavigationParameters param = new NavigationParameters();
                            param.Add("infoGroup", new LichSuModel
                            {
                                groupCode = result.groupCode,
                                groupId = result.groupId,
                                FullName = App._common.GetNameGroupCongViec(result.groupCode),
                                groupName = nameGroup,
                                FlagIDGroup = giaoviecID
                            });
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        // Any failure resets IsBusy and hides the loader, so the command can run
                        // again.
                        IsBusy = false;
                        App._common.HideLoading();
                        Debugger.Break();
                    }

                });
            }
        }
        /// <summary>
        /// Opens the detail page with the row's GiaoViecID under "ID"; this command does not check
        /// IsBusy.
        /// </summary>
        public Command GoDetail
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    NavigationParameters param = new NavigationParameters();
                    param.Add("ID", obj.GiaoViecID);
                    await NavigationService.NavigateToAsync(typeof(GiaoViec_DetailViewModel), param);
                    return;
                });
            }
        }
        #region copy text
        /// <summary>
        /// Visibility of the option sheet and the copy sheet, which the commands below open and
        /// close.
        /// </summary>
        public bool IsModalOption { get => _isModalOption; set => SetProperty(ref _isModalOption, value); }
        public bool IsModalCopy { get => _isModalCopy; set => SetProperty(ref _isModalCopy, value); }
        public string TextCopy { get => _textCopy; set => SetProperty(ref _textCopy, value); }
        public bool IsOption { get => _isOption; set => SetProperty(ref _isOption, value); }
        /// <summary>
        /// Closes both sheets at once.
        /// </summary>
        public Command ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                    IsModalOption = false;
                    return;
                });
            }
        }

        /// <summary>
        /// Stores the text for the copy, share and forward commands below and opens the copy sheet.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((item) =>
                {
                    TextCopy = item;
                    IsModalCopy = true;
                    return;
                });
            }
        }
        /// <summary>
        /// Closes the sheet, puts TextCopy on the clipboard and confirms with a toast.
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép");
                    return;
                });

            }
        }
        /// <summary>
        /// Hands TextCopy to the platform share sheet through Xamarin.Essentials Share after
        /// closing the copy sheet.
        /// </summary>
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                    return;
                });

            }
        }
        /// <summary>
        /// Forwards TextCopy by opening ChatSharedImageViewModel with it under "myUrl" and "img"
        /// set to "0". The copy sheet closes only after the navigation call returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(async () =>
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
                    return;
                });

            }
        }
        /// <summary>
        /// Opens the return popup and remembers the row. PopupCommand with "tuchoi" then sends the
        /// reason typed into NoiDungPhanHoi.
        /// </summary>
        public Command GoTraLaiGiaoViec
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    IsShowDuyet = true;
                    _tempItemDuyet = obj;
                    IsBusy = false;
                    return;
                });
            }
        }
        /// <summary>
        /// Asks for confirmation, then sends an approval with IsDuyet true for the row. A non-null
        /// result reloads the list; cancelling or a null result leaves it unchanged.
        /// </summary>
        public Command GoDuyetGiaoViec
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    if (await App._common.Confirm("Thông báo", "Bạn có muốn duyệt không?", "Đồng ý", "Thoát"))
                    {
                        GiaoViec_Token_Result result = await DashBoardMainDb.App_Duyet_TraLai_GiaoViec(new GiaoViec_Params
                        {
                            GiaoViecID = obj.GiaoViecID,
                            NguoiGiaoViecID = App._appSetting.PortalID,
                            TenNguoiGiaoViec = App._appSetting.FullName,
                            IsDuyet = true
                        });
                        if (result != null)
                        {
                            InitData();
                        }
                    }
                    IsBusy = false;
                    return;
                });
            }
        }
        /// <summary>
        /// Closes the option sheet and opens SuaGiaoViecViewModel with the row picked by GoOption
        /// under "GiaoViecObj".
        /// </summary>
        public Command GoSuaGiaoViec
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    IsModalOption = false;
                    NavigationParameters param = new NavigationParameters();
                    param.Add("GiaoViecObj", _ItemOption);
                    await NavigationService.NavigateToAsync(typeof(SuaGiaoViecViewModel), param);
                    IsBusy = false;
                    return;
                });
            }
        }
        /// <summary>
        /// After confirmation, deletes the GiaoViecID picked by GoOption. Only a service return of
        /// 1 removes the row locally.
        /// </summary>
        public Command GoDeleteGiaoViec
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    IsModalOption = false;
                    if (await App._common.Confirm("Thông báo", "Bạn có muốn xóa giao việc này?", "Đồng ý", "Hủy"))
                    {
                        if (await DashBoardMainDb.ThongKe_GiaoViec_Delete(_ItemOption.GiaoViecID.ToString()) == 1)
                        {
                            // The loop ends right after Remove instead of going on enumerating a
                            // collection it has just changed.
                            foreach (var item in ListData)
                            {
                                if (item.GiaoViecID == _ItemOption.GiaoViecID)
                                {
                                    ListData.Remove(item);
                                    break;
                                }
                            }
                            //reload count
                            Task.Run(async () =>
                            {
                                var items = await DashBoardMainDb.ThongKe_GiaoViec_Tong(App._appSetting.PortalID.ToString(), App._appSetting.DonViID.ToString(), App._appSetting.RoleName);
                                if (items != null)
                                {
                                    await BlobCache.LocalMachine.InsertObject(App._appSetting.UserName + "_GiaoViec", items);
                                }
                            });
                        }
                    }
                    IsBusy = false;
                    return;
                });
            }
        }
        /// <summary>
        /// Remembers the row for the edit and delete commands and toggles the option sheet, so a
        /// second tap closes it. The copy sheet is closed so that only one sheet is open.
        /// </summary>
        public Command GoOption
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    _ItemOption = obj;
                    IsModalOption = !IsModalOption;
                    IsModalCopy = false;
                    IsBusy = false;

                    return;
                });
            }
        }
        /// <summary>
        /// Opens PhanCongViewModel with the row under "GiaoViecObj"; IsBusy stays set until the
        /// navigation call returns.
        /// </summary>
        public Command GoPhanCongGiaoViec
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    param.Add("GiaoViecObj", obj);
                    await NavigationService.NavigateToAsync(typeof(PhanCongViewModel), param);
                    IsBusy = false;
                    return;
                });
            }
        }
        /// <summary>
        /// Same as GoPhanCongGiaoViec, but opens BaoCaoViewModel.
        /// </summary>
        public Command GoBaoCao
        {
            get
            {
                return new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    param.Add("GiaoViecObj", obj);
                    await NavigationService.NavigateToAsync(typeof(BaoCaoViewModel), param);
                    IsBusy = false;
                    return;
                });
            }
        }
        /// <summary>
        /// Handles the return popup's buttons: "close" hides it, "tuchoi" sends a return, and any
        /// other value does nothing. The loader is shown for every value and hidden after the
        /// switch, including after a caught exception.
        /// </summary>
        public Command PopupCommand
        {
            get
            {
                return new Command<string>(async (param) =>
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    try
                    {
                        App._common.ShowLoading("Đang xử lý");
                        switch (param)
                        {
                            case "close":
                                {
                                    IsShowDuyet = false;
                                    break;
                                }
                            case "tuchoi":
                                {
                                    // A return needs a reason. With empty NoiDungPhanHoi an alert
                                    // is shown and the popup stays open.
                                    if (!string.IsNullOrEmpty(NoiDungPhanHoi))
                                    {
                                        // The reason goes in NoiDungGiaoViec with IsDuyet false,
                                        // for the row kept by GoTraLaiGiaoViec.
                                        GiaoViec_Token_Result result = await DashBoardMainDb.App_Duyet_TraLai_GiaoViec(new GiaoViec_Params
                                        {
                                            GiaoViecID = _tempItemDuyet.GiaoViecID,
                                            NguoiGiaoViecID = App._appSetting.PortalID,
                                            TenNguoiGiaoViec = App._appSetting.FullName,
                                            IsDuyet = false,
                                            NoiDungGiaoViec = NoiDungPhanHoi,
                                        });
                                        if (result != null)
                                        {
                                            // On success, a realtime message of type "GV" with the
                                            // returned GiaoViecID is addressed to "CN_" plus the
                                            // row's NguoiThucHienID, for example "CN_42" for
                                            // NguoiThucHienID 42. Then the popup closes and the
                                            // list reloads.
                                            DataRealtime data = new DataRealtime
                                            {
                                                loai = "GV",
                                                Id = result.GiaoViecID,
                                                groupId = 0,
                                                list = "CN_" + _tempItemDuyet.NguoiThucHienID.ToString(),
                                                userId = 0,
                                                donviId = 0
                                            };
                                            App._client.RealTimeToServer(data);
                                            IsShowDuyet = false;
                                            InitData();
                                        }
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung trả lại", "Thoát");
                                    }
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are not rethrown, so the loader and IsBusy below are still
                        // reset.
                        Debugger.Break();
                    }
                    App._common.HideLoading();
                    IsBusy = false;
                    return;
                });
            }
        }
        #endregion
    }
}
