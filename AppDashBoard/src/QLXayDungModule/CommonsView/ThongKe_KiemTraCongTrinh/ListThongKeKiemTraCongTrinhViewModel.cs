/*
 * Drives a paged list of construction-inspection statistics. Forward navigation sets the unit
 * filter on one shared query object and then calls InitData. InitData swaps in a fresh collection
 * and loads page 1, and the load-more command appends later pages through GetData. ItemThreshold
 * serves as both the next page number and the end-of-data marker. Most commands share the IsBusy
 * flag, so a second tap while one is running does nothing.
 */
using Acr.UserDialogs;
using AppDashBoard;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.Services;
using AppDashBoard.ViewModels.Chats;
using NugetNavigation;
using NugetNavigation.Mvvm;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    class ListThongKeKiemTraCongTrinhViewModel : MainViewModelBase
    {
        private IThongKe _thongKe;
        /// <summary>
        /// Shared query object reused by every load. Navigation sets its unit filter,
        /// TimKiemCommand sets the search key, and GetData sets the page number. These values
        /// persist across refreshes.
        /// </summary>
        Param_CongTrinh contrinh;
        private readonly ICommon common;
        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;

        public IAppSettings appSettings;
        #region Property
        private ObservableCollection<ThongKeKiemTraCongTrinh_Result> _dsThongTin;
        public ObservableCollection<ThongKeKiemTraCongTrinh_Result> DSThongKe
        {
            get { return _dsThongTin; }
            set { SetProperty(ref _dsThongTin, value); }
        }
        #endregion


        public ICommand RefreshCommand { get; set; }

        public ICommand XemTapTinAlfrescoCommand
        {
            get
            {
                return new Xamarin.Forms.Command<string>(async (url) =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await OnNavigationFileViewerAlfresco(url);
                    IsBusy = false;
                });
            }
        }


        /// <summary>
        /// Next page to request, starting at 1; GetData sets it to -1 once a page comes back empty
        /// or fails.
        /// </summary>
        int _itemThreshold = 1;

        public ListThongKeKiemTraCongTrinhViewModel(INavigationService navigationService, IThongKe thongKe, ICommon common
                                  , ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb)
        {
            _thongKe = thongKe;
            this.common = common;
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;
            appSettings = appSettings;
            contrinh = new Param_CongTrinh()
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID().ToString(),
                RoleName = ConfigUtils.GetRoleNameXayDung(),
                PageSize = 10
            };
            DSThongKe = new ObservableCollection<ThongKeKiemTraCongTrinh_Result>();
            // Refreshing restarts from page 1 because InitData resets the collection and
            // ItemThreshold.
            RefreshCommand = new Command(() =>
            {
                this.InitData();
            });
        }

        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }

        /// <summary>
        /// Only forward navigation loads data, so returning to this page keeps the list already
        /// shown.
        /// </summary>
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                // For roles containing "TP" or "SN", "DonVi" is used as the unit code. Other roles
                // keep their own unit code and read "DonVi" as a ward ID, and Convert.ToInt32
                // throws if that text is not numeric.
                if (ConfigUtils.GetRoleNameXayDung().Contains("TP") || ConfigUtils.GetRoleNameXayDung().Contains("SN"))
                {
                    contrinh.MaDonVi = parameters["DonVi"].ToString();
                }
                else
                {
                    contrinh.MaDonVi = ConfigUtils.GetMaDonVi();
                    contrinh.PhuongXaID = Convert.ToInt32(parameters["DonVi"].ToString());
                }
                this.InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Looks up the work-group chat for the tapped item's address and ID. If one is found, its
        /// details go to ChatCongViecViewModel under "infoGroup"; a null result only closes the
        /// loading dialog.
        /// </summary>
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
                        var ObjResult = await ChatsDb.CheckGroupCongViec(obj.DiaChi, "7", obj.ID, ConfigUtils.GetUserID(), ConfigUtils.GetDonViID());
                        if (ObjResult != null)
                        {
                            NavigationParameters parames = new NavigationParameters();
                            LichSuModel info = new LichSuModel
                            {
                                groupCode = ObjResult.groupCode,
                                groupId = ObjResult.groupId,
                                FullName = ConfigUtils.GetNameGroupCongViec(ObjResult.groupCode),
                                groupName = ObjResult.groupName,
                                FlagIDGroup = obj.ID,
                                Metatitles = obj.LoaiKT,
                            };
                            parames.Add("infoGroup", info);
                            // The loading dialog is hidden before navigating so it does not stay
                            // over the chat page.
                            ConfigUtils.HideLoading();
                            await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), parames);
                        }
                        else
                        {
                            ConfigUtils.HideLoading();
                        }
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // Resetting IsBusy here keeps a failed lookup from blocking every later
                        // IsBusy-guarded command.
                        ConfigUtils.HideLoading();
                        IsBusy = false;
                    } 
                });
            }
        }

        /// <summary>
        /// Guarded twice: IsBusy blocks other commands, and IsLoading inside ItemsTresholdReached
        /// blocks overlapping page loads.
        /// </summary>
        public ICommand LoadMoreCommnad
        {
            get
            {
                return new Command(async () =>
                {
                    if (IsBusy) return;
                    IsBusy = true;
                    await ItemsTresholdReached();
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Same behaviour as XemTapTinAlfrescoCommand: opens the given file URL in the Alfresco
        /// viewer.
        /// </summary>
        public ICommand XemFileGiayPhep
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

        public ICommand CapNhatData
        {
            get
            {
                return new Command(() =>
                {
                    this.InitData();
                });
            }
        }

        /// <summary>
        /// The key stays in contrinh, so later pages and refreshes keep the same filter until
        /// another search replaces it.
        /// </summary>
        public ICommand TimKiemCommand
        {
            get
            {
                return new Command<string>((key) =>
                {
                    contrinh.KeySearch = key;
                    this.InitData();
                });
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; any exception is logged here. A new
        /// collection instance replaces the old one, and GetData's reference check depends on that.
        /// IsHaveData becomes true only if page 1 returned items.
        /// </summary>
        async void InitData()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading(null, MaskType.Gradient);
            try
            {
                DSThongKe = new ObservableCollection<ThongKeKiemTraCongTrinh_Result>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ListThongKeKiemTraCongTrinhViewModel", "InitData");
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
            await this.GetData();
            IsLoading = false;
        }

        /// <summary>
        /// Example: ItemThreshold is 1, so page 1 is requested; 10 rows come back and are appended,
        /// and ItemThreshold becomes 2. A null or empty result sets it to -1 and returns false.
        /// </summary>
        private async Task<bool> GetData()
        {
            try
            {
                contrinh.PageNum = ItemThreshold;
                // Saves the current collection instance so the result can be checked against it
                // after the await.
                var list = DSThongKe;
                List<ThongKeKiemTraCongTrinh_Result> lstResult = await this._thongKe.Get_LstKTCongTrinh(contrinh);
                // A refresh or search started meanwhile; this page belongs to the old list.
                if (!ReferenceEquals(list, DSThongKe))
                    return DSThongKe.Count > 0;
                if (lstResult?.Count > 0)
                {
                    foreach (var DV in lstResult)
                    {
                        DSThongKe.Add(DV);
                    }
                    // Incremented only after a non-empty page, so an empty page does not advance
                    // the page number.
                    ItemThreshold++;
                    return true;
                }
                else
                {
                    ItemThreshold = -1;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "ListThongKeKiemTraCongTrinhViewModel", "GetData");
                // A failed request is treated like the end of data, so load-more stops advancing
                // after an error.
                ItemThreshold = -1;
            }
            return false;
        }

        /// <summary>
        /// Hides any loading dialog still open so it does not outlive the page.
        /// </summary>
        public override void Destroy()
        {
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
