/*
 * Shows summary counts of records by unit and by violation type, split into ConHan and QuaHan
 * counts, with types further split into Bb and Qd columns. A tap on a non-zero count opens
 * VPTT_ListViewModel filtered to that cell. InitData shows any result cached in Akavache under the
 * user name plus the LoaiTK value, then fetches and shows a fresh copy through VPTTOnService.
 * VPTTOnService calls DashBoardMainDb.ThongKeViPhamTratTu_TongHop with the LoaiPA value and the
 * signed-in user and unit, sets header totals and the update time, and handles offline and failed
 * requests. CapNhatCommand reruns the fetch directly with check 1.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Main;
using Akavache;
using NugetNavigation;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Diagnostics;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.ViPhamTratTu
{
    /// <summary>
    /// Collections and totals are filled by InitData or CapNhatCommand and bound by the view.
    /// </summary>
    class VPTT_MainViewModel : ViewModelBase
    {
        #region Thuộc tính liên quan đến dữ liệu
        string _ngayCapNhat;
        #region Đơn vị
        /// <summary>
        /// Unit header totals: sums of QuaHan and ConHan over the rows of ThongKeVPTT_DonVi.
        /// </summary>
        long _quaHanTong_DonVi;
        long _conHanTong_DonVi;
        #endregion Đơn vị
        #region Loại vi phạm
        /// <summary>
        /// Type header totals: sums of QuaHanBb and ConHanBb, and below them of QuaHanQd and
        /// ConhanQd, over the rows of ThongKeVPTT_LoaiViPham.
        /// </summary>
        long _quaHanTong_LoaiVP_BB;
        long _conHanTong_LoaiVP_BB;

        long _quaHanTong_LoaiVP_QD;
        long _conHanTong_LoaiVP_QD;
        #endregion Loại vi phạm  
        ObservableCollection<ThongKeVPTT_DonVi> _thongKeVPTT_DonVi;
        ObservableCollection<ThongKeVPTT_LoaiViPham> _thongKeVPTT_LoaiViPham;
        #endregion Thuộc tính liên quan đến dữ liệu

        #region Thuộc tính lấy dữ liệu cho chart
        public string NgayCapNhat
        {
            get { return _ngayCapNhat; }
            set { SetProperty(ref _ngayCapNhat, value); }
        }
        #region Đơn vị
        public long QuaHanTong_DonVi
        {
            get { return _quaHanTong_DonVi; }
            set { SetProperty(ref _quaHanTong_DonVi, value); }
        }
        public long ConHanTong_DonVi
        {
            get { return _conHanTong_DonVi; }
            set { SetProperty(ref _conHanTong_DonVi, value); }
        }
        #endregion Đơn vị
        #region Loại đi kèm
        public long QuaHanTong_LoaiVP_BB
        {
            get { return _quaHanTong_LoaiVP_BB; }
            set { SetProperty(ref _quaHanTong_LoaiVP_BB, value); }
        }
        public long ConHanTong_LoaiVP_BB
        {
            get { return _conHanTong_LoaiVP_BB; }
            set { SetProperty(ref _conHanTong_LoaiVP_BB, value); }
        }
        public long QuaHanTong_LoaiVP_QD
        {
            get { return _quaHanTong_LoaiVP_QD; }
            set { SetProperty(ref _quaHanTong_LoaiVP_QD, value); }
        }
        public long ConHanTong_LoaiVP_QD
        {
            get { return _conHanTong_LoaiVP_QD; }
            set { SetProperty(ref _conHanTong_LoaiVP_QD, value); }
        }
        #endregion Loại đi kèm
        public ObservableCollection<ThongKeVPTT_DonVi> ThongKeVPTT_DonVi
        {
            get { return _thongKeVPTT_DonVi; }
            set { SetProperty(ref _thongKeVPTT_DonVi, value); }
        }
        public ObservableCollection<ThongKeVPTT_LoaiViPham> ThongKeVPTT_LoaiViPham
        {
            get { return _thongKeVPTT_LoaiViPham; }
            set { SetProperty(ref _thongKeVPTT_LoaiViPham, value); }
        }
        #endregion Thuộc tính lấy dữ liệu cho chart

        #region Thuộc tính kiểm tra load dữ liệu
        /// <summary>
        /// VPTTOnService sets this per section from whether rows came back. The InitData subscriber
        /// sets it true for any non-null result.
        /// </summary>
        bool _haveData_DonVi;
        public bool IsHaveData_DonVi
        {
            get { return _haveData_DonVi; }
            set { SetProperty(ref _haveData_DonVi, value); }
        }
        bool _haveData_LoaiVP;
        public bool IsHaveData_LoaiVP
        {
            get { return _haveData_LoaiVP; }
            set { SetProperty(ref _haveData_LoaiVP, value); }
        }

        int _heigth_DonVi = -1;        
        public int Heigth_DonVi
        {
            get { return _heigth_DonVi; }
            set { SetProperty(ref _heigth_DonVi, value); }
        }
        #endregion Thuộc tính kiểm tra load dữ liệu

        #region Sử dụng lấy dữ liệu từ server
        /// <summary>
        /// _loaiPA comes from the param key, and _userID and _donViID from the app settings. They
        /// are the request arguments and are also passed on as drill-down filters.
        /// </summary>
        string _loaiPA;
        string _userID;
        string _donViID;
        #endregion Sử dụng lấy dữ liệu từ server

        /// <summary>
        /// Forms the cache key together with the user name, so each user and type has its own
        /// cached copy.
        /// </summary>
        string _loaitk;
        string _tenloaitk;

        /// <summary>
        /// Selected type in the view, starting at "1" and changed only by ChonLoaiVPTT.
        /// </summary>
        string _loaiVPTT = "1";
        public string LoaiVPTT
        {
            get { return _loaiVPTT; }
            set { SetProperty(ref _loaiVPTT, value); }
        }


        public VPTT_MainViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // Starts true so the loading state shows until the first cached or fetched value, or a
            // failure, clears it.
            IsLoadingInit = true;
            _userID = App._appSetting.UserID.ToString();
            _donViID = App._appSetting.DonViID.ToString();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.New)
            {
                // Read only on a new navigation, so later reloads reuse the values from the first
                // visit.
                _loaiPA = (string)parameters["param"];
                _loaitk = (string)parameters["LoaiTK"];
                _tenloaitk = (string)parameters["TenLoai"];
            }

            // Loads on any navigation type while the unit list is null or empty. Coming back with
            // rows already shown skips the reload.
            if (ThongKeVPTT_DonVi == null || ThongKeVPTT_DonVi?.Count == 0)
            {
                InitData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand ChonLoaiVPTT => new Command<string>((id) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // Choosing the already selected id changes nothing. A different id goes through
            // SetProperty, which notifies the view.
            if (LoaiVPTT != id)
            {
                LoaiVPTT = id;
            }
            IsBusy = false;
        });

        #region lệnh làm mới trang
        /// <summary>
        /// Fetches directly instead of through the cache, so a manual refresh does not update the
        /// cached copy.
        /// </summary>
        public ICommand CapNhatCommand => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;

            App._common.ShowLoading("Đang xử lý");

            // With check 1, VPTTOnService hides the loading shown above on every path and toasts
            // on success. It has already set the header totals by the time it returns.
            ThongKeVPTT_TongHop result = await VPTTOnService(1);

            // On a null result, whether offline or after an error, the current collections stay on
            // screen.
            if (result != null)
            {
                if (result.DonVi != null)
                {
                    // New collections are created instead of refilling the old ones, so each
                    // binding sees one property change.
                    ThongKeVPTT_DonVi = new ObservableCollection<ThongKeVPTT_DonVi>(result.DonVi);
                }
                if (result.LoaiViPham != null)
                {
                    ThongKeVPTT_LoaiViPham = new ObservableCollection<ThongKeVPTT_LoaiViPham>(result.LoaiViPham);
                }
            }

            IsBusy = false;
        });

        #region Đơn vị
        public ICommand GoDanhSach_DonVi_CH => new Command<ThongKeVPTT_DonVi>(async (item) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            // Each drill-down opens the list only for a positive count in the tapped cell; a null
            // item does nothing. The keys match those read by
            // VPTT_ListViewModel.OnNavigationAsync.
            if (item?.ConHan > 0)
            {

                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "CH");
                // Unit rows filter by the row's user name with tinhTrang "User" and no type id.
                // The type rows below do the reverse: a type id and an empty user name.
                parameters.Add("tinhTrang", "User");
                parameters.Add("userName", item.UserName);
                parameters.Add("donViID", _donViID);
                parameters.Add("loaiViPhamID", "");
                parameters.Add("LoaiPAID", _loaiPA);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }

            IsBusy = false;
        });
        public ICommand GoDanhSach_DonVi_QH => new Command<ThongKeVPTT_DonVi>(async (item) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            if (item?.QuaHan > 0)
            {

                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "QH");
                parameters.Add("tinhTrang", "User");
                parameters.Add("userName", item.UserName);
                parameters.Add("donViID", _donViID);
                parameters.Add("loaiViPhamID", "");
                parameters.Add("LoaiPAID", _loaiPA);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }

            IsBusy = false;
        });
        #endregion Đơn vị
        #region Loaij đi kèm
        public ICommand GoDanhSach_LoaiVP_BB_CH => new Command<ThongKeVPTT_LoaiViPham>(async (item) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            // Bb columns pass tinhTrang "BB" and Qd columns pass "QD". In every command CH goes
            // with the ConHan count and QH with the QuaHan count.
            if (item?.ConHanBb > 0)
            {

                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "CH");
                parameters.Add("tinhTrang", "BB");
                parameters.Add("donViID", _donViID);
                parameters.Add("userName", "");
                parameters.Add("loaiViPhamID", item.LoaiViPhamId.ToString());
                parameters.Add("LoaiPAID", _loaiPA);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }

            IsBusy = false;
        });
        public ICommand GoDanhSach_LoaiVP_BB_QH => new Command<ThongKeVPTT_LoaiViPham>(async (item) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            if (item?.QuaHanBb > 0)
            {

                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "QH");
                parameters.Add("tinhTrang", "BB");
                parameters.Add("donViID", _donViID);
                parameters.Add("userName", "");
                parameters.Add("loaiViPhamID", item.LoaiViPhamId.ToString());
                parameters.Add("LoaiPAID", _loaiPA);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }

            IsBusy = false;
        });

        public ICommand GoDanhSach_LoaiVP_QD_CH => new Command<ThongKeVPTT_LoaiViPham>(async (item) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            if (item?.ConhanQd > 0)
            {

                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "CH");
                parameters.Add("tinhTrang", "QD");
                parameters.Add("donViID", _donViID);
                parameters.Add("userName", "");
                parameters.Add("loaiViPhamID", item.LoaiViPhamId.ToString());
                parameters.Add("LoaiPAID", _loaiPA);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }

            IsBusy = false;
        });
        public ICommand GoDanhSach_LoaiVP_QD_QH => new Command<ThongKeVPTT_LoaiViPham>(async (item) =>
        {
            if (IsBusy) return;
            IsBusy = true;

            if (item?.QuaHanQd > 0)
            {

                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("trangThai", "QH");
                parameters.Add("tinhTrang", "QD");
                parameters.Add("donViID", _donViID);
                parameters.Add("userName", "");
                parameters.Add("loaiViPhamID", item.LoaiViPhamId.ToString());
                parameters.Add("LoaiPAID", _loaiPA);
                await NavigationService.NavigateToAsync(typeof(VPTT_ListViewModel), parameters);
            }

            IsBusy = false;
        });
        #endregion Loaij đi kèm

        #endregion lệnh làm mới trang

        #region Init Dashboard data
        private void InitData()
        {
            try
            {
                // GetAndFetchLatest emits the cached value first when one exists, then the fetched
                // one. The null fetch predicate means a fetch always runs. The last predicate
                // keeps a null fetch result, such as an offline one, from being written over the
                // cache.
                BlobCache.LocalMachine.GetAndFetchLatest(App._appSetting.UserName + "_" + _loaitk, () => VPTTOnService(), null, null, false, fetched => fetched != null)
                           .Subscribe(cachedThenUpdatedThought =>
                           {
                               // The first value to arrive clears the loading state. A null value
                               // leaves both sections as they were.
                               IsLoadingInit = false;
                               if (cachedThenUpdatedThought != null)
                               {
                                   IsHaveData_DonVi = true;
                                   IsHaveData_LoaiVP = true;

                                   // The header totals follow the rows shown, so a cached result
                                   // seen offline gets them too, not only a fetched one.
                                   if (cachedThenUpdatedThought.DonVi != null)
                                   {
                                       ThongKeVPTT_DonVi = new ObservableCollection<ThongKeVPTT_DonVi>(cachedThenUpdatedThought.DonVi);
                                       // Two unit rows with QuaHan 3 and 2 give QuaHanTong_DonVi
                                       // 5. This matches the sums VPTTOnService sets for a fetched
                                       // result.
                                       QuaHanTong_DonVi = cachedThenUpdatedThought.DonVi.Sum(x => x.QuaHan);
                                       ConHanTong_DonVi = cachedThenUpdatedThought.DonVi.Sum(x => x.ConHan);
                                   }
                                   if (cachedThenUpdatedThought.LoaiViPham != null)
                                   {
                                       ThongKeVPTT_LoaiViPham = new ObservableCollection<ThongKeVPTT_LoaiViPham>(cachedThenUpdatedThought.LoaiViPham);
                                       QuaHanTong_LoaiVP_BB = cachedThenUpdatedThought.LoaiViPham.Sum(x => x.QuaHanBb);
                                       ConHanTong_LoaiVP_BB = cachedThenUpdatedThought.LoaiViPham.Sum(x => x.ConHanBb);
                                       QuaHanTong_LoaiVP_QD = cachedThenUpdatedThought.LoaiViPham.Sum(x => x.QuaHanQd);
                                       ConHanTong_LoaiVP_QD = cachedThenUpdatedThought.LoaiViPham.Sum(x => x.ConhanQd);
                                   }
                               }
                           });
            }
            catch (Exception)
            {
                // The try only covers setting up the subscription. Values that arrive later are
                // handled inside the subscriber.
                IsHaveData = false;
                IsLoadingInit = false;
                Debugger.Break();
            }
        }
        #endregion Init Dashboard data

        #region Xử lý server
        private async Task<ThongKeVPTT_TongHop> VPTTOnService(int check = 0)
        {
            // check 1 marks a call from CapNhatCommand, whose loading indicator must be hidden
            // here. Offline, no request is made and null is returned, which through InitData
            // leaves any cached copy in place.
            if (App.CheckIsNotConnect())
            {
                if (check == 1)
                {
                    App._common.HideLoading();
                }
                App._common.Toast("Không có đường truyền mạng.", 4000, 3, "style", "background");
                return null;
            }

            try
            {
                ThongKeVPTT_TongHop items = await DashBoardMainDb.ThongKeViPhamTratTu_TongHop(_loaiPA, _userID, _donViID, false);

                if (items != null)
                {
                    #region Đơn vị
                    if (items.DonVi?.Count > 0)
                    {
                        // Unit sums are kept in int and type sums in long, and both are stored in
                        // the long totals. For example, ConHan values 4, 0 and 6 give
                        // ConHanTong_DonVi 10.
                        int sumQuaHan = 0;
                        int sumConHan = 0;
                        foreach (ThongKeVPTT_DonVi item in items.DonVi)
                        {
                            sumConHan += item.ConHan;
                            sumQuaHan += item.QuaHan;
                        }

                        QuaHanTong_DonVi = sumQuaHan;
                        ConHanTong_DonVi = sumConHan;

                        IsHaveData_DonVi = true;
                    }
                    else
                    {
                        // An empty or null list hides only this section; the type section is
                        // judged on its own.
                        IsHaveData_DonVi = false;
                    }
                    #endregion Đơn vị
                    #region Loại đi kèm
                    if (items.LoaiViPham?.Count > 0)
                    {
                        long sumQHQD = 0;
                        long sumCHQD = 0;

                        long sumQHBB = 0;
                        long sumCHBB = 0;
                        foreach (ThongKeVPTT_LoaiViPham item in items.LoaiViPham)
                        {
                            sumCHBB += item.ConHanBb;
                            sumQHBB += item.QuaHanBb;

                            sumCHQD += item.ConhanQd;
                            sumQHQD += item.QuaHanQd;
                        }

                        QuaHanTong_LoaiVP_BB = sumQHBB;
                        ConHanTong_LoaiVP_BB = sumCHBB;
                        QuaHanTong_LoaiVP_QD = sumQHQD;
                        ConHanTong_LoaiVP_QD = sumCHQD;

                        IsHaveData_LoaiVP = true;
                    }
                    else
                    {
                        IsHaveData_LoaiVP = false;
                    }
                    #endregion Loại đi kèm
                    // Set only when a non-null result arrives. The invariant culture keeps the
                    // hour:minute day/month/year layout the same on every device.
                    NgayCapNhat = DateTime.Now.ToString("HH:mm dd/MM/yyyy", CultureInfo.InvariantCulture);

                }

                if (check == 1)
                {
                    App._common.HideLoading();
                    App._common.Toast("Đã đồng bộ dữ liệu.");
                }
                // Cleared on every path that reaches the server, including a null result.
                IsLoadingInit = false;

                return items;
            }
            catch (Exception)
            {
                // A failure marks both sections empty and always hides loading, whatever check is.
                // CapNhatCommand clears IsBusy again when this returns null.
                IsBusy = false;
                IsLoadingInit = false;
                IsHaveData_DonVi = false;
                IsHaveData_LoaiVP = false;

                App._common.HideLoading();
                Debugger.Break();
                return null;
            }
        }
        #endregion Xử lý server
    }
}
