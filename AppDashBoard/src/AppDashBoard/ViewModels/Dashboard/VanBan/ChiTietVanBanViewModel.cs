/*
 * Two view models back document-detail screens and share one pattern. On forward navigation each
 * reads ids from the navigation parameters and starts an un-awaited load through QuanLyVanBanDb,
 * raising IsLoadingInit and IsHaveData around it. The first loads a document's detail and its
 * process list. The second loads a directive record and turns each step's packed attachment string
 * into a file list. Both ask ChatsDb.CheckGroupCongViec for a work chat group and open
 * ChatCongViecViewModel when one comes back, and both share a copy, share and forward modal driven
 * by TextCopy and IsModalCopy, with IsBusy guarding most commands against repeated taps.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.ButPhe;
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppDashBoard.ViewModels.Chats;

namespace AppDashBoard.ViewModels.Dashboard.VanBan
{
	/// <summary>
	/// Detail screen for one document that is either incoming (vbden) or outgoing (vbdi). ChiTiet
	/// exposes whichever side the service filled, preferring the incoming side.
	/// </summary>
	class ChiTietVanBanViewModel : ViewModelBase
	{
		Commons.ICommon _common;
        /// <summary>
        /// Created in the constructor rather than injected, so each view model instance talks to
        /// its own QuanLyVanBanDb.
        /// </summary>
        QuanLyVanBanDb quanLyVanBanDb;

        /// <summary>
        /// Replaced only when the service returns a non-null list, so a failed or empty reply
        /// leaves the earlier value bound.
        /// </summary>
        List<Models.ButPhe.Quatrinh> _quatrinh;
        public List<Models.ButPhe.Quatrinh> Quatrinh
        {
            get { return _quatrinh; }
            set { SetProperty(ref _quatrinh, value); }
        }

        /// <summary>
        /// Points at the same object as ChiTiet_QuaTrinh.vbden or vbdi, so changes made through one
        /// are seen through the other.
        /// </summary>
        VanBanModel_Di_Den _chitiet;
        public VanBanModel_Di_Den ChiTiet
        {
            get { return _chitiet; }
            set { SetProperty(ref _chitiet, value); }
        }

        ChiTietVanBanModel _chitiet_QuaTrinh;
        public ChiTietVanBanModel ChiTiet_QuaTrinh
        {
            get { return _chitiet_QuaTrinh; }
            set { SetProperty(ref _chitiet_QuaTrinh, value); }
        }

        /// <summary>
        /// Set only on forward navigation and passed to the service as the raw string it arrived
        /// as; it is null if the parameter value was null.
        /// </summary>
        string _VanBanID;
        string _loaivanban;
        public string LoaiChiTiet
        {
            get { return _loaiChiTiet; }
            set { SetProperty(ref _loaiChiTiet, value); }
        }
        public string LoaiVanBan
        {
            get { return _loaivanban; }
            set { SetProperty(ref _loaivanban, value); }
        }
        /// <summary>
        /// Field initialisers run before the constructor body, so "1" is the selected detail tab
        /// until ChonLoaiChiTiet changes it.
        /// </summary>
        string _loaiChiTiet = "1";

        public ChiTietVanBanViewModel(INavigationService navigationService, Commons.ICommon common) : base(navigationService)
        {
            _common = common;
            quanLyVanBanDb = new QuanLyVanBanDb();
        }
        /// <summary>
        /// Only Forward navigation triggers a load; other navigation types keep whatever was loaded
        /// before.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                _VanBanID = parameters["VanBanID"]?.ToString();
                LoaiVanBan = parameters["LoaiVanBan"]?.ToString();
                // InItData is async void and not awaited, so this method returns before any data
                // arrives; its own try block catches load errors.
                InItData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Runs the two service calls one after the other and publishes results as they come.
        /// IsHaveData is set true first so the empty state does not flash while loading; its final
        /// value depends only on whether the detail call returned something.
        /// </summary>
        async void InItData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                var data = await quanLyVanBanDb.getDetail_VanBan(_VanBanID, LoaiVanBan);
                if (data != null)
                {
                    ChiTiet_QuaTrinh = data;
                    // A NgayVanBan holding the default DateTime formats as "01/01/0001" and is
                    // cleared to null, so the view shows no date instead of year 1. The
                    // null-conditional chain skips the test when vbdi or its date is null.
                    if (ChiTiet_QuaTrinh.vbdi?.NgayVanBan?.ToString("dd/MM/yyyy") == "01/01/0001")
                    { ChiTiet_QuaTrinh.vbdi.NgayVanBan = null; }
                    if (ChiTiet_QuaTrinh.vbden?.NgayVanBan?.ToString("dd/MM/yyyy") == "01/01/0001")
                    { ChiTiet_QuaTrinh.vbden.NgayVanBan = null; }

                    // If both sides are null, ChiTiet becomes null and the detail bindings show
                    // nothing.
                    ChiTiet = ChiTiet_QuaTrinh.vbden != null ? ChiTiet_QuaTrinh.vbden : ChiTiet_QuaTrinh.vbdi;

                }
                // Requested even when the detail call returned null, and only after that call has
                // finished.
                var Quatrinh1 = await quanLyVanBanDb.getQuaTrinh_VanBan(_VanBanID, LoaiVanBan);
                if (Quatrinh1 !=null)
                {
                    Quatrinh = Quatrinh1;
                }
                // A process list alone does not count as data; only the detail result decides
                // IsHaveData.
                IsHaveData = ChiTiet_QuaTrinh == null ? false : true;
                IsLoadingInit = false;
            }
            catch (Exception ex )
            {
                // Any exception from either call lands here. Properties already assigned before
                // the failure keep their new values.
                IsHaveData = false;
                IsLoadingInit = false;
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command. IsBusy blocks a second entry while a
        /// group lookup is running, and the loading overlay is hidden on every path out: before
        /// navigating, when no group is returned, and in the catch.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...", MaskType.Black);
                        // VanBanDenID > 0 against a null vbden is false in C#, so a missing
                        // incoming document falls through to VanBanDiID. The same > 0 test is used
                        // by the two arguments below, so the id, subject and type always agree.
                        long ID = ChiTiet_QuaTrinh.vbden?.VanBanDenID > 0 ?
                            long.Parse(ChiTiet_QuaTrinh.vbden?.VanBanDenID.ToString()) : long.Parse(ChiTiet_QuaTrinh.vbdi?.VanBanDiID.ToString());
                        // Sends the subject, the type code and the id chosen above, plus the
                        // current user and unit from App._appSetting.
                        var result = await ChatsDb.CheckGroupCongViec(
                            ChiTiet_QuaTrinh.vbden?.VanBanDenID > 0 ?
                            ChiTiet_QuaTrinh.vbden?.TrichYeu : ChiTiet_QuaTrinh.vbdi?.TrichYeu,
                            ChiTiet_QuaTrinh.vbden?.VanBanDenID > 0 ? "4" : "5",
                            ID,
                                App._appSetting.UserID, App._appSetting.DonViID
                            );
                        // A null result means no group to open; the overlay is hidden and the page
                        // stays where it is.
                        if (result != null)
                        {                          
                            NavigationParameters param = new NavigationParameters();
                            var Model = new Models.Chats.Lichsu.LichSuModel();
                            Model.groupCode = result.groupCode;
                            Model.groupId = result.groupId;
                            // The display name is computed through the static App._common, not
                            // through the injected _common.
                            Model.FullName = App._common.GetNameGroupCongViec(result.groupCode);
                            Model.groupName = result.groupName;
                            // FlagIDGroup carries the document id that selected the group, so the
                            // chat screen receives it with the group info.
                            Model.FlagIDGroup = ID;
                            param.Add("infoGroup", Model);
                            _common.HideLoading();
                            // IsBusy stays true until this navigation completes, so taps during
                            // the page transition are ignored.
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                        // Pauses an attached debugger; the exception is otherwise swallowed after
                        // the overlay and IsBusy are reset.
                        System.Diagnostics.Debugger.Break();
                    } 
                });
            }
        }
        /// <summary>
        /// Returns to the main page; IsBusy is held for the duration of the awaited navigation.
        /// </summary>
        public Command GoHomeCommand
        {
            get
            {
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
        /// <summary>
        /// Runs synchronously, so IsBusy is set and cleared within the same call. It only blocks
        /// when another command already holds IsBusy, and a null attachment is ignored.
        /// </summary>
        public System.Windows.Input.ICommand TapTinDinhKiem => new Command<Models.ButPhe.TEPDINHKEM>((obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;
            if (obj != null)
            {
                _common.OpenFileDocument(obj.TenFile, obj.FileID, "", "QLVB", false);
            }
            IsBusy = false;
        });

        /// <summary>
        /// Stores the command parameter in LoaiChiTiet as given, with no check of its value, which
        /// switches the detail section bound to it.
        /// </summary>
        public Command ChonLoaiChiTiet
        {
            get
            {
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

        #region ctcb
        /// <summary>
        /// State for the copy modal. TextCopy is the text that every action in this region works
        /// on.
        /// </summary>
        bool _isModalCopy;
        string _textCopy;
        bool _isOption;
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
                return new Command(() => { IsModalCopy = false; });
            }
        }
        /// <summary>
        /// Has to run before copy, share or forward, since those read TextCopy as this command left
        /// it.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get
            {
                return new Command<string>((item) => { TextCopy = item; IsModalCopy = true; });
            }
        }
        public Command ClickCopyText
        {
            get
            {
                // Closes the modal first, then puts TextCopy on the clipboard and shows a
                // confirmation toast.
                return new Command(async () => { IsModalCopy = false; CrossClipboard.Current.SetText(TextCopy); _common.Toast("Đã sao chép", 3000, 3, "", ""); });
            }
        }
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    IsModalCopy = false;
                    // Closes the modal, then opens the platform share sheet through
                    // Xamarin.Essentials with TextCopy as the text. This command has no IsBusy
                    // guard.
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }
        }

        /// <summary>
        /// Forwards TextCopy to ChatSharedImageViewModel with "img" set to "0". The modal is closed
        /// only after that navigation returns.
        /// </summary>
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
                        parameters.Add("myUrl", TextCopy);
                        parameters.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), parameters);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        #endregion
    }

    /// <summary>
    /// Detail screen for one directive record (ButPheVanBan). Its loaded model carries a vanban
    /// part and a quatrinh list of steps with attachments.
    /// </summary>
    public class ChiTietVanBan_ChiDaoViewModel : ViewModelBase
    {
        Commons.ICommon _common;
        QuanLyVanBanDb quanLyVanBanDb;
        Models.ButPhe.ChiTietVanBan_ChiDao_Model _chitiet_QuaTrinh;
        public Models.ButPhe.ChiTietVanBan_ChiDao_Model ChiTiet_QuaTrinh
        {
            get { return _chitiet_QuaTrinh; }
            set { SetProperty(ref _chitiet_QuaTrinh, value); }
        }
        /// <summary>
        /// _ButPheVanBanID picks the record to load. QuaTrinhID comes in with it and is passed on
        /// unchanged by GoButPheVanBan.
        /// </summary>
        string _ButPheVanBanID, _QuaTrinhID;
        public string LoaiChiTiet
        {
            get { return _loaiChiTiet; }
            set { SetProperty(ref _loaiChiTiet, value); }
        }
        public string QuaTrinhID
        {
            get { return _QuaTrinhID; }
            set { SetProperty(ref _QuaTrinhID, value); }
        }
        string _loaiChiTiet = "1";

        #region GetServer ChiDao
        /// <summary>
        /// Needs ChiTiet_QuaTrinh and its vanban to be loaded first. Sends vanban.vanBanDenID as
        /// the ButPheVanBanID for the next screen, together with QuaTrinhID and the vanban model
        /// itself.
        /// </summary>
        public Command GoButPheVanBan
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters parameters = new NavigationParameters();                   
                    parameters.Add("ButPheVanBanID", ChiTiet_QuaTrinh.vanban.vanBanDenID);
                    parameters.Add("QuaTrinhID", _QuaTrinhID);
                    parameters.Add("Model", ChiTiet_QuaTrinh.vanban);
                    await NavigationService.NavigateToAsync(typeof(Dashboard.ButPhe.ButPheVanBanViewModel), parameters);
                    IsBusy = false;
                });
            }
        }
       
        #endregion
        public ChiTietVanBan_ChiDaoViewModel(INavigationService navigationService, Commons.ICommon common) : base(navigationService)
        {
            _common = common;
            quanLyVanBanDb = new QuanLyVanBanDb();
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                _ButPheVanBanID = parameters["ButPheVanBanID"]?.ToString();
                QuaTrinhID = parameters["QuaTrinhID"]?.ToString();
                // Not awaited, as on the first screen; InItData catches its own errors.
                InItData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        /// <summary>
        /// Loads the record, expands each step's attachment string into Lst_FileDinhKem, then
        /// publishes the model. IsHaveData ends up true only when vanban is present.
        /// </summary>
        async void InItData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                var data = await quanLyVanBanDb.getDetail_ButPheVanBan(_ButPheVanBanID);
                if (data != null)
                {
                    // Every step gets a fresh list, even with no attachments, so bindings never
                    // see a null list.
                    foreach (var item in data.quatrinh)
                    {
                        item.Lst_FileDinhKem = new List<Models.ChiDao.FileDinhKemChiDao>();
                        if (!string.IsNullOrEmpty(item.danhSachDinhKem))
                        {
                            // Entries are separated by '☺' and each one is "id|name". For example,
                            // "12|a.pdf☺13|b.docx" yields (12, a.pdf) and (13, b.docx). An empty
                            // entry, such as one after a trailing separator, is skipped, and any
                            // parts after the second '|' are ignored.
                            var array = item.danhSachDinhKem.Split('☺');
                            foreach (var a in array)
                            {
                                if (!string.IsNullOrEmpty(a))
                                {
                                    // An entry without '|' has no arr[1]; the resulting
                                    // IndexOutOfRangeException goes to the catch, which sets
                                    // IsHaveData to false.
                                    var arr = a.Split('|');
                                    item.Lst_FileDinhKem.Add(new Models.ChiDao.FileDinhKemChiDao
                                    {
                                        ID = arr[0],
                                        FileName = arr[1],
                                    });
                                }
                            }
                        }
                    }
                    // Assigned only after all lists are built, so the first change notification
                    // already carries the complete attachments.
                    ChiTiet_QuaTrinh = data;

                }
                // Read outside the null check: a null data throws here, and the catch then reports
                // no data.
                IsHaveData = data.vanban == null ? false : true;
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                IsHaveData = false;
                IsLoadingInit = false;
            }
        }

        /// <summary>
        /// Same flow as GoChat on the first screen, but the id, type and subject all come from
        /// vanban, and the loading overlay is shown before the IsBusy check.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command(async () =>
                {
                    _common.ShowLoading("Đang vào nhóm...", MaskType.Black);
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        // As on the first screen, an incoming id above 0 picks the incoming
                        // document's group ("4"), otherwise the outgoing one's ("5").
                        long ID = ChiTiet_QuaTrinh.vanban.vanBanDenID > 0 ? long.Parse(ChiTiet_QuaTrinh.vanban.vanBanDenID.ToString()) : long.Parse(ChiTiet_QuaTrinh.vanban.vanBanDiID.ToString());
                        // The subject is always vanban.trichYeu, whichever id was chosen above.
                        var result = await ChatsDb.CheckGroupCongViec(
                        ChiTiet_QuaTrinh.vanban.trichYeu,
                        ChiTiet_QuaTrinh.vanban.vanBanDenID > 0 ? "4" : "5", ID,
                        App._appSetting.UserID, App._appSetting.DonViID
                        );
                        if (result != null)
                        {                          
                            NavigationParameters param = new NavigationParameters();
                            var Model = new Models.Chats.Lichsu.LichSuModel();
                            Model.groupCode = result.groupCode;
                            Model.groupId = result.groupId;
                            Model.FullName = App._common.GetNameGroupCongViec(result.groupCode);
                            Model.groupName = result.groupName;
                            Model.FlagIDGroup = ID;
                            param.Add("infoGroup", Model);
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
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
        /// <summary>
        /// Same as the first screen's home command: IsBusy is held while returning to the main
        /// page.
        /// </summary>
        public Command GoHomeCommand
        {
            get
            {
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

        #region Common

        /// <summary>
        /// Same tab selection as on the first screen; the value is stored unchecked in LoaiChiTiet.
        /// </summary>
        public Command ChonLoaiChiTiet
        {
            get
            {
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

        #region ctcb
        /// <summary>
        /// Same copy, share and forward modal as on the first screen, kept as separate state on
        /// this view model.
        /// </summary>
        bool _isModalCopy;
        string _textCopy;
        bool _isOption;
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
                return new Command(() => { IsModalCopy = false; });
            }
        }
        public Command ClickOpenModalCopy
        {
            get
            {
                // Sets the text before opening the modal, so the copy, share and forward actions
                // below always act on the text last opened.
                return new Command<string>((item) => { TextCopy = item; IsModalCopy = true; });
            }
        }
        public Command ClickCopyText
        {
            get
            {
                return new Command(async () => { IsModalCopy = false; CrossClipboard.Current.SetText(TextCopy); _common.Toast("Đã sao chép", 3000, 3, "", ""); });
            }
        }
        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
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
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add("myUrl", TextCopy);
                        parameters.Add("img", "0");
                        // The modal stays open until this navigation returns, then it closes and
                        // IsBusy is released.
                        await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), parameters);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        #endregion
        #endregion
    }
}
