/*
 * Second level of the drill-down for one unit, level and field. A fresh navigation that carries
 * "cap" stores those three keys and fetches one row of totals per case type. InitHub sums the rows
 * into QuaHanTong and ConHanTong and publishes them sorted in ListHoSo. The CH and QH commands
 * send the stored keys plus the tapped row's case type to the list screen. CapNhatCommand reruns
 * the same load as a manual refresh.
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
    /// <summary>
    /// Second level: for one field, one row per case type with totals. Each count opens
    /// ThongKeIso_ListViewModel filtered to on-time ("CH") or overdue ("QH") cases.
    /// </summary>
    class ThongKeIso_LoaiHoSoViewModel : ViewModelBase
    {
        /// <summary>
        /// The screen starts in its loading state with no data. A failed first load leaves
        /// IsHaveData false, because the catch in InitHub never sets it.
        /// </summary>
        public ThongKeIso_LoaiHoSoViewModel(INavigationService navigationService, ICommon common) : base(navigationService)
        {
            this.IsLoadingInit = true;
            this.IsHaveData = false;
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

        /// <summary>
        /// Summed over all case-type rows in an Int64 accumulator. Rows (quaHan 4) and (quaHan 9),
        /// for example, give 13.
        /// </summary>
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

        /// <summary>
        /// keyCap, phongBanID and linhVucID are set only in OnNavigationAsync. Every load and every
        /// navigation command reads them, so they are null until a "cap" navigation arrives.
        /// </summary>
        QuanLyVanBanDb quanLyVanBanDb;
        string keyCap;
        string phongBanID;
        string linhVucID;
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // "donViID" and "linhVuc" are read without a check once "cap" is present. The
                // caller supplies all three.
                if (parameters.ContainsKey("cap"))
                {
                    keyCap = parameters["cap"].ToString();
                    phongBanID = parameters["donViID"].ToString();
                    linhVucID = parameters["linhVuc"].ToString();
                    InitHub();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public Command GoDanhSach_CH
        {
            get => new Command<ThongKeIsoTong>(async (obj) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // A null row or conHan 0 skips navigation, and IsBusy is still cleared below. A
                // row with conHan 3 opens the list with loaiTK "CH".
                if (obj?.conHan > 0)
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("donViID", phongBanID);
                    navigationParameters.Add("cap", keyCap);
                    navigationParameters.Add("linhVuc", linhVucID);
                    navigationParameters.Add("loaiHoSo", obj.loaiHoSoId);
                    // "CH" and "QH" are the only loaiTK values sent, and the list screen passes
                    // them straight to the service.
                    navigationParameters.Add("loaiTK", "CH");
                    await NavigationService.NavigateToAsync(typeof(ThongKeIso_ListViewModel), navigationParameters);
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
                // Same gate on the overdue count: a row with quaHan 0 opens nothing, even if it
                // has on-time cases.
                if (obj?.quaHan > 0)
                {
                    NavigationParameters navigationParameters = new NavigationParameters();
                    navigationParameters.Add("donViID", phongBanID);
                    navigationParameters.Add("cap", keyCap);
                    navigationParameters.Add("linhVuc", linhVucID);
                    navigationParameters.Add("loaiHoSo", obj.loaiHoSoId);
                    navigationParameters.Add("loaiTK", "QH");
                    await NavigationService.NavigateToAsync(typeof(ThongKeIso_ListViewModel), navigationParameters);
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
                // The mask is hidden once the reload ends, whether or not it succeeds. IsBusy is cleared before
                // InitHub finishes.
                _common.ShowLoading("Đang xử lý", Acr.UserDialogs.MaskType.Black);
                InitHub(1);
                IsBusy = false;
            });
        }
        /// <summary>
        /// check == 1 marks a manual refresh, and only then is the loading mask hidden. Success
        /// shows a sync toast. Failure hides the mask without a toast.
        /// </summary>
        private async void InitHub(int check = 0)
        {
            try
            {
                // A null result throws in the foreach and lands in the catch. The previous list,
                // totals and timestamp then stay on screen.
                List<ThongKeIsoTong> hosoIso = await quanLyVanBanDb.ThongKeIsotheocap_loaihoso(phongBanID, linhVucID, keyCap);
                Int64 quahan = 0;
                Int64 conhan = 0;
                foreach (var item in hosoIso)
                {
                    conhan += item.conHan;
                    quahan += item.quaHan;
                }
                // Same order as the field screen: most overdue first, then fewest on-time.
                ListHoSo = hosoIso.OrderByDescending(x => x.quaHan).ThenBy(x => x.conHan).ToList();
                QuaHanTong = quahan;
                ConHanTong = conhan;
                // Set true even when the service returns an empty list, so the empty-state view
                // depends on the list rather than this flag.
                this.IsHaveData = true;
                // The device's local time as 24-hour hour:minute followed by day/month/year. It
                // records when the fetch finished, not when the server data changed.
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
                // Only the spinner flag is cleared. IsHaveData keeps its earlier value, so a
                // failed refresh after a good load still shows the old rows.
                this.IsLoadingInit = false;
                if (check == 1)
                {
                    _common.HideLoading();
                }
            }
        }
    }
}
