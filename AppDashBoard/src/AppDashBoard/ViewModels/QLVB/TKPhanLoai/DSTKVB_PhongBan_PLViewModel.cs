/*
 * Shows a paged list of incoming documents for one department and classification code, loaded from
 * App.QLVanBanDb.DS_VanBan_TheoPhongBan_PhanLoai. On a new navigation, OnNavigationAsync reads the
 * code, type and department id and calls InitData. InitData fetches page 1 and builds an
 * InfiniteScrollCollection whose OnLoadMore fetches later pages while IsPhanTrang stays true.
 * TimKiemCommand stores a keyword and restarts from page 1. Row commands open document detail, a
 * work chat group or an attachment, and the copy commands pass TextCopy between a modal, the
 * clipboard, the share sheet and a forward page.
 */
using AppDashBoard.InfiniteScrolling;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.QLVB.TkVanBan;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.QLVB.TKPhanLoai
{
    class DSTKVB_PhongBan_PLViewModel : ViewModelBase
    {
        #region [Datas]
        /// <summary>
        /// Bound list; InitData replaces it with a new collection each time it runs, which also
        /// discards any load-more state of the old one.
        /// </summary>
        private InfiniteScrollCollection<Ds_TK_VBTheoUser> _danhsachChiDao;
        public InfiniteScrollCollection<Ds_TK_VBTheoUser> DanhSachChiDao
        {
            get { return _danhsachChiDao; }
            set { SetProperty(ref _danhsachChiDao, value); }
        }
        /// <summary>
        /// One-based page number sent to the service as a string; InitData resets it to 1 and each
        /// load-more call increments it before fetching.
        /// </summary>
        int PageIndex = 1;
        /// <summary>
        /// Listing type from the navigation parameter; the summary view model in this namespace
        /// sends "DH" or "TH".
        /// </summary>
        private string type;
        private string typeNew;
        private long _phongBanID;
        private string _maPhanLoai;
        #endregion

        #region [Contructor]
        public DSTKVB_PhongBan_PLViewModel(INavigationService navigationService)
           : base(navigationService)
        {

        }
        #endregion
        #region[Navigation]
        /// <summary>
        /// Only a New navigation loads data, so other navigation types leave the current list as it
        /// is.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                _maPhanLoai = (string)parameters["MaPhanLoai"];
                type = (string)parameters["type"];
                // The unboxing cast needs the parameter stored as a long; an int or string value
                // would throw InvalidCastException here.
                _phongBanID = (long)parameters["phongBanID"];
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion
        #region Command

        public Command GoHomeCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // IsBusy ignores repeated taps while a navigation is still awaiting.
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    await NavigationService.NavigateBackToMainPageAsync();
                    IsBusy = false;
                });
            }
        }

        public Command GoChiTiet
        {
            get
            {
                return new Command<Ds_TK_VBTheoUser>(async item =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters par = new NavigationParameters();
                    // The detail page receives the document id as a string.
                    par.Add("VanBanDenId", item.VanBanDenId.ToString());
                    await NavigationService.NavigateToAsync<ChiTietVBDViewModel>(par);
                    IsBusy = false;
                });
            }
        }

        public Command GoChat
        {
            get
            {
                return new Command<Ds_TK_VBTheoUser>(async obj =>
                {
                    try
                    {
                        if (IsBusy)
                            return;
                        IsBusy = true;
                        // The loading overlay is shown only after the IsBusy check.
                        App._common.ShowLoading("Đang vào nhóm...");
                        long chidaiID = obj.VanBanDenId;
                        // Looks up the work chat group for this document using its TrichYeu, its
                        // VanBanDenId and the current user and unit; a null result means the page
                        // stays and only the overlay is hidden.
                        resultDanhSachNhom kq = await DataGetOnService.ChatsDb.CheckGroupCongViec(obj.TrichYeu, "18", chidaiID, App._appSetting.UserID, App._appSetting.DonViID);
                        if (kq != null)
                        {
                            NavigationParameters para = new NavigationParameters();

                            LichSuModel LichSu = new LichSuModel();
                            LichSu.groupCode = kq.groupCode;
                            LichSu.groupId = kq.groupId;
                            LichSu.FullName = App._common.GetNameGroupCongViec(kq.groupCode);
                            LichSu.groupName = kq.groupName;
                            // The group entry keeps the document id so the chat page can relate
                            // back to it.
                            LichSu.FlagIDGroup = chidaiID;
                            para.Add("infoGroup", LichSu);
                            // The overlay is hidden before navigating so it does not stay over the
                            // chat page.
                            App._common.HideLoading();
                            await NavigationService.NavigateToAsync<ChatCongViecViewModel>(para);
                        }
                        else
                        {
                            App._common.HideLoading();
                        }
                        IsBusy = false;

                    }
                    catch (Exception e)
                    {
                        // Clearing IsBusy here keeps later taps working after a failed lookup;
                        // Debugger.Break only stops when a debugger is attached.
                        App._common.HideLoading();
                        IsBusy = false;
                        Debugger.Break();
                    }
                });
            }
        }

        public Command TapTinDinhKiem
        {
            get
            {
                return new Command<FileDinhKem>(obj =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // A null attachment opens nothing, but IsBusy is still cleared below.
                    if (obj != null)
                    {
                        // Opens the file by name, entry id and type under the "VanBanDen"
                        // category, passing false as the last argument.
                        App._common.OpenFileDocument(obj.TenFile, obj.FileEntryId.ToString(), obj.Type.ToString(), "VanBanDen", false);
                    }
                    IsBusy = false;
                });
            }
        }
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
            get { return _isOption; }
            set { SetProperty(ref _isOption, value); }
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
                return new Command<string>((item) =>
                {
                    // TextCopy is set before the modal opens because the copy, share and forward
                    // commands all read it.
                    TextCopy = item;
                    IsModalCopy = true;
                });
            }
        }

        public Command ClickCopyText
        {
            get
            {
                // The command parameter is ignored; the text comes from TextCopy.
                return new Command((lbUser) =>
                {
                    IsModalCopy = false;
                    Plugin.Clipboard.CrossClipboard.Current.SetText(TextCopy);
                    App._common.Toast("Đã sao chép", 3000, 3, "");
                });
            }
        }

        public Command ShareApp
        {
            get
            {
                return new Command(async () =>
                {
                    // Closes the modal before the system share sheet appears.
                    IsModalCopy = false;
                    await Share.RequestAsync(new ShareTextRequest
                    {
                        Title = "Chia sẻ tin nhắn",
                        Text = TextCopy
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
                        var myparam = new NavigationParameters();
                        // Forwards TextCopy as "myUrl" together with "img" set to "0".
                        myparam.Add("myUrl", TextCopy);
                        myparam.Add("img", "0");
                        await NavigationService.NavigateToAsync<ChatSharedImageViewModel>(myparam);
                        // The modal closes only after the forward page navigation returns.
                        IsModalCopy = false;
                        IsBusy = false;
                    }
                });
            }
        }
        private string KeyWork { get; set; }
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>(value =>
                {
                    // A new keyword restarts from page 1 in a new collection; before any search
                    // KeyWork is null.
                    KeyWork = value;
                    InitData();
                });
            }
        }

        #endregion

        #region [ Get Data ]\

        /// <summary>
        /// async void, so callers cannot await it; all its errors are caught inside.
        /// </summary>
        async void InitData()
        {
            try
            {
                PageIndex = 1;
                IsLoadingInit = true;
                IsHaveData = true;
                // The local reference is kept so the check after the first fetch can tell whether
                // a newer InitData call replaced the list.
                var danhSach = DanhSachChiDao = new InfiniteScrollCollection<Ds_TK_VBTheoUser>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        // Incremented before the fetch, so the first load-more after page 1
                        // requests page 2.
                        PageIndex++;
                        var mylist = await App.QLVanBanDb.DS_VanBan_TheoPhongBan_PhanLoai(_maPhanLoai, type, KeyWork, _phongBanID.ToString(), PageIndex.ToString());
                        // A null page result ends paging and adds no rows.
                        if (mylist == null)
                        {
                            IsPhanTrang = false;
                            IsLoading = false;
                            return new List<Ds_TK_VBTheoUser>();
                        }
                        foreach (var item in mylist)
                        {
                            // IsShow is true only for a non-empty attachment list; a null list
                            // compares as false.
                            item.IsShow = item.FileDinhKem?.Count > 0 ? true : false;
                        }
                        // Any page of at least 10 rows is treated as full and allows another load;
                        // for example, 7 rows stop paging.
                        IsPhanTrang = mylist?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return mylist;
                    },
                    OnCanLoadMore = () =>
                    {
                        // The collection asks this before each load, so paging stops once
                        // IsPhanTrang is false.
                        return IsPhanTrang;
                    }
                };
                // First page request with PageIndex 1.
                var data = await App.QLVanBanDb.DS_VanBan_TheoPhongBan_PhanLoai(_maPhanLoai, type, KeyWork, _phongBanID.ToString(), PageIndex.ToString());
                // If a search started another InitData during the await, this stale result is
                // dropped and that call handles IsLoadingInit.
                if (danhSach != DanhSachChiDao) return;
                // On a null result IsHaveData stays true and no rows are added.
                if (data != null)
                {
                    foreach (var item in data)
                    {
                        item.IsShow = item.FileDinhKem?.Count > 0 ? true : false;
                    }
                    danhSach.AddRange(data);
                    IsPhanTrang = data?.Count >= 10 ? true : false;
                    // IsHaveData becomes false only when the service returns an empty list.
                    IsHaveData = data?.Count > 0 ? true : false;
                }
                // Cleared on every path that reaches here, including a null result.
                IsLoadingInit = false;
            }
            catch (Exception e)
            {
                // IsLoadingInit is reset here so the page does not stay in its loading state after
                // an exception.
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        #endregion
    }
}
