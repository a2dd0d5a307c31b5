/*
 * Loads a paged list of decision statistics from the IThongKe service into DSThongKe, filtered by
 * the unit, role and either a decision flag or an inspection type taken from the navigation
 * parameters. InitData replaces the list, resets the page counter and fetches page one.
 * LoadMoreCommnad fetches the following pages through ItemThreshold, which GetData advances after
 * each non-empty page and sets to -1 once a page is empty or fails. Refresh, update and search all
 * restart through InitData, and most commands share IsBusy so a second tap is ignored while one is
 * running.
 */
using Acr.UserDialogs;
using AppDashBoard;
using AppDashBoard.Commons;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_QuyetDinh
{
    public class ListTTQuyetDinhViewModel : MainViewModelBase
    {
        private IThongKe _thongKe;
        /// <summary>
        /// Query object shared by every fetch; navigation and search change its filters, and
        /// GetData sets PageNum on it before each request, so the filters carry over to later
        /// pages.
        /// </summary>
        Param_CongTrinh contrinh;

        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;

        public ListTTQuyetDinhViewModel(IThongKe thongKe, ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb)
        {
            // The loader stays visible until InitData's finally block or Destroy hides it.
            ConfigUtils.ShowLoading("Đang xử lý", MaskType.None);

            _thongKe = thongKe;
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            this.contrinh = new Param_CongTrinh()
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PageSize = 10,

            };
            DSThongKe = new ObservableCollection<ThongKeTTQuyetDinh_Result>();


            //Sự kiện refresh list dữ liệu
            this.RefreshCommand = new Command(() =>
            {
                InitData();
            });

        }

        private ObservableCollection<ThongKeTTQuyetDinh_Result> _dsThongTin;

        public ObservableCollection<ThongKeTTQuyetDinh_Result> DSThongKe
        {
            get { return _dsThongTin; }
            set
            {
                SetProperty(ref _dsThongTin, value);
            }
        }
        public ICommand RefreshCommand { get; set; }

        /// <summary>
        /// Next page number to request: 1 after a reset, and -1 once the last page has been reached
        /// or a request failed.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Parameters are only read when the navigation comes from the source page.
            if (navigationType == NavigationType.TriggeredBySource)
            {
                // Roles containing "TP" or "SN" use "DonVi" as the unit code. Other roles keep
                // their own unit code and read "DonVi" as a numeric ward ID, so Convert.ToInt32
                // throws on a non-numeric value.
                if (ConfigUtils.GetRoleNameXayDung().Contains("TP") || ConfigUtils.GetRoleNameXayDung().Contains("SN"))
                {
                    contrinh.MaDonVi = parameters["DonVi"].ToString();
                }
                else
                {
                    contrinh.MaDonVi = ConfigUtils.GetMaDonVi();
                    contrinh.PhuongXaID = Convert.ToInt32(parameters["DonVi"].ToString());

                }
                
                // IsQuyetDinh is checked before LoaiKiemTra. If neither key is present, nothing
                // loads until a refresh or search.
                if (parameters.ContainsKey("IsQuyetDinh"))
                {
                    contrinh.IsQuyetDinh = (bool)parameters["IsQuyetDinh"];
                    InitData();
                }
                else if (parameters.ContainsKey("LoaiKiemTra"))
                {
                    contrinh.LoaiKiemTra = parameters["LoaiKiemTra"].ToString();
                    InitData();
                }
                IsPhanTrang = true;
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                // The getter builds a new Command on each read. The IsBusy guard drops taps while
                // a file is already opening.
                return new Command<string>(async (url) =>
                {
                    if(IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url);
                    IsBusy = false;
                });
            }
        }

        public Command GoChat
        {
            get
            {
                return new Command<DanhSachCacThongKe_Model>(async (obj) =>
                {
                    try
                    {
                        if (IsBusy) return;
                        IsBusy = true;
                        ConfigUtils.ShowLoading("Đang xử lý", MaskType.None);

                        // Looks up the chat group for the item's address and ID, using the current
                        // user and unit. A null result only hides the loader.
                        var loginObject = await AppDashBoard.DataGetOnService.ChatsDb.CheckGroupCongViec(obj.DiaChi, "7", obj.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                        if (loginObject != null)
                        {
                            NavigationParameters param = new NavigationParameters();

                            AppDashBoard.Models.Chats.Lichsu.LichSuModel infoGroupModel = new AppDashBoard.Models.Chats.Lichsu.LichSuModel();
                            infoGroupModel.groupCode = loginObject.groupCode;
                            infoGroupModel.groupId = loginObject.groupId;
                            infoGroupModel.FullName = ConfigUtils.GetNameGroupCongViec(loginObject.groupCode);
                            infoGroupModel.groupName = loginObject.groupName;
                            infoGroupModel.FlagIDGroup = obj.ID;
                            infoGroupModel.Metatitles = obj.LoaiKT;

                            param.Add("infoGroup", infoGroupModel);

                            ConfigUtils.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                        }
                        else
                        {
                            ConfigUtils.HideLoading();
                        }

                        // Only reached after the navigation await completes. Until then, other
                        // IsBusy-guarded commands stay blocked.
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // Errors are swallowed, but the loader is hidden and IsBusy cleared so the
                        // command can run again.
                        ConfigUtils.HideLoading();
                        IsBusy = false;
                    }
                });
            }
        }

        public Command LoadMoreCommnad
        {
            get
            {
                return new Command(async () =>
                {
                    // IsBusy guards against repeated taps, and ItemsTresholdReached also checks
                    // IsLoading against overlapping page loads.
                    if (IsBusy) return;
                    IsBusy = true;
                    await ItemsTresholdReached();
                    IsBusy = false;
                });
            }
        }

        public Command XemFileGiayPhep
        {
            get
            {
                return new Command<string>(async (obj) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(obj);
                    IsBusy = false;
                });
            }
        }

        public Command CapNhatData
        {
            get
            {
                return new Command(() =>
                {
                    InitData();
                });
            }
        }
        public Command TimKiemCommand
        {
            get
            {
                return new Command<string>((key) =>
                {
                    // The search key stays on contrinh, so later pages keep the same filter.
                    contrinh.KeySearch = key;
                    InitData();

                });
            }
        }

        /// <summary>
        /// async void, so callers cannot await it. A load that is still in flight from the previous
        /// list is handled by the reference check in GetData.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, MaskType.Gradient);

            try
            {
                // A fresh collection instance is used rather than Clear, so an older GetData call
                // can tell its list has been replaced.
                DSThongKe = new ObservableCollection<ThongKeTTQuyetDinh_Result>();
                ItemThreshold = 1;
                // IsHaveData is true only when the first page returned rows.
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {

                WriteLogApp.ExceptionLog(ex, "ListTTQuyetDinhViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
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
                // Example: after pages 1 and 2 have loaded, ItemThreshold is 3, so page 3 is
                // requested.
                contrinh.PageNum = ItemThreshold;
                // Captures the list instance before the await, so it can be compared once the
                // response arrives.
                var list = DSThongKe;
                var resData = await _thongKe.Get_LstTTQuyetDinh(contrinh);
                // A refresh or search started meanwhile; this page belongs to the old list.
                if (!ReferenceEquals(list, DSThongKe))
                    return DSThongKe.Count > 0;
                // A null or empty response ends paging and falls through to the -1 marker below.
                if (resData?.Count > 0)
                {
                    foreach (var item in resData)
                    {
                        DSThongKe.Add(item);
                    }
                    ItemThreshold++;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ListTTQuyetDinhViewModel", "GetData");
            }
            // Reached on an empty page or an exception; -1 marks that no further pages should be
            // requested.
            ItemThreshold = -1;
            return false;
        }

        public override void Destroy()
        {
            // Hides any loader still shown, such as the one opened in the constructor when no data
            // load ran.
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
