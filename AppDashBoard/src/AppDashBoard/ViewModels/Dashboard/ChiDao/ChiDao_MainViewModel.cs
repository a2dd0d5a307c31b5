/*
 * Shows per-unit counts of overdue and in-time items along with grand totals, showing cached data
 * first and then fresh data. Forward navigation runs InitData, which reads a per-user cache
 * through Akavache's GetAndFetchLatest. Each non-empty emission replaces TKChiDao_DonVi and
 * recomputes QuaHanTong and ConHanTong. ChiDaoOnService fetches the data, computes totals and a
 * timestamp, and sorts the rows; it serves both the cache refresh and the manual update command.
 * Tapping a unit's count opens ChiDao_ListViewModel filtered by that unit and status code.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Akavache;
using System.Reactive.Linq;
using System.Linq;
using System.Globalization;

namespace AppDashBoard.ViewModels.Dashboard.ChiDao
{
    class ChiDao_MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Sum of quaHan over the current rows. Both ChiDaoOnService and the cache subscriber set
        /// it.
        /// </summary>
        int _quaHanTong;
        public int QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }

        int _conHanTong;
        public int ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }


        ObservableCollection<TKCD_Main> _tkChiDao_DonVi;
        public ObservableCollection<TKCD_Main> TKChiDao_DonVi
        {
            get { return _tkChiDao_DonVi; }
            set { SetProperty(ref _tkChiDao_DonVi, value); }
        }


        /// <summary>
        /// Time of the last successful service call, formatted as "HH:mm dd/MM/yyyy" with the
        /// invariant culture.
        /// </summary>
        string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        string _linhVucTN = "1";
        public string LinhVucTN
        {
            get { return _linhVucTN; }
            set { SetProperty(ref _linhVucTN, value); }
        }

        public ChiDao_MainViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand GoDanhSach_CH
        {
            get => new Command<TKCD_Main>(async (obj) =>
            {
                if (IsBusy) { return; }

                IsBusy = true;

                // A null row gives null here, and the lifted comparison is false, so rows with
                // zero in-time items never open an empty list.
                if (obj?.conHan > 0)
                {
                    var param = new NavigationParameters();
                    // The status code goes as "type" and donViId as "phongBanID", which the list
                    // view unboxes as a long.
                    param.Add("type", obj.conHanCode);
                    param.Add("phongBanID", obj.donViId);
                    await NavigationService.NavigateToAsync(typeof(ChiDao_ListViewModel), param);
                }

                IsBusy = false;
            });
        }
        public ICommand GoDanhSach_QH
        {
            get => new Command<TKCD_Main>(async (obj) =>
            {
                if (IsBusy) { return; }

                IsBusy = true;

                // Same guard as GoDanhSach_CH, but on the overdue count and its code.
                if (obj?.quaHan > 0)
                {
                    var param = new NavigationParameters();
                    param.Add("type", obj.quaHanCode);
                    param.Add("phongBanID", obj.donViId);
                    await NavigationService.NavigateToAsync(typeof(ChiDao_ListViewModel), param);
                }

                IsBusy = false;
            });
        }

        public ICommand CapNhatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    App._common.ShowLoading("Đang xử lý");

                    // Passing 1 adds the "synced" toast. Only a non-empty result replaces the
                    // list, and this path does not write to the cache, so the next InitData still
                    // shows the cached list first.
                    var result = await ChiDaoOnService(1);
                    if (result?.Count > 0)
                        TKChiDao_DonVi = new ObservableCollection<TKCD_Main>(result);
                    IsBusy = false;
                });
            }
        }

        private void InitData()
        {
            try
            {
                IsLoadingInit = true;
                IsHaveData = false;

                // The cache key is per user name. The cached value is emitted first and the
                // fetched one after. The predicate keeps a null fetch, such as an offline or
                // failed call, from overwriting the cache.
                BlobCache.LocalMachine.GetAndFetchLatest(App._appSetting.UserName + "_TDCD", async () =>
                {
                    return await ChiDaoOnService(0);
                }, cacheValidationPredicate: fetched => fetched != null)
                .Subscribe(cachedThenUpdatedThought =>
                {
                    // Runs once per emission. A null or empty emission leaves the earlier rows and
                    // totals, so offline with a warm cache still shows the cached rows.
                    IsLoadingInit = false;
                    if (cachedThenUpdatedThought?.Count > 0)
                    {
                        IsHaveData = true;
                        IsLoadingInit = false;
                        TKChiDao_DonVi = new ObservableCollection<TKCD_Main>(cachedThenUpdatedThought);
                        QuaHanTong = cachedThenUpdatedThought.Sum(x => x.quaHan);
                        ConHanTong = cachedThenUpdatedThought.Sum(x => x.conHan);
                    }
                });
            }
            catch (Exception ex)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                System.Diagnostics.Debugger.Break();
            }
        }

        private async Task<List<TKCD_Main>> ChiDaoOnService(int check = 0)
        {
            // When offline, the service is not called, and returning null leaves the cache as it
            // was.
            if (App.CheckIsNotConnect())
            {
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                App._common.HideLoading();
                return null;
            }

            try
            {
                var result = await DashBoardMainDb.ChiDaoMain();

                if (result != null)
                {
                    var quaHanTong = 0;
                    var conHanTong = 0;

                    // For example, rows with (conHan 3, quaHan 1) and (conHan 2, quaHan 4) give
                    // conHanTong 5 and quaHanTong 5.
                    foreach (var item in result)
                    {
                        conHanTong += item.conHan;
                        quaHanTong += item.quaHan;
                    }
                    QuaHanTong = quaHanTong;
                    ConHanTong = conHanTong;
                    IsHaveData = true;

                }
                else
                {
                    IsHaveData = false;
                }

                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);

                App._common.HideLoading();
                // The manual update path adds a confirmation toast after the overlay is hidden.
                if (check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                }

                // Sorts by overdue count, highest first, then by in-time count, lowest first. For
                // example, rows with quaHan/conHan of 2/5, 2/1 and 5/0 come out as 5/0, 2/1, 2/5.
                return result.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
            }
            catch (Exception ex)
            {
                // Clears the busy and loading flags so nothing stays stuck. The null return is
                // then kept out of the cache by the predicate.
                IsBusy = false;
                IsHaveData = false;
                IsLoadingInit = false;
                App._common.HideLoading();
                return null;
            }
        }
    }
}
