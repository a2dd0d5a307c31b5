/*
 * Drives a search screen. SearchCommand uses LoaiTimkiem to choose between a document search and a
 * case-file search, stores the keyword, and rebuilds the matching infinite-scroll collection. Each
 * Init method creates a new collection whose load-more closure keeps its own page counter. It then
 * loads page 1 and drops that page if a newer search has replaced the collection in the meantime.
 * IsBusy is shared by the navigation and file-opening commands so that overlapping taps are
 * ignored. TextCopy is set when the copy modal opens and feeds the copy, share and forward
 * commands.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.Views.QLVB.TkVanBan;
using NugetNavigation;
using NugetNavigation.Mvvm;
using NugetNavigation.Mvvm.Commands;
using Plugin.Clipboard;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using AppDashBoard.ViewModels.QLVB.TkVanBan;
using Acr.UserDialogs;
using FileDinhKem = AppDashBoard.Models.FileDinhKem;

namespace AppDashBoard.ViewModels.TimKiem
{
    /// <summary>
    /// Search screen for official documents (LoaiTimkiem "1") and case files (anything else), with
    /// copy, share and forward actions on message text.
    /// </summary>
    public class TimKiemViewModel : ViewModelBase
    {
        #region khai báo
        /// <summary>
        /// Set by the constructor and used to open attachments and show the empty-search toast,
        /// while the copy and chat commands go through App._common instead.
        /// </summary>
        ICommon _common;
        private bool _isModalOption;
        public bool IsModalOption
        {
            get => _isModalOption;
            set => SetProperty(ref _isModalOption, value);
        }
        /// <summary>
        /// Show Modal Copy
        /// </summary>
        private bool _isModalCopy;
        public bool IsModalCopy
        {
            get => _isModalCopy;
            set => SetProperty(ref _isModalCopy, value);
        }
        /// <summary>
        /// Gán và lưu nội dung
        /// </summary>
        private string _textCopy;

        public string TextCopy
        {
            get => _textCopy;
            set => SetProperty(ref _textCopy, value);
        }

        /// <summary>
        /// Kiểm tra isoptiom
        /// </summary>
        private bool _isOption;
        public bool IsOption
        {
            get => _isOption;
            set => SetProperty(ref _isOption, value);
        }
        /// <summary>
        /// Command Đóng Modal Copy
        /// </summary>
        public Command ClickCloseModalCopy => new Command(() =>
        {
            // Closing clears both flags, so the option modal is hidden along with the copy modal.
            IsModalCopy = false;
            IsModalOption = false;
        });
        /// <summary>
        /// Command mở Modal Copy
        /// </summary>
        public Command ClickOpenModalCopy => new Command<string>((item) =>
        {
            // The tapped text stays in TextCopy after the modal closes, and ShareApp and
            // ClickChuyenTiep read it from there later.
            TextCopy = item;
            IsModalCopy = true;
        });

        /// <summary>
        /// Copy nội dung
        /// </summary>
        public Command ClickCopyText => new Command(async () =>
        {
            IsModalCopy = false;
            // Copies whatever TextCopy holds, which ClickOpenModalCopy set from the tapped item.
            CrossClipboard.Current.SetText(TextCopy);
            App._common.Toast("Đã sao chép", 3000);
        });

        /// <summary>
        /// These commands are expression-bodied, so each read of the property builds a new Command
        /// instance.
        /// </summary>
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;
            ShareTextRequest request = new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            };
            // The modal flag is cleared before the share sheet is awaited, so the modal is already
            // hidden when sharing finishes.
            await Share.RequestAsync(request);
        });
        private int _heightListLinhVuc;

        /// <summary>
        /// Command đi đến Chuyển tiếp
        /// </summary>
        public Command ClickChuyenTiep => new Command(async () =>
        {
            // IsBusy guards against double taps starting two navigations.
            if (IsBusy == false)
            {
                IsBusy = true;
                NavigationParameters param = new NavigationParameters();
                // The "myUrl" key carries TextCopy, which is the message text itself.
                param.Add("myUrl", TextCopy);
                // "img" is passed as the string "0" and read by ChatSharedImageViewModel.
                param.Add("img", "0");
                await NavigationService.NavigateToAsync(typeof(ChatSharedImageViewModel), param);
                // The modal is closed only after the navigation call has returned.
                IsModalCopy = false;
                IsBusy = false;
            }

        });
        /// <summary>
        /// Starts at "1", so SearchCommand runs a document search until ChonLoaiVB selects another
        /// type.
        /// </summary>
        private string _loaiTimkiem = "1";
        public string LoaiTimkiem
        {
            get => _loaiTimkiem;
            set => SetProperty(ref _loaiTimkiem, value);
        }
        public DelegateCommand<string> ChonLoaiVB => new DelegateCommand<string>((loai) =>
        {
            // Choosing the type that is already active does nothing.
            if (loai!= LoaiTimkiem)
            {
                // Switching type only changes LoaiTimkiem; the results already shown are not
                // reloaded until a new search.
                if (IsBusy == true) return;
                // IsBusy is set and cleared around a single assignment, so it only matters when
                // another command already holds it.
                IsBusy = true;
                LoaiTimkiem = loai;
                IsBusy = false;
            }



        });
        /// <summary>
        /// Tap file đình kèm
        /// </summary>
        public ICommand TapTinDinhKiem => new Command<attachFileEntryDTOS>((obj) =>
        {
            try
            {
                if (IsBusy == true) return;
                IsBusy = true;
                // A null entry skips opening the file, but IsBusy is still cleared.
                if (obj != null)
                    _common.OpenFileDocument(obj.title, obj.fileentryid.ToString(), loai: "TK_VB");
                IsBusy = false;
            }
            catch (Exception)
            {
                Debugger.Break();
                // Clearing IsBusy here lets later taps work again after a failed open.
                IsBusy = false;
            }

        });
        /// <summary>
        /// Tìm kiếm Nhóm Chat Thường
        /// </summary>
        public ICommand SearchCommand => new Command<string>((string value) =>
        {
            try
            {
                // An empty keyword only shows a toast, leaving the previous results in place.
                if (!String.IsNullOrEmpty(value))
                {
                    // Only "1" selects documents; any other value, including null, runs a
                    // case-file search.
                    if (LoaiTimkiem=="1")
                    {
                        // Kept in a property because the load-more closure reads it each time it
                        // fetches a page.
                        KeywordSearch_VB = value;
                        InitTraCuuVB();

                    }
                    else
                    {
                        KeywordSearch_HS = value;
                        InitTraCuuHS();
                    }
                   
                }
                else
                {
                    _common.Toast("Vui lòng nhập nội dung tìm kiếm.", 4000, 3, "style", "background");
                }
            }
            catch (Exception)
            {
                // The Init methods are async void, so only exceptions thrown before their first
                // await reach this catch.
                Debugger.Break();
            }

        });

        public int HeightListLinhVuc
        {
            get => _heightListLinhVuc;
            set => SetProperty(ref _heightListLinhVuc, value);
        }
        /// <summary>
        /// Read both by the first-page request and by every later load-more call.
        /// </summary>
        private string KeywordSearch_VB { get; set; }
        private string KeywordSearch_HS { get; set; }
        /// <summary>
        /// Starts true so the empty-result state stays hidden before any search has run.
        /// </summary>
        private bool _isHaveData_VB = true;
        public bool IsHaveData_VB
        {
            get => _isHaveData_VB;
            set => SetProperty(ref _isHaveData_VB, value);
        }
        private bool _isHaveData_HS = true;
        public bool IsHaveData_HS
        {
            get => _isHaveData_HS;
            set => SetProperty(ref _isHaveData_HS, value);
        }
        private bool _isLoadingInit_VB;
        public bool IsLoadingInit_VB
        {
            get => _isLoadingInit_VB;
            set => SetProperty(ref _isLoadingInit_VB, value);
        }
        private bool _isLoadingInit_HS;
        public bool IsLoadingInit_HS
        {
            get => _isLoadingInit_HS;
            set => SetProperty(ref _isLoadingInit_HS, value);
        }
        /// <summary>
        /// OnCanLoadMore returns this flag, and each response sets it from how many items came
        /// back.
        /// </summary>
        private bool IsPhanTrangVB { get; set; }
        private InfiniteScrollCollection<VanBanDen_Result> _listTraCuuVanBan;
        public InfiniteScrollCollection<VanBanDen_Result> ListTraCuuVanBan
        {
            get => _listTraCuuVanBan;
            set => SetProperty(ref _listTraCuuVanBan, value);
        }
        private InfiniteScrollCollection<DanhSachHoSo> _listListTraCuuHoSo;
        public InfiniteScrollCollection<DanhSachHoSo> ListTraCuuHoSo
        {
            get => _listListTraCuuHoSo;
            set => SetProperty(ref _listListTraCuuHoSo, value);
        }

        /// <summary>
        /// Loads page 1 and sets up infinite scrolling for later pages; PageIndex is captured by
        /// the closure so each load-more asks for the next page.
        /// </summary>
        private async void InitTraCuuVB()
        {
            // Tracks only the first page, separate from the base IsLoading that load-more uses.
            IsLoadingInit_VB = true;
            IsHaveData_VB = true;
            // A local variable captured by the closure, so every new search starts its own counter
            // at 1.
            int PageIndex = 1;
            ListTraCuuVanBan = new InfiniteScrollCollection<VanBanDen_Result>()
            {
                OnLoadMore = async () =>
                {
                    IsLoading = true;
                    // Pre-increment: the first load-more requests page 2 since page 1 came from
                    // the initial call.
                    var items = await App.QLVanBanDb.TimKiemVanBan(KeywordSearch_VB, LoaiType, ++PageIndex);
                    // A null response stops paging and returns an empty list, so nothing is added
                    // to the collection.
                    if (items == null)
                    {
                        IsPhanTrangVB = false;
                        IsLoading = false;
                        return new List<VanBanDen_Result>();
                    }
                    foreach (var item in items)
                    {
                        // Every item gets a new list, even without attachments, so bindings see an
                        // empty list instead of null.
                        item.Lst_FileDinhKem = new List<FileDinhKem>();

                        if (!String.IsNullOrEmpty(item.TenTinhTrang))
                        {
                            // Both break tags become spaces, e.g. "A<br/>B" becomes "A B".
                            item.TenTinhTrang = item.TenTinhTrang.Replace("<br/>", " ");
                            item.TenTinhTrang = item.TenTinhTrang.Replace("</br>", " ");
                        }
                        if (!String.IsNullOrEmpty(item.SoPhatHanhDayDu))
                        {
                            item.SoPhatHanhDayDu = item.SoPhatHanhDayDu.Replace("<br/>", " ");
                            item.SoPhatHanhDayDu = item.SoPhatHanhDayDu.Replace("</br>", " ");
                        }

                        if (!String.IsNullOrEmpty(item.TepDinhKems))
                        {
                            // Attachments come as entries separated by '☺', each "id|name", e.g.
                            // "12|a.pdf☺13|b.pdf" gives two files; entries without '|' are
                            // skipped.
                            string[] arrTep = item.TepDinhKems.Split('☺');
                            if (arrTep.Length >= 1)
                            {
                                foreach (var tepdk in arrTep)
                                {
                                    if (!String.IsNullOrEmpty(tepdk))
                                    {
                                        var _dataFile = tepdk.Split('|');
                                        // Only the first two parts are used, so "5|a|b" gives id 5
                                        // and the name "a".
                                        if (_dataFile != null && _dataFile.Length > 1)
                                        {
                                            // int.Parse throws on a non-numeric id, which ends
                                            // this load-more call.
                                            item.Lst_FileDinhKem.Add(new FileDinhKem()
                                            {
                                                FileEntryId = int.Parse(_dataFile[0] ?? "0"),
                                                TenFile = _dataFile[1]
                                            });
                                        }
                                    }

                                }
                            }

                        }
                    }
                    // More pages are assumed while a page returns at least 10 items.
                    IsPhanTrangVB = items.Count >= 10;
                    // Cleared only on the success path and the null path above; a thrown exception
                    // leaves it set.
                    IsLoading = false;
                    return items;
                },
                OnCanLoadMore = () =>
                {
                    return IsPhanTrangVB;
                },
            };
            // Snapshot of the collection just created, compared after the await to detect a newer
            // search.
            var list = ListTraCuuVanBan;
            // Requests page 1 with the stored keyword and the current LoaiType.
            var _listLinhVuc = await App.QLVanBanDb.TimKiemVanBan(KeywordSearch_VB, LoaiType, PageIndex);
            // A newer search replaced the collection, so this stale page is dropped and that
            // search owns the loading flags.
            if (list != ListTraCuuVanBan) return;

            if (_listLinhVuc != null)
            {
                foreach (var item in _listLinhVuc)
                {
                    // Initialised here too, so every first-page item has a non-null attachment
                    // list.
                    item.Lst_FileDinhKem = new List<FileDinhKem>();
                    // Unlike load-more, the HTML break cleanup here runs only when the item has
                    // attachments.
                    if (!String.IsNullOrEmpty(item.TepDinhKems))
                    {
                        string[] arrTep = item.TepDinhKems.Split('☺');
                        if (!String.IsNullOrEmpty(item.TenTinhTrang))
                        {
                            item.TenTinhTrang = item.TenTinhTrang.Replace("<br/>", " ");
                            item.TenTinhTrang = item.TenTinhTrang.Replace("</br>", " ");
                        }
                        if (!String.IsNullOrEmpty(item.SoPhatHanhDayDu))
                        {
                            item.SoPhatHanhDayDu = item.SoPhatHanhDayDu.Replace("<br/>", " ");
                            item.SoPhatHanhDayDu = item.SoPhatHanhDayDu.Replace("</br>", " ");
                        }
                        if (arrTep.Length >= 1)
                        {
                            foreach (var tepdk in arrTep)
                            {
                                if (!String.IsNullOrEmpty(tepdk))
                                {
                                    var _dataFile = tepdk.Split('|');
                                    if (_dataFile != null && _dataFile.Length > 1)
                                    {
                                        item.Lst_FileDinhKem.Add(new FileDinhKem()
                                        {
                                            FileEntryId = int.Parse(_dataFile[0] ?? "0"),
                                            TenFile = _dataFile[1]
                                        });
                                    }
                                }

                            }
                        }

                    }
                }
                // Added to the fresh collection, which was empty until now.
                ListTraCuuVanBan.AddRange(_listLinhVuc);
            }

            // A first page under 10 items turns off load-more; an empty result also shows the
            // no-data state.
            IsPhanTrangVB = ListTraCuuVanBan.Count < 10 ? false : true;
            // Any item on the first page hides the no-data state.
            IsHaveData_VB = ListTraCuuVanBan.Count > 0 ? true : false;
            // Not cleared on the stale-result return above, because the newer search resets it
            // itself.
            IsLoadingInit_VB = false;
        }
        /// <summary>
        /// Same pattern for case files, 20 per page, but paging state is kept in the base
        /// IsPhanTrang rather than its own flag.
        /// </summary>
        private async void InitTraCuuHS()
        {
            // Same reset as for documents: the loading indicator is on and the no-data state is
            // hidden.
            IsLoadingInit_HS = true;
            IsHaveData_HS = true;
            // A separate counter from the document search, captured in the same way by its
            // closure.
            int PageIndex = 1;
            ListTraCuuHoSo = new InfiniteScrollCollection<DanhSachHoSo>()
            {
                OnLoadMore = async () =>
                {
                    IsLoading = true;
                    // The page number and page size are sent as strings, and the results are used
                    // as returned, with no attachment parsing.
                    var items = await DashBoardMainDb.TimKiemHoSo(KeywordSearch_HS, (++PageIndex).ToString(), "20");
                    // Threshold is 10 while the page size requested is 20, so a page of 10 to 19
                    // items still allows another load.
                    IsPhanTrang = items?.Count >= 10;
                    IsLoading = false;
                    return items;
                },
                OnCanLoadMore = () =>
                {
                    // Reads the base-class flag, which this method writes both after page 1 and
                    // after each later page.
                    return IsPhanTrang;
                },
            };
            // The same stale-result guard as in InitTraCuuVB.
            var list = ListTraCuuHoSo;
            var _listLinhVuc = await DashBoardMainDb.TimKiemHoSo(KeywordSearch_HS, PageIndex.ToString(), "20");
            // Exits without touching the flags, since the newer search sets them.
            if (list != ListTraCuuHoSo) return;

            if (_listLinhVuc != null)
            {
                // A null first page adds nothing, and the count checks below then report no data.
                ListTraCuuHoSo.AddRange(_listLinhVuc);
            }

            // IsPhanTrang belongs to the base class, so this flag is shared with anything else
            // there that uses it.
            IsPhanTrang = ListTraCuuHoSo.Count < 10 ? false : true;
            // At least one case file hides the no-data state.
            IsHaveData_HS = ListTraCuuHoSo.Count > 0 ? true : false;
            IsLoadingInit_HS = false;
        }

        /// <summary>
        /// "I" is the default type sent with document searches; RadioCommnad replaces it.
        /// </summary>
        private string _loaiType = "I";
        /// <summary>
        /// Read on every document request, so changing the radio choice between pages changes the
        /// type for later pages of the same search.
        /// </summary>
        public string LoaiType { get => _loaiType; set => SetProperty(ref _loaiType, value); }
      
        public Command RadioCommnad => new Command<string>((type) =>
        {
            // Only stores the choice; no search runs until SearchCommand executes again.
            LoaiType = type;
        });
        /// <summary>
        /// Đi đến  chi tiết văn bản
        /// </summary>
        public Command GoChiTiet => new Command<VanBanDen_Result>(async (item) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            NavigationParameters param = new NavigationParameters();
            // The document id is sent as a string under "VanBanDenId".
            param.Add("VanBanDenId", item.VanBanId.ToString());

            await NavigationService.NavigateToAsync(typeof(ChiTietVBDViewModel), param);
            // Cleared after the detail page navigation returns.
            IsBusy = false;
        });

        public Command GoChat => new Command<VanBanDen_Result>(async (obj) =>
        {

            // Loading is shown only after the IsBusy check passes.

            try
            {
                if (IsBusy) return;
                IsBusy = true;
                // Shown only after IsBusy is claimed and hidden on every branch below, including
                // the catch.
                App._common.ShowLoading("Đang vào nhóm...");
                // The document id serves as the group flag id and as FlagIDGroup in the data
                // passed to the chat page.
                long chidaiID = obj.VanBanId;
                // Finds or creates the work chat group tied to this document; "18" is passed
                // unchanged to CheckGroupCongViec.
                var resultDL = await ChatsDb.CheckGroupCongViec(obj.NoiDungTrichYeu, "18", chidaiID, App._appSetting.UserID, App._appSetting.DonViID);
                // A null result means no group was found or created, so loading is hidden and the
                // user stays on this page.
                if (resultDL != null)
                {
                    //Tạo tham số trả về
                    NavigationParameters param = new NavigationParameters();
                    LichSuModel _LichSuModel = new LichSuModel();
                    _LichSuModel.groupCode = resultDL.groupCode;
                    _LichSuModel.groupId = resultDL.groupId;
                    // The display name is built from the group code, not taken from the group
                    // name.
                    _LichSuModel.FullName = App._common.GetNameGroupCongViec(resultDL.groupCode);
                    _LichSuModel.groupName = resultDL.groupName;
                    _LichSuModel.FlagIDGroup = chidaiID;

                    param.Add("infoGroup", _LichSuModel);
                    // Loading is hidden before navigating so the chat page is not covered by it.
                    App._common.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                }
                else
                {
                    App._common.HideLoading();
                }
                // Reached after navigation or after a null result, so a later tap can run again.
                IsBusy = false;
            }
            catch (Exception)
            {
                App._common.HideLoading();
                // Cleared in the catch as well, so a failure does not block the command for good.
                IsBusy = false;
                Debugger.Break();

            }
        });
        /// <summary>
        /// The getter builds a new Command on each read, just as the expression-bodied commands do.
        /// </summary>
        public Command TapTinDinhKiemvb
        {
            get
            {
                return new Command<FileDinhKem>((obj) =>
                {
                    // Shares the IsBusy guard with the navigation commands, so no file opens while
                    // a navigation is running.
                    if (IsBusy == true) return;
                    IsBusy = true;
                    if (obj != null)
                        _common.OpenFileDocument(obj.TenFile, obj.FileEntryId.ToString(), loai: "QLVB");
                    IsBusy = false;

                });
            }
        }

        #endregion
        #region Constructor
        public TimKiemViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            // The only place _common is assigned, so the attachment and toast commands depend on
            // this injection.
            _common = common;
        }

        #endregion

    }
}
