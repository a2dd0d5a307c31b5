/*
 * Shows the current user's documents awaiting processing as a paged, searchable list and offers
 * actions on each item. InitData builds a fresh InfiniteScrollCollection, loads page 1 of 10 items
 * through App.QLVanBanDb.VanBan_DXL_TheoUser, and sets OnLoadMore to fetch later pages with the
 * same search text. PageIndex and IsPhanTrang are shared between the first load and every later
 * page. Navigation, the search command and the sync command all reset PageIndex to 1 before
 * calling InitData. A copy modal stores TextCopy, which the copy, share and forward commands read,
 * while other commands open the forward, finish, attachment and chat screens with values from the
 * tapped item.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using AppDashBoard.Models;
using NugetNavigation;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.ViewModels.QLVB.TkVanBan;
using Autofac;
using AppDashBoard.Models.Chats;
using System.Net.Http;
using AppDashBoard.Models.Chats.Lichsu;
using System.Reactive.Subjects;
using System.Diagnostics;
using System.IO;
using Xamarin.Essentials;
using CarouselView.FormsPlugin.Abstractions;
using AppDashBoard.ViewModels.Chats;
using System.Reactive.Linq;
using FileManager;

namespace AppDashBoard.ViewModels.QLVB.XuLyVanBan
{ 
    public class DSVanBan_DXLViewModel : ViewModelBase
    {
        #region ParamProperies
        /// <summary>
        /// DS văn bản xử lý
        /// </summary>
        InfiniteScrollCollection<VanBanDen_DXL> _danhSachVanBan;

        /// <summary>
        /// Replaced as a whole on every InitData call; InitData compares this reference to tell
        /// whether a newer load has superseded an older one.
        /// </summary>
        public InfiniteScrollCollection<VanBanDen_DXL> DanhSachVanBan
        {
            get { return _danhSachVanBan; }
            set { SetProperty(ref _danhSachVanBan, value); }
        }
        /// <summary>
        /// 1-based number of the last page requested, shared by InitData and OnLoadMore; it must be
        /// reset to 1 before each InitData call, or the first fetch would start past page 1.
        /// </summary>
        int PageIndex = 1;
        #endregion
        #region Constructor
        public DSVanBan_DXLViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
        #endregion
        #region Function
        /// <summary>
        /// Each arrival on this page reloads from page 1 with no search text, dropping any earlier
        /// list and filter.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            PageIndex = 1;
            InitData("");
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Each get returns a new Command; the bound search text becomes the filter for the first
        /// page and for every page loaded by scrolling until the next search.
        /// </summary>
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((value) =>
                {
                   PageIndex = 1;
                   InitData(value);
                });
            }
        }
        /// <summary>
        /// Callers cannot await this async void method; failures end in the catch, which shows a
        /// toast and clears the loading flags instead of propagating.
        /// </summary>
        private async void InitData(string keySearch)
        {
            try
            {

                IsLoadingInit = true;
                IsHaveData = true;
                // The OnLoadMore and OnCanLoadMore closures capture keySearch, so scrolling keeps
                // the filter that built this collection.
                DanhSachVanBan = new InfiniteScrollCollection<VanBanDen_DXL>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Incremented before the fetch: after the first load of page 1, the first
                        // scroll requests page 2, then 3, each of 10 items.
                        this.PageIndex = this.PageIndex + 1;
                        
                        var data = await App.QLVanBanDb.VanBan_DXL_TheoUser(keySearch, 0, this.PageIndex, 10);
                        // A null or empty page turns IsPhanTrang off, and OnCanLoadMore returns
                        // it, so loading stops; for example, if page 4 comes back with 0 items,
                        // page 5 is never requested.
                        IsPhanTrang = (data?.Count > 0) ? true : false;
                        IsLoading = false;
                        return data;
                    },
                    OnCanLoadMore = () =>
                    {
                        return this.IsPhanTrang;
                    }
                };
                // Keeps this call's collection so the call can tell afterwards whether it has been
                // replaced.
                var list = DanhSachVanBan;
                var dataChiTiet = await App.QLVanBanDb.VanBan_DXL_TheoUser(keySearch, 0, this.PageIndex, 10);
                // If a newer search or sync assigned another collection during the await, this
                // stale result is dropped without touching the flags, leaving them to the newer
                // call. Example: search "a", then quickly "ab"; if the "a" response arrives last
                // it is discarded.
                if (list != DanhSachVanBan) return;
                if (dataChiTiet != null)
                    this.DanhSachVanBan.AddRange(dataChiTiet);
                IsPhanTrang = (dataChiTiet?.Count > 0) ? true : false;
                // Only the first page decides IsHaveData: a null or empty result shows the empty
                // state.
                IsHaveData = (dataChiTiet?.Count > 0) ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                IsLoadingInit = false;
                IsHaveData = false;
                App._common.Toast("Không tải được dữ liệu", 3000, 3);
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion       
        /// <summary>
        /// ViewOr sao chép
        /// </summary>
        bool _isModalOption;
        public bool IsModalOption
        {
            get
            {
                return _isModalOption;
            }
            set
            {
                SetProperty(ref _isModalOption, value);
            }
        }
        bool _isModalCopy;
        public bool IsModalCopy
        {
            get
            {
                return _isModalCopy;
            }
            set
            {
                SetProperty(ref _isModalCopy, value);
            }
        }
        string _textCopy;
        public string TextCopy
        {
            get
            {
                return _textCopy;
            }
            set
            {
                SetProperty(ref _textCopy, value);
            }
        }
        bool _isOption;
        public bool IsOption
        {
            get
            {
                return _isOption;
            }
            set
            {
                SetProperty(ref _isOption, value);
            }
        }

        /// <summary>
        /// Closes the copy modal and the option modal together.
        /// </summary>
        public Command ClickCloseModalCopy
        {
            get
            {
                return new Command(() =>
                {
                    IsModalCopy = false;
                    IsModalOption = false;
                });
            }
        }
        public Command ClickOpenModalCopy
        {
            get
            {
                // Stores the tapped text for the copy, share and forward commands and opens the
                // copy modal; TextCopy stays set after the modal closes.
                return new Command<string>((item) =>
                {
                    TextCopy = item;
                    IsModalCopy = true;                    
                });
            }
        }
        /// <summary>
        /// Sao chép
        /// </summary>
        public Command ClickCopyText
        {
            get
            {
                return new Command(async () =>
                {
                    // Closes the modal, copies the TextCopy stored by ClickOpenModalCopy to the
                    // clipboard, then confirms with a short toast.
                    IsModalCopy = false;
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 3000, 3);
                });
            }
        }

        /// <summary>
        /// CHia sẻ
        /// </summary>
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    // Closes the modal first, then opens the platform share sheet with TextCopy as
                    // the text.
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
                    // IsBusy stops a second tap from starting another navigation while the first
                    // is awaited; it is cleared only after navigation returns.
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("myUrl", TextCopy);
                    parameters.Add("img", "0");
                    await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), parameters);
                    IsModalCopy = false;
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// File đính kèm
        /// </summary>
        public Command TapTinDinhKiem
        {
            get
            {
                // Hands the attachment's name, id and type, each as a string, to
                // App._common.OpenFileDocument along with the fixed values "VanBanDen" and false.
                return new Command<FileDinhKem>((obj) =>
                {
                    App._common.OpenFileDocument(obj.TenFile, obj.FileEntryId.ToString(), obj.Type.ToString(), "VanBanDen", false);
                });
            }
        }

        /// <summary>
        /// Click chuyển văn bản
        /// </summary>
        public Command GoChuyenVanBan
        {
            get
            {
                // Opens the forward screen for the tapped item with its document id, task id,
                // number and date, plus the "Chuyen" title string.
                return new Command<VanBanDen_DXL>(async (obj) =>
                {
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("VanBanID", obj.VanBanId);
                    parameters.Add("CongViecID", obj.CongViecId);
                    parameters.Add("Chuyen", "Chuyển văn bản");
                    parameters.Add("SoVanBan", obj.SoVanBan);
                    parameters.Add("NgayVB", obj.NgayVanBan);
                    await NavigationService.NavigateToAsync(typeof(VanBanDen_ChuyenViewModel), parameters);
                });
            }
        }

        /// <summary>
        /// Dồng bộ
        /// </summary>
        public Command GoDongBo
        {
            get
            {
                // Same reset as OnNavigationAsync: reloads page 1 without search text, so any
                // active filter is cleared.
                return new Command(() =>
                {
                    PageIndex = 1;
                    InitData("");
                });
            }
        }
        /// <summary>
        /// Kết thúc 
        /// </summary>
        public Command GoKetThuc
        {
            get
            {
                // Opens the finish screen with the document id, number and date; unlike
                // GoChuyenVanBan, no task id is sent.
                return new Command<VanBanDen_DXL>(async (obj) =>
                {
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("VanBanID", obj.VanBanId);
                    parameters.Add("KetThuc", "Kết thúc văn bản");
                    parameters.Add("SoVanBan", obj.SoVanBan);
                    parameters.Add("NgayVB", obj.NgayVanBan);
                    await NavigationService.NavigateToAsync(typeof(KetThucVBViewModel), parameters);
                });
            }
        }
        public Command GoChat
        {
            get
            {
                return new Command<VanBanDen_DXL>(async (obj) =>
                {
                    try
                    {
                       
                        // IsBusy stops repeated taps from running several group lookups at once;
                        // it is cleared on success, when no group is found, and in the catch.
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        App._common.ShowLoading("Đang vào nhóm...");
                        long chidaiID = obj.VanBanId;
                        // Looks up the work group for this document from its summary text, the
                        // fixed "18", the document id and the current user and unit ids; a null
                        // result means only the loading indicator is hidden and no navigation
                        // happens.
                        var next = await ChatsDb.CheckGroupCongViec(obj.NoiDungTrichYeu, "18", chidaiID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (next != null)
                        {
                            var parameters = new NavigationParameters();
                            // Builds the group info the chat screen receives as "infoGroup";
                            // FlagIDGroup holds the document id, not a group id.
                            LichSuModel model = new LichSuModel();
                            model.groupCode = next.groupCode;
                            model.groupId = next.groupId;
                            model.FullName = App._common.GetNameGroupCongViec(next.groupCode);
                            model.groupName = next.groupName;
                            model.FlagIDGroup = chidaiID;
                            parameters.Add("infoGroup", model);
                            // Hidden before the navigation await, so the indicator is already gone
                            // while the chat screen opens.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        
                        IsBusy = false;                        
                    }
                    catch (Exception)
                    {
                        App._common.HideLoading();
                        IsBusy = false;
                        System.Diagnostics.Debugger.Break();
                    }                   
                });
            }
        }    
    }
}
