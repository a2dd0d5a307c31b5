/*
 * Backs the detail page for one complaint or petition record. A fresh navigation reads the
 * "donThuId" parameter and starts InItData, which loads the record through QuanLyVanBanDb into
 * ChiTiet_KNTC and drives the loading and no-data flags. The other commands switch tabs, open
 * attachments and run a copy modal. ClickOpenModalCopy stores the text in TextCopy, and the copy,
 * share and forward commands then read that shared value, so the modal must be opened first.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.KhieuNaiToCao
{
    /// <summary>
    /// Detail view of one complaint or petition record; LoaiChiTiet selects the tab shown, starting
    /// with "1".
    /// </summary>
    class KhieuNaiToCao_DetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only by InItData; the view reads the record's fields from here once the awaited
        /// request finishes.
        /// </summary>
        private ThongKeKNTC_Detail _chitiet_KNTC;
        private List<QuaTrinhKNTC> _quaTrinh_KNTC;
        private bool _isModalCopy;
        private string _textCopy;
        private bool _isOption;
        /// <summary>
        /// ChonLoaiChiTiet writes its command parameter here without checking it, so any string the
        /// view passes becomes the current tab value.
        /// </summary>
        private string _loaiChiTiet = "1";
        /// <summary>
        /// Captured from App._common when the object is built; TapTinDinhKiem calls App._common
        /// directly, while the copy commands use this field.
        /// </summary>
        private ICommon _common = App._common;

        private QuanLyVanBanDb quanLyVanBanDb;
        public ThongKeKNTC_Detail ChiTiet_KNTC
        {
            get
            {
                return _chitiet_KNTC;
            }
            set
            {
                SetProperty(ref _chitiet_KNTC, value);
            }
        }
        public List<QuaTrinhKNTC> quaTrinh_KNTC
        {
            get
            {
                return _quaTrinh_KNTC;
            }
            set
            {
                SetProperty(ref _quaTrinh_KNTC, value);
            }
        }
        public string LoaiChiTiet
        {
            get
            {

                return _loaiChiTiet;
            }
            set
            {
                SetProperty(ref _loaiChiTiet, value);
            }
        }

        public KhieuNaiToCao_DetailViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Each view model gets its own database helper, and only InItData uses it.
            quanLyVanBanDb = new QuanLyVanBanDb();
        }


        /// <summary>
        /// This default ID of "0" is used when no "donThuId" parameter arrives.
        /// </summary>
        string donthuID = "0";
        public ICommand GoHomeCommand
        {
            get
            {
                // The getter builds a new Command on every read, so the IsBusy flag on the view
                // model is what blocks a second tap while the navigation is awaited.
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
        public ICommand XemThemCommand
        {
            get
            {
                // This command only toggles IsBusy and has no other effect.
                return new Command<ThongKeKNTC>((item) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;



                    IsBusy = false;
                });
            }
        }

        public ICommand ChonLoaiChiTiet
        {
            get
            {
                return new Command<string>((id) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // For example, a view passing "2" moves LoaiChiTiet from "1" to "2", and
                    // bindings on LoaiChiTiet update to show that tab.
                    LoaiChiTiet = id;
                    IsBusy = false;
                });
            }
        }

        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    // Attachments without a path are ignored; the name is passed as given, not
                    // taken from the path.
                    if (!string.IsNullOrEmpty(obj.path))
                    {

                        App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu");
                    }

                    IsBusy = false;
                });
            }
        }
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
                // This stores the text that ClickCopyText, ShareApp and ClickChuyenTiep later
                // read, so it must run before any of them.
                return new Command<string>(item =>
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
                    // The modal is closed before the clipboard write, and the toast then confirms
                    // the copy for 3000 ms.
                    IsModalCopy = false;

                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 3000, 3);
                });
            }
        }

        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    // The modal closes first, then the platform share sheet opens with TextCopy as
                    // the text and a fixed title.
                    IsModalCopy = false;
                    Xamarin.Essentials.ShareTextRequest rq = new Xamarin.Essentials.ShareTextRequest();
                    rq.Text = TextCopy;
                    rq.Title = "Chia sẻ tin nhắn";
                    await Xamarin.Essentials.Share.RequestAsync(rq);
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
                        NavigationParameters parameters = new NavigationParameters();
                        // The copied text goes to the share page under "myUrl", and "img" set to
                        // "0" marks it as text rather than an image.
                        parameters.Add("myUrl", TextCopy);
                        parameters.Add("img", "0");
                        await NavigationService.NavigateToAsync<Chats.ChatSharedImageViewModel>(parameters);
                        // The modal is closed only after the navigation await returns, so it stays
                        // set while the share page is pushed.
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // A back navigation skips this block, so returning to the page keeps the record
            // already loaded.
            if (navigationType == NavigationType.New)
            {
                if (parameters.ContainsKey("donThuId"))
                {
                    // A null value under this key would throw here, because ToString is called
                    // without a null check.
                    donthuID = parameters["donThuId"].ToString();
                }
                // InItData is async void and is not awaited, so the base task is returned before
                // the detail arrives.
                InItData(donthuID);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        async void InItData(string donThuId)
        {
            try
            {
                // IsLoadingInit stays true until the request either finishes or throws, and both
                // paths clear it.
                IsLoadingInit = true;
                // IsHaveData is set to true before the request so the empty state does not flash
                // while loading.
                IsHaveData = true;
                ChiTiet_KNTC = await quanLyVanBanDb.ThongKeKhieuNaiToCao_ChiTiet(donThuId);
                // A null detail result switches the view to the no-data state.
                IsHaveData = ChiTiet_KNTC != null ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On any exception the page shows the no-data state; Debugger.Break only stops
                // execution when a debugger is attached.
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
    }
}
