/*
 * Loads paged statistics rows from _thongKe.Get_LstKTSaiPham into DSThongKe, filtered by a query
 * object built from the user's config. Forward navigation sets the unit filter and check type,
 * then loads the first page. The refresh, update and search commands restart from page one, and
 * load-more appends the next page. ItemThreshold serves as both the next page number and an end
 * marker (-1). IsBusy is shared across the commands, and IsLoading separately guards load-more.
 */
using AppDashBoard.Commons;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    class ListThongKeKiemTraViPhamViewModel : MainViewModelBase
    {
        private IThongKe _thongKe;
        /// <summary>
        /// Single query object reused by every request, so filters set during navigation or search
        /// carry over to later refreshes and load-more calls.
        /// </summary>
        private Param_CongTrinh contrinh;

        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;

        ObservableCollection<ThongKeKiemTraViPham_Result> _dsThongTin;
        public ObservableCollection<ThongKeKiemTraViPham_Result> DSThongKe
        {
            get { return _dsThongTin; }
            set { SetProperty(ref _dsThongTin, value); }
        }
        public ListThongKeKiemTraViPhamViewModel(
            IThongKe thongKe,
            ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb)
        {
            _thongKe = thongKe;
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            // User, unit and role are read from ConfigUtils once, at construction, and every
            // request asks for 10 rows per page.
            this.contrinh = new Param_CongTrinh
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PageSize = 10,
            };
            DSThongKe = new ObservableCollection<ThongKeKiemTraViPham_Result>();
            this.RefreshCommand = new Command(() =>
            {
                InitData();
            });
        }
        public ICommand RefreshCommand { get; set; }

        /// <summary>
        /// Next page to request, starting at 1. GetData adds 1 after each non-empty page and sets
        /// -1 after an empty or failed one.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set {
                SetProperty(ref _itemThreshold, value);
            }
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                // Roles containing "TP" or "SN" use the DonVi parameter as the unit code. Other
                // roles keep their own unit code and parse DonVi as an integer PhuongXaID, so a
                // non-numeric value throws here.
                if (ConfigUtils.GetRoleNameXayDung().Contains("TP") || ConfigUtils.GetRoleNameXayDung().Contains("SN"))
                    this.contrinh.MaDonVi = parameters["DonVi"].ToString();
                else
                {
                    this.contrinh.MaDonVi = ConfigUtils.GetMaDonVi();
                    this.contrinh.PhuongXaID = Convert.ToInt32(parameters["DonVi"].ToString());
                }
                // Without a LoaiKiemTra parameter nothing is loaded, and the list stays empty
                // until a refresh or search.
                if (parameters.ContainsKey("LoaiKiemTra"))
                {
                    this.contrinh.LoaiKiemTra = parameters["LoaiKiemTra"].ToString();
                    InitData();
                }
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }  
        public Command GoChat
        {
            get
            {
                // A new Command is built on each access of the property. It looks up the chat
                // group for the tapped item and navigates only when one is found.
                return new Command<DanhSachCacThongKe_Model>(async (obj) =>
                {
                    try
                    {
                        // IsBusy is the same flag the load-more and file-viewer commands check, so
                        // while one of them runs the others are ignored.
                        if (IsBusy) return;
                        IsBusy = true;
                        ConfigUtils.ShowLoading("Đang xử lý", Acr.UserDialogs.MaskType.Black);
                        // check group in congviec
                        var group = await AppDashBoard.DataGetOnService.ChatsDb.CheckGroupCongViec(obj.DiaChi, "7", obj.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                        if (group != null)
                        {
                            var navParams = new NavigationParameters();
                            var infoGroup = new AppDashBoard.Models.Chats.Lichsu.LichSuModel();
                            infoGroup.groupCode = group.groupCode;
                            infoGroup.groupId = group.groupId;
                            infoGroup.FullName = ConfigUtils.GetNameGroupCongViec(group.groupCode);
                            infoGroup.groupName = group.groupName;
                            infoGroup.FlagIDGroup = obj.ID;
                            infoGroup.Metatitles = obj.LoaiKT;
                            navParams.Add("infoGroup", infoGroup);
                            ConfigUtils.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), navParams);
                        }
                        else
                        {
                            ConfigUtils.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the lookup or navigation is swallowed; this only hides
                        // the loader and releases the busy flag.
                        ConfigUtils.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }

        public ICommand LoadMoreCommnad => new Command(async () =>
        {
            if (IsBusy) return;
            IsBusy = true;
            // ItemsTresholdReached adds its own IsLoading guard, so overlapping triggers still
            // fetch only once.
            await ItemsTresholdReached();
            IsBusy = false;
        });

        public ICommand XemFileGiayPhep
        {
            get
            {
                // Hands the given string to OnNavigationFileViewerAlfresco, the same as
                // XemTapTinAlfrescoCommand.
                return new Command<string>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(obj);
                    IsBusy = false;
                });
            }
        }

        public ICommand XemTapTinAlfrescoCommand
        {
            get { return new Command<string>(async (url) => {
                if (IsBusy) return;
                IsBusy = true;
                await OnNavigationFileViewerAlfresco(url);
                IsBusy = false;
            }); }
        }

        public ICommand CapNhatData => new Command(() =>
        {
            InitData();
        });

        public ICommand TimKiemCommand
        {
            get {
                return new Command<string>((key) =>
                {
                    // The key stays in the query object, so later refreshes and load-more calls
                    // keep the search applied.
                    this.contrinh.KeySearch = key;
                    InitData();
                }); 
            }
        } 
        /// <summary>
        /// Being async void, callers never await it, so any error must be caught inside. Replacing
        /// the collection and resetting ItemThreshold to 1 restarts paging. IsHaveData ends up true
        /// only if the first page returned rows.
        /// </summary>
        private async void InitData()
        {
            this.IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, Acr.UserDialogs.MaskType.None);
            try
            {
                DSThongKe = new ObservableCollection<ThongKeKiemTraViPham_Result>();
                this.ItemThreshold = 1;
                this.IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ListThongKeKiemTraCongTrinhViewModel", "InitData");
            }
            finally
            {
                this.IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }
        private async Task ItemsTresholdReached()
        {
            if (IsLoading) return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }
        private async Task<bool> GetData()
        {
            try
            {
                // The page number is read before the await, so each request uses the threshold
                // value from the moment it started.
                this.contrinh.PageNum = this.ItemThreshold;
                var list = DSThongKe;
                var data_result = await this._thongKe.Get_LstKTSaiPham(this.contrinh);
                // A refresh or search started meanwhile; this page belongs to the old list.
                if (!ReferenceEquals(list, DSThongKe))
                    return DSThongKe.Count > 0;
                // Example with pages of 10: pages 1 and 2 return rows, so ItemThreshold goes
                // 1→2→3. Page 3 returns nothing, falls through to -1, and the method returns
                // false.
                if (data_result?.Count > 0)
                {
                    foreach (var item in data_result)
                        DSThongKe.Add(item);
                    this.ItemThreshold += 1;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ListThongKeKiemTraCongTrinhViewModel", "GetData");
            }
            // Reached on an empty result, a null result or an exception; all three mark the end of
            // the list.
            this.ItemThreshold = -1;
            return false;
        }
        public override void Destroy()
        {
            // Hides any loader still shown by an unfinished load before the base teardown runs.
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
