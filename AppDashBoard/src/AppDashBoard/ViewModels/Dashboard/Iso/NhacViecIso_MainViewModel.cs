/*
 * Shows reminder statistics per linhVucID with two grand totals and lets a tapped count open the
 * matching detail list. InitData reads the per-user "_HSHC_NhacViec" cache entry through Akavache
 * and refreshes it with IsoOnService. IsoOnService queries DashBoardMainDb by user name,
 * recomputes the totals, stamps NgayCapNhat and returns rows sorted by QuaHan descending, then
 * ConHan ascending. CapNhatCommand repeats the fetch with check 1, which drives the loading
 * overlay and the toasts, and IsBusy keeps the commands from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using AppDashBoard.Views.Dashboard.Iso;
using Newtonsoft.Json;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.Iso
{
    class NhacViecIso_MainViewModel : ViewModelBase
    {
        private int _quaHanTong = 0;
        private int _conHanTong = 0;
        private ObservableCollection<ThongKeNVIso_Tong> _tkIso_DonVi = null ;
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
        public ObservableCollection<ThongKeNVIso_Tong> TKIso_DonVi  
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
        public NhacViecIso_MainViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The loading indicator stays on and there is no data until the first emission or
            // fetch completes.
            IsLoadingInit = true;
            IsHaveData = false;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only a new navigation loads data; returning to the page keeps what is shown.
            if (navigationType == NavigationType.New)
            {
                InitData();
            }
            
            return base.OnNavigationAsync(parameters, navigationType);
        }
        
        //Go Danh sách
        public ICommand GoDanhSach_CH =>
            new Command<ThongKeNVIso_Tong>(async (obj) =>
            {
                if (IsBusy) return ;
                IsBusy = true;
                // A tap on a zero count only toggles IsBusy; a positive ConHan is needed to open
                // the list.
                if (obj.ConHan > 0)
                {
                    var nparameters = new NavigationParameters();
                    nparameters.Add("linhVucID", obj.linhVucID);
                    // The list page gets the row's linhVucID, type CH and the fixed typeApi value
                    // ApiNew; GoDanhSach_QH differs only in sending QH and checking QuaHan.
                    nparameters.Add("type", "CH");
                    nparameters.Add("typeApi", "ApiNew");
                    await NavigationService.NavigateToAsync(typeof(Iso_ListViewModel), nparameters);
                }
                IsBusy = false;
                return;
            });
        public ICommand GoDanhSach_QH =>
            new Command<ThongKeNVIso_Tong>(async (obj) =>
            {
                if (IsBusy) return ;
                IsBusy = true;
                if (obj.QuaHan > 0)
                {
                    var nparameters = new NavigationParameters();
                    nparameters.Add("linhVucID", obj.linhVucID);
                    nparameters.Add("type", "QH");
                    nparameters.Add("typeApi", "ApiNew");
                    await NavigationService.NavigateToAsync(typeof(Iso_ListViewModel), nparameters);
                }
                IsBusy = false;
                return;
            });
        public ICommand CapNhatCommand => new Command(async () =>
        {
            if(IsBusy) return;
            IsBusy = true;
            App._common.ShowLoading("Đang xử lý");
            // The refresh updates the rows, the totals and the timestamp. A null result leaves the
            // rows as they were.
            var list = await IsoOnService(1);
            // A non-null empty list still replaces the rows with an empty collection.
            if (list != null)
            {
                TKIso_DonVi = new ObservableCollection<ThongKeNVIso_Tong>(list);
            }
            IsBusy = false;
            return;
        });
        //Data
        private void InitData()
        {
            // GetAndFetchLatest can emit the cached list first and then the fetched one. A fetched
            // null is not cached, so an offline or failed fetch leaves the stored rows in place
            // for the next start.
            try
            {
                //Get Data Async
                BlobCache.LocalMachine.GetAndFetchLatest(
                        App._appSetting.UserName + "_HSHC_NhacViec",
                        async () => await IsoOnService(),
                        cacheValidationPredicate: x => x != null
                    )
                    .Subscribe(
                        (cachedThenUpdatedThought) =>
                        {
                            //Load ra ListView
                            if (cachedThenUpdatedThought?.Count > 0)
                            {
                                TKIso_DonVi = new ObservableCollection<ThongKeNVIso_Tong>(cachedThenUpdatedThought);
                                QuaHanTong = cachedThenUpdatedThought.Sum(x => x.QuaHan);
                                ConHanTong = cachedThenUpdatedThought.Sum(x => x.ConHan);
                            }
                            // These flags change on every emission, even an empty or null one, so
                            // such a result ends the loading state and marks the page as having
                            // data.
                            IsHaveData = true;
                            IsLoadingInit = false;
                        });
            }
            catch (Exception e)
            {
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// check is 0 for the startup load through the cache and 1 for the manual refresh, which
        /// also hides the overlay and toasts the result.
        /// </summary>
        private async Task<List<ThongKeNVIso_Tong>> IsoOnService(int check = 0)
        {
            if (App.CheckIsNotConnect())
            {
                // The overlay is closed before the offline toast. Null is returned without
                // touching the totals or the timestamp.
                if (check == 1)
                {
                    App._common.HideLoading();
                }
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return null;
            }
            
            try
            {
                //Call Api
                var jsondata = await DashBoardMainDb.DS_HoSoDXL_TheoLinhvuc(App._appSetting.UserName);

                if (jsondata != null)
                {
                    // Summed before sorting; rows (QuaHan 3, ConHan 1) and (QuaHan 0, ConHan 2)
                    // give QuaHanTong 3 and ConHanTong 3.
                    int sum_qh = 0;
                    int sum_ch = 0;
                    foreach (var item1 in jsondata)
                    {
                        sum_ch += item1.ConHan;
                        sum_qh += item1.QuaHan;
                    }
                    QuaHanTong = sum_qh;
                    ConHanTong = sum_ch;
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                // The invariant culture fixes the hour:minute day/month/year pattern whatever the
                // device locale.
                string dt = DateTime.Now.ToString("HH:mm dd/MM/yyyy",
                    System.Globalization.CultureInfo.InvariantCulture);
                NgayCapNhat = dt;
                IsLoadingInit = false;
                
                if (check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
                // QuaHan descending, then ConHan ascending; (1,4),(1,2),(5,0) becomes
                // (5,0),(1,2),(1,4).
                return jsondata.OrderByDescending(x => x.QuaHan)
                    .ThenBy(x=>x.ConHan)
                    .ToList();
            }
            catch (Exception e)
            {
                // On failure this clears IsBusy, closes the overlay only for the manual refresh
                // and ends the loading state with no data.
                IsBusy = false;
                if (check == 1)
                {
                    App._common.HideLoading();
                }
                IsLoadingInit = false;
                IsHaveData = false;
                Debugger.Break();
                return null ;
            }
        }
    }
}
