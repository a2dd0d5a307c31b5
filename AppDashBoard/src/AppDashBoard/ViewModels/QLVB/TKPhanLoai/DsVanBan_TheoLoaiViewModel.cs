/*
 * Shows a paged, searchable list of documents for one category code and lets the user open a
 * document's details, its work chat group or an attachment, plus a modal to copy, share or forward
 * a chosen text. A fresh navigation stores the code and calls InitData, which builds a new
 * InfiniteScrollCollection, loads page 1 from App.QLVanBanDb.DSThongKe_VB_TheoLoai and wires
 * OnLoadMore to fetch later pages with the same code and KeyWork. TimKiemCommand sets KeyWork and
 * runs InitData again. The commands that navigate or open files share the IsBusy flag, so a second
 * tap while one is running is ignored. The modal commands share TextCopy: ClickOpenModalCopy sets
 * it, and the copy, share and forward commands read it.
 */
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.QLVB.TkVanBan;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.QLVB.TKPhanLoai
{
    /// <summary>
    /// Paged list of documents of one category; the category code is the only filter besides the
    /// search keyword.
    /// </summary>
    class DsVanBan_TheoLoaiViewModel : ViewModelBase
    {
        #region [Datas]
        /// <summary>
        /// Never cleared in place; InitData assigns a new collection on each load or search.
        /// </summary>
        private InfiniteScrollCollection<Ds_VanBan_TheoLoai> _danhsachChiDao;
        public InfiniteScrollCollection<Ds_VanBan_TheoLoai> DanhSachChiDao
        {
            get { return _danhsachChiDao; }
            set { SetProperty(ref _danhsachChiDao, value); }
        }
        /// <summary>
        /// 1-based page sent to the service. InitData resets it to 1 and each OnLoadMore call
        /// raises it first, so after two scroll loads it is 3.
        /// </summary>
        int PageIndex = 1;
        private string type;
        private string typeNew;
        /// <summary>
        /// Despite its name, this holds the category code read from the "MaPhanLoai" parameter.
        /// </summary>
        private string _phongBanID;
        #endregion

        #region [Contructor]
        public DsVanBan_TheoLoaiViewModel(INavigationService navigationService)
           : base(navigationService)
        {

        }
        #endregion
        #region[Navigation]
        /// <summary>
        /// Parameters are read only on a fresh navigation; returning to this page keeps the current
        /// list, keyword and page.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // ToString throws if the parameter is missing or null.
                _phongBanID = parameters["MaPhanLoai"].ToString();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion
        #region Command

        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    // Set before the await so taps made while navigation is pending are ignored;
                    // it is cleared only once navigation completes.
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }

        public Command GoChiTiet
        {
            get
            {
                return new Command<Ds_VanBan_TheoLoai>(async item =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters par = new NavigationParameters();
                    // The id is passed as a string, so the detail page receives text, not a
                    // number.
                    par.Add("VanBanDenId", item.VanBanDenId.ToString());
                    await NavigationService.NavigateToAsync<ChiTietVBDViewModel>(par);
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Opens or creates the work chat group tied to this document, keyed by its VanBanDenId,
        /// then navigates into it.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<Ds_VanBan_TheoLoai>(async obj =>
                {
                    // The overlay is shown only after the IsBusy check passes.
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        long chidaiID = obj.VanBanDenId;
                        // Sends the document's TrichYeu, a fixed "18", its id and the current user
                        // and unit ids; a null result means there is no group to open, and only
                        // the overlay is hidden.
                        resultDanhSachNhom kq = await DataGetOnService.ChatsDb.CheckGroupCongViec(obj.TrichYeu, "18", chidaiID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (kq != null)
                        {
                            NavigationParameters para = new NavigationParameters();

                            LichSuModel LichSu = new LichSuModel();
                            LichSu.groupCode = kq.groupCode;
                            LichSu.groupId = kq.groupId;
                            // The display name is built from the group code, while the server's
                            // groupName is stored separately.
                            LichSu.FullName = App._common.GetNameGroupCongViec(kq.groupCode);
                            LichSu.groupName = kq.groupName;
                            LichSu.FlagIDGroup = chidaiID;
                            para.Add("infoGroup", LichSu);
                            // Hidden before navigating so the overlay does not stay over the chat
                            // page.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync<ChatCongViecViewModel>(para);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        // Reached only when nothing threw; the catch block repeats the overlay and
                        // busy resets for the failure path.
                        IsBusy = false;

                    }
                    catch (Exception e)
                    {
                        App._common.HideLoading();
                        IsBusy = false;
                        Debugger.Break();
                    }
                });
            }
        }

        public Command TapTinDinhKiem
        {
            get
            {
                // A null attachment only toggles IsBusy and opens nothing.
                return new Command<FileDinhKem>(obj =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (obj != null)
                    {
                        // Id and type are passed as strings, with the fixed "VanBanDen" module
                        // name and false as the last argument.
                        App._common.OpenFileDocument(obj.TenFile, obj.FileEntryId.ToString(), obj.Type.ToString(), "VanBanDen", false);
                    }
                    IsBusy = false;
                });
            }
        }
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

        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((item) =>
                {
                    // Stored here because the copy, share and forward commands read TextCopy
                    // rather than their own parameter.
                    TextCopy = item;
                    IsModalCopy = true;
                });
            }
        }

        /// <summary>
        /// Copies the text stored by ClickOpenModalCopy, not the command parameter.
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
                return new Command((lbUser) =>
                {
                    IsModalCopy = false;
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 3000, 3, "");
                });
            }
        }

        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    // The modal closes before the share sheet is awaited, so it is gone while the
                    // sheet is open.
                    IsModalCopy = false;
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Title = "Chia sẻ tin nhắn",
                        Text = TextCopy
                    });
                });
            }
        }

        /// <summary>
        /// The modal stays open until navigation to the share page finishes, then closes; the text
        /// is sent as "myUrl" with "img" set to "0".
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
                        var myparam = new NavigationParameters();
                        myparam.Add("myUrl", TextCopy);
                        myparam.Add("img", "0");
                        await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(myparam);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        /// <summary>
        /// Null until the first search and passed to the service unchanged on every page request,
        /// including scroll loads.
        /// </summary>
        private string KeyWork { get; set; }
        /// <summary>
        /// Every search restarts paging from page 1 with the new keyword.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>(value =>
                {
                    KeyWork = value;
                    InitData();
                });
            }
        }

        #endregion

        #region [ Get Data ]\

        /// <summary>
        /// Async void: overlapping calls each replace DanhSachChiDao, and only the try block
        /// reports failures.
        /// </summary>
        async void InitData()
        {
            try
            {
                // Each load or search restarts from the first page, so older pages are never mixed
                // with new results.
                PageIndex = 1;
                IsLoadingInit = true;
                // Starts true for each load and is turned false only by an empty first page.
                IsHaveData = true;
                DanhSachChiDao = new InfiniteScrollCollection<Ds_VanBan_TheoLoai>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Raised before the request, so the first scroll load fetches page 2.
                        PageIndex++;
                        // Uses the category code and KeyWork as they are when the scroll happens,
                        // which match the current collection because a keyword change always
                        // rebuilds it.
                        var mylist = await App.QLVanBanDb.DSThongKe_VB_TheoLoai(_phongBanID, KeyWork, PageIndex);
                        // A page of 10 or more items allows another load; fewer ends paging.
                        IsPhanTrang = mylist?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return mylist;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // Captured so a slower earlier call can tell it was replaced: if search A's page 1
                // arrives after search B assigned its own collection, A returns without adding
                // rows or touching flags.
                var collection = DanhSachChiDao;
                var data = await App.QLVanBanDb.DSThongKe_VB_TheoLoai(_phongBanID, KeyWork, PageIndex);
                if (!ReferenceEquals(collection, DanhSachChiDao))
                    return;
                // On a null result no rows are added, IsHaveData stays true and IsPhanTrang keeps
                // its last value.
                if (data != null)
                {
                    DanhSachChiDao.AddRange(data);
                    IsPhanTrang = data?.Count >= 10 ? true : false;
                    // An empty first page shows the no-data state.
                    IsHaveData = data?.Count > 0 ? true : false;
                }
                // Not reached on the early return above; the newer call sets and clears this flag
                // itself.
                IsLoadingInit = false;
            }
            catch (Exception e)
            {
                // On failure only the loading flag is cleared; the new collection stays in place
                // with whatever rows it already holds.
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        #endregion
    }
}
