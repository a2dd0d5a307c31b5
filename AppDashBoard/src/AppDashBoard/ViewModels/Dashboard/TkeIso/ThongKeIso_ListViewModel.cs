/*
 * Lists the records behind one statistic and offers actions on each one. A new navigation stores
 * the donViID, cap, linhVuc, loaiHoSo and loaiTK parameters, and InitData builds a fresh
 * InfiniteScrollCollection: the first page of 10 is fetched directly, and later pages come through
 * OnLoadMore while IsPhanTrang allows it. TimKiemCommand stores the search text, resets PageIndex
 * and rebuilds the list. GoChiTiet opens the detail view by hoSoMotCuaId, and GoChat gets a work
 * group from ChatsDb and opens its chat. The copy modal holds TextCopy, which the copy, share and
 * forward commands all use; each of them closes the modal.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.ThongKeHSDaXuLy;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.TkeIso
{
    class ThongKeIso_ListViewModel : ViewModelBase
    {
        ICommon _common;
        private InfiniteScrollCollection<ThongKeIsoList> _danhsachIso;
        public IAppSettings _appSetting;
        public InfiniteScrollCollection<ThongKeIsoList> DanhSachIso
        {
            get { return _danhsachIso; }
            set { SetProperty(ref _danhsachIso, value); }
        }
        public ThongKeIso_ListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSetting) : base(navigationService)
        {
            _common = common;
            _appSetting = appSetting;
            quanLyVanBanDb = new QuanLyVanBanDb();
        }
        QuanLyVanBanDb quanLyVanBanDb;
        string donViID;
        string cap;
        string linhVuc;
        string loaiHoSo;
        string loaiTK;
        /// <summary>
        /// keySearch starts empty, so the first load is unfiltered; TimKiemCommand replaces it.
        /// </summary>
        string keySearch = "";
        /// <summary>
        /// Pages are numbered from 1, and OnLoadMore increments before fetching, so the first
        /// load-more asks for page 2.
        /// </summary>
        int PageIndex = 1;
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // The ?. turns a null value into a null field rather than throwing; all five
                // values go to ThongKeIsotheocap_DanhSach unchanged.
                donViID = parameters["donViID"]?.ToString();
                cap = parameters["cap"]?.ToString();
                linhVuc = parameters["linhVuc"]?.ToString();
                loaiHoSo = parameters["loaiHoSo"]?.ToString();
                loaiTK = parameters["loaiTK"]?.ToString();

                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command GoHomeCommand
        {
            get => new Command(async () =>
            {
                if (IsBusy) return;
                IsBusy = true;
                await NavigationService.NavigateBackToMainPageAsync();
                IsBusy = false;
            });
        }
        public Command GoChiTiet
        {
            get => new Command<ThongKeIsoList>(async (item) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters navigationParameters = new NavigationParameters();
                // hoSoMotCuaId is the only value ThongKeIso_DetailViewModel receives.
                navigationParameters.Add("IsoID", item.hoSoMotCuaId);
                await NavigationService.NavigateToAsync(typeof(ThongKeIso_DetailViewModel), navigationParameters);
                IsBusy = false;
            });
        }
        /// <summary>
        /// The loading mask is shown after the busy check, so a tap while busy returns without
        /// showing it.
        /// </summary>
        public Command GoChat
        {
            get => new Command<ThongKeIsoList>(async (obj) =>
            {
                try
                {

                    if (IsBusy) return;
                    IsBusy = true;
                    _common.ShowLoading("Đang vào nhóm...", Acr.UserDialogs.MaskType.Black);
                    // The group title is built from soBienNhan and tenLoaiHoSo; a null obj throws
                    // here and lands in the catch, which hides the mask and clears IsBusy.
                    var group = await ChatsDb.CheckGroupCongViec("Hồ sơ: " + obj.soBienNhan + ", về việc "  + obj.tenLoaiHoSo, "3", obj.hoSoMotCuaId, _appSetting.UserID, _appSetting.DonViID);

                    // A null group means no chat opens; the mask is hidden and IsBusy is cleared
                    // either way.
                    if (group != null)
                    {
                        NavigationParameters navigationParameters = new NavigationParameters();
                        LichSuModel lichSuModel = new LichSuModel
                        {
                            groupCode = group.groupCode,
                            groupId = group.groupId,
                            FullName = App._common.GetNameGroupCongViec(group.groupCode),
                            groupName = group.groupName,
                            FlagIDGroup = obj.hoSoMotCuaId,
                        };
                        // The LichSuModel carries the group's code, id and name, plus the record
                        // id as FlagIDGroup.
                        navigationParameters.Add("infoGroup", lichSuModel);
                        // The mask is hidden before navigating, so it is not left up while the
                        // chat page is awaited.
                        _common.HideLoading();
                        await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), navigationParameters);
                    }
                    else _common.HideLoading();
                    IsBusy = false;
                }
                catch (Exception)
                {
                    _common.HideLoading();
                    IsBusy = false;
                }
            });
        }
        public Command TimKiemCommand
        {
            get => new Command<string>((value) =>
            {
                keySearch = value;
                // InitData does not reset PageIndex itself, so a new search must set it back to 1
                // or the first fetch would request a later page.
                PageIndex = 1;
                InitData();
            });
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
            get => new Command(() =>
            {
                IsModalCopy = false;
            });
        }
        public Command ClickOpenModalCopy
        {
            get => new Command<string>((item) =>
            {
                // The tapped text is kept in TextCopy until the next open, so copy, share and
                // forward all act on it.
                TextCopy = item;
                IsModalCopy = true;
            });
        }
        public Command ClickCopyText
        {
            get => new Command(() =>
            {
                IsModalCopy = false;
                Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy); // sao chep vao bo nho dem
                _common.Toast("Đã sao chép",3000,3);
            });
        }
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });
        public Command ClickChuyenTiep
        {
            get => new Command(async () =>
            {
                if (IsBusy == false)
                {
                    IsBusy = true;
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("myUrl", TextCopy);
                    navigationParameters.Add("img", "0");
                    // TextCopy is sent as "myUrl" with "img" set to "0"; the modal closes only
                    // after the navigation call returns.
                    await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), navigationParameters);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });
        }
        async void InitData()
        {
            try
            {
                this.IsLoadingInit = true;
                // IsHaveData is set true while fetching and settled only once the first page
                // arrives or the fetch fails.
                this.IsHaveData = true;
                // Call API
                // lay danh sách hồ sơ
                DanhSachIso = new InfiniteScrollCollection<ThongKeIsoList>()
                {
                    OnLoadMore = async () =>
                    {
                        // load more items here and add to your ItemSource
                        this.IsLoading = true;
                        PageIndex++;
                        var items = await quanLyVanBanDb.ThongKeIsotheocap_DanhSach(donViID, linhVuc, loaiHoSo, loaiTK, keySearch, PageIndex.ToString(), "10",cap);
                        // return your items
                        if (items != null)
                        {
                            // A short page ends scrolling: 7 items set IsPhanTrang false, while
                            // exactly 10 keep it true, so one more page is tried even if it comes
                            // back empty.
                            IsPhanTrang = items?.Count < 10 ? false : true;
                            this.IsLoading = false;
                            return items;
                        }
                        else
                        {
                            // A null result stops further load-more calls, and null is returned as
                            // the batch.
                            IsPhanTrang = false;
                            this.IsLoading = false;
                            return null;
                        }

                    },
                    OnCanLoadMore = () =>
                    {
                        // return true / false to enable / disable infinite scroll
                        return IsPhanTrang;
                    }
                };
                // Keeping the collection that this call built lets a slower fetch notice that a
                // later InitData, for example a new search, has replaced DanhSachIso, and discard
                // its own stale page.
                var list = DanhSachIso;
                var data = await quanLyVanBanDb.ThongKeIsotheocap_DanhSach(donViID, linhVuc, loaiHoSo, loaiTK, keySearch, PageIndex.ToString(), "10", cap);
                if (list != DanhSachIso) return;
                if (data?.Count > 0)
                {
                    DanhSachIso.AddRange(data);
                }
                // A null result gives a null Count, and null >= 10 is false, so both paging and
                // IsHaveData end up false, just as with an empty list.
                IsPhanTrang = data?.Count >= 10 ? true : false;
                IsHaveData = data?.Count > 0 ? true : false;
                this.IsLoadingInit = false;
            }
            catch (Exception)
            {
                // After a failure the list is shown as empty and cannot load more.
                IsPhanTrang = false;
                IsHaveData = false;
                this.IsLoadingInit = false;
            }
        }
    }
}
