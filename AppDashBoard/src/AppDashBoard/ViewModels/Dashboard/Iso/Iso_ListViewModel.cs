/*
 * Lists records for one procedure, field, status type and search text, ten at a time with infinite
 * scrolling, and links each record to its detail page or its work chat group. Navigation
 * parameters fill thutucID, linhvucID and type, and every load sends these with keySearch and
 * PageIndex to the same service call. InitData builds a fresh collection whose OnLoadMore callback
 * fetches later pages while IsPhanTrang, updated after each page, allows it. A new search rebuilds
 * the collection, and an answer that arrives for a collection already replaced is dropped. The
 * copy, share and forward sheet works through TextCopy and IsModalCopy.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.Views.Chats;
using AppDashBoard.Views.Dashboard;
using CarouselView.FormsPlugin.Abstractions;
using Microsoft.AspNet.SignalR.Client.Http;

using NugetNavigation;
using PanCardView.EventArgs;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Clipboard;

namespace AppDashBoard.ViewModels.Dashboard.Iso
{
    class Iso_ListViewModel : ViewModelBase
    {
        private InfiniteScrollCollection<DanhSachHoSo> _danhsachIso;
        public InfiniteScrollCollection<DanhSachHoSo> DanhSachIso
        {
            get => _danhsachIso;
            set => SetProperty(ref _danhsachIso, value);
        }
        private ICommon _common = App._common;
        public IAppSettings _appSetting = App._appSetting;
        public Iso_ListViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                // These are read only on forward navigation. A missing key yields null, which is
                // passed to the service unchanged. type carries the "CH" or "QH" sent by the
                // per-field list.
                thutucID = parameters["thuTucHanhChinhID"]?.ToString();
                linhvucID = parameters["linhVucID"]?.ToString();
                type = parameters["type"]?.ToString();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        string thutucID;
        /// <summary>
        /// The field id that the reminder page sends; the per-field page sends none (null).
        /// </summary>
        string linhvucID;
        string type;

        public ICommand GoHomeCommand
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


        public ICommand GoChiTiet
        {
            get
            {
                // Passes the record's hoSoMotCuaId as "IsoID", the key Iso_DetailViewModel reads
                // to load the record.
                return new Command<DanhSachHoSo>(async (item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var request = new NavigationParameters();
                    request.Add("IsoID", item.hoSoMotCuaId);
                    await NavigationService.NavigateToAsync(typeof(Iso_DetailViewModel), request);
                    IsBusy = false;
                });
            }
        }
        public Command GoChat
        {
            get
            {
                return new Command<DanhSachHoSo>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        _common.ShowLoading("Đang vào nhóm...");
                        // Asks the chat service for the work group tied to this record, titled
                        // from its receipt number and record type. A null answer only hides the
                        // loader and stays on this page.
                        var rs = await ChatsDb.CheckGroupCongViec($"Hồ sơ: {obj.soBienNhan}, về việc {obj.tenLoaiHoSo}", "3", obj.hoSoMotCuaId, _appSetting.UserID, _appSetting.DonViID);
                        if (rs != null)
                        {
                            var parameters = new NavigationParameters();
                            // FlagIDGroup carries the record id, and FullName is derived from the
                            // returned group code. The loader is hidden before navigation starts.
                            LichSuModel infoG = new LichSuModel
                            {
                                groupCode = rs.groupCode,
                                groupId = rs.groupId,
                                FullName = App._common.GetNameGroupCongViec(rs.groupCode),
                                groupName = rs.groupName,
                                FlagIDGroup = obj.hoSoMotCuaId
                            };
                            parameters.Add("infoGroup", infoG);
                            _common.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parameters);
                        }
                        else
                        {

                            _common.HideLoading();
                        }

                        // The exception path hides the loader and also resets IsBusy.
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        _common.HideLoading();
                        IsBusy = false;
                    }
                });

            }
        }
        public ICommand TimKiemCommand
        {
            get
            {
                // Not guarded by IsBusy. Each search restarts from page 1 with the new text, and
                // the collection check in InitData keeps an older answer from being appended.
                return new Command<string>((value) =>
                {
                    keySearch = value;
                    InitData();
                });
            }
        }
        /// <summary>
        /// Sent with every page request, so later pages follow the same search text as the first.
        /// </summary>
        string keySearch = "";
        /// <summary>
        /// Page number sent to the service. InitData resets it to 1, and OnLoadMore increments it
        /// before each request.
        /// </summary>
        int PageIndex = 1;
        private string KeyWork { get; set; }

        #region Model Iso_ListViewModel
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

        public Xamarin.Forms.Command ClickCloseModalCopy
        {
            get => new Xamarin.Forms.Command(() =>
            {
                IsModalCopy = false;
            });

        }

        public Xamarin.Forms.Command ClickOpenModalCopy
        {
            get => new Xamarin.Forms.Command<string>((item) =>
            {
                TextCopy = item;
                IsModalCopy = true;
            });
        }

        public Xamarin.Forms.Command ClickCopyText
        {
            get => new Xamarin.Forms.Command(async () =>
            {
                IsModalCopy = false;
                // Copies the text stored by ClickOpenModalCopy after hiding the modal, then
                // confirms with a toast.
                CrossClipboard.Current.SetText(TextCopy);
                _common.Toast("Đã sao chép", 3000, 3);
            });

        }

        public Xamarin.Forms.Command ShareApp
        {
            get => new Xamarin.Forms.Command(async () =>
            {
                IsModalCopy = false;
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = TextCopy,
                    Title = "Chia sẻ tin nhắn"
                });
            });

        }

        public Xamarin.Forms.Command ClickChuyenTiep
        {
            get => new Xamarin.Forms.Command(async () =>
            {
                if (!IsBusy)
                {
                    IsBusy = true;
                    var data = new NugetNavigation.NavigationParameters();
                    // The stored text is sent as "myUrl" with "img" set to "0". The modal closes
                    // after navigation returns, and IsBusy blocks a double push.
                    data.Add("myUrl", TextCopy);
                    data.Add("img", "0");
                    await NavigationService.NavigateToAsync(typeof(AppDashBoard.ViewModels.Chats.ChatSharedImageViewModel), data);
                    IsModalCopy = false;
                    IsBusy = false;
                }
            });

        }
        #endregion
        private async void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                // Reset before the new collection is built, so scrolling continues from page 2 of
                // the current search.
                PageIndex = 1;
                DanhSachIso = new InfiniteScrollCollection<DanhSachHoSo>
                {
                    OnLoadMore = async () =>
                    {
                        // Runs each time the collection asks for more. PageIndex advances before
                        // the request, so the first call asks for page 2.
                        IsLoading = true;
                        PageIndex++;
                        var lst = await DashBoardMainDb.ThongKeHoSoISO_DanhSach(thutucID, type, keySearch, PageIndex.ToString(), "10", linhvucID);
                        if (lst != null)
                        {
                            // A full page means more may follow. For example, 10 rows keeps paging
                            // on, while 4 rows turns it off and OnCanLoadMore then stops further
                            // calls.
                            IsPhanTrang = lst?.Count >= 10 ? true : false;
                            IsLoading = false;
                            return lst;
                        }
                        else
                        {
                            // A null page also ends paging.
                            IsPhanTrang = false;
                            IsLoading = false;
                            return null;
                        }
                    },
                    OnCanLoadMore = () => { return IsPhanTrang; }
                };
                // Remembers this call's collection. If TimKiemCommand starts another InitData
                // while this first page is awaited, DanhSachIso is replaced, and this answer
                // returns here without touching the newer list or its flags.
                var list = DanhSachIso;
                var rs = await DashBoardMainDb.ThongKeHoSoISO_DanhSach(thutucID, type, keySearch, PageIndex.ToString(), "10", linhvucID);
                if (list != DanhSachIso) return;
                if (rs?.Count > 0)
                {
                    DanhSachIso.AddRange(rs);
                }
                // The paging and data flags follow the first page alone, and a null answer counts
                // as no rows.
                IsPhanTrang = rs?.Count >= 10 ? true : false;
                IsHaveData = rs?.Count > 0 ? true : false;



                IsLoadingInit = false;

            }
            catch (Exception)
            {
                // On error paging is switched off, so OnCanLoadMore requests no further pages.
                IsPhanTrang = false;
                IsHaveData = false;
                IsLoadingInit = false;
            }

        }
    }
}
