/*
 * Shows the detail of one record, loaded on each forward navigation from the id passed under
 * "IsoID", and offers a copy, share and forward sheet for a piece of text. OnNavigationAsync
 * starts InItData without awaiting it, so the page appears first and ChiTiet_Iso, IsHaveData and
 * IsLoadingInit update when the service answers. The text sheet has one shared state:
 * ClickOpenModalCopy stores TextCopy and opens the modal, and the copy, share and forward commands
 * read that stored text and close the modal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.Models.Main;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Clipboard;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Commons;

namespace AppDashBoard.ViewModels.Dashboard.Iso
{
    class Iso_DetailViewModel : ViewModelBase
    {
        public Iso_DetailViewModel(NugetNavigation.INavigationService navigationService) : base(navigationService)
        {
        }
        #region Property
        DanhSachHoSo _chitiet_Iso;

        public DanhSachHoSo ChiTiet_Iso
        {
            get => _chitiet_Iso;
            set => SetProperty(ref _chitiet_Iso, value);
        }
        private List<ListQuyTrinhs> _quyTrinhs;
        public List<ListQuyTrinhs> QuyTrinhs
        {
            get => _quyTrinhs;
            set => SetProperty(ref _quyTrinhs, value);
        }
        /// <summary>
        /// Selects which detail section is shown. It starts at "1" and takes whatever string the
        /// view passes to ChonLoaiChiTiet.
        /// </summary>
        private string _loaiChiTiet = "1";
        public string LoaiChiTiet
        {
            get => _loaiChiTiet;
            set => SetProperty(ref _loaiChiTiet, value);
        }
        #endregion
        #region VoiD
        public ICommand GoHomeCommand
        {
            get
            {
                // Each getter call builds a new Command, but IsBusy lives on the view model, so a
                // second tap during navigation is still ignored.
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
        public ICommand ChonLoaiChiTiet
        {
            get
            {
                // The flag is set and cleared around a synchronous assignment, so the guard only
                // blocks switching while another command, such as a navigation, holds IsBusy.
                return new Command<string>((id) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    LoaiChiTiet = id;
                    IsBusy = false;
                });
            }
        }
        #endregion
        #region OPtionIso
        #region Model Copy and Chuyen tiep
        private ICommon _common = App._common;

        bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }

        string _textCopy;
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }
        bool _isOption;
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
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
                TextCopy = item;
                IsModalCopy = true;
            });
        }

        public Command ClickCopyText
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                // The modal is hidden first, then the text stored when it was opened goes to the
                // clipboard and a toast confirms it.
                CrossClipboard.Current.SetText(TextCopy);
                _common.Toast("Đã sao chép", 3000, 3);
            });

        }

        public Command ShareApp
        {
            get => new Command(async () =>
            {
                IsModalCopy = false;
                // Opens the platform share sheet with the same stored text.
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = TextCopy,
                    Title = "Chia sẻ tin nhắn"
                });
            });

        }

        public Command ClickChuyenTiep
        {
            get => new Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    // The stored text is sent under "myUrl" with "img" set to "0". The modal
                    // closes only after navigation returns, and IsBusy stops a second tap from
                    // pushing the page twice.
                    var data = new NugetNavigation.NavigationParameters();
                    data.Add("myUrl", TextCopy);
                    data.Add("img", "0");
                    await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), data);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });

        }
        #endregion
        #endregion

        public override Task OnNavigationAsync(NugetNavigation.INavigationParameters parameters, NugetNavigation.NavigationType navigationType)
        {
            // Only forward navigation loads data, so coming back to this page keeps the loaded
            // record instead of fetching it again. A missing "IsoID" yields null, which is passed
            // on unchanged.
            if (navigationType == NugetNavigation.NavigationType.Forward)
            {
                var _IsoID = parameters["IsoID"]?.ToString();
                InItData(_IsoID);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// It is async void so OnNavigationAsync can start it without awaiting. Every path ends
        /// with IsLoadingInit false. IsHaveData stays true during the load and ends true only when
        /// the service returned a record.
        /// </summary>
        private async void InItData(string IsoID)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                var rs = await DashBoardMainDb.GetChiTietHoSo(IsoID);
                if (rs != null)
                {
                    ChiTiet_Iso = rs;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }


                IsLoadingInit = false;

            }
            catch (Exception)
            {
                // On failure only the flags change, and any earlier ChiTiet_Iso stays.
                // Debugger.Break stops here when a debugger is attached.
                IsHaveData = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }

    }
}
