/*
 * Loads the current user's directive statistics on every navigation. Each item's status text is
 * cleaned and its packed attachment string parsed before the item is added to DanhSachChiDao. Row
 * commands take the tapped ThongKeChiDaoModel and open the detail page, the processing-content
 * entry, the XuLyVanBan page, the comment page or the document's chat group. Each of these is
 * guarded by IsBusy so that a double tap starts only one navigation. A copy modal shares TextCopy
 * between the open, copy and share commands, and GoHomeCommand returns to the main page.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.ChiDao;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ChiDao
{
    /// <summary>
    /// View model for the directive statistics list, with attachment parsing, chat entry and copy,
    /// share and forward actions.
    /// </summary>
    public class ThongKeChiDaoListViewModel : ViewModelBase
    {
        #region[Properties]
        /// <summary>
        /// Not read anywhere in this class; the list is loaded in one call without paging.
        /// </summary>
        int PageIndex = 1;
        /// <summary>
        /// Supplies the loading mask used by GoChat and the toast shown by ClickCopyText.
        /// </summary>
        ICommon _common;
        /// <summary>
        /// Supplies the UserID sent with the list request.
        /// </summary>
        IAppSettings _appSettings;
        /// <summary>
        /// Created in the constructor; InitData uses it to fetch the list.
        /// </summary>
        QuanLyVanBanDb quanLyVanBanDb;
        ObservableCollection<ThongKeChiDaoModel> _danhSachChiDao;
        string type;
        string typeNew;
        long _phongBanID;
       
        /// <summary>
        /// Replaced with a new collection at the start of each load and then filled one item at a
        /// time.
        /// </summary>
        public ObservableCollection<ThongKeChiDaoModel> DanhSachChiDao
        {
            get
            {
                return _danhSachChiDao;
            }
            set
            {
                SetProperty(ref _danhSachChiDao, value);
            }
        }
        /// <summary>
        /// Opens the detail page, passing the item's VanBanDenID as ButPheVanBanID.
        /// </summary>
        public ICommand GoChiTiet
        {
            get
            {
                return new Command<ThongKeChiDaoModel>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var parameters = new NavigationParameters();
                    parameters.Add("ButPheVanBanID", obj.VanBanDenID);
                    // A null QuaTrinhID is passed on purpose; the detail page then reads it as
                    // null through its null-conditional ToString.
                    parameters.Add("QuaTrinhID", null);
                    await NavigationService.NavigateToAsync(typeof(VanBan.ChiTietVanBan_ChiDaoViewModel), parameters);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Opens nhapNoiDungXuLyViewModel for the tapped item and clears IsBusy once that
        /// navigation returns.
        /// </summary>
        public Command goNhapNoiDungXL
        {
            get
            {
                return new Command<ThongKeChiDaoModel>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navigationParams = new NavigationParameters();
                    // The same document id is sent under both keys expected by the target page.
                    navigationParams.Add("VanBanID", obj.VanBanDenID);
                    navigationParams.Add("VanBanDenID", obj.VanBanDenID);
                    await NavigationService.NavigateToAsync(typeof(VanBan.nhapNoiDungXuLyViewModel), navigationParams);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Opens XuLyVanBanViewModel with the item's QuaTrinhID converted to text.
        /// </summary>
        public Command goXuLyKetThuc
        {
            get
            {
                return new Command<ThongKeChiDaoModel>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var navigationParams = new NavigationParameters();
                    // Throws if QuaTrinhID is null, since ToString is called without a null check.
                    navigationParams.Add("QuaTrinhID", obj.QuaTrinhID.ToString());
                    await NavigationService.NavigateToAsync(typeof(VanBan.XuLyVanBanViewModel), navigationParams);
                    IsBusy = false;
                });
            }
        }
        /// <summary>
        /// Looks up the chat group for the tapped item and opens it. The item's NoiDung is sent as
        /// the group text, and VanBanDenID as the id.
        /// </summary>
        public Command GoChat
        {
            get
            {
                return new Command<ThongKeChiDaoModel>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...", Acr.UserDialogs.MaskType.Black);
                        // The same id goes to the lookup and is stored as FlagIDGroup, so the chat
                        // page is tied to this document.
                        var ID = obj.VanBanDenID;
                        // "1" is the group kind sent for this list; the detail page sends "4" for
                        // the same call.
                        var res = await ChatsDb.CheckGroupCongViec(obj.NoiDung, "1", ID, App._appSetting.UserID, App._appSetting.DonViID);
                        // A null result opens nothing; only the mask is hidden.
                        if (res != null)
                        {
                            var parameters = new NavigationParameters();
                            var lich = new Models.Chats.Lichsu.LichSuModel
                            {
                                groupCode = res.groupCode,
                                groupId = res.groupId,
                                FullName = App._common.GetNameGroupCongViec(res.groupCode),
                                groupName = res.groupName,
                                FlagIDGroup = ID
                            };
                            parameters.Add("infoGroup", lich);
                            // The mask is hidden before navigating so it does not cover the chat
                            // page.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(Chats.ChatCongViecViewModel), parameters);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        // Reached after the chat navigation returns or after the null case, so
                        // IsBusy stays set while the chat page is being pushed.
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // Any failure in the lookup or the navigation hides the mask and clears
                        // IsBusy so the row commands respond again.
                        _common.HideLoading();
                        IsBusy = false;
                        Debugger.Break();
                    }
                });
            }
        }
        /// <summary>
        /// Never assigned in this class, so IsXuLy is always false here.
        /// </summary>
        string _loaixuly;
        /// <summary>
        /// Opens ButPheVanBanViewModel with the document id and the item's QuaTrinhID, plus an
        /// IsXuLy flag that is true only when _loaixuly equals "4".
        /// </summary>
        public Command goChuyenVanBan
        {
            get
            {
                return new Command<ThongKeChiDaoModel>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var parameters = new NavigationParameters();
                    parameters.Add("ButPheVanBanID", obj.VanBanDenID);
                    parameters.Add("QuaTrinhID", obj.QuaTrinhID);
                    if (this._loaixuly == "4")
                    {
                        parameters.Add("IsXuLy", true);
                    }
                    else
                    {
                        parameters.Add("IsXuLy", false);
                    }
                    await NavigationService.NavigateToAsync(typeof(ButPhe.ButPheVanBanViewModel), parameters);
                    IsBusy = false;
                });
            }
        }
        
        
        /// <summary>
        /// ClickOpenModalCopy sets this flag, and the close, copy and share commands clear it.
        /// </summary>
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
        /// <summary>
        /// Text last passed to ClickOpenModalCopy; the copy and share commands read it.
        /// </summary>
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
        /// <summary>
        /// A bindable flag that nothing in this class sets.
        /// </summary>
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
        /// Sets and clears IsBusy with no other effect; a tap on an attachment does nothing else.
        /// </summary>
        public ICommand TapTinDinhKiem
        {
            get
            {
                return new Command<FileDinhKemChiDao>((obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    IsBusy = false;
                });
            }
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
        /// <summary>
        /// Stores the tapped text and opens the modal, so a later copy or share acts on this value.
        /// </summary>
        public Command ClickOpenModalCopy
        {
            get
            {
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
                    IsModalCopy = false;
                    // Copies whatever ClickOpenModalCopy last stored; a null TextCopy is passed
                    // straight to the clipboard plugin.
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    _common.Toast("Đã sao chép", 3000, 3, "", "");
                });
            }
        }
        public Command ShareApp
        {
            get
            {
                // The modal is closed first, then TextCopy goes to the Xamarin.Essentials share
                // sheet.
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
        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // IsBusy is cleared only after the navigation back completes, so repeated taps
                    // during it are ignored.
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
        #endregion
        /// <summary>
        /// Starts with an empty collection so the list binding has a non-null source before the
        /// first load.
        /// </summary>
        public ThongKeChiDaoListViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            _appSettings = appSettings;
            _common = common;
            quanLyVanBanDb = new QuanLyVanBanDb();
            DanhSachChiDao = new ObservableCollection<ThongKeChiDaoModel>();
        }
        /// <summary>
        /// Reloads on every navigation, including going back, unlike the dashboard which loads only
        /// on forward navigation.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // InitData is async void, so this call returns at its first await and navigation
            // proceeds while loading continues.
            InitData();
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #region[api]
        /// <summary>
        /// Fetches the list for the current user id and rebuilds DanhSachChiDao. IsHaveData becomes
        /// false when the result is null or empty, or when any step throws.
        /// </summary>
        async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                // Set true up front so the empty-state view does not flash during loading; cleared
                // below only when the result is empty.
                IsHaveData = true;
                // Cleared before the request, so rows from the previous load disappear while the
                // new one runs.
                DanhSachChiDao = new ObservableCollection<ThongKeChiDaoModel>();
                var res = await quanLyVanBanDb.TK_getListThongKeChiDao(_appSettings.UserID.ToString());
                // For a null response res?.Count is null, which compares as false, so a null
                // response takes the empty branch just like an empty list.
                if (res?.Count > 0)
                {
                    foreach (ThongKeChiDaoModel item in res)
                    {
                        // Each item gets a fresh list, so items without attachments bind to an
                        // empty list instead of null.
                        item.Lst_FileDinhKem = new List<FileDinhKemChiDao>();
                        // Throws if TrangThai is null, and the catch then hides the whole list.
                        item.TrangThai = item.TrangThai.Replace("<br/>", " ");
                        if (!String.IsNullOrEmpty(item.DinhKem))
                        {
                            // Attachments are stored as entries separated by '☺', each
                            // "id|filename"; e.g. "12|a.pdf☺13|b.doc" gives two files.
                            var filesDinhKem = item.DinhKem.Split('☺');
                            foreach (var fileitem in filesDinhKem)
                            {
                                if (!String.IsNullOrEmpty(fileitem))
                                {
                                    var fileItem_Chitiet = fileitem.Split('|');
                                    // Entries without a '|' are skipped instead of failing on
                                    // index 1.
                                    if (fileItem_Chitiet != null && fileItem_Chitiet.Length > 1)
                                    {
                                        item.Lst_FileDinhKem.Add(new FileDinhKemChiDao
                                        {
                                            ID = fileItem_Chitiet[0],
                                            FileName = fileItem_Chitiet[1]
                                        });
                                    }
                                }
                            }
                        }
                        // Each item is added only after its status and attachments are prepared,
                        // so the view receives it complete.
                        DanhSachChiDao.Add(item);
                    }
                }
                else
                {
                    IsHaveData = false;
                }
                // Reached on both the filled and the empty path, so loading always stops once the
                // request returns without an exception.
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        #endregion
    }
}
