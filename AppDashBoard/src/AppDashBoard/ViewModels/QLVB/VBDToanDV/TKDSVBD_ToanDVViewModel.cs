/*
 * Shows a paged, searchable list of documents fetched from App.QLVanBanDb for the type and
 * phongBanID received on first navigation, and offers commands on each row. InitData builds a
 * fresh InfiniteScrollCollection and fetches its first page itself; later pages come through the
 * collection's OnLoadMore callback. Both share PageIndex, KeyWork and the IsPhanTrang flag, which
 * decides whether scrolling loads more. TimKiemCommand stores a keyword and restarts this cycle.
 * Row commands open a document's details, its chat group or an attachment, and a copy modal holds
 * TextCopy for copying, sharing or forwarding; the navigating commands and the attachment command
 * use IsBusy to ignore taps while one is still running.
 */
using Acr.UserDialogs;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using Microsoft.AppCenter.Crashes;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.QLVB.VBDToanDV
{
    /// <summary>
    /// Each Command getter below builds a new Command instance every time it is read.
    /// </summary>
    class TKDSVBD_ToanDVViewModel : ViewModelBase
    {
        /// <summary>
        /// Each InitData call replaces this collection instead of clearing it, so a pending
        /// first-page fetch can tell whether its collection is still current.
        /// </summary>
        private InfiniteScrollCollection<Ds_TK_VBTheoUser> _danhsachChiDao;
        string type, typeNew;
        private long _phongBanID;
        private bool _isModalCopy;
        private string _textCopy;
        private bool _isOption;
        public InfiniteScrollCollection<Ds_TK_VBTheoUser> DanhSachChiDao
        {
            get { return _danhsachChiDao; }
            set { SetProperty(ref _danhsachChiDao, value); }
        }
        /// <summary>
        /// Page 1 is the initial load; OnLoadMore increments before fetching, so the first extra
        /// request asks for page 2.
        /// </summary>
        int PageIndex = 1;
        public TKDSVBD_ToanDVViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // Both keys are required on first navigation; phongBanID must be a boxed long or
                // the cast throws.
                type = (string)parameters["type"];
                _phongBanID = (long)parameters["phongBanID"];
                // InitData is async void and is not awaited, so navigation completes before the
                // first page arrives.
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Repeated taps during a navigation are ignored; IsBusy is cleared only after
                    // the awaited navigation returns.
                    if (IsBusy == true)
                        return;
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
                return new Command<Ds_TK_VBTheoUser>(async item =>
                {
                    if (IsBusy == true)
                        return;
                    IsBusy = true;
                    NavigationParameters navParams = new NavigationParameters();
                    // The detail screen receives the document id as a string, not as a number.
                    navParams.Add("VanBanDenId", item.VanBanDenId.ToString());
                    await NavigationService.NavigateToAsync(typeof(ViewModels.QLVB.TkVanBan.ChiTietVBDViewModel), navParams);
                    IsBusy = false;
                });
            }
        }
        public Command GoChat
        {
            get
            {
                return new Command<Ds_TK_VBTheoUser>(async obj =>
                {
                    try
                    {

                        // The loading mask is shown only after the busy check passes.
                        if (IsBusy == true)
                            return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...", MaskType.Black);

                        long chidaiID = obj.VanBanDenId;
                        // The chat group is looked up or created from the document's abstract,
                        // type code "18", the document id and the current user and unit.
                        resultDanhSachNhom congV = await ChatsDb.CheckGroupCongViec(obj.TrichYeu, "18", chidaiID, App._appSetting.UserID, App._appSetting.DonViID);
                        // A null result means no group was returned, so the mask is hidden and
                        // nothing opens.
                        if (congV != null)
                        {

                            NavigationParameters navParams = new NavigationParameters();
                            LichSuModel infoGroup = new LichSuModel();
                            infoGroup.groupCode = congV.groupCode;
                            infoGroup.groupId = congV.groupId;
                            infoGroup.FullName = App._common.GetNameGroupCongViec(congV.groupCode);
                            infoGroup.groupName = congV.groupName;
                            infoGroup.FlagIDGroup = chidaiID;
                            navParams.Add("infoGroup", infoGroup);
                            // The mask is hidden before navigating, so it is gone by the time the
                            // chat screen appears.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), navParams);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        // IsBusy is reset only after the chat navigation returns; an exception
                        // goes to the catch, which also hides the mask and resets it.
                        IsBusy = false;
                    }
                    catch (Exception)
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
                return new Command<FileDinhKem>((FileDinhKem obj) =>
                {
                    if (IsBusy == true)
                        return;
                    IsBusy = true;
                    if (obj != null)
                    {
                        // A null attachment is ignored, and the call is not awaited, so IsBusy is
                        // held only while the call runs.
                        App._common.OpenFileDocument(obj.TenFile, obj.FileEntryId.ToString(), obj.Type.ToString(), "VanBanDen", false);
                    }
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// ClickOpenModalCopy stores TextCopy and sets this flag true; the close, copy, share and
        /// forward commands set it false.
        /// </summary>
        public bool IsModalCopy
        {
            get { return _isModalCopy; }
            set { SetProperty(ref _isModalCopy, value); }
        }
        public string TextCopy
        {
            get { return _textCopy; }
            set { SetProperty(ref _textCopy, value); }
        }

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
                    TextCopy = item;
                    IsModalCopy = true;
                });
            }
        }
        public Command ClickCopyText
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    // The modal is closed first, then the clipboard is set, and the toast confirms
                    // the copy.
                    CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 3000, 3);
                });
            }
        }
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;

                    // Share.RequestAsync opens the platform share sheet with TextCopy, after the
                    // modal has already been closed.
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }
        }
        public Command ClickChuyenTiep
        {
            get
            {
                return new Command(async () =>
                {
                    // Forwarding navigates, so unlike the other modal commands it is guarded by
                    // IsBusy.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        NavigationParameters navParams = new NavigationParameters();
                        navParams.Add("myUrl", TextCopy);
                        navParams.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), navParams);
                        // The modal closes only after the navigation call to the forward screen
                        // returns.
                        IsModalCopy = false;
                        IsBusy = false;

                    }
                });
            }
        }
        /// <summary>
        /// KeyWork is null until the first search, so the page loaded on navigation is requested
        /// with a null keyword.
        /// </summary>
        private string KeyWork { get; set; }

        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((string value) =>
                {
                    // An empty search string is stored as given and still restarts the list.
                    KeyWork = value;
                    // A new search rebuilds the list and restarts paging at 1.
                    PageIndex = 1;
                    InitData();
                });
            }
        }
        /// <summary>
        /// init dashboard
        /// </summary>
        private async void InitData()
        {
            try
            {
                // IsHaveData is set true up front so the empty state stays hidden while loading;
                // only a non-null first page overwrites it below.
                IsLoadingInit = true;
                IsHaveData = true;
                // OnLoadMore reads type, KeyWork, _phongBanID and PageIndex when it runs, not when
                // it is created, so a later search changes what the following pages request.
                DanhSachChiDao = new InfiniteScrollCollection<Ds_TK_VBTheoUser>
                {
                    OnLoadMore = async () =>
                    {

                        IsLoading = true;
                        // The page number is advanced before the request, so a failed fetch still
                        // skips that page.
                        PageIndex = PageIndex + 1;
                        List<Ds_TK_VBTheoUser> lst = await App.QLVanBanDb.DS_VanBan_TheoPhongBan(type, KeyWork, _phongBanID.ToString(),  PageIndex.ToString(), "10");
                        // A null page is treated as empty, which also stops further loading.
                        lst = lst ?? new List<Ds_TK_VBTheoUser>();
                        foreach (var item in lst)
                        {
                            // Because the comparison is null-conditional, IsShow is false when
                            // FileDinhKem is null as well as when it is empty.
                            item.IsShow = item.FileDinhKem?.Count > 0;
                        }
                        // A full page of 10 means more may exist; a shorter page stops further
                        // loading.
                        IsPhanTrang = (lst?.Count >= 10) ? true : false;
                        IsLoading = false;
                        return lst;
                    },
                    OnCanLoadMore = () => { return IsPhanTrang; }
                };
                var list = DanhSachChiDao;
                List<Ds_TK_VBTheoUser> doanhnghiep = await App.QLVanBanDb.DS_VanBan_TheoPhongBan(type, KeyWork, _phongBanID.ToString(),  PageIndex.ToString(), "10");
                // If another InitData call, such as a new search, replaced the collection while
                // this fetch ran, this page is dropped and the newer call is left to clear
                // IsLoadingInit.
                if (list != DanhSachChiDao) return;
                // The loading state is cleared whether or not a result arrives.
                if (doanhnghiep != null)
                {
                    foreach (var item in doanhnghiep)
                    {
                        item.IsShow = item.FileDinhKem?.Count > 0;
                    }
                    DanhSachChiDao.AddRange(doanhnghiep);
                    // For example, 10 rows set IsPhanTrang true, so scrolling asks for page 2; 7
                    // rows set it false and no further pages load.
                    IsPhanTrang = (doanhnghiep?.Count >= 10) ? true : false;
                    IsHaveData = (doanhnghiep?.Count > 0) ? true : false;
                }
                // With a null result, IsHaveData stays true and IsPhanTrang keeps its previous
                // value.
                IsLoadingInit = false;
            }
            catch (System.Exception)
            {
                // A failure also leaves IsHaveData true, so the empty state is not shown.
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
    }
}
