/*
 * Backs a detail screen for one `DanhSachHoSo` record and a small popup for copying, sharing or
 * forwarding a piece of text. On the first navigation to the page, `OnNavigationAsync` passes the
 * "IsoID" parameter to `InItData`, which loads the record into `ChiTiet_Iso` and sets `IsHaveData`
 * and `IsLoadingInit`. `ClickOpenModalCopy` stores the text in `TextCopy` and shows the popup. The
 * copy, share and forward commands then act on that stored text, so the popup must be opened
 * before they are used. `IsBusy` stops navigation commands from running twice at once.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.TkeIso
{
    public class ThongKeIso_DetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Taken from the static `App._common` when the view model is created; used here only to
        /// show the toast after copying.
        /// </summary>
        ICommon _common = App._common;
        public ThongKeIso_DetailViewModel(INavigationService navigationService) : base(navigationService)
        { 
        }

        private DanhSachHoSo _chitiet_Iso;
        public DanhSachHoSo ChiTiet_Iso { get => _chitiet_Iso; set => SetProperty(ref _chitiet_Iso, value); }

        private List<ListQuyTrinhs> _quyTrinhs;
        public List<ListQuyTrinhs> QuyTrinhs { get => _quyTrinhs; set => SetProperty(ref _quyTrinhs, value); }

        /// <summary>
        /// Starts at "1"; `ChonLoaiChiTiet` replaces it with the string passed as the command
        /// parameter.
        /// </summary>
        string _loaiChiTiet = "1";
        public string LoaiChiTiet { get => _loaiChiTiet; set => SetProperty(ref _loaiChiTiet, value); }

        public ICommand GoHomeCommand
        {
            get
            {
                // Each read of the property builds a new `Command`; the `IsBusy` check drops taps
                // that arrive while a navigation is still being awaited.
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    this.IsBusy = true;
                    await this.NavigationService.NavigateBackToMainPageAsync();
                    this.IsBusy = false;
                });
            }
        }

        public ICommand ChonLoaiChiTiet
        {
            get
            {
                // `IsBusy` is set and cleared around one synchronous assignment, so this only
                // refuses to run while some other command holds the flag.
                return new Command<string>((string id) =>
                {
                    if (IsBusy)
                        return;
                    this.IsBusy = true;
                    LoaiChiTiet = id;
                    this.IsBusy = false;
                });
            }
        }

        //popup Copy
        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }
        private string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }
        private bool _isOption;
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }

        public Command ClickCloseModalCopy => new Command(() =>
        {
            IsModalCopy = false;
        });
        /// <summary>
        /// Stores the text, then shows the popup; `ClickCopyText`, `ShareApp` and `ClickChuyenTiep`
        /// all read the `TextCopy` set here.
        /// </summary>
        public Command ClickOpenModalCopy => new Command<string>((item) =>
        {
            TextCopy = item;
            IsModalCopy = true;
        });
        /// <summary>
        /// The lambda is async but awaits nothing, so the popup closes, the clipboard is set and
        /// the toast is shown in one synchronous pass.
        /// </summary>
        public Command ClickCopyText => new Command(async () =>
        {
            IsModalCopy = false;
            CrossClipboard.Current.SetText(TextCopy);

            _common.Toast("Đã sao chép", 3000, 3);
        });

        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;

            // Opens the platform share sheet with the stored text; the popup is already closed
            // before the sheet appears.
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });

        /// <summary>
        /// Forwards the text to the chat-share page as "myUrl" with "img" set to "0"; the popup is
        /// hidden only after that navigation completes.
        /// </summary>
        public Command ClickChuyenTiep => new Command(async () =>
        {
            if (IsBusy == false)
            {
                IsBusy = true;
                var parameter = new NavigationParameters();
                parameter.Add("myUrl", TextCopy);
                parameter.Add("img", "0");

                await this.NavigationService.NavigateToAsync<ChatSharedImageViewModel>(parameter);
                IsModalCopy = false;
                IsBusy = false;
            }
        });

        /// <summary>
        /// Loading happens only for `NavigationType.New`, so returning to this page keeps the
        /// record already shown. `InItData` is async void and not awaited, so the base call runs
        /// while the load is still in progress.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                InItData(parameters["IsoID"]?.ToString());
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// `IsHaveData` is set true before the request so the empty state is not shown while
        /// loading. A null result sets it false. An exception also sets it false and stops the
        /// loading indicator.
        /// </summary>
        private async void InItData(string IsoID)
        {
            try
            {
                IsLoadingInit = true;

                this.IsHaveData = true;
                // `IsoID` is null when the parameter value is null, because of the `?.ToString()`
                // in the caller.
                var result = await App.QLVanBanDb.ThongKeIsoChiTiet(IsoID);
                if (result != null)
                {
                    ChiTiet_Iso = result;
                    this.IsHaveData = true;
                }
                else
                {
                    this.IsHaveData = false;
                }
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                this.IsHaveData = false;
                IsLoadingInit = false;
                // Pauses in an attached debugger after the flags are reset; the screen is left
                // showing no data.
                Debugger.Break();

            }
        }
    }
}
