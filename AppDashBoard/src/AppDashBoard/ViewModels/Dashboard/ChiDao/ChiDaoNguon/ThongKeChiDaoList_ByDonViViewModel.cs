/*
 * Shows a paged list of directive documents for the scope passed in by
 * ThongKeChiDaoListDonViViewModel. OnNavigationAsync stores the scope strings, then InitData
 * creates an InfiniteScrollCollection, loads the first page, and registers OnLoadMore, which
 * fetches later pages for as long as IsPhanTrang stays true. Each fetched item has <br/> in
 * TrangThai replaced by a space and its DinhKem string split into Lst_FileDinhKem entries.
 * Commands open an attachment, open the document detail, join the document's chat group, return
 * home, and copy or share text through a modal.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.ChiDao;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ChiDao.ChiDaoNguon
{
    public class ThongKeChiDaoList_ByDonViViewModel : ViewModelBase
    {
        DataGetOnService.QuanLyVanBanDb quanLyVanBanDb;

        Commons.ICommon _common;
        Commons.IAppSettings _appSettings;
        InfiniteScrollCollection<ThongKeChiDaoList_Model> _danhSach;
        string _userID,
            _donViID,
            _boSoID,
            _loaiChiDao,
            _tinhTrang,
            _loaiThongKe,
            _nguoiXuLyID;


        /// <summary>
        /// Replaced with a new collection on each InitData call; both the first page and later
        /// pages are appended to it.
        /// </summary>
        public InfiniteScrollCollection<ThongKeChiDaoList_Model> DanhSach { get => _danhSach; set => SetProperty(ref _danhSach, value); }
        /// <summary>
        /// The first request uses page 1; OnLoadMore increments before fetching, so the next
        /// requests ask for pages 2, 3 and so on.
        /// </summary>
        int PageIndex = 1;
        public ICommand TapTinDinhKiem
        {
            get
            {
                // Opens the tapped attachment by file name and FileEntryId in the "QLVB" area; a
                // null argument is ignored.
                return new Command<FileDinhKem>((obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    if (obj != null)
                    {
                        _common.OpenFileDocument(obj.TenFile, obj.FileEntryId.ToString(), "", "QLVB", false);
                    }
                    IsBusy = false;
                });
            }
        }
        public ICommand GoChiTiet
        {
            get
            {
                // The document's VanBanDenID is sent under the key "ButPheVanBanID", with
                // QuaTrinhID set to null.
                return new Command<ThongKeChiDaoList_Model>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    NavigationParameters parameters = new NavigationParameters();
                    parameters.Add("ButPheVanBanID", obj.VanBanDenID);
                    parameters.Add("QuaTrinhID", null);
                    await NavigationService.NavigateToAsync(typeof(ChiTietVanBan_ChiDaoViewModel), parameters);
                    IsBusy = false;
                });
            }
        }
        public Command GoChat
        {
            get
            {
                return new Command<ThongKeChiDaoList_Model>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");
                        long ID = obj.VanBanDenID;
                        // Looks up the work chat group for this document, passing its NoiDung, the
                        // type "1", its ID, and the current user and unit.
                        resultDanhSachNhom res = await ChatsDb.CheckGroupCongViec(obj.NoiDung, "1", ID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (res != null)
                        {
                            var parameters = new NavigationParameters();
                            // FlagIDGroup carries the document ID into the chat page, and FullName
                            // is derived from the returned group code.
                            LichSuModel lichsu = new LichSuModel
                            {
                                groupCode = res.groupCode,
                                groupId = res.groupId,
                                FullName = App._common.GetNameGroupCongViec(res.groupCode),
                                groupName = res.groupName,
                                FlagIDGroup = ID,
                            };
                            parameters.Add("infoGroup", lichsu);
                            // The loading overlay is hidden before navigation on success and also
                            // on a null result, so it never stays open.
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);
                        }
                        else
                        {
                            _common.HideLoading();
                        }
                        // Reset only after navigation completes, so repeated taps are ignored
                        // while the chat page opens.
                        IsBusy = false;
                    }
                    catch (Exception e)
                    {
                        // On any failure the overlay is hidden and IsBusy is reset so the command
                        // can be used again.
                        _common.HideLoading();
                        IsBusy = false;
                        System.Diagnostics.Debugger.Break();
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
                    if (IsBusy) return;
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }
        public ThongKeChiDaoList_ByDonViViewModel(INavigationService navigationService, Commons.ICommon common, Commons.IAppSettings appSettings) : base(navigationService)
        {
            _appSettings = appSettings;
            _common = common;
            quanLyVanBanDb = new DataGetOnService.QuanLyVanBanDb();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                try
                {
                    // These keys must match those added by
                    // ThongKeChiDaoListDonViViewModel.GoSend_ThongKeChiDaoList_ByDonViView.
                    _userID = parameters["_userID"]?.ToString();
                    _donViID = parameters["_donViID"]?.ToString();
                    _boSoID = parameters["_boSoID"]?.ToString();
                    _loaiChiDao = parameters["_loaiChiDao"]?.ToString();
                    _tinhTrang = parameters["_tinhTrang"]?.ToString();
                    _loaiThongKe = parameters["_loaiThongKe"]?.ToString();
                    _nguoiXuLyID = parameters["_nguoiXuLyID"]?.ToString();

                    // InitData is async void and is not awaited, so navigation goes on while the
                    // first page loads.
                    InitData();
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                // Set to true up front so the empty state is not shown while loading; it is set
                // again from the first page's count.
                IsHaveData = true;

                DanhSach = new InfiniteScrollCollection<ThongKeChiDaoList_Model>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        PageIndex = PageIndex + 1;
                        // Uses the same scope arguments as the first request, with only the page
                        // number changed.
                        var items = await quanLyVanBanDb.ThongKeChiDaoList(_boSoID, _tinhTrang, _nguoiXuLyID, _donViID, _userID, _loaiThongKe, PageIndex);
                        if (items?.Count > 0)
                        {
                            foreach (var item in items)
                            {
                                item.Lst_FileDinhKem = new List<FileDinhKem>();
                                // The markup break is turned into a space so the status shows on
                                // one line.
                                item.TrangThai = item.TrangThai.Replace("<br/>", " ");
                                if (!string.IsNullOrEmpty(item.DinhKem))
                                {
                                    // DinhKem holds entries separated by '☺', each in the form
                                    // "id|name"; for example "12|a.pdf☺13|b.doc" gives two files
                                    // with IDs 12 and 13. Empty segments and segments without '|'
                                    // are skipped, and a non-numeric ID makes int.Parse throw.
                                    var arr_dinhkem = item.DinhKem.Split('☺');
                                    foreach (var dinhKem in arr_dinhkem)
                                    {
                                        if (!string.IsNullOrEmpty(dinhKem))
                                        {
                                            string[] arr = dinhKem.Split('|');
                                            if (arr != null && arr.Length > 1)
                                            {
                                                item.Lst_FileDinhKem.Add(new FileDinhKem { FileEntryId = int.Parse(arr[0] ?? "0"), TenFile = arr[1] });
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // A full page of 10 or more items means another page may exist; 10 items
                        // give true, 7 give false, and a null result also gives false, because a
                        // null count compared with 10 is false.
                        IsPhanTrang = items?.Count >= 10 ? true : false;

                        IsLoading = false;
                        return items;
                    },
                    OnCanLoadMore = () =>
                    {
                        // The collection asks for another page only while the last fetched page
                        // was full.
                        return IsPhanTrang;
                    }
                };
                // First page, using PageIndex at its initial value of 1.
                var danhsach = await quanLyVanBanDb.ThongKeChiDaoList(_boSoID, _tinhTrang, _nguoiXuLyID, _donViID, _userID, _loaiThongKe, PageIndex);
                if (danhsach != null)
                {
                    foreach (var item in danhsach)
                    {
                        item.Lst_FileDinhKem = new List<FileDinhKem>();
                        item.TrangThai = item.TrangThai.Replace("<br/>", " ");
                        if (!string.IsNullOrEmpty(item.DinhKem))
                        {
                            var arr_dinhkem = item.DinhKem.Split('☺');
                            foreach (var dinhKem in arr_dinhkem)
                            {
                                if (!string.IsNullOrEmpty(dinhKem))
                                {
                                    string[] arr = dinhKem.Split('|');
                                    if (arr != null && arr.Length > 1)
                                    {
                                        item.Lst_FileDinhKem.Add(new FileDinhKem { FileEntryId = int.Parse(arr[0] ?? "0"), TenFile = arr[1] });
                                    }
                                }
                            }
                        }
                    }
                    // Appends the parsed first page; later pages are added through OnLoadMore.
                    DanhSach.AddRange(danhsach);
                    IsPhanTrang = danhsach?.Count >= 10 ? true : false;
                    // An empty first page switches the view to its no-data state.
                    IsHaveData = danhsach?.Count > 0 ? true : false;
                }
                IsLoadingInit = false;

            }
            catch (Exception e)
            {
                // The loading indicator is cleared even when the fetch or the attachment parsing
                // fails.
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }

        bool _isModalCopy;
        /// <summary>
        /// Shows or hides the copy/share modal; it is opened by ClickOpenModalCopy and closed by
        /// the close, copy and share commands.
        /// </summary>
        public bool IsModalCopy { get => _isModalCopy; set => SetProperty(ref _isModalCopy, value); }

        string _textCopy;
        public string TextCopy { get => _textCopy; set => SetProperty(ref _textCopy, value); }

        bool _isOption;
        public bool IsOption { get => _isOption; set => SetProperty(ref _isOption, value); }
        //Modal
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
                // Stores the pressed text for the copy and share commands to use, then shows the
                // modal.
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
                    // Copies the stored text through the clipboard plugin, then shows a
                    // confirmation toast.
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
                    // Opens the platform share sheet with the stored text after closing the modal.
                    await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
                    {
                        Text = TextCopy,
                        Title = "Chia sẻ tin nhắn"
                    });
                });
            }
        }
    }
}
