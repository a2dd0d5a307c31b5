/*
 * Shows a paged, filterable list of `LstVanBanModel` rows and the per-row actions on them. The
 * first navigation reads the filter values from the navigation parameters and calls `InitData`.
 * `InitData` replaces `DanhSachVanBan` with a new infinite-scroll collection and loads the first
 * page. The collection's `OnLoadMore` fetches each following page with the same filters and the
 * shared `PageIndex`. Every fetched row is prepared the same way: its `method` is set, `<br/>`
 * tags in `TrangThai` are replaced by spaces, and its attachment string is split into
 * `Lst_FileDinhKem`. `ClickModule` changes `_loaixuly` and reloads from page 1. The row commands
 * navigate to processing, forwarding, chat and detail pages with ids taken from the row. The copy
 * popup region repeats the one used on the detail screen.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.ButPhe;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.Dashboard.ButPhe;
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

namespace AppDashBoard.ViewModels.Dashboard.VanBan
{
    public class DanhSachVanBanViewModel : ViewModelBase
    {
        #region khai báo
        /// <summary>
        /// Created in the constructor; every page fetch and no other call in this class goes
        /// through it.
        /// </summary>
        private QuanLyVanBanDb quanLyVanBanDb;
        private ICommon _common;
        private IAppSettings _appSettings;
        /// <summary>
        /// Sent as the first argument of every page fetch and changed by `ClickModule`; the value
        /// "4" makes `goChuyenVanBan` pass `IsXuLy` true.
        /// </summary>
        private string _loaixuly = "1";
        private InfiniteScrollCollection<LstVanBanModel> _danhSachVanBan;
        /// <summary>
        /// Filled from the navigation parameters and passed unchanged to every page fetch.
        /// `LoaiVanBan` also decides `IsPhuluc`, `isVanBanDi`, the chat id and the detail page
        /// used.
        /// </summary>
        public string phongBanID, nguoiXuLyID, trangThai, LoaiVanBan;
        private bool isCheckClickTong;
        /// <summary>
        /// Read from the "XuLyID" navigation parameter by an int cast and passed as the last
        /// argument of every fetch.
        /// </summary>
        private int _xuLyID;
        public InfiniteScrollCollection<LstVanBanModel> DanhSachVanBan { get => _danhSachVanBan; set => SetProperty(ref _danhSachVanBan, value); }
        /// <summary>
        /// Starts at 1. It is increased before each extra page is fetched and reset to 1 by
        /// `ClickModule`, so the first page of a fresh load always uses 1.
        /// </summary>
        private int PageIndex = 1;

        /// <summary>
        /// `OnNavigationAsync` sets it false for "VanBanDen" or "VanBanDi" and true for any other
        /// value, null included, but only when "PhongBanID" is among the parameters.
        /// </summary>
        private bool _IsPhuluc = true;
        public bool IsPhuluc { get => _IsPhuluc; set => SetProperty(ref _IsPhuluc, value); }

        /// <summary>
        /// `InitData` sets it to true when `LoaiVanBan` is "VanBanDi"; no shown code sets it back
        /// to false.
        /// </summary>
        private bool _isVanBanDi;
        public bool isVanBanDi { get => _isVanBanDi; set => SetProperty(ref _isVanBanDi, value); }

        #endregion
        #region command

        /// <summary>
        /// Switches the list type and restarts paging. `InitData` is async void and not awaited, so
        /// `IsBusy` is cleared as soon as the load starts, not when it ends.
        /// </summary>
        public Command ClickModule => new Command<string>((value) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            _loaixuly = value;
            PageIndex = 1;
            InitData();

            IsBusy = false;
        });

        public Command goXuLyKetThuc => new Command<LstVanBanModel>(async (joObject) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            var parameter = new NavigationParameters();
            // Sent as a string, because `XuLyVanBanViewModel` reads this parameter with a direct
            // string cast.
            parameter.Add("QuaTrinhID", joObject.QuaTrinhID.ToString());
            await this.NavigationService.NavigateToAsync<XuLyVanBanViewModel>(parameter);
            IsBusy = false;
        });

        public ICommand TapTinDinhKiem => new Command<FileDinhKem>((obj) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            if (obj != null)
            {
                // Opens the tapped attachment by file name and id under the "QLVB" tag; a null
                // attachment is ignored but still toggles `IsBusy`.
                _common.OpenFileDocument(obj.TenFile, obj.FileEntryId.ToString(), "", "QLVB", false);
            }

            IsBusy = false;
        });

        /// <summary>
        /// Command cho xử lý văn bản
        /// </summary>
        public Command goNhapNoiDungXL => new Command<LstVanBanModel>(async (joObject) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            // The ids are passed as stored on the row; `nhapNoiDungXuLyViewModel` takes them only
            // when both keys are present and converts each with `ToString`.
            var parameter = new NavigationParameters();
            parameter.Add("VanBanID", joObject.VanBanID);
            parameter.Add("VanBanDenID", joObject.VanBanDenID);
            await this.NavigationService.NavigateToAsync<nhapNoiDungXuLyViewModel>(parameter);
            IsBusy = false;
        });

        /// <summary>
        /// Command cho chuyển văn bản
        /// </summary>
        public Command goChuyenVanBan => new Command<LstVanBanModel>(async (joObject) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            var parameter = new NavigationParameters();
            parameter.Add("ButPheVanBanID", joObject.VanBanID);
            parameter.Add("QuaTrinhID", joObject.QuaTrinhID);
            // `IsXuLy` is true only when the list was loaded with `_loaixuly` "4". Every other
            // module value sends false.
            if(_loaixuly == "4")
            {
                parameter.Add("IsXuLy", true);
            }else
            {
                parameter.Add("IsXuLy", false);
            }
            await this.NavigationService.NavigateToAsync<ButPheVanBanViewModel>(parameter);
            IsBusy = false;
        });

        /// <summary>
        /// Command chat
        /// </summary>
        public Command GoChat => new Command<LstVanBanModel>(async (joObject) =>
        {
            try
                {
                // The busy check sits inside the try, so an early return here leaves `IsBusy` and
                // the loading dialog unchanged.
                if (IsBusy)
                    return;

                IsBusy = true;
                // The loading dialog is shown only after the busy check passes.
                _common.ShowLoading("Đang vào nhóm...");
                
                long ID = 0;
	            // The group id is the incoming-document id unless the list was opened as
	            // "VanBanDi", in which case the outgoing id is used.
	            if(LoaiVanBan != "VanBanDi")
	            {
		            ID = joObject.VanBanDenID;
	            }else
	            {
		            ID = joObject.VanBanDiID;
	            }
                // The type code depends only on the row: "4" when `VanBanDenID` is above 0,
                // otherwise "5". For example, a row with `VanBanDenID` 0 sends "5" together with
                // the ID chosen above.
                var result = await ChatsDb.CheckGroupCongViec(joObject.TrichYeu, (joObject.VanBanDenID > 0) ? "4" : "5", ID, App._appSetting.UserID, App._appSetting.DonViID);

                    if (result != null)
                    {
                        var parameters = new NavigationParameters();
                        // Builds the group description the chat page expects from the returned
                        // group. `FlagIDGroup` carries the document id chosen above.
                        var infoGroup = new LichSuModel
                        {
                            groupCode = result.groupCode,
                            groupId = result.groupId,
                            FullName = App._common.GetNameGroupCongViec(result.groupCode),
                            groupName = result.groupName,
                            FlagIDGroup = ID
                        };
                        parameters.Add("infoGroup", infoGroup);

                        // The loading dialog is hidden before navigating, so it is not left over
                        // the chat page.
                        this._common.HideLoading();
                        await this.NavigationService.NavigateToAsync<ChatCongViecViewModel>(parameters);
                    }
                    else
                    {
                        // With no group returned, the dialog is hidden and the user stays on the
                        // list.
                        this._common.HideLoading();
                    }

                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    // On any failure the dialog is hidden and `IsBusy` is released, so the row can
                    // be tapped again.
                    _common.HideLoading();
                    IsBusy = false;

                    Debugger.Break();
                }
        }); 

        

        /// <summary>
        /// When `LoaiVanBan` is empty, this opens the direction-detail page with `VanBanDenID` and
        /// a null `QuaTrinhID`. Otherwise it opens the general detail page. For example, a row with
        /// `VanBanDenID` 0 and `VanBanDiID` 57 in a "VanBanDi" list sends `VanBanID` 57 and
        /// `LoaiVanBan` "O".
        /// </summary>
        public ICommand GoChiTiet => new Command<LstVanBanModel>(async (joObject) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            var parameter = new NavigationParameters();
            if (String.IsNullOrEmpty(LoaiVanBan))
            {
                parameter.Add("ButPheVanBanID", joObject.VanBanDenID);
                parameter.Add("QuaTrinhID", null);
                await this.NavigationService.NavigateToAsync<ChiTietVanBan_ChiDaoViewModel>(parameter);
            }
            else
            {
                // A non-zero incoming id takes precedence; the outgoing id is used only when the
                // incoming id is 0.
                parameter.Add("VanBanID", joObject.VanBanDenID != 0 ? joObject.VanBanDenID : joObject.VanBanDiID);
                if (LoaiVanBan == "VanBanDen")
                {
                    // "VanBanDen" maps to "I"; every other non-empty type, not only "VanBanDi",
                    // maps to "O".
                    parameter.Add("LoaiVanBan", "I");
                }
                else
                { 
                    parameter.Add("LoaiVanBan", "O");
                }
                await this.NavigationService.NavigateToAsync<ChiTietVanBanViewModel>(parameter);
            }
            IsBusy = false;
        });

        #endregion

        #region contruction
        /// <summary>
        /// The settings are kept, but none of the shown code reads `_appSettings`; `GoChat` uses
        /// the static `App._appSetting` instead.
        /// </summary>
        public DanhSachVanBanViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            _appSettings = appSettings;
            _common = common;
            _loaixuly = "1";
            quanLyVanBanDb = new QuanLyVanBanDb();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // Filters are read only on first navigation and only when "PhongBanID" is present.
                // Without that key, `InitData` runs with every filter null.
                if (navigationType == NavigationType.New)
                {
                    if (parameters.ContainsKey("PhongBanID"))
                    {
                        phongBanID = parameters["PhongBanID"]?.ToString();
                        nguoiXuLyID = parameters["nguoiXuLyID"]?.ToString();
                        trangThai = parameters["trangThai"]?.ToString();
                        LoaiVanBan = parameters["LoaiVanBan"]?.ToString();
                        // These casts throw if "XuLyID" or "isCheckClickTong" is missing or has
                        // another type. The empty catch then swallows the exception, and
                        // `InitData` below is skipped for that navigation.
                        _xuLyID = (int)parameters["XuLyID"];
                        isCheckClickTong = (bool)parameters["isCheckClickTong"];
                        if (LoaiVanBan == "VanBanDen")
                        {
                            IsPhuluc = false;
                        }
                        else if (LoaiVanBan == "VanBanDi")
                        {
                            IsPhuluc = false;
                        }
                        else
                        {
                            IsPhuluc = true;
                        }
                    }

                    InitData();
                }
            }
            catch (Exception ex) 
            {
 
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion
        #region LoadData
        /// <summary>
        /// A fresh collection replaces the old one on each call, so rows loaded under a previous
        /// module are dropped. Failures are caught here because the method is async void and nobody
        /// awaits it.
        /// </summary>
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                this.IsHaveData = true;

                //Kiểm tra loại văn bản -> nếu là văn bản đi sẽ ko cho xử lý
                if(LoaiVanBan == "VanBanDi")
                {
                    this.isVanBanDi = true;
                }

                this.DanhSachVanBan = new InfiniteScrollCollection<LstVanBanModel>
                {
                    OnLoadMore = async () =>
                    {
                        this.IsLoading = true;

                        // load the next page
                        this.PageIndex++;

                        var result = await quanLyVanBanDb.listVanBanCXL(_loaixuly, LoaiVanBan, phongBanID, nguoiXuLyID, trangThai, this.PageIndex, isCheckClickTong, _xuLyID);

                        // return the items that need to be added
                        if (result?.Count > 0)
                        {
                            foreach (var item in result)
                            {
                                // The row remembers the list type it was loaded under, copied from
                                // `LoaiVanBan`.
                                item.method = LoaiVanBan;
                                item.Lst_FileDinhKem = new List<FileDinhKem>();
                                item.TrangThai = item.TrangThai.Replace("<br/>", " ");
                                item.TrangThai = item.TrangThai.Replace("</br>", " ");

                                //Danh sách đính kèm
                                if (!String.IsNullOrEmpty(item.DanhSachDinhKem))
                                {
                                    // Entries are separated by '☺' and each has the form
                                    // "id|name". For example, "12|a.pdf☺15|b.doc" yields the files
                                    // (12, "a.pdf") and (15, "b.doc"). Empty entries and entries
                                    // without a '|' are skipped. Parts after the second are
                                    // ignored, and a non-numeric id makes `int.Parse` throw.
                                    var ListFile = item.DanhSachDinhKem.Split('☺');
                                    if (ListFile.Length >= 1)
                                    {
                                        foreach (var file in ListFile)
                                        {
                                            if (!String.IsNullOrEmpty(file))
                                            {
                                                var fileParts = file.Split('|');
                                                if (fileParts != null && fileParts.Length > 1)
                                                {
                                                    item.Lst_FileDinhKem.Add(new FileDinhKem()
                                                    {
                                                        FileEntryId = int.Parse(fileParts[0] ?? "0"),
                                                        TenFile = fileParts[1]
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (!String.IsNullOrEmpty(item.DinhKem))
                                {
                                    var ListFile = item.DinhKem.Split('☺');
                                    if (ListFile.Length >= 1)
                                    {
                                        foreach (var file in ListFile)
                                        {
                                            if (!String.IsNullOrEmpty(file))
                                            {
                                                var fileParts = file.Split('|');
                                                if (fileParts != null && fileParts.Length > 1)
                                                {
                                                    item.Lst_FileDinhKem.Add(new FileDinhKem()
                                                    {
                                                        FileEntryId = int.Parse(fileParts[0] ?? "0"),
                                                        TenFile = fileParts[1]
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // A page of at least 10 rows allows another load; a shorter or null page
                        // stops paging through `OnCanLoadMore`.
                        this.IsPhanTrang = result?.Count >= 10 ? true : false;
                        this.IsLoading = false;
                        return result;
                    },
                    OnCanLoadMore = () =>
                    {
                        // The scroll collection asks this before calling `OnLoadMore`; the flag is
                        // refreshed by each fetch.
                        return this.IsPhanTrang;
                    }
                };

                // The first page uses the current `PageIndex`, which is 1 on first navigation and
                // after `ClickModule`.
                var firstPage = await quanLyVanBanDb.listVanBanCXL(_loaixuly, LoaiVanBan, phongBanID, nguoiXuLyID, trangThai, this.PageIndex, isCheckClickTong, _xuLyID);
                // If the result is null, loading ends and the list is shown as having no data.
                if (firstPage != null)
                {
                    // Each first-page row gets the same preparation as the rows from later pages
                    // in `OnLoadMore`.
                    foreach (var item in firstPage)
                    {
                        item.method = LoaiVanBan;
                        item.Lst_FileDinhKem = new List<FileDinhKem>();
                        item.TrangThai = item.TrangThai.Replace("<br/>", " ");
                        item.TrangThai = item.TrangThai.Replace("</br>", " ");

                        if (!String.IsNullOrEmpty(item.DanhSachDinhKem))
                        {
                            var ListFile = item.DanhSachDinhKem.Split('☺');
                            if (ListFile.Length >= 1)
                            {
                                foreach (var file in ListFile)
                                {
                                    if (!String.IsNullOrEmpty(file))
                                    {
                                        var fileParts = file.Split('|');
                                        if (fileParts != null && fileParts.Length > 1)
                                        {
                                            item.Lst_FileDinhKem.Add(new FileDinhKem()
                                            {
                                                FileEntryId = int.Parse(fileParts[0] ?? "0"),
                                                TenFile = fileParts[1]
                                            });
                                        }
                                    }
                                }
                            }
                        }
                        else if (!String.IsNullOrEmpty(item.DinhKem))
                        {
                            var ListFile = item.DinhKem.Split('☺');
                            if (ListFile.Length >= 1)
                            {
                                foreach (var file in ListFile)
                                {
                                    if (!String.IsNullOrEmpty(file))
                                    {
                                        var fileParts = file.Split('|');
                                        if (fileParts != null && fileParts.Length > 1)
                                        {
                                            item.Lst_FileDinhKem.Add(new FileDinhKem()
                                            {
                                                FileEntryId = int.Parse(fileParts[0] ?? "0"),
                                                TenFile = fileParts[1]
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Rows are added only after all of them are prepared, so the list never shows
                    // unparsed attachments.
                    DanhSachVanBan.AddRange(firstPage);
                    this.IsPhanTrang = firstPage?.Count >= 10 ? true : false;
                    // An empty first page shows the no-data state while the collection stays in
                    // place.
                    this.IsHaveData = firstPage?.Count > 0 ? true : false;
                    IsLoadingInit = false;
                }
                else
                {
                    this.IsHaveData = false;
                    IsLoadingInit = false;
                }
            }
            catch (Exception ex)
            {
                // `IsHaveData` keeps the true set at the start, so a failed load hides the spinner
                // without switching to the empty state.
                IsLoadingInit = false;
                Debugger.Break();

            }
        }

        #endregion

        #region
        /// <summary>
        /// Same popup state as on the detail screen. `ClickOpenModalCopy` fills `TextCopy`, which
        /// the copy and share commands then read.
        /// </summary>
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
        public Command ClickOpenModalCopy => new Command<string>((item) =>
        {
            TextCopy = item;
            IsModalCopy = true;
        });
        /// <summary>
        /// Runs synchronously despite the async lambda: the popup closes, the text goes to the
        /// clipboard and a three-second toast is shown.
        /// </summary>
        public Command ClickCopyText => new Command(async () =>
        {
            IsModalCopy = false;
            CrossClipboard.Current.SetText(TextCopy);

            _common.Toast("Đã sao chép", 3000, 3);
        });

        /// <summary>
        /// Closes the popup, then opens the system share sheet with the stored text.
        /// </summary>
        public Command ShareApp => new Command(async () =>
        {
            IsModalCopy = false;

            await Share.RequestAsync(new ShareTextRequest
            {
                Text = TextCopy,
                Title = "Chia sẻ tin nhắn"
            });
        });
        #endregion
    }
}
