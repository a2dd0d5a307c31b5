/*
 * Shows per-unit ISO statistics with two grand totals and opens a detail list for a tapped row. On
 * first navigation InitData asks Akavache's local cache for a per-user key, so the list can appear
 * from the cache first and then again from IsoOnService's fresh result. IsoOnService calls
 * DashBoardMainDb, recomputes QuaHanTong and ConHanTong, stamps NgayCapNhat and returns rows
 * sorted by quaHan descending, then conHan ascending. CapNhatCommand reruns the fetch with check
 * 1, so the loading overlay is hidden and a result toast is shown. IsBusy keeps the commands from
 * overlapping.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using Newtonsoft.Json;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.Iso
{
    class Iso_MainViewModel : ViewModelBase
    {
        private int _quaHanTong = 0;
        private int _conHanTong = 0;
        private ObservableCollection<ThongKeIso_Tong> _tkIso_DonVi = null ;
        private int _userID = 0;
        private int _donViID = 0;
        public int QuaHanTong
        {
            get => _quaHanTong;
            set => SetProperty(ref _quaHanTong, value);
        }

        public int ConHanTong
        {
            get => _conHanTong;
            set => SetProperty(ref _conHanTong, value);
        }
        public ObservableCollection<ThongKeIso_Tong> TKIso_DonVi  
        {
            get => _tkIso_DonVi;
            set => SetProperty(ref _tkIso_DonVi, value);
        }

        private string _ngayCapNhat = null;
        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }
        
        private string phongBanID = "";
        public Iso_MainViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Starts in the initial-loading state with no data; the cache subscriber or
            // IsoOnService clears IsLoadingInit.
            IsLoadingInit = true;
            IsHaveData = false;
            _userID = App._appSetting.UserID;
            _donViID = App._appSetting.DonViID;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a new navigation loads data; coming back to this page keeps the current rows.
            if (navigationType == NavigationType.New)
            {
                InitData();
            }
            
            return base.OnNavigationAsync(parameters, navigationType);
        }
        //Go Danh sách
        public ICommand GoDanhSach_CH =>
            new Command<ThongKeIso_Tong>(async (obj) =>
            {
                // A second tap while a navigation is in progress is ignored until the push
                // completes and IsBusy is cleared.
                if (IsBusy) return ;
                IsBusy = true;
                var nparameters = new NavigationParameters();
                // The list page gets the row's phongBanID and linhVucId under these keys;
                // GoDanhSach_QH and GoDanhSach_Ten send the same pair to the same page.
                nparameters.Add("phongBanID", obj.phongBanID);
                nparameters.Add("linhVucID", obj.linhVucId);
                await NavigationService.NavigateToAsync(typeof(Iso_ListByLinhVucViewModel), nparameters);
                IsBusy = false;
                return;
            });
        public ICommand GoDanhSach_QH =>
            new Command<ThongKeIso_Tong>(async (obj) =>
            {
                if (IsBusy) return ;
                IsBusy = true;
                var nparameters = new NavigationParameters();
                nparameters.Add("phongBanID", obj.phongBanID);
                nparameters.Add("linhVucID", obj.linhVucId);
                await NavigationService.NavigateToAsync(typeof(Iso_ListByLinhVucViewModel), nparameters);
                IsBusy = false;
                return;
            });

        public ICommand GoDanhSach_Ten =>
            new Command<ThongKeIso_Tong>(async (obj) =>
            {
                if (IsBusy) return ;
                IsBusy = true;
                var nparameters = new NavigationParameters();
                nparameters.Add("phongBanID", obj.phongBanID);
                nparameters.Add("linhVucID", obj.linhVucId);
                await NavigationService.NavigateToAsync(typeof(Iso_ListByLinhVucViewModel), nparameters);
                IsBusy = false;
                return;
            });
        
        /// <summary>
        /// Manual refresh: check 1 makes IsoOnService hide the overlay shown here and toast the
        /// outcome.
        /// </summary>
        public ICommand CapNhatCommand => new Command(async () =>
        {
            if(IsBusy) return;
            IsBusy = true;
            App._common.ShowLoading("Đang xử lý");
            var result = await IsoOnService(1);
            // A null or empty result keeps the old rows; if the call succeeded, the totals and
            // timestamp were already updated inside IsoOnService.
            if (result?.Count > 0)
            {
                TKIso_DonVi = new ObservableCollection<ThongKeIso_Tong>(result);
            }
            IsBusy = false;
            return;
        });
        //Data
        private void InitData()
        {
            // GetAndFetchLatest can emit twice, first the list cached under the user-name key and
            // then the fetched list. The fetched list is written back only when the predicate
            // accepts it, so a null fetch never overwrites the cache. The subscriber handles both
            // emissions the same way.
            try
            {
                //Get Data Async
                BlobCache.LocalMachine.GetAndFetchLatest(
                        App._appSetting.UserName + "_HSHC_LinhVuc",
                        async () => await IsoOnService(),
                        cacheValidationPredicate: x => x != null
                    )
                    .Subscribe(
                        (cachedThenUpdatedThought) =>
                        {
                            //Load ra ListView
                            if (cachedThenUpdatedThought?.Count > 0)
                            {
                                // Only a non-empty emission updates the view. The totals are
                                // recomputed here because a cached list never went through
                                // IsoOnService's summing; for example, rows with quaHan 2 and 3
                                // give QuaHanTong 5.
                                IsHaveData = true;
                                IsLoadingInit = false;
                                TKIso_DonVi = new ObservableCollection<ThongKeIso_Tong>(cachedThenUpdatedThought);
                                QuaHanTong = cachedThenUpdatedThought.Sum(x => x.quaHan);
                                ConHanTong = cachedThenUpdatedThought.Sum(x => x.conHan);
                            }
                        });
                
            }
            catch (Exception e)
            {
                // Fetch failures don't reach this handler, because IsoOnService catches them and
                // returns null.
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// check is 0 for the cached startup load and 1 for the manual refresh, which also hides
        /// the overlay and shows a success toast.
        /// </summary>
        private async Task<List<ThongKeIso_Tong>> IsoOnService(int check = 0)
        {
            // When offline, this shows a toast and returns null without touching the totals or the
            // timestamp; with check 1 it also closes the overlay.
            if (App.CheckIsNotConnect())
            {
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                if (check == 1) App._common.HideLoading();
                return null;
            }
            try
            {
                //Call Api
                var jsondata = await DashBoardMainDb.ThongKeDSLinhVuc_ISO("","");

                if (jsondata != null)
                {
                    // The totals are summed from the raw response before sorting; rows (quaHan 1,
                    // conHan 4) and (quaHan 2, conHan 0) give QuaHanTong 3 and ConHanTong 4.
                    int sum_qh = 0;
                    int sum_ch = 0;
                    foreach (var item1 in jsondata)
                    {
                        sum_ch += item1.conHan;
                        sum_qh += item1.quaHan;
                    }
                    QuaHanTong = sum_qh;
                    ConHanTong = sum_ch;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                
                // The invariant culture keeps the hour:minute day/month/year pattern the same
                // whatever the device locale.
                string dt = DateTime.Now.ToString("HH:mm dd/MM/yyyy",
                    System.Globalization.CultureInfo.InvariantCulture);
                NgayCapNhat = dt;
                
                IsLoadingInit = false;
                if (check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
                // Rows with the most quaHan come first, and ties go to the smaller conHan;
                // (2,5),(2,1),(0,0) becomes (2,1),(2,5),(0,0).
                return jsondata.OrderByDescending(x => x.quaHan)
                    .ThenBy(x=>x.conHan)
                    .ToList();
            }
            catch (Exception e)
            {
                // IsBusy is cleared here as well as by CapNhatCommand. The overlay is closed only
                // for the manual refresh.
                IsBusy = false;
                Debugger.Break();
                IsLoadingInit = false;
                IsHaveData = false;
                if (check == 1) App._common.HideLoading();
                return null ;
            }
        }
    }
}
