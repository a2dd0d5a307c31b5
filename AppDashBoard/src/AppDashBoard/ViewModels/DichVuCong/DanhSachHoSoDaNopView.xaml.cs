/*
 * Shows one paged list of DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV rows for the current user and unit,
 * optionally filtered by a keyword. InitData builds a new InfiniteScrollCollection, publishes it
 * and fetches page 1 from DashBoardMainDb, and its OnLoadMore fetches later pages with the same
 * keyword. TimKiemCommand calls InitData again with new text. OpenFile sends a file string to the
 * media modal, and the inherited IsLoadingInit, IsHaveData, IsLoading and IsPhanTrang flags carry
 * load state to the view.
 */
namespace AppDashBoard.ViewModels.DichVuCong
{
    using AppDashBoard.ViewModels.Modal;
    using AppDashBoard.InfiniteScrolling;
    using AppDashBoard.Models;
    using NugetNavigation;
    using NugetNavigation.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Xamarin.Forms;
    using AppDashBoard.Commons;
    using AppDashBoard.DataGetOnService;

    class DanhSachHoSoDaNopViewModel : ViewModelBase
    {
        ICommon _common;

        private int userID, donViID;
        private int PageSize = 10;
        public DanhSachHoSoDaNopViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings)
            : base(navigationService)
        {
            this.userID = appSettings.UserID;
            this.donViID = appSettings.DonViID;
            _common = common;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Loading happens only on a New navigation, and the first load passes a null keyword.
            if (navigationType == NavigationType.New)
            {
                InitData(null);
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region Properties

        private InfiniteScrollCollection<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result> _dVC_ChuDauTu_DVTK_Lsts;
        public InfiniteScrollCollection<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result> DVC_ChuDauTu_DVTK_Lsts
        {
            get
            {
                return _dVC_ChuDauTu_DVTK_Lsts;
            }
            set
            {
                SetProperty(ref _dVC_ChuDauTu_DVTK_Lsts, value);
            }
        }
        #endregion

        #region Actions

        public ICommand TimKiemCommand
        {
            get
            {
                // Each search discards the current collection and restarts at page 1 with this
                // text. InitData is async void, so IsBusy is released as soon as the first fetch
                // starts, not when it ends.
                return new Command<string>((string value) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    InitData(value);
                    IsBusy = false;
                });
            }
        }
        public ICommand OpenFile
        {
            get
            {
                // A null or empty string only toggles IsBusy. Otherwise the string and a fixed
                // base address are passed to SplitStringToListFile, and the result opens
                // Modal_ViewMediaViewModel as ImgURL with Pos 0.
                return new Command<string>(async (string item) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (!string.IsNullOrEmpty(item))
                    {
                        string IPserver = "http://files.example/App.Portal/website/";
                        var listmediaSplit = _common.SplitStringToListFile(item, null, IPserver);
                        NavigationParameters keyValues = new NavigationParameters
                        {
                            {"ImgURL", listmediaSplit },
                            {"Pos", 0}
                        };
                        await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), keyValues);
                    }
                    IsBusy = false;
                });
            }
        }

        #endregion

        #region phương thức

        async void InitData(string keySearch)
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = true;
                // OnLoadMore captures both pageIndex and keySearch, so later pages use the same
                // keyword and count 2, 3 and so on for this collection. A new search gets fresh
                // values.
                int pageIndex = 1;
                var list = new InfiniteScrollCollection<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result>
                {
                    OnLoadMore = async () =>
                    {
                        IsLoading = true;
                        var items = await GetDataOnService(++pageIndex, keySearch);
                        IsPhanTrang = items?.Count >= 10 ? true : false;
                        IsLoading = false;
                        return items;

                    },
                    OnCanLoadMore = () =>
                    {
                        return IsPhanTrang;
                    }
                };
                // The collection is published before the fetch so that the check below can tell
                // whether a newer InitData has replaced it.
                DVC_ChuDauTu_DVTK_Lsts = list;
                var items1 = await GetDataOnService(pageIndex, keySearch);
                // A newer search has replaced the collection; its own load owns the list and flags.
                if (list != DVC_ChuDauTu_DVTK_Lsts)
                    return;
                if (items1 != null)
                {
                    DVC_ChuDauTu_DVTK_Lsts.AddRange(items1);
                }
                // Ten or more rows keep loading enabled. For example, 4 rows or a null result set
                // IsPhanTrang false, and OnCanLoadMore stops further pages.
                IsPhanTrang = items1?.Count >= 10 ? true : false;
                IsHaveData = items1?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // An exception only clears IsLoadingInit. IsHaveData stays true and the list stays
                // empty.
                IsLoadingInit = false;
            }
        }

        /// <summary>
        /// Lấy nội dung tìm kiếm
        /// </summary>
        /// <param name="pageIndex">Trang hiện tại</param>
        /// <returns>Danh sách kết quả tìm kiếm</returns>
        private async Task<List<DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV_Result>> GetDataOnService(int pageIndex, string keySearch)
        {
            // Fetches the page for this user and unit. An empty result is turned into null, so
            // callers check for null rather than for an empty list.
            var data = await DashBoardMainDb.DVC_ChuDauTu_DVTK_LstChuaDanhGiaDVDV(
                this.userID,
                this.donViID,
                keySearch,
                pageIndex,
                PageSize
                );
            if (data != null && data.Count > 0)
            {
                return data;
            }
            return null;
        }
        #endregion
    }
}
