using System;
using System.Globalization;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.Models.ChiTieu;
using AppDashBoard.DataGetOnService;
using Newtonsoft.Json;
using NugetNavigation;
using Plugin.Media;
using Xamarin.Forms;
using NugetNavigation.Mvvm;
using System.Collections.ObjectModel;
using Akavache;
using AppDashBoard.Models.Chats;

namespace AppDashBoard.ViewModels.Dashboard.ChiTieu
{
    class ChiTieuListViewModel : ViewModelBase
    {

        private string loaiTK;
        private string donviID;
        private string isCapDonVi;
        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }
        private ObservableCollection<ListChiTieu> _listChiTieu;
        public ObservableCollection<ListChiTieu> ListChiTieu
        {
            get { return _listChiTieu; }
            set { SetProperty(ref _listChiTieu, value); }
        }

        private ICommon _common = App._common;

        public ChiTieuListViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoading = true;
            IsHaveData = false;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New && parameters.ContainsKey("LoaiThongKe"))
            {
                loaiTK = parameters["LoaiThongKe"].ToString();
                donviID = parameters["DonViID"].ToString();
                isCapDonVi = parameters["isCapDonVi"].ToString();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        private async void InitData()
        {
            var values = await DashBoardMainDb.GetChiTietChiTieu(loaiTK, isCapDonVi, donviID);
            if (values?.Count > 0)
            {
                ListChiTieu = new ObservableCollection<ListChiTieu>(values);
                IsHaveData = true;
            }
            else
            {
                IsHaveData = false;
            }
            NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
            IsLoading = false;
            _common.HideLoading();
        }

        public Command GoHomeCommand => new Command(async () =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await NavigationService.NavigateBackToMainPageAsync();
            IsBusy = false;
        });

        public Command GoChat => new Command<ListChiTieu>(async (obj) =>
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                _common.ShowLoading("Đang vào nhóm...", MaskType.Black);
                long ChiTieuID = long.Parse(obj.ChiTieuID);
                string tengroup = obj.TenChiTieu;
                var resChats = await ChatsDb.CheckGroupCongViec(tengroup, "15", ChiTieuID, App._appSetting.UserID, App._appSetting.DonViID);
                if (resChats != null)
                {
                    NavigationParameters param = new NavigationParameters();
                    Models.Chats.Lichsu.LichSuModel item = new Models.Chats.Lichsu.LichSuModel();
                    item.groupCode = resChats.groupCode;
                    item.groupId = resChats.groupId;
                    item.FullName = App._common.GetNameGroupCongViec(resChats.groupCode);
                    item.groupName = tengroup;
                    item.FlagIDGroup = ChiTieuID;
                    item.donviID = donviID;
                    param.Add("infoGroup", item);
                    _common.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(ViewModels.Chats.ChatCongViecViewModel), param);

                }
                else
                {
                    _common.HideLoading();
                }

                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
                _common.HideLoading();
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
            }
        });
    }

    public class ListChiTieuTheoDonViViewModel : ViewModelBase
    {
        private ObservableCollection<ListChiTieu_Main> _listChiTieu;
        public ObservableCollection<ListChiTieu_Main> ListChiTieu
        {
            get { return _listChiTieu; }
            set { SetProperty(ref _listChiTieu, value); }
        }

        private string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        private long _quaHanTong;
        public long QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }

        private long _conHanTong;
        public long ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        public string CapDonVi { get; private set; }
        public ListChiTieuTheoDonViViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoading = true;
            IsHaveData = false;
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New && parameters.ContainsKey("CapDonVi"))
            {
                CapDonVi = parameters["CapDonVi"].ToString();
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        private async void InitData()
        {
            try
            {
                var values = await DashBoardMainDb.ThongKeChiTieuTheoDonVi(CapDonVi);
                if (values?.Count > 0)
                {
                    long tinh = 0;
                    long huyen = 0;
                    foreach (var item in values)
                    {
                        huyen += item.Dat;
                        tinh += item.KhongDat;
                    }
                    QuaHanTong = tinh;
                    ConHanTong = huyen;
                    ListChiTieu = new ObservableCollection<ListChiTieu_Main>(values);
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                IsLoading = false;
                App._common.HideLoading();

            }
            catch (Exception e)
            {
                IsLoading = false;
                App._common.HideLoading();
            }
        }

        public Command GoDanhSach_CH => new Command<ListChiTieu_Main>(async (obj) =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (obj?.Dat > 0)
            {
                NavigationParameters param = new NavigationParameters();
                param.Add("LoaiThongKe", "Dat");
                param.Add("DonViID", obj.DonViID);
                param.Add("isCapDonVi", "0");
                await NavigationService.NavigateToAsync(typeof(ChiTieuListViewModel), param);
            }
            IsBusy = false;
        });

        public Command GoDanhSach_QH => new Command<ListChiTieu_Main>(async (obj) =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (obj?.KhongDat > 0)
            {
                NavigationParameters param = new NavigationParameters();
                param.Add("LoaiThongKe", "KhongDat");
                param.Add("DonViID", obj.DonViID);
                param.Add("isCapDonVi", "0");
                await NavigationService.NavigateToAsync(typeof(ChiTieuListViewModel), param);
            }
            IsBusy = false;
        });

        public Command CapNhatCommand => new Command(() =>
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            App._common.ShowLoading("Đang xử lý", MaskType.Black);
            InitData();
            IsBusy = false;
        });
    }
}
