/*
 * Loads per-unit statistics for the level given as "cap" on navigation and shows them with their
 * totals. InitHub fetches the rows for that level from QuanLyVanBanDb and sums each row's conHan
 * and quaHan into ConHanTong and QuaHanTong. It then sorts the rows by quaHan, highest first, and
 * records the time of the update. Three commands open ThongKeIso_LinhVucViewModel for a tapped
 * unit, and two of them do so only when the matching count is above zero. CapNhatCommand runs the
 * load again with a loading overlay and a toast when it finishes.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using Microsoft.AspNet.SignalR.Client;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.TkeIso
{
    class ThongKeTheoCapViewModel : ViewModelBase
    {
        ICommon _common;
        QuanLyVanBanDb quanLyVanBanDb;
        string keyCap;
        /// <summary>
        /// The page starts in a loading state with no data, and stays that way until the first
        /// InitHub call succeeds or fails.
        /// </summary>
        public ThongKeTheoCapViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            IsLoadingInit = true;
            IsHaveData = false;
            _common = common;
            quanLyVanBanDb = new QuanLyVanBanDb();
        }

        string _ngayCapNhat;
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }

        long _quaHanTong;
        public long QuaHanTong
        {
            get { return _quaHanTong; }
            set { SetProperty(ref _quaHanTong, value); }
        }
        long _conHanTong;
        public long ConHanTong
        {
            get { return _conHanTong; }
            set { SetProperty(ref _conHanTong, value); }
        }

        List<Models.ThongKeHSDaXuLy.ThongKeIsoTong> _listHoSo;
        public List<Models.ThongKeHSDaXuLy.ThongKeIsoTong> ListHoSo
        {
            get { return _listHoSo; }
            set { SetProperty(ref _listHoSo, value); }
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Data loads only on a new navigation that carries "cap". Without that key nothing is
            // fetched and IsLoadingInit stays true.
            if (navigationType == NavigationType.New && parameters.ContainsKey("cap"))
            {
                keyCap = parameters["cap"].ToString();
                // InitHub is async void and not awaited, so the statistics arrive after navigation
                // has finished.
                InitHub();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command GoDanhSach
        {
            get
            {
                return new Command<Models.ThongKeHSDaXuLy.ThongKeIsoTong>(async (obj) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    NavigationParameters param = new NavigationParameters();
                    // The row's donViId is sent as "phongBanId" together with the same level key,
                    // so the next page shows the same level.
                    param.Add("phongBanId", obj.donViId);
                    param.Add("cap", keyCap);
                    await NavigationService.NavigateToAsync(typeof(ThongKeIso_LinhVucViewModel), param);
                    IsBusy = false;
                });
            }
        }

        public Command GoDanhSach_CH
        {
            get
            {
                return new Command<Models.ThongKeHSDaXuLy.ThongKeIsoTong>(async (obj) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    // A null row or a conHan of zero opens nothing, but IsBusy is still released.
                    if (obj?.conHan > 0)
                    {
                        NavigationParameters param = new NavigationParameters();
                        param.Add("phongBanId", obj.donViId);
                        param.Add("cap", keyCap);
                        await NavigationService.NavigateToAsync(typeof(ThongKeIso_LinhVucViewModel), param);
                    }
                    IsBusy = false;
                });
            }
        }

        public Command GoDanhSach_QH
        {
            get
            {
                return new Command<Models.ThongKeHSDaXuLy.ThongKeIsoTong>(async (obj) =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    // Same rule as GoDanhSach_CH, but it checks quaHan.
                    if (obj?.quaHan > 0)
                    {
                        NavigationParameters param = new NavigationParameters();
                        param.Add("phongBanId", obj.donViId);
                        param.Add("cap", keyCap);
                        await NavigationService.NavigateToAsync(typeof(ThongKeIso_LinhVucViewModel), param);
                    }
                    IsBusy = false;
                });
            }
        }

        public Command CapNhatCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsBusy) { return; }
                    IsBusy = true;
                    _common.ShowLoading("Đang xử lý");
                    // Passing 1 marks this as a manual refresh, so InitHub hides the overlay that
                    // was just shown. Because InitHub is not awaited, IsBusy is released right
                    // after the load starts.
                    InitHub(1);
                    IsBusy = false;
                });
            }
        }

        async void InitHub(int check = 0)
        {
            try
            {
                var _result = await quanLyVanBanDb.ThongKeIsotheocaptiepnhan(keyCap);
                // The totals are long values built from each row. For example, rows with (quaHan
                // 3, conHan 5) and (quaHan 0, conHan 2) give QuaHanTong 3 and ConHanTong 7.
                long quaHan = 0;
                long conHan = 0;
                foreach (var item in _result)
                {
                    conHan += item.conHan;
                    quaHan += item.quaHan;
                }
                // Rows are sorted by quaHan descending, and ties are sorted by conHan ascending.
                // For example, A(q2,c9), B(q2,c1) and C(q5,c0) come out in the order C, B, A.
                ListHoSo = _result.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                QuaHanTong = quaHan;
                ConHanTong = conHan;
                IsHaveData = true;
                // Local time is formatted with the invariant culture, so the pattern gives output
                // like "14:05 03/07/2024" on any device.
                NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);
                IsLoadingInit = false;
                // Only a manual refresh hides the overlay and shows the confirmation toast; the
                // first load from navigation does neither.
                if (check == 1)
                {
                    _common.HideLoading();
                    _common.Toast("Đã đồng bộ dữ liệu.");
                }
            }
            catch (Exception)
            {
                // On failure the earlier list and totals stay as they were, and only the loading
                // state is ended.
                IsLoadingInit = false;
                if (check == 1)
                {
                    _common.HideLoading();
                }
            }
        }
    }
}
