/*
 * Shows a paged, searchable list of records filtered by the user name, status, condition, type and
 * unit received on first navigation. InitData builds a new InfiniteScrollCollection each time it
 * runs, on navigation and on every search. It loads page 1 itself and provides OnLoadMore, which
 * fetches the next page with the same filters and the current KeyWord. Both paths share PageIndex
 * and the IsPhanTrang flag, and paging goes on only while the last fetch returned at least 10
 * rows. A tapped row opens the detail page or its chat group, and a small modal holds text to be
 * copied to the clipboard.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.PhanAnhHoSo
{
    class PhanAnhHS_ListViewModel : ViewModelBase
    {
        private string _donViID = "", _userName = "", _trangThai = "", _tinhTrang = "", _loaiViPhamID = "";
        /// <summary>
        /// PageIndex is shared between the first load and OnLoadMore, and InitData resets it to 1
        /// for every new list.
        /// </summary>
        int PageIndex = 1;

        InfiniteScrollCollection<ThongKePhanAnhHoSo_List> _danhSachPhanAnhHoSo;

        string _keyWord;

        bool _isModalCopy;
        string _textCopy;
        public PhanAnhHS_ListViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                _userName = (string)parameters["userName"];
                _trangThai = (string)parameters["trangThai"];
                _tinhTrang = (string)parameters["tinhTrang"];
                _loaiViPhamID = (string)parameters["loaiViPhamID"];
                _donViID = (string)parameters["donViID"];
                // InitData is not awaited, so the list fills in after navigation has finished.
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public InfiniteScrollCollection<ThongKePhanAnhHoSo_List> DanhSachPhanAnhHoSo
        {
            get { return _danhSachPhanAnhHoSo; }
            set { SetProperty(ref _danhSachPhanAnhHoSo, value); }
        }

        public string KeyWord
        {
            get { return _keyWord; }
            set { SetProperty(ref _keyWord, value); }
        }

        public ICommand GoChiTiet
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async (item) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    // PhanAnhHoSoID is sent as "ViPhamID", the key the detail page reads.
                    param.Add("ViPhamID", item.PhanAnhHoSoID.ToString());
                    await NavigationService.NavigateToAsync(typeof(PhanAnhHS_DetailViewModel), param);
                    IsBusy = false;
                });
            }
        }
        public Command GoChat
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        // The call receives the row's content and ID together with the current
                        // user and unit. A null result means no group was returned, so the overlay
                        // is hidden and nothing opens.
                        var _result = await ChatsDb.CheckGroupCongViec(obj.NoiDungPhanAnh, "12", obj.PhanAnhHoSoID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (_result != null)
                        {
                            NavigationParameters param = new NavigationParameters();
                            LichSuModel _groupModel = new LichSuModel();
                            _groupModel.groupCode = _result.groupCode;
                            _groupModel.groupId = _result.groupId;
                            // The display name comes from the returned group code through the
                            // common helper, while groupName is copied unchanged.
                            _groupModel.FullName = App._common.GetNameGroupCongViec(_result.groupCode);
                            _groupModel.groupName = _result.groupName;
                            // FlagIDGroup links the chat group back to this row's ID.
                            _groupModel.FlagIDGroup = obj.PhanAnhHoSoID;
                            param.Add("infoGroup", _groupModel);
                            // The loading overlay is hidden before navigating, so it does not stay
                            // on screen while the chat page opens.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(Chats.ChatCongViecViewModel), param);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // On any exception the overlay and IsBusy are both cleared, so later taps
                        // still work.
                        App._common.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }

        /// modal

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
        public ICommand ClickCopyText
        {
            get
            {
                return new Command(() =>
                {
                    // The modal is closed before the text is copied, and the toast confirms the
                    // copy.
                    IsModalCopy = false;
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 2000);
                });
            }
        }
        public ICommand ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((str) =>
                {
                    // A null or empty string never opens the modal, so TextCopy always holds text
                    // while the modal is showing.
                    if (!string.IsNullOrEmpty(str))
                    {
                        TextCopy = str;
                        IsModalCopy = true;
                    }
                });
            }
        }
        public ICommand ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    // TextCopy is cleared on close, so stale text is not kept after cancelling.
                    TextCopy = "";
                    IsModalCopy = false;
                });
            }
        }

        public ICommand TimKiemCommand
        {
            get
            {
                return new Command<string>((value) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // KeyWord must be set before InitData, because the first load and OnLoadMore
                    // both read it at the moment they run.
                    KeyWord = value;
                    InitData();
                    // InitData is async void, so IsBusy is released as soon as the load has
                    // started, not when it ends.
                    IsBusy = false;
                });
            }
        }

        async void InitData()
        {
            // current remembers the collection this call created, so the call can tell later
            // whether a newer InitData has replaced it.
            InfiniteScrollCollection<ThongKePhanAnhHoSo_List> current = null;
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                PageIndex = 1;
                // A new collection replaces the old one, which drops all loaded rows and any
                // earlier paging state.
                DanhSachPhanAnhHoSo = new InfiniteScrollCollection<ThongKePhanAnhHoSo_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // The page number goes up before the fetch: the first load asks for page 1
                        // and the first scroll asks for page 2.
                        PageIndex = PageIndex + 1;
                        List<ThongKePhanAnhHoSo_List> CheckAData = await DashBoardMainDb.ThongKePhanAnhHoSo_DS(_userName, _trangThai, _tinhTrang, _loaiViPhamID, _donViID, PageIndex.ToString(), KeyWord);
                        if (CheckAData != null)
                        {
                            foreach (var item in CheckAData)
                            {
                                //add link
                                if (item.URL1 != null) { item.URL1 = "http://portal.example/App.Portal/website/" + item.URL1; }
                                if (item.URL2 != null) { item.URL2 = "http://portal.example/App.Portal/website/" + item.URL2; }
                                if (item.URL3 != null) { item.URL3 = "http://portal.example/App.Portal/website/" + item.URL3; }
                            }
                        }
                        // A full page of 10 or more rows allows more loading, while 7 rows or a
                        // null result gives false (null >= 10 is false) and paging stops.
                        IsPhanTrang = CheckAData?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return CheckAData;
                    },
                    OnCanLoadMore = () =>
                    {
                        // The collection asks this flag whether to call OnLoadMore, so it reflects
                        // only the most recent fetch.
                        return IsPhanTrang;
                    }
                };
                current = DanhSachPhanAnhHoSo;
                List<ThongKePhanAnhHoSo_List> data = await DashBoardMainDb.ThongKePhanAnhHoSo_DS(_userName, _trangThai, _tinhTrang, _loaiViPhamID, _donViID, PageIndex.ToString(), KeyWord);
                // If a search started another InitData while this call was waiting, the list has
                // changed and this call's result is discarded, so old page-1 rows never mix into
                // the new list.
                if (current != DanhSachPhanAnhHoSo) return;
                if (data != null)
                {
                    //add link
                    foreach (var item in data)
                    {
                        if (item.URL1 != null) { item.URL1 = "http://portal.example/App.Portal/website/" + item.URL1; }
                        if (item.URL2 != null) { item.URL2 = "http://portal.example/App.Portal/website/" + item.URL2; }
                        if (item.URL3 != null) { item.URL3 = "http://portal.example/App.Portal/website/" + item.URL3; }
                    }
                    DanhSachPhanAnhHoSo.AddRange(data);
                }
                // The same 10-row rule as in OnLoadMore decides whether the first page can be
                // followed by more.
                IsPhanTrang = data?.Count >= 10 ? true : false;
                // A null or empty first page sets IsHaveData to false, so the view shows its empty
                // state.
                IsHaveData = data?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure the initial loading state is cleared and a message is shown.
                IsBusy = false;
                // Only the newest call, or one that failed before creating its collection, resets
                // the state and shows the error toast. A replaced call fails silently.
                if (current == null || current == DanhSachPhanAnhHoSo)
                {
                    IsLoadingInit = false;
                    IsHaveData = false;
                    App._common.Toast("Không tải được dữ liệu", 2000);
                }
            }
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
    }
}
