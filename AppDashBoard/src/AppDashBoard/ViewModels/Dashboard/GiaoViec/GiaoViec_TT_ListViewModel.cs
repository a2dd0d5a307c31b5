/*
 * Shows a paged, searchable list of work-assignment rows from DashBoardMainDb and handles what a
 * user does with each row. Navigation supplies the hanxuly filter and calls InitData, which bumps
 * a load counter, replaces ListData with an infinite-scroll collection and fills it with page one.
 * After that, the collection's OnLoadMore fetches later pages while IsPhanTrang stays true. Each
 * loaded row is prepared the same way: its '@'-joined file strings become ListFile lists and long
 * content gets a 200-character preview. Commands toggle panels, open files, enter chat groups,
 * approve, return, edit, delete, copy or share rows, and most of them share the IsBusy flag so
 * only one runs at a time.
 */
using Akavache;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.MapRealtime;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    /// <summary>
    /// IsLoadingInit, IsHaveData, IsLoading, IsPhanTrang and IsBusy are not declared in this class,
    /// so they come from ViewModelBase or its bases.
    /// </summary>
    public class GiaoViec_TT_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Read from the "hanxuly" navigation parameter and passed unchanged as a filter argument
        /// to every page request.
        /// </summary>
        private string hanxuly;
        /// <summary>
        /// One-based page index. InitData resets it to 1 and OnLoadMore increments it before each
        /// request, so the first page the collection fetches by itself is page 2.
        /// </summary>
        private int pageNum;
        /// <summary>
        /// Fixed value passed as the type argument of every query. Nothing in this class changes
        /// it.
        /// </summary>
        private string loaitk = "DV";
        private InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> _listData;
        public InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result> ListData
        {
            set => SetProperty(ref _listData, value);
            get => _listData;
        }

        /// <summary>
        /// Stays empty until TimKiemCommand sets it. It persists across reloads, so GoCapNhat and
        /// the reloads after approve or return keep the current search.
        /// </summary>
        private string keySearch = "";
        /// <summary>
        /// Rows per request, and also the paging threshold. A page with at least 20 rows sets
        /// IsPhanTrang true, and one with fewer ends paging: 20 rows gives true, 13 gives false.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// Incremented by every InitData call. A load whose captured value no longer matches after
        /// its await drops its result, so when reloads overlap only the latest one fills ListData.
        /// </summary>
        private int _loadVersion;

        /// <summary>
        /// Starts in the initial-loading state with the empty indicator off until InitData
        /// finishes.
        /// </summary>
        public GiaoViec_TT_ListViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;
        }

        /// <summary>
        /// On New navigation the list loads only when hanxuly is supplied. On return navigation it
        /// reloads only when the caller passes IsGoBack as true, so a plain back navigation keeps
        /// the current list and scroll state.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("hanxuly"))
                {
                    // ToString lets a non-string parameter value still be used; a null value
                    // leaves hanxuly null.
                    hanxuly = ((object)parameters["hanxuly"])?.ToString();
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
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// As async void it returns to the caller at its first await and handles its own
        /// exceptions. This is why callers clear IsBusy right after calling it, before any data has
        /// arrived.
        /// </summary>
        private async void InitData()
        {
            int version = ++_loadVersion;
            try
            {
                pageNum = 1;
                IsHaveData = false;
                // The new collection replaces the old one, so rows from an earlier search or
                // earlier pages are dropped. It stays empty until the first page returns.
                ListData = new InfiniteScrollCollection<App_ThongKe_GiaoViecByUserID_Result>
                {
                    OnLoadMore = async () =>
                    {
                        // Marks a later page as in progress, separately from IsLoadingInit, which
                        // covers only the first page.
                        IsLoading = true;
                        // Incremented before the request, so after a fresh load the first call
                        // asks for page 2.
                        pageNum += 1;
                        string key = (App._appSetting.PortalID).ToString();
                        var result = await DashBoardMainDb.ThongKe_GiaoViecByUserID(key, (App._appSetting.DonViID).ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                        // Unlike the first page, a later page is not checked for the
                        // GiaoViecID == -1 marker, and a null page is read as empty here. Its rows
                        // are returned as they are, for the collection to append.
                        foreach (var item in result ?? Enumerable.Empty<App_ThongKe_GiaoViecByUserID_Result>())
                        {
                            // FileGiaoViec holds paths joined by '@'. Each non-empty piece becomes
                            // a ListFile named by the text after its last '/'. For example,
                            // "a/b/x.pdf@c/y.doc@" yields x.pdf and y.doc, and the trailing empty
                            // piece is skipped. A piece with no '/' keeps its whole text as the
                            // name.
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                var arrFileEntry = item.FileGiaoViec.Split('@');
                                var listFile = new List<ListFile>();
                                foreach (var item1 in arrFileEntry)
                                {
                                    if (!string.IsNullOrEmpty(item1))
                                    {
                                        var FileName = item1.Split('/').Last();
                                        var File = new ListFile();
                                        File.path = item1;
                                        File.name = FileName;
                                        listFile.Add(File);
                                    }
                                }
                                item.attachFileEntrys = listFile;
                            }
                            // Same splitting for report files, filling attachFileBaoCao and
                            // setting IsListFileBaoCao.
                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                var arrFileEntry = item.FileBaoCao.Split('@');
                                var listFile = new List<ListFile>();
                                foreach (var item1 in arrFileEntry)
                                {
                                    if (!string.IsNullOrEmpty(item1))
                                    {
                                        var FileName = item1.Split('/').Last();
                                        var File = new ListFile();
                                        File.path = item1;
                                        File.name = FileName;
                                        listFile.Add(File);
                                    }
                                }
                                item.attachFileBaoCao = listFile;
                            }
                            // Content over 200 characters gets its first 200 characters as the
                            // preview plus the expand label. A 250-character text shows 200 with
                            // IsXemThem true, and a text of exactly 200 is shown whole. Null
                            // content makes the comparison false, so the preview stays null.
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
                        // Paging continues only when this page came back full. A null result makes
                        // the lifted comparison false, which stops paging.
                        IsPhanTrang = (result?.Count >= pageSize);
                        IsLoading = false;
                        return result;
                    },
                    OnCanLoadMore = () =>
                    {
                        // Reads the flag that the first page and every later page update, so one
                        // short page ends scrolling loads.
                        return IsPhanTrang;
                    }
                };

                // First-page request, with pageNum just reset to 1 and the same arguments that
                // later pages use.
                var listData = await DashBoardMainDb.ThongKe_GiaoViecByUserID((App._appSetting.PortalID).ToString(), (App._appSetting.DonViID).ToString(), loaitk, hanxuly, keySearch, pageNum.ToString(), pageSize.ToString());
                // A newer InitData started while this one was waiting, so this load leaves
                // ListData and every flag to the newer load.
                if (version != _loadVersion) return;
                // A null or empty result sets IsHaveData to true, the same as the -1 marker below.
                if (listData?.Count > 0)
                {
                    // A first row with GiaoViecID -1 marks a result with no real rows. Nothing is
                    // added and IsHaveData is set as for an empty list.
                    if (listData[0].GiaoViecID != -1)
                    {
                        foreach (var item in listData)
                        {
                            if (!string.IsNullOrEmpty(item.FileGiaoViec))
                            {
                                item.IsListFile = true;
                                var arrFileEntry = item.FileGiaoViec.Split('@');
                                var listFile = new List<ListFile>();
                                foreach (var item1 in arrFileEntry)
                                {
                                    if (!string.IsNullOrEmpty(item1))
                                    {
                                        var FileName = item1.Split('/').Last();
                                        var File = new ListFile();
                                        File.path = item1;
                                        File.name = FileName;
                                        listFile.Add(File);
                                    }
                                }
                                item.attachFileEntrys = listFile;
                            }
                            if (!string.IsNullOrEmpty(item.FileBaoCao))
                            {
                                item.IsListFileBaoCao = true;
                                var arrFileEntry = item.FileBaoCao.Split('@');
                                var listFile = new List<ListFile>();
                                foreach (var item1 in arrFileEntry)
                                {
                                    if (!string.IsNullOrEmpty(item1))
                                    {
                                        var FileName = item1.Split('/').Last();
                                        var File = new ListFile();
                                        File.path = item1;
                                        File.name = FileName;
                                        listFile.Add(File);
                                    }
                                }
                                item.attachFileBaoCao = listFile;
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

                            // Rows are added one at a time after preparation, so each one raises
                            // its own collection change.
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
                // Same threshold as later pages. A one-row marker result gives 1 < 20, so paging
                // stays off.
                IsPhanTrang = (listData?.Count >= pageSize);
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure the initial loading state is cleared and the empty state is shown.
                IsLoading = false;
                // IsLoading is cleared whatever the version, but the initial and empty flags
                // change only if this load is still the current one.
                if (version == _loadVersion)
                {
                    IsLoadingInit = false;
                    IsHaveData = true;
                }
                Debugger.Break();
            }
        }

        /// <summary>
        /// Taps are dropped while another command holds IsBusy, and a file with an empty path does
        /// nothing. Each get of this property builds a new Command.
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy) return;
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
        /// Flips IsShow on the tapped row. The row is looked up in ListData with IndexOf.
        /// </summary>
        public Command ShowCommand
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (IsBusy) return;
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

        /// <summary>
        /// Same toggle as ShowCommand, for IsShow_BC.
        /// </summary>
        public Command ShowCommand_BC
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (IsBusy) return;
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

        /// <summary>
        /// IsXemThem true means the preview is showing, so the first tap expands to the full text
        /// and the next one collapses it back to 200 characters. There is no IsBusy check, and rows
        /// of 200 characters or fewer are left unchanged.
        /// </summary>
        public Command XemThemCommand
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (obj.NoiDungGiaoViec?.Length > 200)
                {
                    if (obj.IsXemThem == true)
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
        /// Stores the search text, resets the loading and empty flags and restarts from page 1.
        /// IsBusy is cleared before the load completes because InitData is not awaited.
        /// </summary>
        public Command TimKiemCommand
        {
            get => new Command<string>((text) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsLoadingInit = true;
                IsHaveData = false;
                this.keySearch = text;
                InitData();
                IsBusy = false;
            });
        }

        /// <summary>
        /// Reloads from page 1 with the current keySearch.
        /// </summary>
        public Command GoCapNhat
        {
            get => new Command(() =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsLoadingInit = true;
                InitData();
                IsBusy = false;
            });
        }

        public Command GoChat
        {
            // The loading dialog is shown only after the IsBusy check passes.
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                try
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    App._common.ShowLoading("Đang vào nhóm...");
                    // The task ID and its content text identify the chat group; the content text
                    // is also used as the group name.
                    long giaoViecId = obj.GiaoViecID;
                    string nameGroup = obj.NoiDungGiaoViec;
                    var info = await ChatsDb.CheckGroupCongViec(nameGroup, "17", giaoViecId, App._appSetting.UserID, App._appSetting.DonViID);
                    // A null reply means no group was returned, so only the loading dialog is
                    // closed.
                    if (info != null)
                    {
                        NavigationParameters navigationParams = new NavigationParameters();
                        LichSuModel d = new LichSuModel();
                        d.groupCode = info.groupCode;
                        d.groupId = info.groupId;
                        d.FullName = App._common.GetNameGroupCongViec(info.groupCode);
                        d.groupName = nameGroup;
                        d.FlagIDGroup = giaoViecId;
                        navigationParams.Add("infoGroup", d);
                        // The dialog is hidden before navigating so it does not stay over the chat
                        // page.
                        App._common.HideLoading();
                        await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), navigationParams);
                    }
                    else
                    {
                        App._common.HideLoading();
                    }
                    // Reached only when no exception was thrown; the catch clears IsBusy for the
                    // failing case.
                    IsBusy = false;
                }
                catch (Exception)
                {
                    IsBusy = false;
                    App._common.HideLoading();
                    Debugger.Break();
                }
            });
        }

        /// <summary>
        /// Has no IsBusy check and passes only the task ID to the detail page.
        /// </summary>
        public Command GoDetail
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                NavigationParameters navigationParams = new NavigationParameters();
                navigationParams.Add("ID", obj.GiaoViecID);
                await NavigationService.NavigateToAsync(typeof(GiaoViec_DetailViewModel), navigationParams);
            });
        }

        /// <summary>
        /// Visibility of the return popup. GoTraLaiGiaoViec opens it, and PopupCommand closes it on
        /// "close" or after a successful "tuchoi".
        /// </summary>
        private bool _isShowDuyet;
        public bool IsShowDuyet
        {
            set => SetProperty(ref _isShowDuyet, value);
            get => _isShowDuyet;
        }

        /// <summary>
        /// Reply text bound from the return popup. "tuchoi" requires it to be non-empty, and it is
        /// not cleared after sending.
        /// </summary>
        private string _noiDungPhanHoi;
        public string NoiDungPhanHoi
        {
            set => SetProperty(ref _noiDungPhanHoi, value);
            get => _noiDungPhanHoi;
        }

        /// <summary>
        /// Row chosen by GoTraLaiGiaoViec and read later by PopupCommand when it sends the return,
        /// so the popup always acts on the last row opened.
        /// </summary>
        private App_ThongKe_GiaoViecByUserID_Result _tempItemDuyet;
        public Command GoTraLaiGiaoViec
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsShowDuyet = true;
                _tempItemDuyet = obj;
                IsBusy = false;
            });
        }

        /// <summary>
        /// After confirmation, sends the approval with IsDuyet true, and a non-null result reloads
        /// the whole list. Declining the prompt only releases IsBusy.
        /// </summary>
        public Command GoDuyetGiaoViec
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                bool confirm = await App._common.Confirm("Thông báo", "Bạn có muốn duyệt không?", "Đồng ý", "Thoát");
                if (confirm)
                {
                    var info = await DashBoardMainDb.App_Duyet_TraLai_GiaoViec(new GiaoViec_Params
                    {
                        GiaoViecID = obj.GiaoViecID,
                        NguoiGiaoViecID = App._appSetting.PortalID,
                        TenNguoiGiaoViec = App._appSetting.FullName,
                        IsDuyet = true
                    });

                    if (info != null)
                    {
                        InitData();
                    }
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Row remembered by GoOption. GoSuaGiaoViec and GoDeleteGiaoViec act on it, so they depend
        /// on GoOption having run first.
        /// </summary>
        private App_ThongKe_GiaoViecByUserID_Result _ItemOption;
        public Command GoSuaGiaoViec
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // The option menu is closed before navigating to the edit page with the remembered
                // row.
                IsModalOption = false;
                NavigationParameters navigationParams = new NavigationParameters();
                navigationParams.Add("GiaoViecObj", _ItemOption);
                await NavigationService.NavigateToAsync(typeof(SuaGiaoViecViewModel), navigationParams);
                IsBusy = false;
            });
        }

        public Command GoDeleteGiaoViec
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                IsModalOption = false;
                bool confirm = await App._common.Confirm("Thông báo", "Bạn có muốn xóa giao việc này?", "Đồng ý", "Hủy");
                if (confirm)
                {
                    // Deletion counts as done only when the service returns 1. Any other value
                    // leaves the list as it is.
                    var info = await DashBoardMainDb.ThongKe_GiaoViec_Delete(_ItemOption.GiaoViecID.ToString());
                    if (info == 1)
                    {
                        // Removes the first row with the matching ID. The break right after Remove
                        // stops the loop from continuing over the collection it has just changed.
                        foreach (var item in ListData)
                        {
                            if (item.GiaoViecID == _ItemOption.GiaoViecID)
                            {
                                ListData.Remove(item);
                                break;
                            }
                        }
                        // Refreshes the totals in the background without delaying the command. The
                        // result is stored in Akavache's LocalMachine cache under the user name
                        // plus "_GiaoViec", and a null result leaves the cache unchanged.
                        _ = Task.Run(async () =>
                        {
                            var infoGiaoViec = await DashBoardMainDb.ThongKe_GiaoViec_Tong((App._appSetting.PortalID).ToString(), (App._appSetting.DonViID).ToString(), App._appSetting.RoleName);
                            if (infoGiaoViec != null) await BlobCache.LocalMachine.InsertObject(App._appSetting.UserName + "_GiaoViec", infoGiaoViec);
                        });
                    }
                }
                IsBusy = false;
            });
        }

        /// <summary>
        /// Visibility of the per-row option menu, toggled by GoOption and closed by the copy, edit
        /// and delete paths.
        /// </summary>
        public bool IsModalOption { set => SetProperty(ref _isModalOption, value); get => _isModalOption; }
        private bool _isModalOption;

        /// <summary>
        /// Visibility of the copy popup, which ClickOpenModalCopy opens.
        /// </summary>
        public bool IsModalCopy { set => SetProperty(ref _isModalCopy, value); get => _isModalCopy; }
        private bool _isModalCopy;

        /// <summary>
        /// Text picked through ClickOpenModalCopy, used later by the copy, share and forward
        /// commands.
        /// </summary>
        public string TextCopy { set => SetProperty(ref _textCopy, value); get => _textCopy; }
        private string _textCopy;

        public bool IsOption { set => SetProperty(ref _isOption, value); get => _isOption; }
        private bool _isOption;

        /// <summary>
        /// Remembers the row and toggles the menu, so tapping again closes it. The copy popup is
        /// closed so that the two are not open at once.
        /// </summary>
        public Command GoOption
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                _ItemOption = obj;
                IsModalOption = !IsModalOption;
                IsModalCopy = false;
                IsBusy = false;
            });
        }

        /// <summary>
        /// Closes both popups without checking IsBusy.
        /// </summary>
        public Command ClickCloseModalCopy
        {
            get => new Command(() =>
            {
                IsModalCopy = false;
                IsModalOption = false;
            });
        }

        /// <summary>
        /// Switches from the option menu to the copy popup, keeping the text for the actions that
        /// follow.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get => new Command<string>((item) =>
            {
                TextCopy = item;
                IsModalOption = false;
                IsModalCopy = true;
            });
        }

        /// <summary>
        /// Closes the popup, puts TextCopy on the clipboard and shows a toast.
        /// </summary>
        public Command ClickCopyText
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                CrossClipboard.Current.SetText(TextCopy);
                App._common.Toast("Đã sao chép", 3000, 3);
            });
        }

        /// <summary>
        /// Hands TextCopy to the Xamarin.Essentials share sheet after closing the popup.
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
        /// Forwards TextCopy to ChatSharedImageViewModel with "img" set to "0". The copy popup is
        /// closed only after the navigation call returns.
        /// </summary>
        public Command ClickChuyenTiep
        {
            get => new Command(async () =>
            {
                if (IsBusy == false)
                {
                    IsBusy = true;
                    NavigationParameters navigationParams = new NavigationParameters();
                    navigationParams.Add("myUrl", TextCopy);
                    navigationParams.Add("img", "0");
                    await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), navigationParams);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Passes the whole row object to the assignment page.
        /// </summary>
        public Command GoPhanCongGiaoViec
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters navigationParams = new NavigationParameters();
                navigationParams.Add("GiaoViecObj", obj);
                await NavigationService.NavigateToAsync(typeof(PhanCongViewModel), navigationParams);
                IsBusy = false;
            });
        }

        /// <summary>
        /// Passes the whole row object to the report page.
        /// </summary>
        public Command GoBaoCao
        {
            get => new Command<App_ThongKe_GiaoViecByUserID_Result>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters navigationParams = new NavigationParameters();
                navigationParams.Add("GiaoViecObj", obj);
                await NavigationService.NavigateToAsync(typeof(BaoCaoViewModel), navigationParams);
                IsBusy = false;
            });
        }

        /// <summary>
        /// "close" hides the return popup. "tuchoi" sends the return with the reply text. Any other
        /// value only shows and hides the loading dialog. The dialog is hidden and IsBusy cleared
        /// after the try in every case, including when an exception is caught.
        /// </summary>
        public Command PopupCommand
        {
            get => new Command<string>(async (param) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                try
                {
                    App._common.ShowLoading("Đang xử lý");
                    switch (param)
                    {
                        case "close":
                            IsShowDuyet = false;
                            break;

                        case "tuchoi":
                            // An empty reply sends nothing and shows an alert instead, while the
                            // loading dialog is still open.
                            if (!string.IsNullOrEmpty(NoiDungPhanHoi))
                            {
                                var info = await DashBoardMainDb.App_Duyet_TraLai_GiaoViec(new GiaoViec_Params
                                {
                                    GiaoViecID = _tempItemDuyet.GiaoViecID,
                                    NguoiGiaoViecID = App._appSetting.PortalID,
                                    TenNguoiGiaoViec = App._appSetting.FullName,
                                    IsDuyet = false,
                                    NoiDungGiaoViec = NoiDungPhanHoi
                                });
                                if (info != null)
                                {
                                    // Realtime notice of type "GV" for the returned task's ID,
                                    // addressed through list to the row's NguoiThucHienID; the
                                    // other IDs are sent as zero.
                                    DataRealtime datarealtime = new DataRealtime();
                                    datarealtime.loai = "GV";
                                    datarealtime.Id = info.GiaoViecID;
                                    datarealtime.groupId = 0;
                                    datarealtime.list = "CN_" + _tempItemDuyet.NguoiThucHienID.ToString();
                                    datarealtime.userId = 0;
                                    datarealtime.donviId = 0;
                                    App._client.RealTimeToServer(datarealtime);

                                    IsShowDuyet = false;
                                    InitData();
                                }
                            }
                            else
                            {
                                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "Vui lòng nhập nội dung phản hồi", "Thoát");
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                    Debugger.Break();
                }
                App._common.HideLoading();
                IsBusy = false;
            });
        }
    }
}
