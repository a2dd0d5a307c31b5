/*
 * Lists the items for one unit and status code, with infinite-scroll paging and a keyword search.
 * Forward navigation stores the status code, the unit id and an optional API switch, then InitData
 * builds a fresh InfiniteScrollCollection, fetches the first page and sets OnLoadMore to fetch
 * each page after it. PageIndex, KeyWork, type and _phongBanID are shared by the first load and
 * the load-more callback, so every page of one list uses the same filter. Tapping an item opens
 * ChiDao_DetailViewModel or the item's work chat group. The copy-modal commands work on TextCopy,
 * which ClickOpenModalCopy sets.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Main;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Chats;

namespace AppDashBoard.ViewModels.Dashboard.ChiDao
{
    class ChiDao_ListViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced, not cleared, on each reload. InitData compares references to tell whether a
        /// newer load has started since it began.
        /// </summary>
        InfiniteScrollCollection<ThongKeChiDao_List> _danhsachChiDao;
        public InfiniteScrollCollection<ThongKeChiDao_List> DanhSachChiDao
        {
            get { return _danhsachChiDao; }
            set { SetProperty(ref _danhsachChiDao, value); }
        }

        private readonly ICommon _common = App._common;
        /// <summary>
        /// One-based page number. InitData resets it to 1, and it goes up by one before each
        /// load-more request.
        /// </summary>
        private int PageIndex = 1;

        /// <summary>
        /// Status code from the "type" navigation parameter, sent with every page request.
        /// </summary>
        private string type;
        /// <summary>
        /// Set only when "typeApi" is present. Any non-empty value makes InitData use the second
        /// endpoint and send the user name.
        /// </summary>
        private string typeNew;
        private long _phongBanID;
        public ChiDao_ListViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                type = (string)parameters["type"];
                // This unboxing cast needs the parameter to hold a boxed long. A value boxed as
                // any other numeric type throws here.
                _phongBanID = (long)parameters["phongBanID"];

                if (parameters.ContainsKey("typeApi"))
                {
                    typeNew = parameters["typeApi"].ToString();
                }
                // InitData is async void, so navigation finishes without waiting for the first
                // page.
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;

                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }

        public ICommand GoChiTiet
        {
            get => new Command<ThongKeChiDao_List>(async (item) =>
            {
                if (IsBusy) { return; }

                IsBusy = true;

                var param = new NavigationParameters();
                // The id is sent as a string under "ChiDaoID", and the detail view reads it back
                // with a string cast.
                param.Add("ChiDaoID", item.nhiemVuId.ToString());
                await NavigationService.NavigateToAsync(typeof(ChiDao_DetailViewModel), param);
                IsBusy = false;
            });
        }
        public Command GoChat
        {
            get
            {
                return new Command<ThongKeChiDao_List>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy) { return; }
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");

                        // A null row throws here, and the catch clears the overlay and IsBusy.
                        var chidaiID = obj.nhiemVuId;

                        // The group lookup uses the tapped row's summary and id directly, so no
                        // detail load is needed first.
                        var resultCheckGroup = await ChatsDb.CheckGroupCongViec(obj.trichYeu, "1", chidaiID, App._appSetting.UserID, App._appSetting.DonViID);

                        if (resultCheckGroup != null)
                        {
                            var param = new NavigationParameters();

                            var infoGroup = new LichSuModel();
                            infoGroup.groupCode = resultCheckGroup.groupCode;
                            infoGroup.groupId = resultCheckGroup.groupId;
                            infoGroup.FullName = App._common.GetNameGroupCongViec(resultCheckGroup.groupCode);
                            infoGroup.groupName = resultCheckGroup.groupName;
                            infoGroup.FlagIDGroup = chidaiID;

                            param.Add("infoGroup", infoGroup);
                            // The overlay is hidden before the chat page opens. A null group
                            // result only hides it.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(Chats.ChatCongViecViewModel), param);
                        }
                        else
                        {
                            _common.HideLoading();
                        }


                        IsBusy = false;

                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }

        //BEGIN OPEN FILE

        public ICommand TapTinDinhKiem
        {
            get
            {
                return new Command<AttachFile>((obj) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    // A null attachment is skipped. The call passes the file name, an empty second
                    // argument, the url as the third argument, and the tag "VB_CD".
                    if (obj != null)
                        _common.OpenFileDocument(obj.tenTepTin, "", obj.url, "VB_CD", false);

                    IsBusy = false;
                });
            }
        }

        //END OPEN FILE


        //BEGIN COPY MESSAGE

        bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }

        bool _isOption;
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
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
                    // The tapped text is stored before the modal shows, so the copy, share and
                    // forward commands act on it.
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
                    CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 3000, 3, "", "");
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
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var param = new NavigationParameters();
                        param.Add("myUrl", TextCopy);
                        param.Add("img", "0");
                        // The modal closes only after the navigation call returns, and IsBusy
                        // blocks repeat taps until then.
                        await NavigationService.NavigateToAsync(typeof(Chats.ChatSharedImageViewModel), param);
                        IsModalCopy = false;

                        IsBusy = false;
                    }
                });
            }
        }
        //END COPY MESSAGE


        private string KeyWork { get; set; }
        public ICommand TimKiemCommand
        {
            get
            {
                return new Command<string>((value) =>
                {
                    // Each search stores the keyword and restarts from page 1. Later load-more
                    // pages send the same keyword because the callback reads KeyWork.
                    KeyWork = value;
                    InitData();
                });
            }
        }
        /// <summary>
        /// Async void; a search that starts while an earlier load is in flight makes the older
        /// first page be discarded.
        /// </summary>
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                // Reset before the new collection is built, so the first request asks for page 1
                // and load-more continues from page 2.
                PageIndex = 1;

                // The default endpoint gets an empty user name. Only the endpoint chosen when
                // typeApi is set sends the real one.
                var userName = "";
                var url = "/api/danhSachNhiemVuChiDaoTheoDonVi";

                if (!string.IsNullOrEmpty(typeNew))
                {
                    url = "/api/danhSachChiDaoNhacViec";
                    userName = App._appSetting.UserName;
                }

                // The callbacks close over url and userName, so later pages keep the endpoint
                // chosen for this load.
                DanhSachChiDao = new InfiniteScrollCollection<ThongKeChiDao_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;

                        // The page number goes up before the request, so successive scrolls ask
                        // for pages 2, 3 and so on.
                        PageIndex = PageIndex + 1;

                        var resultItems = await DashBoardMainDb.ChiDaoList(PageIndex.ToString(), type, _phongBanID.ToString(), KeyWork, userName, url);

                        // A page of 10 or more items means more may follow. For example, 10 items
                        // sets it true and the next scroll asks for the next page, while 6 items
                        // or a null result stops the scrolling.
                        IsPhanTrang = resultItems?.Count >= 10;

                        IsLoading = false;

                        return resultItems;
                    },
                    OnCanLoadMore = () =>
                    {
                        // The infinite scroll checks this before each call to OnLoadMore.
                        return IsPhanTrang;
                    }
                };

                // Reference taken before the await, so the check below can tell whether a newer
                // load has replaced the collection.
                var list = DanhSachChiDao;
                var result = await DashBoardMainDb.ChiDaoList(PageIndex.ToString(), type, _phongBanID.ToString(), KeyWork, userName, url);
                // For example, if a search for "a" is still waiting when a search for "ab" builds
                // a new collection, the "a" page returns here and is dropped instead of being
                // mixed into the "ab" list.
                if (list != DanhSachChiDao) { return; }

                // A null first page shows no data and clears the loading state.
                if (result != null)
                {
                    DanhSachChiDao.AddRange(result);
                    // Uses the same 10-item threshold as load-more to decide whether a second page
                    // is requested.
                    IsPhanTrang = result?.Count >= 10; //loadmore
                }
                // A null result makes the lifted comparison false, and an empty list gives false
                // too, so both show the no-data state.
                IsHaveData = result?.Count > 0;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }
    }
}
