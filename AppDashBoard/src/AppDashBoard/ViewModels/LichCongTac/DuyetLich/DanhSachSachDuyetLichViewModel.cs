/*
 * Loads the list of work schedules awaiting approval and exposes commands that each act on one
 * item from that list. The approve, cancel-approval, postpone and delete commands share one flow:
 * check the shared IsBusy flag, ask for confirmation (except postpone), call LichCongTacDb, then
 * rebuild the list through InitData and show a toast when the result is positive. The edit and
 * reschedule commands open other view models, passing the item's ID; edit also passes the two
 * participant lists that OnNavigationAsync loads. The list also reloads whenever the
 * "reloadDanhSachDuyetLich" message arrives. The constructor subscribes to that message and
 * Destroy unsubscribes.
 */
using Acr.UserDialogs;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.LichCongTac;
using AppDashBoard.Services.Http;
using AppDashBoard.Views.LichCongTac;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.LichCongTac.DuyetLich
{
    public class DanhSachSachDuyetLichViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once in the constructor from the injected HTTP service; every command and loader
        /// below goes through it.
        /// </summary>
        LichCongTacDb lichCongTacDb;
        #region -- Public Properties --

        private ObservableCollection<DanhSachDuyetLich_Model> _danhSachDuyet;

        /// <summary>
        /// InitData assigns a new collection here on every reload before adding items, so bindings
        /// receive a fresh instance each time rather than a cleared one.
        /// </summary>
        public ObservableCollection<DanhSachDuyetLich_Model> DanhSachDuyet
        {
            get => _danhSachDuyet;
            set => SetProperty(ref _danhSachDuyet, value);
        }

        private ObservableCollection<HelpDuyetLichModel> _HelpModel;

        public ObservableCollection<HelpDuyetLichModel> HelpModel
        {
            get => _HelpModel;
            set => SetProperty(ref _HelpModel, value);
        }

        ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> _lstThanhPhanThamDu_trong ;
        /// <summary>
        /// Filled by GetThanhPhanThamDu and handed unchanged to the edit screen; stays null until a
        /// load returns at least one item.
        /// </summary>
        public ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> LstThanhPhanThamDu_trong
        {
            get { return _lstThanhPhanThamDu_trong; }
            set { SetProperty(ref _lstThanhPhanThamDu_trong, value, "LstThanhPhanThamDu_trong"); }
        }

        ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> _lstThanhPhanThamDu_ngoai;
        public ObservableCollection<ThanhPhanThamDu_DiaDiem_Model> LstThanhPhanThamDu_Ngoai
        {
            get { return _lstThanhPhanThamDu_ngoai; }
            set { SetProperty(ref _lstThanhPhanThamDu_ngoai, value, "LstThanhPhanThamDu_Ngoai"); }
        }

        public Command GoDuyet
        {
            get
            {
                // Each read of the property builds a new Command, and the single IsBusy flag is
                // shared by all of them, so a second tap on any action is ignored while one is
                // still running.
                return new Command<DanhSachDuyetLich_Model>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var resultConfirm = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                    {
                        Message = "Ông/Bà có chắc muốn duyệt?",
                        OkText = "Có",
                        CancelText = "Không"
                    });
                    if (resultConfirm)
                    {
                        // This command passes 1 and GoHuyDuyet passes 2 to the same service call;
                        // only a result above zero counts as success, so zero or negative shows
                        // the failure toast.
                        var data = await lichCongTacDb.Get_DuyetLich(obj.lichCongTacID, 1);
                        if (data > 0)
                        {
                            // InitData is async void and is not awaited, so the toast appears and
                            // IsBusy is cleared while the list is still reloading.
                            InitData();
                            App._common.Toast("Duyệt thành công.", 2000, 3, "", "");
                        }
                        else
                            App._common.Toast("Duyệt không thành công.", 2000, 3, "style", "background");
                    }
                    // If the user declines the confirmation, the command only clears the busy
                    // flag.
                    IsBusy = false;
                });
            }
        }
        public Command GoHuyDuyet
        {
            get
            {
                return new Command<DanhSachDuyetLich_Model>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var resultConfirm = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                    {
                        Message = "Ông/Bà có chắc muốn huỷ duyệt?",
                        OkText = "Có",
                        CancelText = "Không"
                    });
                    if (resultConfirm)
                    {
                        var data = await lichCongTacDb.Get_DuyetLich(obj.lichCongTacID, 2);
                        if (data > 0)
                        {
                            InitData();
                            App._common.Toast("Huỷ Duyệt thành công.", 2000, 3, "", "");
                        }
                        else
                            App._common.Toast("Hủy Duyệt không thành công.", 2000, 3, "style", "background");
                    }
                    IsBusy = false;
                });
            }
        }
        public Command GoHoanLich
        {
            get
            {
                // Unlike the other list actions, postponing asks for no confirmation and calls the
                // service as soon as the item is tapped.
                return new Command<DanhSachDuyetLich_Model>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var data = await lichCongTacDb.Get_HoanLich(obj.lichCongTacID);
                    if (data > 0)
                    {
                        InitData();
                        App._common.Toast("Hoãn lịch thành công.", 2000, 3, "", "");
                    }
                    else
                        App._common.Toast("Hoãn lịch không thành công.", 2000, 3, "style", "background");
                    IsBusy = false;
                });
            }
        }
        public Command GoXoa
        {
            get
            {
                return new Command<DanhSachDuyetLich_Model>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    var resultConfirm = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig
                    {
                        Message = "Xác nhận xóa ?",
                        OkText = "Có",
                        CancelText = "Không"
                    });
                    if (resultConfirm)
                    {
                        var data = await lichCongTacDb.Get_XoaLich(obj.lichCongTacID);
                        if (data > 0)
                        {
                            InitData();
                            App._common.Toast("Xóa thành công.", 2000, 3, "", "");
                        }
                        else
                            App._common.Toast("Xóa không thành công.", 2000, 3, "style", "background");
                    }
                    IsBusy = false;
                });
            }
        }

        public Command GoSuaLich
        {
            get
            {
                return new Command<DanhSachDuyetLich_Model>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    NavigationParameters _up = new NavigationParameters();

                    // The edit screen reads the ID under the "LichCongTacID" key and also receives
                    // the title text.
                    _up.Add("LichCongTacID", obj.lichCongTacID);
                    _up.Add("Title", "Sửa lịch");

                    // These lists may still be null if OnNavigationAsync has not finished loading
                    // them, or if the service returned nothing.
                    _up.Add("LstThanhPhanThamDu_trong", LstThanhPhanThamDu_trong);
                    _up.Add("LstThanhPhanThamDu_Ngoai", LstThanhPhanThamDu_Ngoai);
                    await NavigationService.NavigateToAsync(typeof(ThemSua_LichViewModel), _up);

                    IsBusy = false;
                });
            }
        }
        public Command GoDoiLich
        {
            get
            {
                return new Command<DanhSachDuyetLich_Model>(async (obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;

                    NavigationParameters _up = new NavigationParameters();
                    _up.Add("LichCongTacID", obj.lichCongTacID);
                    // After a successful save, DoiLichViewModel sends "reloadDanhSachDuyetLich"
                    // and navigates back, which triggers InitData here through the subscription
                    // made in the constructor.
                    await NavigationService.NavigateToAsync(typeof(DoiLichViewModel), _up);                    

                    IsBusy = false;
                });
            }
        }


        #endregion

        #region -- Constructor --
        public DanhSachSachDuyetLichViewModel(INavigationService navigationService, IHttpService httpService) : base(navigationService)
        {
            lichCongTacDb = new LichCongTacDb(httpService);
            // Loading starts before the subscription and the help entries are set up; InitData is
            // not awaited, so the constructor returns at once.
            InitData();
            // The subscription's sender type is string, which matches the Send("", ...) call in
            // DoiLichViewModel; a sender of another type would not reach this handler.
            MessagingCenter.Subscribe<string>(this, "reloadDanhSachDuyetLich", (sender) => {
                InitData();
            });

            // Fixed legend of six entries, numbered "1" to "6", each pairing an icon name with a
            // label for one of the list actions.
            HelpModel = new ObservableCollection<HelpDuyetLichModel>();
            HelpModel.Add(new HelpDuyetLichModel { stt = "1", textIcon = "done", chuThich = "Duyệt lịch" });
            HelpModel.Add(new HelpDuyetLichModel { stt = "2", textIcon = "clear", chuThich = "Không duyệt lịch" });
            HelpModel.Add(new HelpDuyetLichModel { stt = "3", textIcon = "edit", chuThich = "Sửa lịch" });
            HelpModel.Add(new HelpDuyetLichModel { stt = "4", textIcon = "delete", chuThich = "Xóa lịch" });
            HelpModel.Add(new HelpDuyetLichModel { stt = "5", textIcon = "cancel", chuThich = "Hoãn lịch" });
            HelpModel.Add(new HelpDuyetLichModel { stt = "6", textIcon = "replay", chuThich = "Dời lịch" });
        }

        public override void Destroy()
        {
            base.Destroy();
            // Removing the subscription stops the messaging center from calling InitData on this
            // view model after its page has closed.
            MessagingCenter.Unsubscribe<string>(this, "reloadDanhSachDuyetLich");
        }

        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            base.OnNavigationAsync(parameters, navigationType);

            // The participant lists are fetched again on every navigation to this page, not only
            // once at construction.
            await GetThanhPhanThamDu();
        }

        async Task GetThanhPhanThamDu()
        {
            try
            {
                // The two requests differ only in their "0" and "1" arguments and run one after
                // the other; a null or empty result keeps the previous list instead of clearing
                // it.
                var data_tptd_trong = await lichCongTacDb.Get_ListThanhPhanDu("0");
                var data_tptd_ngoai = await lichCongTacDb.Get_ListThanhPhanDu("1");
                if (data_tptd_trong?.Count > 0)
                {
                    LstThanhPhanThamDu_trong = new ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>(data_tptd_trong);
                }
                if (data_tptd_ngoai?.Count > 0)
                {
                    LstThanhPhanThamDu_Ngoai = new ObservableCollection<ThanhPhanThamDu_DiaDiem_Model>(data_tptd_ngoai);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        #endregion

        #region -- Union --
        /// <summary>
        /// Sets IsHaveData to true during loading so the empty state stays hidden until the real
        /// count is known.
        /// </summary>
        private async void InitData()
        {
            try
            {
                DanhSachDuyet = new ObservableCollection<DanhSachDuyetLich_Model>();
                IsLoadingInit = true;
                IsHaveData = true;
                var data = await lichCongTacDb.Get_DanhSachDuyetLich();
                if (data != null)
                {
                    foreach (DanhSachDuyetLich_Model item in data)
                    {
                        // Builds the display label as the weekday name returned by getVietSubWeek,
                        // then " - ", then the date as day/month/year; the "/" in the format
                        // string is the current culture's date separator.
                        item.TNT_Hop = getVietSubWeek(item.ngayHop.DayOfWeek.ToString()) + " - " + item.ngayHop.ToString("dd/MM/yyyy");
                        DanhSachDuyet.Add(item);
                    }
                }
                // Pagination turns on at 10 or more items; for example, 9 items give false and 10
                // give true. A null result makes both comparisons false.
                IsPhanTrang = data?.Count >= 10 ? true : false;
                IsHaveData = data?.Count > 0 ? true : false;
                IsLoadingInit = false;
            }
            catch (Exception)
            {
                // On failure only the spinner is cleared; IsHaveData keeps the true value set at
                // the start of the load.
                IsLoadingInit = false;
                Debugger.Break();
            }
        }

        /// <summary>
        /// Expects the English names produced by DayOfWeek.ToString(), which do not depend on
        /// culture; any other input returns an empty string.
        /// </summary>
        public string getVietSubWeek(string dayName)
        {
            switch (dayName)
            {
                case "Sunday":
                    return "Chủ nhật";
                case "Monday":
                    return "Thứ hai";
                case "Tuesday":
                    return "Thứ ba";
                case "Wednesday":
                    return "Thứ tư";
                case "Thursday":
                    return "Thứ năm";
                case "Friday":
                    return "Thứ sáu";
                case "Saturday":
                    return "Thứ bảy";
                default:
                    return "";
            }
        }
        #endregion
    }
}
