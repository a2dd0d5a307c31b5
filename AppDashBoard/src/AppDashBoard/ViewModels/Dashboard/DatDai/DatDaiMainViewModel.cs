using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.Models.DatDai;
using AppDashBoard.DataGetOnService;
using Newtonsoft.Json;
using NugetNavigation;
using Plugin.Media;
using Xamarin.Forms;
using NugetNavigation.Mvvm;
using System.Linq;
using Akavache;
using AppDashBoard.Models.Chats.Lichsu;

namespace AppDashBoard.ViewModels.Dashboard.DatDai
{
    class DatDaiMainViewModel : ViewModelBase
    {
        private int _quaHanTong;
        public int QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }

        private int _conHanTong;
        public int ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        private List<Chilrden_Main> _listDatDai;
        public List<Chilrden_Main> ListDatDai
        {
            get { return _listDatDai; }
            set { SetProperty(ref _listDatDai, value); }
        }

        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        public DatDaiMainViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        #region PHẦN LẤY DATA CAN DONG VỚI CHI TIẾT~

        public Command GoDanhSach_CH => new Command<Chilrden_Main>(async (obj) =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (obj?.inProcessOnTime > 0)
            {
                NavigationParameters param = new NavigationParameters();
                param.Add("fieldCode", obj.fieldCode);
                param.Add("staticCode", obj.inProcessOnTimeCode);
                await NavigationService.NavigateToAsync(typeof(DatDaiListViewModel), param);
            }
            IsBusy = false;
        });

        public Command GoDanhSach_QH => new Command<Chilrden_Main>(async (obj) =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (obj?.inProcessLate > 0)
            {
                NavigationParameters param = new NavigationParameters();
                param.Add("fieldCode", obj.fieldCode);
                param.Add("staticCode", obj.inProcessLateCode);
                await NavigationService.NavigateToAsync(typeof(DatDaiListViewModel), param);
            }
            IsBusy = false;
        });

        #endregion

        public Command CapNhatCommand => new Command(async () =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            App._common.ShowLoading("Đang xử lý", MaskType.Black);
            var fetchDatas = await DatDaiOnService(1);
            if (fetchDatas?.Count > 0)
            {
                ListDatDai = new List<Chilrden_Main>(fetchDatas);
            }
            IsBusy = false;
        });

        #region PHẦN KHỞI TẠO DANH SÁCH TRỰC TUYẾN LÊN
        private void InitData()
        {
            try
            {
              
                var GetData = BlobCache.LocalMachine.GetAndFetchLatest(App._appSetting.UserName + "_HSDD", async () =>
                {
                    return await DatDaiOnService();
                }, cacheValidationPredicate: fetched => fetched != null);
                GetData.Subscribe((cachedThenUpdatedThought) =>
                {
                    if (cachedThenUpdatedThought?.Count > 0)
                    {
                        IsHaveData = true;
                        IsLoadingInit = false;
                        ListDatDai = cachedThenUpdatedThought;
                        QuaHanTong = cachedThenUpdatedThought.Sum(x => x.inProcessLate);
                        ConHanTong = cachedThenUpdatedThought.Sum(x => x.inProcessOnTime);

                    }
                    else
                    {
                        IsLoadingInit = false;
                    }
                });
            }
            catch (Exception e)
            {
                IsHaveData = false;
                IsLoadingInit = false;
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
            }
        }

        private async Task<List<Chilrden_Main>> DatDaiOnService(int check = 0)
        {
            if (App.CheckIsNotConnect())
            {
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                if (check == 1)
                {
                    App._common.HideLoading();
                }
                return null;
            }
            try
            {
                if (ListDatDai?.Count == 0)
                {
                    IsLoadingInit = true;
                    IsHaveData = false;
                }
                var values = await DashBoardMainDb.ThongKeDatDaiMain();
                if (values != null)
                {
                    int tinh = 0;
                    int huyen = 0;
                    foreach (var item in values)
                    {
                        huyen += item.inProcessOnTime;
                        tinh += item.inProcessLate;
                    }
                    QuaHanTong = tinh;
                    ConHanTong = huyen;
                    IsHaveData = true;
                    NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                    IsLoadingInit = false;
                    if (check == 1)
                    {
                        App._common.HideLoading();
                        App._common.Toast("Đã đồng bộ dữ liệu.", 3000, 3, "", "");
                    }
                    return values.OrderByDescending(x => x.inProcessLate).ThenBy(x => x.inProcessOnTime).ToList();
                }
                IsHaveData = false;
                if (check == 1)
                {
                    App._common.HideLoading();
                }
                return null;
            }
            catch (Exception e)
            {
                IsBusy = false;
                IsLoadingInit = false;
                App._common.HideLoading();
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
                return null;
            }
        }
        #endregion
    }
}
