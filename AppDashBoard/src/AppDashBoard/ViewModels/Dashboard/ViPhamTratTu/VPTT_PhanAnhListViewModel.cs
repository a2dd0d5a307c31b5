/*
 * Shows the violation reports for one unit and one status as a list that loads ten items per page
 * while the user scrolls. On a new navigation it reads the status and unit id, then
 * GetDsPhanAnhViPham loads page 1 and gives the collection an OnLoadMore callback that fetches
 * pages 2, 3 and so on. IsPhanTrang is shared by the first load and OnLoadMore, and it decides
 * whether scrolling asks for another page. Commands open a tapped item's attached files, its
 * detail page or its work chat, and most of them use IsBusy to ignore repeated taps.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using NugetNavigation;
using AppDashBoard.DataGetOnService;
using AppDashBoard.ViewModels;
using AppDashBoard.Models;
using Xamarin.Forms;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;

namespace AppDashBoard.ViewModels.Dashboard.ViPhamTratTu
{
    public class VPTT_PhanAnhListViewModel : ViewModelBase
    {
        #region BindProperty
        /// <summary>
        /// Replaced by a new collection on every call to GetDsPhanAnhViPham, so anything bound to
        /// DSDaGui must follow the property and not hold the old instance.
        /// </summary>
        InfiniteScrollCollection<ListTraCuuViPham> _dsDaGui;
        public InfiniteScrollCollection<ListTraCuuViPham> DSDaGui
        {
            get { return _dsDaGui; }
            set { SetProperty(ref _dsDaGui, value); }
        }
        #endregion

        /// <summary>
        /// Filters passed to every page request; they stay empty until OnNavigationAsync sets them.
        /// </summary>
        private string TrangThai = "";
        private string donviID = "";
        public VPTT_PhanAnhListViewModel(INavigationService navigationService) : base(navigationService)
        {

        }


        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // The main view model sends "CH" or "QH" here, and the tapped unit's id as
                // donViID.
                TrangThai = parameters["TrangThai"].ToString();
                donviID = parameters["donViID"].ToString();

                // Not awaited (async void), so OnNavigationAsync returns before the first page has
                // loaded.
                GetDsPhanAnhViPham();

            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// async void, so exceptions never reach the caller; the catch below logs them and
        /// clears IsLoadingInit.
        /// </summary>
        async void GetDsPhanAnhViPham()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;

                // Captured by the OnLoadMore closure: the first load requests page 1, and each
                // later load increments the counter first, so it requests 2, then 3, and so on.
                var _pageIndex = 1;

                // Created before the first fetch so the view binds to an empty list at once; the
                // paging callbacks run only when the scroll view asks for more.
                DSDaGui = new InfiniteScrollCollection<ListTraCuuViPham>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        var items = await PhanAnhVPTTDb.ThongKePhanAnhTongLst(donviID, TrangThai, $"{++_pageIndex}", "10");
                        if (items != null)
                            foreach (var item in items)
                            {
                                // Relative file paths get the website prefix so they can be opened
                                // directly; null paths stay null.
                                if (item.URL1 != null)
                                    item.URL1 = $"http://portal.example/App.Web/website/" + item.URL1;
                                if (item.URL2 != null)
                                    item.URL2 = $"http://portal.example/App.Web/website/" + item.URL2;
                                if (item.URL3 != null)
                                    item.URL3 = $"http://portal.example/App.Web/website/" + item.URL3;

                                // The bool flags record whether a record number and a decision
                                // number are present.
                                if (item.SoBB != null)
                                    item.CheckSoBB = true;

                                if (item.SoQD != null)
                                    item.CheckSoQD = true;
                            }

                        //Check xem có còn trang nữa không
                        IsPhanTrang = (items?.Count >= 10) ? true : false;
                        IsLoading = false;
                        return items;
                    },

                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };

                // Page 1 is requested without incrementing, so the first OnLoadMore asks for page
                // 2.
                var kq = await PhanAnhVPTTDb.ThongKePhanAnhTongLst(donviID, TrangThai, $"{_pageIndex}", "10");
                if (kq != null)
                {
                    // Same rewrite as in OnLoadMore; change both together if the prefix or the
                    // flags change.
                    foreach (var item in kq)
                    {
                        if (item.URL1 != null)
                            item.URL1 = $"http://portal.example/App.Web/website/" + item.URL1;
                        if (item.URL2 != null)
                            item.URL2 = $"http://portal.example/App.Web/website/" + item.URL2;
                        if (item.URL3 != null)
                            item.URL3 = $"http://portal.example/App.Web/website/" + item.URL3;

                        if (item.SoBB != null)
                            item.CheckSoBB = true;

                        if (item.SoQD != null)
                            item.CheckSoQD = true;
                    }
                    DSDaGui.AddRange(kq);
                }
                IsPhanTrang = (kq?.Count >= 10) ? true : false;
                // A null result makes kq?.Count null, and the comparison is then false, so
                // IsHaveData becomes false just as it does for an empty list.
                IsHaveData = (kq?.Count > 0) ? true : false;

                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                IsHaveData = false;
                IsLoadingInit = false;
            }
        }

        #region COMMAND
        public Command GoHomeCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });

        public Command XemTapTin => new Command<string>(async (tep) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            INavigationParameters nav = new NavigationParameters();
            List<string> lst = new List<string>();

            if (!string.IsNullOrEmpty(tep))
            {
                // Paths are separated by '@', and empty segments are skipped: "a.jpg@@b.png" gives
                // two entries. A null or empty value still opens the viewer, with an empty list.
                string[] _arrTep = tep.Split('@');
                foreach (var _item in _arrTep)
                {
                    if(!string.IsNullOrEmpty(_item))
                        lst.Add($"http://portal.example/App.Web/website/" + _item);
                }
            }

            nav.Add("ImgURL", lst);
            nav.Add("Loai", "Link");
            // The viewer starts at the first file.
            nav.Add("Pos", 0);

            await NavigationService.NavigateToAsync<Modal.Modal_ViewMediaViewModel>(nav);
            IsBusy = false;
        });

        public Command ItemTappedCommand => new Command<ListTraCuuViPham>(async (itemvp) =>
        {
            INavigationParameters nav = new NavigationParameters();
            // The detail page gets the violation id and status id of the tapped row.
            nav.Add("ViPhamID", itemvp.ViPhamID);
            nav.Add("TinhTrangID", itemvp.TinhTrangID);
            await NavigationService.NavigateToAsync<XuLyViPham.TraCuuVP.ChiTietViPhamViewModel>(nav);
        });

        public Command ItemTappedChatCommand => new Command<ListTraCuuViPham>(async (obj) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                App._common.ShowLoading("Đang xử lý");

                // Throws if ViPhamID is null; the catch hides the loading dialog and clears IsBusy.
                long groupId = obj.ViPhamID.Value;
                // Looks up the work chat group for this row's ViTri and violation id, together
                // with the current user and unit; if no group comes back, only the loading dialog
                // is hidden.
                resultDanhSachNhom infoGroup = await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", groupId, App._appSetting.UserID, App._appSetting.DonViID);
                if (infoGroup != null)
                {
                    var nav = new NavigationParameters();
                    LichSuModel lichsu = new LichSuModel
                    {
                        groupCode = infoGroup.groupCode,
                        groupId = infoGroup.groupId,
                        FullName = App._common.GetNameGroupCongViec(infoGroup.groupCode),
                        groupName = infoGroup.groupName,
                        FlagIDGroup = groupId
                    };
                    nav.Add("infoGroup", lichsu);
                    // Hidden before navigating so the dialog does not stay over the chat page.
                    App._common.HideLoading();
                    await NavigationService.NavigateToAsync<Chats.ChatCongViecViewModel>(nav);
                }
                else
                {
                    App._common.HideLoading();
                }

                // Cleared only after the chat page navigation completes, so taps made meanwhile
                // are ignored.
                IsBusy = false;
            }
            catch (Exception)
            {
                App._common.HideLoading();
                IsBusy = false;
            }
        });

        #endregion

    }
}
