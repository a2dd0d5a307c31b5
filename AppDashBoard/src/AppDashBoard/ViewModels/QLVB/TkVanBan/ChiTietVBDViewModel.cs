/*
 * Loads and shows one record whose id arrives as the "VanBanDenId" navigation parameter, and
 * offers commands to copy, share or forward a chosen text and to open attached files.
 * OnNavigationAsync starts InitData without awaiting it, so navigation finishes while the fetch
 * runs, and InitData later sets DetailVBD and clears IsLoadingInit. The copy, share and forward
 * commands all read TextCopy, so ClickOpenModalCopy has to run first to fill it. IsBusy keeps the
 * tap commands from running twice at once.
 */
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Services.Files;
using Microsoft.AppCenter.Crashes;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace AppDashBoard.ViewModels.QLVB.TkVanBan
{
    class ChiTietVBDViewModel : ViewModelBase
    {
        private readonly IFileServices fileServices;
        /// <summary>
        /// Starts at "1", so the view's LoaiChiTiet state is "1" until ChonLoaiTK replaces it.
        /// </summary>
        private string _loaiChiTiet = "1";
        public ChiTietVBDViewModel(INavigationService navigationService, IFileServices fileServices) : base(navigationService)
        {
            this.fileServices = fileServices;
            // Set at construction so the loading state already shows before navigation starts
            // InitData.
            IsLoadingInit = true;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Without this key no title is set and nothing is loaded, so IsLoadingInit stays true.
            if (parameters.ContainsKey("VanBanDenId"))
            {
                Title = "Chi tiết văn bản";
                // InitData is async void and is not awaited, so its errors are handled only by its
                // own catch.
                InitData(parameters["VanBanDenId"].ToString());
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private ChiTietVBD _detailVBD;
        public ChiTietVBD DetailVBD
        {
            get { return _detailVBD; }
            set { SetProperty(ref _detailVBD, value); }
        }

        public String LoaiChiTiet
        {
            get { return _loaiChiTiet; }
            set { SetProperty(ref _loaiChiTiet, value); }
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

        /// <summary>
        /// Every read of this property builds a new Command, so no state is kept between bindings.
        /// </summary>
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
                // The string the binding passes in becomes TextCopy, which the copy, share and
                // forward commands later read.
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
                    // The modal closes before the clipboard write, and TextCopy keeps its value
                    // afterwards.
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
                    // The IsBusy check stops a second forward while the first navigation is
                    // pending, and the modal closes only after that navigation is awaited.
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
                // Only LoaiChiTiet changes here, and no data is reloaded.
                return new Xamarin.Forms.Command<string>((loai) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    LoaiChiTiet = loai;
                    IsBusy = false;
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
                    // OpenFileDocument is called synchronously, so IsBusy guards only against
                    // re-entry during that call.
                    App._common.OpenFileDocument(value.TenFile, value.FileEntryId.ToString(), value.Type.ToString(), "VanBanDen");
                    IsBusy = false;
                });
            }
        }
        private async void InitData(string vanbanID)
        {
            try
            {
                var Data = await App.QLVanBanDb.GetDetailVanBan(vanbanID);
                // On a null result DetailVBD keeps its previous value, which is null on first
                // load, and only the loading flag is cleared.
                if (Data != null)
                {
                    // IsShow is set on the fetched object before it is assigned, so the binding
                    // sees it already true.
                    Data.IsShow = true;
                    DetailVBD = Data;
                }
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                IsLoadingInit = false;
                // The exception is swallowed once the loading flag is cleared, so the page leaves
                // its loading state either way.
                Debugger.Break();
            }
        }
    }
}
