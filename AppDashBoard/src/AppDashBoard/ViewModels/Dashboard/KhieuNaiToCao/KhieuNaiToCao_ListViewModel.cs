/*
 * Shows a paged list of ThongKeKNTC records fetched from QuanLyVanBanDb.ThongKeKhieuNaiToCao_DS. A
 * Reappearing navigation stores the key and phongBanId, then calls InitData. InitData replaces
 * DanhSachKNTC with a new InfiniteScrollCollection, loads page 1, and lets the collection pull
 * later pages through OnLoadMore while IsPhanTrang is true. TimKiemCommand sets KeyWork and
 * restarts that load, so every request combines _key, phongBanId, the page number and the search
 * text. Item commands open the detail page, enter a chat group for a record, and drive a copy
 * modal whose copy, share and forward actions all read TextCopy.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.Main;
using Newtonsoft.Json;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.KhieuNaiToCao
{
    class KhieuNaiToCao_ListViewModel : ViewModelBase
    {
        #region Commond
        /// <summary>
        /// InitData replaces this with a new instance on every reload instead of clearing it, so
        /// each load gets its own OnLoadMore closure, and bound views see the new instance through
        /// SetProperty.
        /// </summary>
        private InfiniteScrollCollection<ThongKeKNTC> _danhSachKNTC;
        public InfiniteScrollCollection<ThongKeKNTC> DanhSachKNTC
        {
            get { return _danhSachKNTC; }
            set { SetProperty(ref _danhSachKNTC, value); }
        }
        #endregion

        #region Property
        private ICommon _common;
        private string _key = "";
        private string phongBanId = "";
        /// <summary>
        /// This value is only compared with the returned counts and is never passed to
        /// ThongKeKhieuNaiToCao_DS: a page with at least this many items sets IsPhanTrang.
        /// </summary>
        private int pageSize = 10;
        /// <summary>
        /// Page numbers start at 1. InitData resets this to 1 and OnLoadMore increments it before
        /// requesting, so the first scroll-triggered load asks for page 2.
        /// </summary>
        private int PageIndex = 1;
        private QuanLyVanBanDb quanLyVanBanDb;
        #endregion

        #region InitData
        public KhieuNaiToCao_ListViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            quanLyVanBanDb = new QuanLyVanBanDb();
            _common = common;
        }

        /// <summary>
        /// Data is loaded only on Reappearing, so "key" must be present in the parameters then; a
        /// missing "phongBanId" (the reminder page sends none) asks for every department.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Reappearing)
            {
                _key = parameters["key"].ToString();
                phongBanId = parameters["phongBanId"]?.ToString();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion

        #region Command
        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });

        /// <summary>
        /// Passes the record's DonThuID to the detail page under the key donThuId. IsBusy stays set
        /// until that navigation completes, so repeated taps are ignored.
        /// </summary>
        public ICommand GoChiTiet => new Command<ThongKeKNTC>(async (obj) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            var parameters = new NavigationParameters();
            parameters.Add("donThuId", obj.DonThuID);
            await NavigationService.NavigateToAsync(typeof(KhieuNaiToCao_DetailViewModel), parameters);
            IsBusy = false;
        });

        /// <summary>
        /// The IsBusy check runs before ShowLoading, so a second tap while busy returns without
        /// showing the loading indicator.
        /// </summary>
        public Command GoChat => new Command<ThongKeKNTC>(async (obj) =>
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                _common.ShowLoading("Đang vào nhóm...");
                // DonThuID is a string, so non-numeric text makes long.Parse throw; the catch then
                // only clears IsBusy and hides the loading indicator.
                long id = long.Parse(obj.DonThuID);
                var data = await ChatsDb.CheckGroupCongViec(obj.TrichYeu, "13", id, App._appSetting.UserID, App._appSetting.DonViID);
                // On a null result nothing navigates; only the loading indicator is hidden.
                if (data != null)
                {

                    var parameters = new NavigationParameters();
                    AppDashBoard.Models.Chats.Lichsu.LichSuModel gr = new AppDashBoard.Models.Chats.Lichsu.LichSuModel();
                    gr.groupCode = data.groupCode;
                    gr.groupId = data.groupId;
                    gr.FullName = App._common.GetNameGroupCongViec(data.groupCode);
                    gr.groupName = data.groupName;
                    // FlagIDGroup carries the parsed record id into the chat page.
                    gr.FlagIDGroup = id;
                    parameters.Add("infoGroup", gr);
                    // Loading is hidden before the navigation starts so it is not left over the
                    // chat page.
                    _common.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(AppDashBoard.ViewModels.Chats.ChatCongViecViewModel), parameters);
                }
                else
                {
                    _common.HideLoading();
                }

                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
                _common.HideLoading();
            }
        });

        public ICommand XemThemCommand => new Command<ThongKeKNTC>(item =>
        {
            if (IsBusy) return;
            IsBusy = true;

            IsBusy = false;

        });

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
                // Stores the text to act on before showing the modal; the copy, share and forward
                // commands all read TextCopy afterwards.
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
                    // The modal closes first, then TextCopy goes to the clipboard and a toast
                    // confirms.
                    IsModalCopy = false;
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép");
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
                    await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareTextRequest
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn",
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
                        // Forwards TextCopy as myUrl, with img set to "0", to the shared-image
                        // chat page. The modal closes only after that navigation returns.
                        NavigationParameters parameters = new NavigationParameters
                        {
                            { "myUrl", TextCopy },
                            { "img", "0"}
                        };
                        await NavigationService.NavigateToAsync(typeof(AppDashBoard.ViewModels.Chats.ChatSharedImageViewModel), parameters);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }

        /// <summary>
        /// Search text for the list. It is null until TimKiemCommand runs and is sent with every
        /// page request, including OnLoadMore.
        /// </summary>
        private string KeyWork { get; set; }
        public ICommand TimKiemCommand => new Command<string>(value =>
        {
            // Each search restarts from page 1 with a fresh collection.
            KeyWork = value;
            InitData();
        });

        public Command TapTinDinhKiem => new Command<ListFile>(obj =>
        {
            if (IsBusy) return;
            IsBusy = true;

            // Attachments with an empty path are ignored; the others are opened through
            // App._common with the "NhiemVu" argument.
            if (!string.IsNullOrEmpty(obj.path))
            {
                App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu");
            }
            IsBusy = false;
        });
        #endregion

        #region Function
        /// <summary>
        /// This method is async void so that navigation and search can start it without awaiting.
        /// No exception can reach those callers, so failures are handled here. IsHaveData is set
        /// true up front and corrected once the first page's count is known.
        /// </summary>
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                PageIndex = 1;


                // OnLoadMore increments PageIndex before fetching. With pageSize 10, a first page
                // of 10 items sets IsPhanTrang and the next scroll fetches page 2. A page of 7
                // items, or a null result, sets it false, and OnCanLoadMore then stops further
                // loads.
                DanhSachKNTC = new InfiniteScrollCollection<ThongKeKNTC>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        PageIndex++;
                        var items = await quanLyVanBanDb.ThongKeKhieuNaiToCao_DS(_key, phongBanId, PageIndex.ToString(), KeyWork);
                        IsPhanTrang = items?.Count >= pageSize ? true : false;
                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // Remembers the collection this call created. If another InitData replaced
                // DanhSachKNTC while the request was pending, the stale page is dropped instead of
                // being added to the newer list.
                var list = DanhSachKNTC;
                var data = await quanLyVanBanDb.ThongKeKhieuNaiToCao_DS(_key, phongBanId, PageIndex.ToString(), KeyWork);
                if (list != DanhSachKNTC) return;
                if (data != null)
                {
                    DanhSachKNTC.AddRange(data);
                }

                // A null result makes both comparisons false, so paging stops and the empty state
                // shows.
                IsPhanTrang = data?.Count >= pageSize ? true : false;
                IsHaveData = data?.Count > 0 ? true : false;

                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure the list shows as empty and a toast reports that the data could not
                // be loaded.
                IsLoadingInit = false;
                IsHaveData = false;
                _common.Toast("Không tải được dữ liệu");
                System.Diagnostics.Debugger.Break();
            }
        }
        #endregion
    }
}
