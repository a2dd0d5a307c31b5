/*
 * Loads a per-unit list of NhacViecCD_Main records for the current user and exposes the summed
 * quaHan and conHan totals, the time of the last fetch, and commands that open
 * ChiDao_ListViewModel for one unit. Forward navigation calls InitData, which asks Akavache for
 * the list cached under the user name plus "_NhacViecCD" and fetches a fresh one through
 * ChiDaoOnService(0). CapNhatCommand refreshes by hand through ChiDaoOnService(1). IsBusy is
 * shared by all three commands, so only one of them runs at a time.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ChiDao
{
    internal class NhacViecCD_MainViewModel : ViewModelBase
    {
        int _quaHanTong;
        int _conHanTong;
        ObservableCollection<NhacViecCD_Main> _tkChiDao_DonVi;
        string _ngayCapNhat;

        /// <summary>
        /// Starts in the loading state, so the view shows its indicator until InitData's subscriber
        /// or ChiDaoOnService clears IsLoadingInit.
        /// </summary>
        public NhacViecCD_MainViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            IsHaveData = false;
            IsLoadingInit = true;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only forward navigation loads data; returning to this page keeps the list already
            // shown.
            if (navigationType == NugetNavigation.NavigationType.Forward)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #region[Properties]
        public int QuaHanTong
        {
            get
            {
                return _quaHanTong;
            }
            set
            {
                SetProperty(ref _quaHanTong, value);
            }
        }
        public int ConHanTong
        {
            get
            {
                return _conHanTong;
            }
            set
            {
                SetProperty(ref _conHanTong, value);
            }
        }
        public ObservableCollection<NhacViecCD_Main> TKChiDao_DonVi
        {
            get
            {
                return _tkChiDao_DonVi;
            }
            set
            {
                SetProperty(ref _tkChiDao_DonVi, value);
            }
        }
        string _linhVucTN = "1";
        public string LinhVucTN
        {
            get
            {
                return _linhVucTN;
            }
            set
            {
                SetProperty(ref _linhVucTN, value);
            }
        }
        public string NgayCapNhat
        {
            get
            {
                return _ngayCapNhat;
            }
            set
            {
                SetProperty(ref _ngayCapNhat, value);
            }
        }
        #endregion
        #region[Command]
        public ICommand GoDanhSach_CH
        {
            get
            {
                // Each read of the property builds a new Command, but the IsBusy guard it checks
                // is shared, so taps while another command is running are ignored.
                return new Command<NhacViecCD_Main>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Navigates only for a non-null record with a positive conHan; otherwise the
                    // tap just sets and clears IsBusy. The list page gets the record's code, its
                    // donViId and the fixed "ApiNew" value.
                    if (obj?.conHan > 0)
                    {
                        var navigationParams = new NavigationParameters();
                        navigationParams.Add("type", obj.conHanCode);
                        navigationParams.Add("phongBanID", obj.donViId);
                        navigationParams.Add("typeApi", "ApiNew");
                        await NavigationService.NavigateToAsync(typeof(ChiDao_ListViewModel), navigationParams);
                    }
                    IsBusy = false;
                });
            }
        }
        public ICommand GoDanhSach_QH
        {
            get
            {
                return new Command<NhacViecCD_Main>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    // Same as GoDanhSach_CH, but gated on quaHan and passing quaHanCode.
                    if (obj?.quaHan > 0)
                    {
                        var navigationParams = new NavigationParameters();
                        navigationParams.Add("type", obj.quaHanCode);
                        navigationParams.Add("phongBanID", obj.donViId);
                        navigationParams.Add("typeApi", "ApiNew");
                        await NavigationService.NavigateToAsync(typeof(ChiDao_ListViewModel), navigationParams);
                    }
                    IsBusy = false;
                });
            }
        }
        public ICommand CapNhatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    // The loading mask is hidden inside ChiDaoOnService on success, failure
                    // and the no-network path.
                    App._common.ShowLoading("Đang xử lý", Acr.UserDialogs.MaskType.Black);
                    // Passing 1 makes ChiDaoOnService show its extra toast. A null result, from no
                    // network or an error, leaves the current list in place.
                    var ketQua = await ChiDaoOnService(1);
                    if (ketQua?.Count > 0)
                    {
                        TKChiDao_DonVi = new ObservableCollection<NhacViecCD_Main>(ketQua);
                    }
                    IsBusy = false;
                });
            }
        }
        #endregion


        #region api
        void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;
                // GetAndFetchLatest can emit twice: first any cached list, then the fetched one.
                // The predicate stores a fetched result only when it is non-null, so a failed or
                // offline fetch does not overwrite the cache.
                Akavache.JsonSerializationMixin.GetAndFetchLatest(Akavache.BlobCache.LocalMachine, App._appSetting.UserName + "_NhacViecCD", async () =>
                {
                    return await ChiDaoOnService(0);
                }, cacheValidationPredicate: fetched => fetched != null)
               .Subscribe(cachedThenUpdatedThought =>
               {
                   // A cached emission arrives before ChiDaoOnService has set the totals, so they
                   // are recomputed here. For example, units with quaHan 3 and 1 give QuaHanTong
                   // 4.
                   if (cachedThenUpdatedThought?.Count > 0)
                   {
                       TKChiDao_DonVi = new ObservableCollection<NhacViecCD_Main>(cachedThenUpdatedThought);
                       QuaHanTong = cachedThenUpdatedThought.Sum(x => x.quaHan);
                       ConHanTong = cachedThenUpdatedThought.Sum(x => x.conHan);
                   }
                   // Set even for an empty or null list, so the view always leaves the loading
                   // state after an emission.
                   IsHaveData = true;
                   IsLoadingInit = false;
               });

            }
            catch (Exception)
            {
                // Catches exceptions thrown while the subscription is being set up.
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        async Task<List<NhacViecCD_Main>> ChiDaoOnService(int check = 0)
        {
            // Offline, this hides the loading mask shown by CapNhatCommand, shows a toast and
            // returns null. IsHaveData is left unchanged.
            if (App.CheckIsNotConnect())
            {
                App._common.HideLoading();
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return null;
            }
            try
            {
                var TKChiDao_ = await DashBoardMainDb.ChiDaoNhacViecMain(App._appSetting.UserName);
                if (TKChiDao_ != null)
                {
                    int tonghan = 0;
                    int conhan = 0;
                    // Totals come from the unsorted service list. Their order does not matter,
                    // since they are only sums.
                    foreach (var item in TKChiDao_)
                    {
                        conhan += item.conHan;
                        tonghan += item.quaHan;
                    }
                    QuaHanTong = tonghan;
                    ConHanTong = conhan;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // Records the local time of this fetch as "HH:mm dd/MM/yyyy", using the invariant
                // culture.
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                IsLoadingInit = false;
                App._common.HideLoading();
                // The mask was already hidden above. A manual refresh only adds the confirmation
                // toast.
                if (check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                }
                // Sorts highest quaHan first, with ties broken by ascending conHan. For example,
                // (quaHan 2, conHan 5), (2, 1) and (4, 0) become (4, 0), (2, 1), (2, 5).
                return TKChiDao_.OrderByDescending(x => x.quaHan)
                    .ThenBy(x => x.conHan)
                    ?.ToList();
            }
            catch (Exception)
            {
                // Clears IsBusy and the mask so the commands are usable again. The null return is
                // dropped by the cache predicate in InitData and leaves CapNhatCommand's list
                // unchanged.
                IsBusy = false;
                IsLoadingInit = false;
                IsHaveData = false;
                App._common.HideLoading();
                Debugger.Break();
                return null;
            }
        }
        #endregion
    }
}
