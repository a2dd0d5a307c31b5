/*
 * Loads one task by the "ID" received on a fresh navigation, fills in its collapsed description
 * and file lists, then fetches its progress history in the background and adds it to QuyTrinhs
 * when that arrives. The view reads ChiTiet_GiaoViec, QuyTrinhs and LoaiChiTiet, and the commands
 * act on them: they toggle the description, switch sections, open files and enter the task's chat
 * group. The copy commands share TextCopy, so ClickOpenModalCopy has to run before copy, share or
 * forward has any text to use. GoChat reads ChiTiet_GiaoViec, so it only succeeds once InItData
 * has stored a task.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.GiaoViec
{
    /// <summary>
    /// Shows one task with its description, files and progress history, and offers chat, copy,
    /// share and forward.
    /// </summary>
    class GiaoViec_DetailViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Captured once, when the view model is created; only ClickCopyText uses it, and the other
        /// commands read App._common directly.
        /// </summary>
        ICommon _common = App._common;
        /// <summary>
        /// Stays null until InItData gets a non-null result from the service.
        /// </summary>
        App_ThongKe_GiaoViecByUserID_Result _chitiet_GiaoViec;
        /// <summary>
        /// Assigned only on the main thread, from the background history load.
        /// </summary>
        System.Collections.Generic.List<App_ThongKe_GiaoViec_QuaTrinhByID_Result> _quyTrinhs;
        /// <summary>
        /// Selects which detail section is shown; ChonLoaiChiTiet switches it by the id the view
        /// passes.
        /// </summary>
        string _loaiChiTiet = "1";
        public App_ThongKe_GiaoViecByUserID_Result ChiTiet_GiaoViec
        {
            get { return _chitiet_GiaoViec; }
            set { SetProperty(ref _chitiet_GiaoViec, value); }
        }
        public System.Collections.Generic.List<App_ThongKe_GiaoViec_QuaTrinhByID_Result> QuyTrinhs
        {
            get { return _quyTrinhs; }
            set { SetProperty(ref _quyTrinhs, value); }
        }
        public string LoaiChiTiet
        {
            get { return _loaiChiTiet; }
            set { SetProperty(ref _loaiChiTiet, value); }
        }
        #endregion
        #region Constructors
        public GiaoViec_DetailViewModel(INavigationService navigationService)
           : base(navigationService)
        {
        }
        #endregion
        #region Methods
        /// <summary>
        /// Returning to this page reloads nothing, so the detail and history loaded at first stay
        /// on screen.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // Expects "ID" in the parameters; a missing key fails here, before the load
                // starts.
                InItData(parameters["ID"]?.ToString());
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// async void, so OnNavigationAsync returns without waiting. Exceptions thrown after the
        /// first await land in the catch below, not in the caller. A null id is passed to the
        /// service as it is.
        /// </summary>
        private async void InItData(string GiaoViecID)
        {
            try
            {
                IsLoadingInit = true;
                // Set true while loading; it becomes false only when the service returns nothing
                // or the load throws.
                IsHaveData = true;
                var models = await DashBoardMainDb.ThongKe_GiaoViecChiTiet(GiaoViecID);
                // A null result leaves ChiTiet_GiaoViec unchanged and sets IsHaveData false.
                if (models != null)
                {
                    // Same 200-character collapse rule as the list screen.
                    if (models.NoiDungGiaoViec?.Length > 200)
                    {
                        // Example: a 250-character description is shown as its first 200
                        // characters, with IsXemThem true. A description of exactly 200 characters
                        // stays whole, because the test is strictly greater.
                        models.IsXemThem = true;
                        models.noiDungRutGon = models.NoiDungGiaoViec.Substring(0, 200);
                        models.TextXemThem = " ...[Xem thêm]";
                    }
                    else
                    {
                        models.noiDungRutGon = models.NoiDungGiaoViec;
                    }

                    if (!string.IsNullOrEmpty(models.FileGiaoViec))
                    {
                        // Same '@'-separated list format as the list screen, with empty pieces
                        // skipped.
                        string[] file = models.FileGiaoViec.Split('@');
                        // Set even when every piece is empty: "@" gives IsListFile true with an
                        // empty list.
                        models.IsListFile = true;
                        var ls = new System.Collections.Generic.List<ListFile>();
                        foreach (var item in file)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                // Example: "docs/2/plan.pdf" becomes "plan.pdf". A path with no
                                // '/' is used whole as its name.
                                var name = item.Split('/').Last();
                                ls.Add(new ListFile { path = item, name = name });
                            }
                        }
                        models.attachFileEntrys = ls;
                    }
                    if (!string.IsNullOrEmpty(models.FileBaoCao))
                    {
                        string[] filebc = models.FileBaoCao.Split('@');
                        // Same edge case: a value made only of '@' still sets the flag with an
                        // empty list.
                        models.IsListFileBaoCao = true;
                        var lsbc = new System.Collections.Generic.List<ListFile>();
                        foreach (var filePath in filebc)
                        {
                            if (!string.IsNullOrEmpty(filePath))
                            {
                                var name = filePath.Split('/').Last();
                                lsbc.Add(new ListFile { path = filePath, name = name });
                            }
                        }
                        models.attachFileBaoCao = lsbc;
                    }

                    // Assigned after the text and files are prepared, so the view is notified once
                    // with a complete object.
                    ChiTiet_GiaoViec = models;
                    IsHaveData = true;
                }
                else
                {
                    // Here IsHaveData false means nothing to show, the opposite of the list
                    // screen, where true marks the empty state.
                    IsHaveData = false;
                }

                // Loading ends before the history arrives, so the detail appears first and the
                // history fills in later.
                IsLoadingInit = false;
                // Not awaited, so exceptions here are not caught by the surrounding try; QuyTrinhs
                // is set on the main thread.
                Task.Run(async () =>
                {
                    var quytrinh = await DashBoardMainDb.ThongKe_GiaoViecQuaTrinh(GiaoViecID);
                    // With no history rows QuyTrinhs stays unset rather than being set to an empty
                    // list.
                    if (quytrinh?.Count > 0)
                    {
                        // The items are changed in place, before they are copied into the list
                        // that QuyTrinhs receives.
                        foreach (var item in quytrinh)
                        {
                            if (!string.IsNullOrEmpty(item.UpLoadURL))
                            {
                                string[] file = item.UpLoadURL.Split('@');
                                // Each history entry's uploads use the same '@'-separated format.
                                item.IsListFile = true;
                                var ls = new System.Collections.Generic.List<ListFile>();
                                foreach (var i in file)
                                {
                                    if (!string.IsNullOrEmpty(i))
                                    {
                                        var name = i.Split('/').Last();
                                        ls.Add(new ListFile { path = i, name = name });
                                    }
                                }
                                item.attachFileEntrys = ls;
                            }
                        }
                        // The new List holds the same item objects and gives SetProperty a fresh
                        // reference to store.
                        Device.BeginInvokeOnMainThread(() => QuyTrinhs = new System.Collections.Generic.List<App_ThongKe_GiaoViec_QuaTrinhByID_Result>(quytrinh));
                    }
                });
            }
            catch (Exception)
            {
                // A failure in the detail request shows the no-data state and stops the loading
                // indicator. A failure in the history task is not handled here.
                IsHaveData = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }

        #endregion

        #region GoHomeCommand
        /// <summary>
        /// IsBusy stays set while navigation back to the main page is awaited, so repeated taps are
        /// ignored until it returns.
        /// </summary>
        public System.Windows.Input.ICommand GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
        #endregion
        #region ChonLoaiChiTiet
        public System.Windows.Input.ICommand ChonLoaiChiTiet
        {
            get
            {
                // The id from the view is stored as it is, with no check. Any string becomes the
                // shown section.
                return new Command<string>((id) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    LoaiChiTiet = id;
                    IsBusy = false;
                });
            }
        }
        #endregion

        #region XemThemCommand
        public Command XemThemCommand
        {
            get
            {
                // Works on the item the view passes in, not on ChiTiet_GiaoViec directly. Example
                // with 250 characters: the first tap shows all of it with " [Thu gọn]" and sets
                // IsXemThem false; the second tap collapses it back to 200.
                return new Command<App_ThongKe_GiaoViecByUserID_Result>((obj) =>
                {
                    // Same toggle as the list screen: IsXemThem true means collapsed.
                    if (obj.NoiDungGiaoViec?.Length > 200)
                    {
                        if (obj.IsXemThem)
                        {
                            obj.noiDungRutGon = obj.NoiDungGiaoViec;
                            obj.TextXemThem = " [Thu gọn]";
                        }
                        else
                        {
                            obj.noiDungRutGon = obj.NoiDungGiaoViec.Substring(0, 200);
                            obj.TextXemThem = " ...[Xem thêm]";
                        }

                        obj.IsXemThem = !(obj.IsXemThem);
                    }
                });
            }
        }
        #endregion
        #region
        /// <summary>
        /// This screen's own modal state, used only by the copy commands below.
        /// </summary>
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
            get
            {
                return _isOption;
            }
            set
            {
                SetProperty(ref _isOption, value);
            }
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
                // Stores the chosen text and opens the modal; copy, share and forward then read
                // TextCopy.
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
                return new Xamarin.Forms.Command(async () =>
                {
                    // The modal closes before the clipboard write. TextCopy keeps its value, so it
                    // can be used again.
                    IsModalCopy = false;
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 3000, 3);
                });
            }
        }
        public Xamarin.Forms.Command ShareApp
        {
            get
            {
                return new Xamarin.Forms.Command(async () =>
                {
                    // The modal is hidden before the share sheet opens, so only the system sheet
                    // is on screen.
                    IsModalCopy = false;
                    await Share.RequestAsync(new ShareTextRequest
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
                // Uses the same IsBusy flag as the other commands, so while this forward
                // navigation is awaited, taps on them are ignored.
                return new Xamarin.Forms.Command(async () =>
                {
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var parameters = new NavigationParameters();
                        parameters.Add("myUrl", TextCopy);
                        parameters.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), parameters);
                        // Closed only after navigation returns, so the modal is still open when
                        // the user comes back.
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        #endregion



        #region  TapTinDinhKiem
        public Command TapTinDinhKiem
        {
            get
            {
                // Accepts any ListFile. The task, report and history file lists built in InItData
                // all hold this type.
                return new Command<ListFile>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(obj.path))
                    {
                        // IsBusy is released as soon as this call returns.
                        App._common.OpenFileDocument(obj.name, obj.path, "", "NhiemVu");
                    }
                    IsBusy = false;
                });
            }
        }
        #endregion

        #region GoChat
        public Command GoChat
        {
            get
            {
                // Unlike the list screen, this takes no parameter and always uses the loaded task.
                return new Command(async () =>
                {
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        // The overlay is shown before ChiTiet_GiaoViec is read, so the catch has
                        // to hide it if that read throws.
                        App._common.ShowLoading("Đang vào nhóm...");

                        // Needs ChiTiet_GiaoViec loaded; before that or after an empty load this
                        // throws and the catch hides the overlay.
                        var giaoviecID = ChiTiet_GiaoViec.GiaoViecID;
                        var GroupName = ChiTiet_GiaoViec.NoiDungGiaoViec;

                        // The description doubles as the chat group name, as on the list screen.
                        var responseData = await ChatsDb.CheckGroupCongViec(GroupName, "17", giaoviecID, App._appSetting.UserID, App._appSetting.DonViID);

                        if (responseData != null)
                        {
                            var parameters = new NavigationParameters();
                            var infoGroup = new LichSuModel();
                            infoGroup.groupCode = responseData.groupCode;
                            infoGroup.groupId = responseData.groupId;
                            // The display name comes from the returned group code, while groupName
                            // keeps the task description.
                            infoGroup.FullName = App._common.GetNameGroupCongViec(responseData.groupCode);
                            infoGroup.groupName = GroupName;
                            // Carries the task id to the chat screen with the group.
                            infoGroup.FlagIDGroup = giaoviecID;
                            parameters.Add("infoGroup", infoGroup);

                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);

                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        // Released only after the chat page navigation returns, or right away when
                        // the service returns null.
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        IsBusy = false;
                        App._common.HideLoading();
                        System.Diagnostics.Debugger.Break();
                    }
                });
            }
        }
        #endregion
    }
}
