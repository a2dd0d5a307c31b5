/*
 * Shows a paged list of documents waiting for annotation, fetched through
 * QuanLyVanBanDb.listButPheVanBanCXL, and routes taps to processing, chat, detail and attachment
 * screens. The constructor starts the first load, and the infinite-scroll collection fetches later
 * pages while the last page was full. Each fetched item gets its attachment list parsed from a
 * delimited string and its status line breaks flattened. A small copy modal lets the user copy or
 * share a selected text.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.ButPhe;
using AppDashBoard.ViewModels.Dashboard.VanBan;
using NugetNavigation;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ButPhe
{
    /// <summary>
    /// PageIndex, IsPhanTrang and the collection are shared between the first load in InitData and
    /// the OnLoadMore callback.
    /// </summary>
    public class DanhSachButPheViewModel : ViewModelBase
    {

        private ICommon _common;
        private IAppSettings _appSettings;
        private QuanLyVanBanDb quanLyVanBanDb;

        /// <summary>
        /// InitData is async void, so the list is still empty when construction finishes and fills
        /// in later.
        /// </summary>
        public DanhSachButPheViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            _appSettings = appSettings;
            _common = common;
            quanLyVanBanDb = new QuanLyVanBanDb();
            InitData();
        }
        private InfiniteScrollCollection<LstVanBanModel> _danhSachVanBan;
        public InfiniteScrollCollection<LstVanBanModel> DanhSachButPhe
        {
            get
            {
                return _danhSachVanBan;
            }
            set
            {
                SetProperty(ref _danhSachVanBan, value);
            }
        }

        /// <summary>
        /// Number of the last page fetched. OnLoadMore raises it before each request and lowers it
        /// again if the request fails.
        /// </summary>
        private int PageIndex = 1;
        string type, typeNew;
        long _phongBanID;
        private string _loaixuly;
        /// <summary>
        /// Loads page 1 directly and wires OnLoadMore for the later pages. Both paths apply the
        /// same per-item preparation.
        /// </summary>
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                // Set true before loading so the empty state stays hidden during the first fetch.
                // A null result leaves it true.
                IsHaveData = true;
                DanhSachButPhe = new InfiniteScrollCollection<LstVanBanModel>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // load the next page
                        PageIndex++;
                        // On failure the page number is restored and an empty list is returned, so
                        // the next scroll asks for the same page again.
                        try
                        {
                            var items = await quanLyVanBanDb.listButPheVanBanCXL(PageIndex);

                            if (items?.Count > 0)
                            {
                                foreach (var item in items)
                                {
                                    item.Lst_FileDinhKem = new System.Collections.Generic.List<FileDinhKem>();
                                    // Server line breaks become spaces for single-line display. A null
                                    // TrangThai stays null.
                                    item.TrangThai = item.TrangThai?.Replace("<br/>", " ");
                                    if (!string.IsNullOrEmpty(item.DanhSachDinhKem))
                                    {
                                        // DanhSachDinhKem holds entries separated by '☺', each
                                        // "id|name". "12|a.pdf☺15|b.doc" gives two attachments:
                                        // (12, "a.pdf") and (15, "b.doc").
                                        foreach (var itemFile in item.DanhSachDinhKem.Split('☺'))
                                        {
                                            if (!string.IsNullOrEmpty(itemFile))
                                            {
                                                var itemSplit = itemFile.Split('|');
                                                // Entries without a '|' are skipped. A non-numeric
                                                // id makes int.Parse throw, which sends this page to
                                                // the catch below.
                                                if (itemSplit != null && itemSplit.Length > 1)
                                                {
                                                    item.Lst_FileDinhKem.Add(new FileDinhKem
                                                    {
                                                        FileEntryId = int.Parse(itemSplit[0] ?? "0"),
                                                        TenFile = itemSplit[1],
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // set can load more to false if result is less than pagesize
                            IsPhanTrang = items?.Count >= 10;
                            IsLoading = false;

                            return items; // return the items that need to be added
                        }
                        catch (Exception)
                        {
                            // Undoes the increment made before the request.
                            PageIndex--;
                            IsLoading = false;
                            return new System.Collections.Generic.List<LstVanBanModel>();
                        }
                    },
                    // optional: determine whether we can execute the load more command
                    // when implemented loader footer won't show when no more items can be loaded
                    OnCanLoadMore = () => IsPhanTrang

                };

                // First page. PageIndex is still 1 here.
                var result = await quanLyVanBanDb.listButPheVanBanCXL(PageIndex);
                if (result != null)
                {
                    if (result?.Count > 0)
                    {
                        foreach (var item in result)
                        {
                            item.Lst_FileDinhKem = new System.Collections.Generic.List<FileDinhKem>();
                            item.TrangThai = item.TrangThai?.Replace("<br/>", " ");
                            if (!string.IsNullOrEmpty(item.DanhSachDinhKem))
                            {
                                foreach (var itemFile in item.DanhSachDinhKem.Split('☺'))
                                {
                                    if (!string.IsNullOrEmpty(itemFile))
                                    {
                                        var itemSplit = itemFile.Split('|');
                                        if (itemSplit != null && itemSplit.Length > 1)
                                        {
                                            item.Lst_FileDinhKem.Add(new FileDinhKem
                                            {
                                                FileEntryId = int.Parse(itemSplit[0] ?? "0"),
                                                TenFile = itemSplit[1],
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Adds page 1 to the collection created above, without replacing the object
                    // the view is bound to.
                    DanhSachButPhe.AddRange(result);
                    // Ten is treated as the page size: a first page of 7 items sets this false, so
                    // OnCanLoadMore stops further loads.
                    IsPhanTrang = result?.Count >= 10;
                    // An empty first page shows the empty state.
                    IsHaveData = result?.Count > 0;
                }

                IsLoadingInit = false;
            }
            catch (Exception e)
            {
                // Clears the loading indicator so a failed first load does not spin forever.
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        #region[Lựa chọn tác vị xử lý v83]
        /// <summary>
        /// Goes straight back to the main page rather than to the previous page.
        /// </summary>
        public Command GoHomeCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            await NavigationService.NavigateBackToMainPageAsync();

            IsBusy = false;
        });

        /// <summary>
        /// Sends only the tapped item's processing-step ID to the processing screen.
        /// </summary>
        public Command goXuLyKetThuc => new Command<LstVanBanModel>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            var nav = new NavigationParameters();
            nav.Add("QuaTrinhID", obj.QuaTrinhID.ToString());
            await NavigationService.NavigateToAsync<XuLyVanBanViewModel>(nav);

            IsBusy = false;
        });

        /// <summary>
        /// Opens the work group of the tapped incoming document ("4"), as the document list does.
        /// </summary>
        public Command GoChat => new Command<LstVanBanModel>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            _common.ShowLoading("Đang vào nhóm...");
            var result = await ChatsDb.CheckGroupCongViec(obj.TrichYeu, "4", obj.VanBanDenID, App._appSetting.UserID, App._appSetting.DonViID);
            _common.HideLoading();
            // A null group result leaves the user on this list with no message. IsBusy is still
            // cleared below.
            if (result != null)
            {
                var nav = new NavigationParameters();
                nav.Add("infoGroup", new Models.Chats.Lichsu.LichSuModel
                {
                    groupCode = result.groupCode,
                    groupId = result.groupId,
                    FullName = App._common.GetNameGroupCongViec(result.groupCode),
                    groupName = result.groupName,
                    FlagIDGroup = obj.VanBanDenID
                });
                await NavigationService.NavigateToAsync<Chats.ChatCongViecViewModel>(nav);
            }

            IsBusy = false;
        });

        /// <summary>
        /// Opens the tapped document's directive view, with its step so it can be annotated there.
        /// </summary>
        public ICommand GoChiTiet => new Command<LstVanBanModel>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            var nav = new NavigationParameters();
            // Key names match those ButPheVanBanViewModel reads on arrival. The item's VanBanDenID
            // is passed as ButPheVanBanID.
            nav.Add("ButPheVanBanID", obj.VanBanDenID);
            nav.Add("QuaTrinhID", obj.QuaTrinhID.ToString());
            await NavigationService.NavigateToAsync<ChiTietVanBan_ChiDaoViewModel>(nav);

            IsBusy = false;
        });
        #endregion

        #region[File đính kèm]
        /// <summary>
        /// Returns a new command on each get. A null attachment is ignored.
        /// </summary>
        public ICommand TapTinDinhKiem
        {
            get
            {
                return new Command<FileDinhKem>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;

                    if (obj != null)
                    {
                        // Opens the file by its name and entry ID under the "QLVB" source tag,
                        // with an empty third argument.
                        _common.OpenFileDocument(obj.TenFile, obj.FileEntryId.ToString(), "", "QLVB");
                    }

                    IsBusy = false;
                });
            }
        }
        #endregion

        #region  Copy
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
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
        }

        public Xamarin.Forms.Command ClickCloseModalCopy => new Xamarin.Forms.Command(() =>
        {
            IsModalCopy = false;
        });
        /// <summary>
        /// Stores the text to act on and shows the modal. ClickCopyText and ShareApp both work on
        /// this stored text.
        /// </summary>
        public Xamarin.Forms.Command ClickOpenModalCopy => new Xamarin.Forms.Command<string>((item) =>
        {
            TextCopy = item;
            IsModalCopy = true;
        });

        /// <summary>
        /// Closes the modal first, then copies the stored text and confirms with a toast.
        /// </summary>
        public Xamarin.Forms.Command ClickCopyText => new Xamarin.Forms.Command(async () =>
        {
            IsModalCopy = false;
            Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
            _common.Toast("Đã sao chép", 3000, 3, "", "");

        });
        /// <summary>
        /// Closes the modal and opens the system share sheet with the stored text.
        /// </summary>
        public Xamarin.Forms.Command ShareApp => new Xamarin.Forms.Command(async () =>
        {
            IsModalCopy = false;
            await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });
        #endregion
    }
}
