/*
 * Loads one document's detail and processing history on forward navigation, turns each history
 * step's packed attachment string into a file list, and then publishes the result through
 * ChiTiet_QuaTrinh. The ButPheVanBanID and QuaTrinhID navigation parameters are stored first.
 * Later commands reuse ChiTiet_QuaTrinh.vanban and the stored QuaTrinhID to open the comment page
 * or the document's chat group. IsLoadingInit and IsHaveData drive the loading and empty states,
 * and IsBusy keeps a double tap from starting two navigations. The copy modal keeps the tapped
 * text in TextCopy, so the copy, share and forward commands all act on the same value.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.ButPhe;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ChiDao.ChiDaoNguon
{
    /// <summary>
    /// View model for one document's detail and processing history, with chat, forwarding and copy
    /// actions.
    /// </summary>
    public class ChiTietVanBan_ChiDaoViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplies the loading mask used by GoChat and the toast shown by ClickCopyText.
        /// </summary>
        ICommon _common;
        /// <summary>
        /// Created in the constructor; InItData uses it to fetch the detail.
        /// </summary>
        QuanLyVanBanDb quanLyVanBanDb;
        ChiTietVanBan_ChiDao_Model _chitiet_QuaTrinh;
        /// <summary>
        /// Set only from the ButPheVanBanID navigation parameter and then passed to
        /// getDetail_ButPheVanBan; it is null when that parameter is absent.
        /// </summary>
        string _ButPheVanBanID;
        string _QuaTrinhID;
        /// <summary>
        /// Holds the loaded detail, set only by InItData; GoButPheVanBan and GoChat read its
        /// vanban.
        /// </summary>
        public ChiTietVanBan_ChiDao_Model ChiTiet_QuaTrinh
        {
            get
            {
                return _chitiet_QuaTrinh;
            }
            set
            {
                SetProperty(ref _chitiet_QuaTrinh, value);
            }
        }
        /// <summary>
        /// Selects the visible detail tab; ChonLoaiChiTiet changes it.
        /// </summary>
        string _loaiChiTiet = "1";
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
        /// <summary>
        /// Bound to the view and forwarded unchanged by GoButPheVanBan under the same key it
        /// arrived with.
        /// </summary>
        public string QuaTrinhID
        {
            get
            {
                return _QuaTrinhID;
            }
            set
            {
                SetProperty(ref _QuaTrinhID, value);
            }
        }
        /// <summary>
        /// Each instance creates its own QuanLyVanBanDb, while the common service comes from the
        /// caller.
        /// </summary>
        public ChiTietVanBan_ChiDaoViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            quanLyVanBanDb = new QuanLyVanBanDb();
            _common = common;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Back navigation skips the reload, so the detail already shown is kept.
            if (navigationType == NavigationType.Forward)
            {
                // The cast to object makes a missing or null value become a null string instead of
                // throwing.
                _ButPheVanBanID = ((object)parameters["ButPheVanBanID"])?.ToString();
                QuaTrinhID = ((object)parameters["QuaTrinhID"])?.ToString();
                // Not awaited: InItData is async void, so navigation continues while the fetch
                // runs and its state changes arrive later.
                InItData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #region[api]
        /// <summary>
        /// Fetches the detail, fills each step's Lst_FileDinhKem, sets ChiTiet_QuaTrinh, and leaves
        /// IsHaveData true only when vanban is present; any exception, including one raised while
        /// parsing, ends in the empty state with loading stopped.
        /// </summary>
        async void InItData()
        {
            try
            {
                IsLoadingInit = true;
                // Set true first so the empty state does not show while the request is pending.
                IsHaveData = true;
                var res = await quanLyVanBanDb.getDetail_ButPheVanBan(_ButPheVanBanID);
                if (res != null)
                {
                    // Throws if quatrinh is null; the catch then shows the empty state.
                    foreach (var item in res.quatrinh)
                    {
                        // Each step gets a fresh list, so a step without attachments binds to an
                        // empty list instead of null.
                        item.Lst_FileDinhKem = new System.Collections.Generic.List<Models.ChiDao.FileDinhKemChiDao>();
                        if (!String.IsNullOrEmpty(item.danhSachDinhKem))
                        {
                            // Entries are separated by '☺', and each entry is an id and a file
                            // name joined by '|'; for example "7|a.pdf" gives ID "7" and FileName
                            // "a.pdf". Empty pieces, such as the one after a trailing separator,
                            // are skipped.
                            foreach (var fileitem in item.danhSachDinhKem.Split('☺'))
                            {
                                if (!String.IsNullOrEmpty(fileitem))
                                {
                                    // Unlike the list page, no length check here: an entry without
                                    // '|' throws on index 1 and the catch hides the whole detail.
                                    var fileItem_Chitiet = fileitem.Split('|');
                                    item.Lst_FileDinhKem.Add(new Models.ChiDao.FileDinhKemChiDao
                                    {
                                        ID = fileItem_Chitiet[0],
                                        FileName = fileItem_Chitiet[1]
                                    });
                                }
                            }
                        }
                    }
                    // Assigned only after every step is parsed, so the view receives complete file
                    // lists.
                    ChiTiet_QuaTrinh = res;
                }
                // Evaluated even when res is null, which throws and falls into the catch, so a
                // null result shows the empty state.
                IsHaveData = (res.vanban != null);
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                IsHaveData = false;
                IsLoadingInit = false;
            }
        }
        #endregion
       
        #region[Command]
        public Command GoButPheVanBan
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var parameters1s = new NavigationParameters();
                    // The id sent as ButPheVanBanID is vanBanDenID, and the vanban model itself
                    // travels with it under Model.
                    parameters1s.Add("ButPheVanBanID", ChiTiet_QuaTrinh.vanban.vanBanDenID);
                    parameters1s.Add("QuaTrinhID", _QuaTrinhID);
                    parameters1s.Add("Model", ChiTiet_QuaTrinh.vanban);
                    await NavigationService.NavigateToAsync(typeof(ButPhe.ButPheVanBanViewModel), parameters1s);
                    IsBusy = false;
                });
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
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        // The mask is hidden on each path below: before navigating, when no group
                        // comes back, and in the catch.
                        _common.ShowLoading("Đang vào nhóm...", Acr.UserDialogs.MaskType.Black);
                        long ID;
                        // A null or zero vanBanDenID falls back to vanBanDiID; if both are null,
                        // long.Parse throws and the catch hides the mask.
                        if (ChiTiet_QuaTrinh.vanban.vanBanDenID > 0)
                        {
                            ID = long.Parse(ChiTiet_QuaTrinh.vanban.vanBanDenID?.ToString());
                        }
                        else
                        {
                            ID = long.Parse(ChiTiet_QuaTrinh.vanban.vanBanDiID?.ToString());
                        }
                        // "4" is the incoming document's group kind, "5" the outgoing one's.
                        var res = await ChatsDb.CheckGroupCongViec(ChiTiet_QuaTrinh.vanban.trichYeu, ChiTiet_QuaTrinh.vanban.vanBanDenID > 0 ? "4" : "5", ID, App._appSetting.UserID, App._appSetting.DonViID);
                        // A null result opens no chat page; only the mask is hidden.
                        if (res != null)
                        {
                            var params1s = new NavigationParameters();
                            // FlagIDGroup carries the id chosen above, and FullName is derived
                            // from the returned group code.
                            var lich = new Models.Chats.Lichsu.LichSuModel
                            {
                                groupCode = res.groupCode,
                                groupId = res.groupId,
                                FullName = App._common.GetNameGroupCongViec(res.groupCode),
                                groupName = res.groupName,
                                FlagIDGroup = ID
                            };
                            params1s.Add("infoGroup", lich);

                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(Chats.ChatCongViecViewModel), params1s);
                           
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                        Debugger.Break();
                    }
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
                    // IsBusy is cleared only after the navigation back completes.
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
        public Command ChonLoaiChiTiet
        {
            get
            {
                // The tab key comes from the command parameter; for example, a parameter "2"
                // switches LoaiChiTiet from its initial "1" to "2".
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


        /// <summary>
        /// ClickOpenModalCopy sets this flag, and the close, copy, share and forward commands each
        /// clear it.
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
        /// Text last passed to ClickOpenModalCopy; the copy, share and forward commands all read
        /// it.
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
                // The command parameter becomes the text that a later copy, share or forward acts
                // on.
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
                    // The modal is closed before the clipboard write, and the toast confirms the
                    // copy afterwards.
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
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
                    IsModalCopy = false;
                    // Hands TextCopy to the Xamarin.Essentials share sheet after the modal has
                    // been closed.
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
                    // IsModalCopy is cleared only after navigation returns, so the modal stays
                    // open beneath the pushed page.
                    if (!IsBusy)
                    {
                        IsBusy = true;
                        var parameter1s = new NavigationParameters();
                        // The copied text is sent under myUrl to the chat share page.
                        parameter1s.Add("myUrl", TextCopy);
                        // "0" is passed under "img" so the shared item is the text in myUrl, not
                        // an image.
                        parameter1s.Add("img", "0");
                        await NavigationService.NavigateToAsync(typeof(Chats.ChatSharedImageViewModel), parameter1s);
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
    }
}
