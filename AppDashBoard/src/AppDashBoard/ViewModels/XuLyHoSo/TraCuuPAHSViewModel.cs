/*
 * Backs a search screen that lists records page by page from PhanAnhVPTTDb.TraCuu_All_PAHS,
 * filtered by a date range, an optional category (ItemLoaiViPham) and an optional LoaiXuLy value.
 * GetDsTraCuuViPham rebuilds the whole infinite-scroll list from page 1. Forward navigation,
 * picking a category, toggling LoaiXuLy and a "DateChange" message all trigger that rebuild. Every
 * loaded item gets ignore_hosting_path put in front of its non-null URL1 to URL3. The remaining
 * commands use the IsBusy flag and the shared loading dialog to open the detail view, the media
 * viewer and the chat group for a tapped item.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Settings;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyHoSo
{
    public class TraCuuPAHSViewModel : ViewModelBase
    {
        /// <summary>
        /// Prefix placed before the relative file names in XemTapTin and before the URL1, URL2 and
        /// URL3 fields of every loaded item.
        /// </summary>
        const string ignore_hosting_path = "http://media.example/files/";

        ICommon _common;
        public TraCuuPAHSViewModel(INavigationService navigationService, ICommon common)
          : base(navigationService)
        {
            // The default range runs from 90 days before today up to today, date part only. Both
            // values are non-null, which the loader needs because it calls .Value on them.
            _tuNgay = DateTime.Now.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;
            _common = common;
            // Any "DateChange" message with a string payload reloads the list. Destroy removes
            // this subscription.
            MessagingCenter.Subscribe<string>(this, "DateChange", OnDateChange);
        }

        DateTime? _tuNgay;
        public DateTime? TuNgay
        {
            get => _tuNgay;
            set => SetProperty(ref _tuNgay, value);
        }

        DateTime? _denNgay;
        public DateTime? DenNgay
        {
            get => _denNgay;
            set => SetProperty(ref _denNgay, value);
        }

        string _loaiXuLy;
        public string LoaiXuLy
        {
            get => _loaiXuLy;
            set => SetProperty(ref _loaiXuLy, value);
        }
        public Command TinhTrangCommnand
        {
            get
            {
                return new Command<string>((hxl) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Acts as a toggle: tapping the current value again clears the filter to an
                    // empty string, and another value replaces it. For example, "A" then "A" gives
                    // "", and "A" then "B" gives "B".
                    LoaiXuLy = LoaiXuLy != hxl ? hxl : string.Empty;
                    GetDsTraCuuViPham();
                    // GetDsTraCuuViPham is async void, so IsBusy is cleared as soon as that method
                    // reaches its first await, not when the list has finished loading.
                    IsBusy = false;
                });
            }
        }

        public Command ItemTappedCommand
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async itemvp =>
                {
                    _common.ShowLoading("Đang xử lý");
                    NavigationParameters param = new NavigationParameters();
                    // The item's PhanAnhHoSoID is passed under the key "ViPhamID", so the detail
                    // view model must read that key.
                    param.Add("ViPhamID", itemvp.PhanAnhHoSoID);
                    await NavigationService.NavigateToAsync(typeof(ChiTietPAHSViewModel), param);
                    _common.HideLoading();
                });
            }
        }

        public Command XemTapTin
        {
            get
            {
                return new Command<string>(async (tep) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    List<string> ImgLists = new List<string>();
                    if (!string.IsNullOrEmpty(tep))
                    {
                        // The argument is an '@'-separated list of file names, and empty segments
                        // are skipped. For example, "a@@b@" gives two entries.
                        var chuoitepimg = tep.Split('@');
                        foreach (var temp in chuoitepimg)
                        {
                            if (!string.IsNullOrEmpty(temp))
                                ImgLists.Add(
                                  ignore_hosting_path + temp);
                        }
                    }
                    param.Add("ImgURL", ImgLists);
                    // The viewer opens at the first entry. The list may be empty when the argument
                    // is null or empty.
                    param.Add("Pos", 0);
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Modal.Modal_ViewMediaViewModel), param);
                    IsBusy = false;
                });
            }
        }

        public Command GoChat
        {
            get
            {
                return new Command<ThongKePhanAnhHoSo_List>(async obj =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");
                        // Looks up the work group for this item from its ViTri and PhanAnhHoSoID
                        // and the current user and unit in app settings. A null result means there
                        // is no group to open, so only the loading dialog is closed.
                        var result = await ChatsDb.CheckGroupCongViec(obj.ViTri, "12", obj.PhanAnhHoSoID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (result != null)
                        {
                            NavigationParameters param = new NavigationParameters();
                            var obj_to_send = new LichSuModel() {
                                groupCode = result.groupCode,
                                groupId = result.groupId,
                                FullName = App._common.GetNameGroupCongViec(result.groupCode),
                                groupName = result.groupName,
                                FlagIDGroup = obj.PhanAnhHoSoID
                            };
                            param.Add("infoGroup", obj_to_send);
                            // The dialog is closed before awaiting navigation, so it does not stay
                            // over the chat page.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // Any failure clears the dialog and IsBusy, so the command can be used
                        // again.
                        _common.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                // Only forward navigation loads the categories and the list. Coming back to this
                // page keeps the current list and its scroll state.
                GetLoaiViPham();
                GetDsTraCuuViPham();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        List<LoaiPhanAnhDoThi> _dmLoaiPhanAnhDT;
        public List<LoaiPhanAnhDoThi> DMLoaiPhanAnhDT
        {
            get => _dmLoaiPhanAnhDT;
            set => SetProperty(ref _dmLoaiPhanAnhDT, value);
        }

        LoaiPhanAnhDoThi _itemLoaiViPham;
        public LoaiPhanAnhDoThi ItemLoaiViPham
        {
            get => _itemLoaiViPham;
            set
            {
                SetProperty(ref _itemLoaiViPham, value);
                // Any assignment, null included, reloads from page 1. Null removes the category
                // filter because the null-conditional passes null as the category id.
                GetDsTraCuuViPham();
            }
        }

        async void GetLoaiViPham()
        {
            try
            {
                var rs = await DashBoardMainDb.LoaiPhanAnhDoThi_HoSo();
                if (rs != null)
                {
                   // Copies the result into a new list so SetProperty sees a new reference and
                   // raises the change.
                   DMLoaiPhanAnhDT = new List<LoaiPhanAnhDoThi>(rs);
                }
            }
            catch (Exception e)
            {
                // A failure is only logged, and DMLoaiPhanAnhDT keeps its previous value.
                Console.WriteLine(e);
            }
        }

        #region Infinity
        InfiniteScrollCollection<ThongKePhanAnhHoSo_List> _dsDaGui;
        public InfiniteScrollCollection<ThongKePhanAnhHoSo_List> DSDaGui
        {
            get
            {
                return _dsDaGui;
            }
            set
            {
                SetProperty(ref _dsDaGui, value);
            }
        }

        /// <summary>
        /// Each call assigns a new collection to DSDaGui before its first request. Results from an
        /// earlier call that finish later are detected by reference and thrown away.
        /// </summary>
        async void GetDsTraCuuViPham()
        {
            InfiniteScrollCollection<ThongKePhanAnhHoSo_List> ds = null;
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                // The closure captures this local, so the first request uses page "1" and each
                // load-more first increments it, asking for 2, 3 and so on.
                int _pageIndex = 1;
                DSDaGui = ds = new InfiniteScrollCollection<ThongKePhanAnhHoSo_List>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        _pageIndex++;

                        // The dates are sent as yyyy-MM-dd, and the current filter values are read
                        // at load time, not captured when the collection was built.
                        var rs = await DataGetOnService.PhanAnhVPTTDb.TraCuu_All_PAHS(ItemLoaiViPham?.LoaiViPhamID.ToString(), LoaiXuLy, TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay.Value.ToString("yyyy-MM-dd"), _pageIndex.ToString());
                        if (rs != null)
                        {
                            foreach (var i in rs)
                            {
                                if (i.URL1 != null)
                                    i.URL1 = ignore_hosting_path + i.URL1;
                                if (i.URL2 != null)
                                    i.URL2 = ignore_hosting_path + i.URL2;
                                if (i.URL3 != null)
                                    i.URL3 = ignore_hosting_path + i.URL3;
                            }
                        }

                        // A page of 10 or more items is taken to mean more pages may follow. A
                        // short page or a null result ends paging. For example, 10 gives true and
                        // 7 gives false; null gives false because the lifted comparison is false.
                        IsPhanTrang = rs?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return rs;
                    },
                    OnCanLoadMore = () => {
                        return IsPhanTrang;
                    }
                };

                var rs1 = await DataGetOnService.PhanAnhVPTTDb.TraCuu_All_PAHS(ItemLoaiViPham?.LoaiViPhamID.ToString(), LoaiXuLy, TuNgay.Value.ToString("yyyy-MM-dd"), DenNgay.Value.ToString("yyyy-MM-dd"), _pageIndex.ToString());
                // Another call replaced DSDaGui while this request was pending. Returning here
                // keeps results from old filters out of the new list and leaves the flags to the
                // newer call.
                if (ds != DSDaGui)
                    return;
                if (rs1 != null)
                {
                    foreach (var i in rs1)
                    {
                        if (i.URL1 != null)
                            i.URL1 = ignore_hosting_path + i.URL1;
                        if (i.URL2 != null)
                            i.URL2 = ignore_hosting_path + i.URL2;
                        if (i.URL3 != null)
                            i.URL3 = ignore_hosting_path + i.URL3;
                    }
                    DSDaGui.AddRange(rs1);
                }
                IsPhanTrang = rs1?.Count >= 10 ? true : false;
                // IsHaveData is false for both an empty page and a null result.
                IsHaveData = rs1?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // ds is still null if the exception came before the assignment. The flags are
                // reset only when this call is still the current one.
                if (ds == null || ds == DSDaGui)
                {
                    IsLoadingInit = false;
                    IsHaveData = false;
                }
            }
        }
        #endregion

        public override void Destroy()
        {
            base.Destroy();
            // Stops "DateChange" messages from reloading a view model that has been destroyed.
            MessagingCenter.Unsubscribe<string>(this, "DateChange");
        }

        #region Private 
        void OnDateChange(string date)
        {
            // The message payload is ignored, and the reload reads the TuNgay and DenNgay
            // properties instead.
            GetDsTraCuuViPham();
        }

        bool CanLoadMore()
        {
            // Uses the same rule as OnCanLoadMore: more pages are expected only when IsPhanTrang
            // is true.
            return IsPhanTrang;
        }
        #endregion

    }

}
