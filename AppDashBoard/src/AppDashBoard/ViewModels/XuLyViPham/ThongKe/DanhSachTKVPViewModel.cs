/*
 * Shows a paged list of violation records for one violation type, loaded from the statistics
 * service with the four filter values and the type id received on navigation. OnNavigationAsync
 * stores those values and starts InitData, which resets the list and fetches the first page.
 * ItemThresholdReachedCommand fetches later pages through the same GetData. GetData turns relative
 * file paths into full addresses, sets flags, appends rows to DSDaGui and advances ItemThreshold,
 * which doubles as the page number. Tapping a row opens its detail page, its files in a media
 * viewer, or its work chat group, and IsBusy blocks overlapping taps.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Chats.Lichsu;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.Modal;
using AppDashBoard.ViewModels.XuLyViPham.TraCuuVP;
using Newtonsoft.Json;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.ThongKe
{
    public class DanhSachTKVPViewModel : ViewModelBase
    {
        public DanhSachTKVPViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                // Both keys are read together. The list is the JSON string array that
                // ThongKeTheoLoaiViewModel builds in the order start date, end date, ward code,
                // status. Any exception here is swallowed and no data is loaded.
                if (parameters.ContainsKey("ListParam"))
                {
                    listparams = JsonConvert.DeserializeObject<List<string>>(parameters["ListParam"].ToString());
                    loaivpid = parameters["LoaiVpId"].ToString();
                    // InitData is async void and is not awaited, so navigation completes while the
                    // first page is still loading.
                    InitData();
                }
            }
            catch (Exception ex)
            {

            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        public ICommand XemTapTin => new Command<string>(async (tep) =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            var param = new NavigationParameters();
            List<string> lstImg = new List<string>();
            if (!string.IsNullOrEmpty(tep))
            {
                foreach (var item in tep.Split('@'))
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        lstImg.Add("http://vptt.example/App/website/" + item);
                    }
                }
            }
            // The viewer receives the entries as links, with Pos set to 0.
            param.Add("ImgURL", lstImg);
            param.Add("Loai", "Link");
            param.Add("Pos", 0);
            await NavigationService.NavigateToAsync(typeof(Modal_ViewMediaViewModel), param);
            IsBusy = false;
        });

        /// <summary>
        /// Returns to the main page; IsBusy drops repeated taps while that navigation runs.
        /// </summary>
        public ICommand GoHomeCommand => new Command(async () =>
        {
            if (IsBusy)
                return;

            IsBusy = true;

            await NavigationService.NavigateBackToMainPageAsync();

            IsBusy = false;
        });

        private List<string> listparams;
        private string loaivpid;
        private ObservableCollection<ListTraCuuViPham> _dsDaGui;
        public ObservableCollection<ListTraCuuViPham> DSDaGui
        {
            get => _dsDaGui;
            set => SetProperty(ref _dsDaGui, value);
        }
        /// <summary>
        /// Starts at 1 and is sent to the service as the page number. GetData increments it after
        /// each non-empty page and sets it to -1 once a page is empty or fails. When bound to
        /// RemainingItemsThreshold, -1 is the value Xamarin.Forms uses to turn off the threshold
        /// event.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get => _itemThreshold;
            set => SetProperty(ref _itemThreshold, value);
        }

        public ICommand ItemThresholdReachedCommand => new Command(async () =>
        {
            await ItemsTresholdReached();
        });
        /// <summary>
        /// Replaces DSDaGui with an empty collection and resets the page to 1 before fetching, so
        /// GetData appends to a new list. The loading overlay and IsLoadingInit are cleared in
        /// finally, whether or not the fetch fails.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu", MaskType.None);
            try
            {
                DSDaGui = new ObservableCollection<ListTraCuuViPham>();
                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachTKVPViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                App._common.HideLoading();
            }
        }
        /// <summary>
        /// IsLoading drops threshold events that arrive while a page is still being fetched, so the
        /// same page is not requested twice.
        /// </summary>
        async Task ItemsTresholdReached()
        {
            if (IsLoading)
                return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }
        private async Task<bool> GetData()
        {
            try
            {
                // The current threshold is the page requested: the first call sends "1", the next
                // "2", and so on.
                int itemZero = ItemThreshold;

                var loadDs = await PhanAnhVPTTDb.ThongKeTinhHinhXLList(listparams[0], listparams[1], listparams[2], listparams[3], loaivpid, itemZero.ToString());
                // A null result and an empty page both fall through to the end-of-data path below.
                if (loadDs?.Count > 0)
                {
                    foreach (var item in loadDs)
                    {
                        // URL1 to URL3 arrive as relative paths; each non-null one is prefixed
                        // with the site address.
                        if (item.URL1 != null)
                        {
                            item.URL1 = "http://vptt.example/App/website/" + item.URL1;
                        }
                        if (item.URL2 != null)
                        {
                            item.URL2 = "http://vptt.example/App/website/" + item.URL2;
                        }
                        if (item.URL3 != null)
                        {
                            item.URL3 = "http://vptt.example/App/website/" + item.URL3;
                        }
                        // CheckSoBB and CheckSoQD are set only when a record number or decision
                        // number is present; otherwise they keep the value the model arrives with.
                        if (item.SoBB != null)
                        {
                            item.CheckSoBB = true;
                        }
                        if (item.SoQD != null)
                        {
                            item.CheckSoQD = true;
                        }

                        DSDaGui.Add(item);
                    }
                    ItemThreshold = ItemThreshold + 1;
                    return true;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachTKVPViewModel", "GetData");
            }
            // Reached on an empty page or after an exception. The false return becomes IsHaveData
            // only on the first load in InitData.
            ItemThreshold = -1;
            return false;
        }

        public Command ItemTappedCommand => new Command<ListTraCuuViPham>(async itemvp =>
        {
            if (IsBusy)
                return;

            IsBusy = true;
            bool check = false;
            // Only records whose MaLoaiViPham is exactly "KHAC" open with IsHanhViKhac true; all
            // others pass false.
            if (itemvp.MaLoaiViPham == "KHAC")
            {
                check = true;
            }
            var param = new NavigationParameters();
            param.Add("ViPhamID", itemvp.ViPhamID);
            param.Add("IsHanhViKhac", check);
            param.Add("fromPage", "");
            await NavigationService.NavigateToAsync(typeof(ChiTietViPhamViewModel), param);

            IsBusy = false;
        });
        public ICommand ItemTappedChatCommand => new Command<ListTraCuuViPham>(async obj =>
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                // The loading overlay is shown after the busy check, so an early return leaves
                // nothing showing.
                App._common.ShowLoading("Đang xử lý", MaskType.Black);
                // Throws when ViPhamID has no value; the catch hides the overlay and clears
                // IsBusy.
                long _viPhamID = obj.ViPhamID.Value;
                // Looks up the chat group for this record. A null result means there is no group
                // to open, so the overlay is hidden and nothing else happens.
                var infogroup = await ChatsDb.CheckGroupCongViec(obj.ViTri, "5", _viPhamID, App._appSetting.UserID, App._appSetting.DonViID);
                if (infogroup != null)
                {
                    var param = new NavigationParameters();
                    LichSuModel _item = new LichSuModel();
                    _item.groupCode = infogroup.groupCode;
                    _item.groupId = infogroup.groupId;
                    _item.FullName = App._common.GetNameGroupCongViec(infogroup.groupCode);
                    _item.groupName = infogroup.groupName;
                    _item.FlagIDGroup = _viPhamID;
                    param.Add("infoGroup", _item);
                    // The overlay is hidden before navigation is awaited, so it is not left over
                    // the chat page.
                    App._common.HideLoading();
                    await NavigationService.NavigateToAsync(typeof(ChatCongViecViewModel), param);
                }
                else
                {
                    App._common.HideLoading();
                }
                IsBusy = false;
            }
            catch (Exception ex)
            {
                App._common.HideLoading();
                IsBusy = false;
            }
        });
    }
}
