/*
 * Shows the detail of one item, loaded from the id passed in on forward navigation, and offers
 * actions on it: opening attachments, copying, sharing or forwarding text through a modal, and
 * entering the item's work chat group. OnNavigationAsync starts a fire-and-forget load that fills
 * ChiTiet_ChiDao and sets IsHaveData and IsLoadingInit. The copy-modal commands share TextCopy:
 * ClickOpenModalCopy must run first to set it, and the copy, share and forward commands then use
 * that value and close the modal. Commands that navigate, open files or enter the chat check
 * IsBusy, so a second tap while one is still running is ignored.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ChiDao
{
    class ChiDao_DetailViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the loaded detail. A reload that returns null leaves the earlier value in place,
        /// so GoChat and the bindings keep using the last successful load.
        /// </summary>
        ThongKeChiDao_List _chitiet_ChiDao;
        bool _isModalCopy;
        string _textCopy;
        bool _isOption;

        /// <summary>
        /// Shared helper taken from App when the view model is built. It is used for opening files,
        /// toasts and the loading overlay.
        /// </summary>
        readonly ICommon _common = App._common;
        public ChiDao_DetailViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public ThongKeChiDao_List ChiTiet_ChiDao
        {
            get => _chitiet_ChiDao;
            set => SetProperty(ref _chitiet_ChiDao, value);
        }

        /// <summary>
        /// Each read of a command property builds a new Command. State between taps lives in IsBusy
        /// and the backing fields, not in the command object.
        /// </summary>
        public ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The IsBusy check stops a double tap from starting a second navigation while
                    // the first one is still being awaited.
                    if (IsBusy) { return; }
                    IsBusy = true;

                    await NavigationService.NavigateBackToMainPageAsync();

                    IsBusy = false;
                });
            }
        }
        public ICommand TapTinDinhKiem
        {
            get
            {
                return new Command<AttachFile>((obj) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;

                    // A null attachment skips the open but still clears IsBusy. The call passes
                    // the file name, then the url, then an empty string and the tag "VB_CD".
                    if (obj != null)
                        _common.OpenFileDocument(obj.tenTepTin, obj.url, "", "VB_CD", false);


                    IsBusy = false;
                });
            }
        }

        //BEGIN COPY MESSAGE
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }
        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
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
                // The bound text is stored before the modal opens, so copy, share and forward all
                // act on the text of the item tapped last.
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
                    // The modal closes before the copy, and a toast confirms the copy for 3000 ms.
                    IsModalCopy = false;
                    CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 3000, 3, "", "");
                });
            }
        }
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    // The modal is closed first, then the platform share sheet is awaited with
                    // TextCopy as its text.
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
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var param = new NavigationParameters();
                        // The text goes to the shared-chat page as "myUrl", with "img" set to "0".
                        // The modal closes only after the navigation call returns.
                        param.Add("myUrl", TextCopy);
                        param.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(Chats.ChatSharedImageViewModel), param);
                        IsModalCopy = false;

                        IsBusy = false;
                    }
                });
            }
        }
        //END COPY MESSAGE


        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                // Only forward navigation loads the data; coming back to this page keeps the
                // detail already shown. The cast needs "ChiDaoID" to hold a string, which is what
                // ChiDao_ListViewModel.GoChiTiet passes.
                InItData((string)parameters["ChiDaoID"]);
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Async void, so the caller does not wait and failures surface only through the catch
        /// here, which clears the loading state.
        /// </summary>
        async void InItData(string ChiDaoID)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;

                var result = await DashBoardMainDb.ChiDao_Detail(ChiDaoID);

                if (result != null)
                {
                    ChiTiet_ChiDao = result;
                }
                // IsHaveData is true whenever a detail is held, including one from an earlier
                // load. For example, a null reload after a good load still reports data.
                IsHaveData = ChiTiet_ChiDao != null;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                // On failure the flags are set the same way as on success, so the loading
                // indicator is always turned off.
                IsHaveData = ChiTiet_ChiDao != null;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }
        public Command GoChat
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (IsBusy) { return; }
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");

                        // If the detail has not loaded yet, this read throws, and the catch below
                        // hides the overlay and clears IsBusy.
                        var chidaiID = ChiTiet_ChiDao.nhiemVuId;

                        // Looks up the matching work group with the item's summary text, the
                        // literal "1", the item id, and the current user and unit ids.
                        var resultCheckGroup = await ChatsDb.CheckGroupCongViec(ChiTiet_ChiDao.trichYeu, "1", chidaiID, App._appSetting.UserID, App._appSetting.DonViID);

                        if (resultCheckGroup != null)
                        {
                            var param = new NavigationParameters();

                            // Builds the history entry that the chat page receives under
                            // "infoGroup". FlagIDGroup carries the item id, and FullName is
                            // derived from the group code.
                            var infoGroup = new LichSuModel();
                            infoGroup.groupCode = resultCheckGroup.groupCode;
                            infoGroup.groupId = resultCheckGroup.groupId;
                            infoGroup.FullName = App._common.GetNameGroupCongViec(resultCheckGroup.groupCode);
                            infoGroup.groupName = resultCheckGroup.groupName;
                            infoGroup.FlagIDGroup = chidaiID;

                            param.Add("infoGroup", infoGroup);
                            // The overlay is hidden before navigating so it does not cover the
                            // chat page. When no group comes back, the overlay is hidden and the
                            // view stays here.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(Chats.ChatCongViecViewModel), param);
                        }
                        else
                        {
                            _common.HideLoading();
                        }


                        // Reached only after the chat navigation call returns, so taps stay
                        // blocked until then.
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }
    }
}
