/*
 * Shows per-linhVuc totals for one unit and cap, and opens the loai-ho-so breakdown for a chosen
 * row. A new navigation that carries "cap" stores the "cap" and "phongBanId" values, then InitHub
 * fetches the rows from QuanLyVanBanDb, sums their conHan and quaHan into the two totals, sorts
 * the list and stamps the update time. The three row commands pass the same phongBanID and keyCap,
 * plus the row's linhVucId, to ThongKeIso_LoaiHoSoViewModel. CapNhatCommand runs the same load
 * with check set to 1, which adds the loading mask and a result toast.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.ThongKeHSDaXuLy;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.TkeIso
{
    class ThongKeIso_LinhVucViewModel : ViewModelBase
    {
        IAppSettings _appSetting;
        public ThongKeIso_LinhVucViewModel(INavigationService navigationService, ICommon common, IAppSettings appSettings) : base(navigationService)
        {
            this.IsLoadingInit = true;
            // IsHaveData stays false until a fetch succeeds; a failed first load leaves it false.
            this.IsHaveData = false;
            _appSetting = appSettings;
            _common = common;
            quanLyVanBanDb = new QuanLyVanBanDb();
        }
        ICommon _common;
        private string _ngayCapNhat;

        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        private Int64 _quaHanTong;

        public Int64 QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }
        private Int64 _conHanTong;

        public Int64 ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        private List<ThongKeIsoTong> _listHoSo;

        public List<ThongKeIsoTong> ListHoSo
        {
            get { return _listHoSo; }
            set { SetProperty(ref _listHoSo, value); }
        }

        QuanLyVanBanDb quanLyVanBanDb;
        /// <summary>
        /// keyCap and phongBanID are set only by OnNavigationAsync and reused by InitHub and every
        /// navigation command, so they are null until a new navigation with "cap" arrives.
        /// </summary>
        string keyCap;
        string phongBanID;
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Loading happens only on NavigationType.New, so coming back to this page does not
            // refetch; CapNhatCommand is the way to reload.
            if (navigationType == NavigationType.New)
            {
                // Only "cap" is tested; "phongBanId" is read whenever "cap" is present.
                if (parameters.ContainsKey("cap"))
                {
                    keyCap = parameters["cap"].ToString();
                    phongBanID = parameters["phongBanId"].ToString();
                    InitHub();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command GoDanhSach
        {
            get => new Command<ThongKeIsoTong>(async (obj) =>
            {
                // The IsBusy check drops extra taps while a navigation is still awaited.
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("donViID", phongBanID);
                navigationParameters.Add("cap", keyCap);
                navigationParameters.Add("linhVuc", obj.linhVucId);
                await NavigationService.NavigateToAsync(typeof(ThongKeIso_LoaiHoSoViewModel), navigationParameters);
                IsBusy = false;
            });
        }
        public Command GoDanhSach_CH
        {
            get => new Command<ThongKeIsoTong>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // With a null obj, obj?.conHan is null and null > 0 is false, so nothing opens; a
                // row whose conHan is 0 is ignored in the same way.
                if (obj?.conHan > 0)
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("donViID", phongBanID);
                    navigationParameters.Add("cap", keyCap);
                    navigationParameters.Add("linhVuc", obj.linhVucId);
                    await NavigationService.NavigateToAsync(typeof(ThongKeIso_LoaiHoSoViewModel), navigationParameters);
                }
                IsBusy = false;
            });
        }
        public Command GoDanhSach_QH
        {
            get => new Command<ThongKeIsoTong>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // Same test as GoDanhSach_CH, but on quaHan.
                if (obj?.quaHan > 0)
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("donViID", phongBanID);
                    navigationParameters.Add("cap", keyCap);
                    navigationParameters.Add("linhVuc", obj.linhVucId);
                    await NavigationService.NavigateToAsync(typeof(ThongKeIso_LoaiHoSoViewModel), navigationParameters);
                }
                IsBusy = false;
            });
        }
        public Command CapNhatCommand
        {
            get => new Command(() =>
            {
                if (IsBusy) return;
                IsBusy = true;
                _common.ShowLoading("Đang xử lý", Acr.UserDialogs.MaskType.Black);
                // InitHub is async void, so the call returns at its first await and IsBusy is
                // cleared before the fetch completes; InitHub hides the mask itself when check is
                // 1.
                InitHub(1);
                IsBusy = false;
            });
        }
        /// <summary>
        /// check is 0 for the silent first load and 1 for a manual refresh; only 1 hides the
        /// loading mask and shows a toast.
        /// </summary>
        private async void InitHub(int check = 0)
        {
            try
            {
                List<ThongKeIsoTong> hosoIso = await quanLyVanBanDb.ThongKeIsotheocap_linhvuc(phongBanID, keyCap);
                Int64 quahan = 0;
                Int64 conhan = 0;
                // The totals are accumulated as Int64.
                foreach (var item in hosoIso)
                {
                    conhan += item.conHan;
                    quahan += item.quaHan;
                }
                // Rows with the most quaHan come first, and ties put the smaller conHan first:
                // (3,5), (0,9), (3,1) as (quaHan, conHan) sort to (3,1), (3,5), (0,9).
                ListHoSo = hosoIso.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                QuaHanTong = quahan;
                ConHanTong = conhan;
                this.IsHaveData = true;
                // Stored as 24-hour time followed by day/month/year.
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy");
                this.IsLoadingInit = false;
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.", 3000, 3);
                }
            }
            catch (Exception)
            {
                // On failure ListHoSo, the totals and NgayCapNhat keep their previous values; only
                // the spinner flag is cleared.
                this.IsLoadingInit = false;
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Không thể đồng bộ dữ liệu.", 3000, 3);
                }
            }
        }
    }
}
