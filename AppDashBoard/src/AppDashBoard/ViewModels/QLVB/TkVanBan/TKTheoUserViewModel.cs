/*
 * Shows a searchable, paged list of records for the current user, filtered by loaiTK, with counts
 * shown in two tab labels. A first "Add" navigation, or a later navigation that carries "Sent",
 * refreshes the labels and the list. On "Sent" it also re-fetches TK_NhacViec_TheoUser and writes
 * it to Akavache's LocalMachine cache. InitData rebuilds DanhSachVanBan as an
 * InfiniteScrollCollection, loads the first page itself, and leaves later pages to OnLoadMore
 * while IsPhanTrang stays true. loaiTK, keySearch and pageIndex are shared by every request.
 * ChonLoaiTK and TimKiemCommand change the filter and then call InitData, which resets paging. The
 * remaining commands navigate to the detail, chat, forward and closing pages and pass record
 * fields as parameters.
 */
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Services.Files;
using AppDashBoard.ViewModels.QLVB.XuLyVanBan;
using AppDashBoard.Views.QLVB.TkVanBan;
using Microsoft.AppCenter.Crashes;
using NugetNavigation;
using Plugin.Clipboard;
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using Akavache;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.QLVB.TkVanBan
{
    class TKTheoUserViewModel : ViewModelBase
    {

        public TKTheoUserViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // "Add" is the first push of this page. The else branch runs only for other navigation
            // types that carry "Sent", and any other return leaves the data unchanged.
            if (navigationType == NavigationType.Add)
            {
                Get_TK_CHQH();
                InitData();
            }
            else if (parameters.ContainsKey("Sent"))
            {
                // All three calls are async void and are not awaited, so they run at the same
                // time.
                Get_TK_CHQH();
                InitData();
                DaXuLyCache();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        async void DaXuLyCache()
        {
            // Only a non-null result is written, so a null fetch leaves the existing cached entry
            // in place. The key starts with the user name, so each user has a separate entry.
            var dataTK = await App.QLVanBanDb.TK_NhacViec_TheoUser();
            if (dataTK != null)
            {
                await Akavache.BlobCache.LocalMachine.InsertObject(App._appSetting.UserName + "_TK_NhacViec_TheoUser", dataTK);
            }
        }
        private InfiniteScrollCollection<Ds_TK_VBTheoUser> _danhsachVanBan;
        public InfiniteScrollCollection<Ds_TK_VBTheoUser> DanhSachVanBan
        {
            get { return _danhsachVanBan; }
            set { SetProperty(ref _danhsachVanBan, value); }
        }

        /// <summary>
        /// The filter code sent with every list request. ChonLoaiTK replaces it and then reloads.
        /// </summary>
        private string loaiTK = "CH";
        /// <summary>
        /// The last page requested. InitData sets it to 1 and OnLoadMore increments it before each
        /// fetch, so the first scroll load asks for page 2.
        /// </summary>
        private int pageIndex = 1;
        private string keySearch = "";
        /// <summary>
        /// Incremented by every InitData call. A first-page response is applied only if no newer
        /// InitData started while it was awaited.
        /// </summary>
        private int _loadVersion;

        private string _loaiChiTiet = "CH";
        public String LoaiChiTiet
        {
            get { return _loaiChiTiet; }
            set { SetProperty(ref _loaiChiTiet, value); }
        }

        private string _textConHan = "Còn hạn";
        public string TextConHan
        {
            get { return _textConHan; }
            set { SetProperty(ref _textConHan, value); }
        }

        private string _textQuaHan = "Quá hạn";
        public string TextQuaHan
        {
            get { return _textQuaHan; }
            set { SetProperty(ref _textQuaHan, value); }
        }

        /// <summary>
        /// With DangXuLyTrongHan = 5 and DangXuLyQuaHan = 2, the labels become "Còn hạn(5)" and
        /// "Quá hạn(2)". A null result keeps the previous labels, which at first are the defaults
        /// without counts.
        /// </summary>
        async void Get_TK_CHQH()
        {
            var data = await App.QLVanBanDb.TK_VBD_TheoUser_();
            if (data != null)
            {
                TextConHan = "Còn hạn(" + data.DangXuLyTrongHan.ToString() + ")";
                TextQuaHan = "Quá hạn(" + data.DangXuLyQuaHan.ToString() + ")";
            }
        }
        private bool _isModalCopy;
        private string _textCopy;
        private bool _isOption;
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

        public Xamarin.Forms.Command ClickCloseModalCopy
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    IsModalCopy = false;
                });
            }
        }

        public Xamarin.Forms.Command ClickOpenModalCopy
        {
            get
            {
                return new Xamarin.Forms.Command<string>((item) =>
                {
                    TextCopy = item;
                    IsModalCopy = true;
                });
            }
        }
        public Xamarin.Forms.Command ClickCopyText
        {
            get
            {
                return new Xamarin.Forms.Command(() =>
                {
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 3000, 3);
                });
            }
        }

        public Xamarin.Forms.Command ShareApp
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    IsModalCopy = false;
                    await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest()
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }
        }
        public Xamarin.Forms.Command ClickChuyenTiep
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var param = new NavigationParameters();
                        param.Add("myUrl", TextCopy);
                        param.Add("img", "0");
                        await NavigationService.NavigateToAsync<ViewModels.Chats.ChatSharedImageViewModel>(param);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }

        public Xamarin.Forms.Command ChonLoaiTK
        {
            get
            {
                return new Xamarin.Forms.Command<string>((loai) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // InitData is not awaited, so IsBusy is cleared as soon as the reload starts.
                    // The guard covers only this synchronous part.
                    loaiTK = loai;
                    InitData();
                    IsBusy = false;
                });
            }
        }

        public Xamarin.Forms.Command GoHomeCommand
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }

        /* Hàm điều hướng */
        public Xamarin.Forms.Command GoChiTiet
        {
            get
            {
                // The id is passed under "VanBanDenId", the key that
                // ChiTietVBDViewModel.OnNavigationAsync checks before it loads anything.
                return new Xamarin.Forms.Command<Ds_TK_VBTheoUser>(async (item) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    var param = new NavigationParameters();
                    param.Add("VanBanDenId", item.VanBanDenId);
                    await NavigationService.NavigateToAsync<ChiTietVBDViewModel>(param);
                    IsBusy = false;
                });
            }
        }
        public Xamarin.Forms.Command GoChat
        {
            get
            {
                return new Xamarin.Forms.Command<Ds_TK_VBTheoUser>(async (obj) =>
                {
                    try
                    {
                        // The loading mask is shown only after the busy check passes.
                        if (IsBusy) return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");

                        // The record's VanBanDenId is the id used to look up the chat group,
                        // together with TrichYeu, the literal "18", and the current user and unit
                        // ids.
                        long FileID = obj.VanBanDenId;
                        var data = await DataGetOnService.ChatsDb.CheckGroupCongViec(obj.TrichYeu, "18", FileID, App._appSetting.UserID, App._appSetting.DonViID);
                        // A null result only hides the loading mask, so no navigation happens.
                        if (data != null)
                        {
                            var param = new NavigationParameters();
                            var modal = new LichSuModel();
                            modal.groupCode = data.groupCode;
                            modal.groupId = data.groupId;
                            modal.FullName = App._common.GetNameGroupCongViec(data.groupCode);
                            modal.groupName = data.groupName;
                            // FlagIDGroup carries the record id to the chat page along with the
                            // group fields returned by the lookup.
                            modal.FlagIDGroup = FileID;
                            param.Add("infoGroup", modal);
                            // The mask is hidden before navigating so that it does not stay over
                            // the chat page.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync<ViewModels.Chats.ChatCongViecViewModel>(param);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        // Cleared only after the navigation has been awaited, so repeated taps
                        // during the transition are ignored.
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // On an exception IsBusy is cleared so later commands guarded by it still run.
                        IsBusy = false;
                        App._common.HideLoading();
                        Debugger.Break();
                    }
                });
            }
        }

        public Xamarin.Forms.Command TimKiemCommand
        {
            get
            {
                return new Xamarin.Forms.Command<string>((value) =>
                {
                    // There is no IsBusy guard here, so every search starts a reload. _loadVersion
                    // then discards first-page results from earlier searches. keySearch is kept
                    // when ChonLoaiTK later reloads.
                    keySearch = value;
                    InitData();
                });
            }
        }

        public Xamarin.Forms.Command TapTinDinhKiem
        {
            get
            {
                return new Xamarin.Forms.Command<FileDinhKem>((value) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    App._common.OpenFileDocument(value.TenFile, value.FileEntryId.ToString(), value.Type.ToString(), "VanBanDen");
                    IsBusy = false;
                });
            }
        }
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                // IsHaveData is set true while loading so the empty state does not flash before
                // the first page arrives.
                IsHaveData = true;
                pageIndex = 1;
                var version = ++_loadVersion;
                // A fresh collection replaces the bound list, so it starts empty, and the old
                // collection's load handlers go away with it.
                DanhSachVanBan = new InfiniteScrollCollection<Ds_TK_VBTheoUser>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Incremented before the request, so after page 1 the next call fetches
                        // page 2, then page 3, and so on.
                        pageIndex++;
                        var items = await App.QLVanBanDb.DS_VBD_TheoUser(keySearch, loaiTK, pageIndex);
                        // A null page is skipped here and stops paging below.
                        if (items != null)
                        foreach (var item in items)
                        {
                            if (item.FileDinhKem?.Count > 0)
                            {
                                item.IsShow = true;
                            }
                        }
                        // A page of 10 or more items keeps paging on. For example, 10 items means
                        // another load is allowed, while 7 items or a null page ends paging.
                        IsPhanTrang = items?.Count >= 10 ? true : false;
                        IsLoading = false; // already finished loading

                        // return the items that need to be added
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // The first page is fetched here with pageIndex 1, not through OnLoadMore.
                var Data = await App.QLVanBanDb.DS_VBD_TheoUser(keySearch, loaiTK, pageIndex);
                // A newer InitData has replaced DanhSachVanBan by now, so this stale page is
                // dropped without touching any flags.
                if (version != _loadVersion) return;
                if (Data != null)
                {
                    foreach (var item in Data)
                    {
                        if (item.FileDinhKem?.Count > 0)
                        {
                            item.IsShow = true;
                        }
                        DanhSachVanBan.Add(item);
                    }
                }

                // A null Data makes both lifted comparisons false, so IsPhanTrang and IsHaveData
                // both end up false.
                IsPhanTrang = Data?.Count >= 10 ? true : false;
                IsHaveData = Data?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // Any failure shows the empty state and ends the initial loading state.
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        private bool _isModalOption;
        public bool IsModalOption
        {
            get { return _isModalOption; }
            set { SetProperty(ref _isModalOption, value); }
        }

        /// <summary>
        /// This command has no IsBusy guard. It passes the record id, CongViecId, arrival date and
        /// SoKyHieuGoc under the keys the forward page reads.
        /// </summary>
        public Xamarin.Forms.Command GoChuyenVanBan
        {
            get
            {
                return new Xamarin.Forms.Command<Ds_TK_VBTheoUser>(async (obj) =>
                {

                    var param = new NavigationParameters();
                    param.Add("VanBanID", obj.VanBanDenId);
                    param.Add("CongViecID", obj.CongViecId);
                    param.Add("Chuyen", "Chuyển văn bản");
                    param.Add("NgayVB", obj.NgayDen);
                    param.Add("SoVanBan", obj.SoKyHieuGoc);
                    await NavigationService.NavigateToAsync<VanBanDen_ChuyenViewModel>(param);
                });
            }
        }

        /// <summary>
        /// This command has no IsBusy guard either. It passes the record id, number and date
        /// together with the "KetThuc" label.
        /// </summary>
        public Xamarin.Forms.Command GoKetThuc
        {
            get
            {
                return new Xamarin.Forms.Command<Ds_TK_VBTheoUser>(async (obj) =>
                {
                    var param = new NavigationParameters();
                    param.Add("VanBanID", obj.VanBanDenId);
                    param.Add("KetThuc", "Kết thúc văn bản");
                    param.Add("SoVanBan", obj.SoKyHieuGoc);
                    param.Add("NgayVB", obj.NgayDen);
                    await NavigationService.NavigateToAsync<KetThucVBViewModel>(param);
                });
            }
        }
    }
}
