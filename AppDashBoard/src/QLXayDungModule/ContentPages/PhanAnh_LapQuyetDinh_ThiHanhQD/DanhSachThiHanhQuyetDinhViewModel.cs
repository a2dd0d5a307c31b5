/*
 * Loads a paged list of decision-enforcement lookup results, ten per page, through
 * ITraCuuPhanAnhVPXDDb and appends them to a bound collection as the view scrolls.
 * OnNavigationAsync starts a fresh load through InitData, which replaces the collection and resets
 * the page to 1. GetData requests page ItemThreshold and then advances it. Both methods capture
 * the collection reference before awaiting and compare it afterward, so a load that a reset
 * overtakes cannot write into the new list. The commands navigate to the enforcement or detail
 * pages with the selected item's ID.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using NugetNavigation.Mvvm;
using NugetNavigation;
using Plugin.FilePicker.Abstractions;
using ShareXayDung.Interfaces;
using System.Collections.ObjectModel;
using ShareXayDung.Models;
using QLXayDungModule.Models;
using Acr.UserDialogs;
using AppDashBoard.Commons;
using QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    class DanhSachThiHanhQuyetDinhViewModel : MainViewModelBase
    {
        #region params

        /// <summary>
        /// When this key is present in the navigation parameters, the list reloads even on a
        /// non-new navigation, such as returning from the enforcement page.
        /// </summary>
        public const string REFRESHPAGE_PARAM = "Refresh_Page";

        #endregion

        #region Inteface
        private readonly ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb;
        private readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        #endregion

        #region bien

        #region PhanAnhVPXD_TraCuu_Results
        private ObservableCollection<PhanAnhVPXD_TraCuu_Result> _phanAnhVPXD_TraCuu_Results;

        public ObservableCollection<PhanAnhVPXD_TraCuu_Result> PhanAnhVPXD_TraCuu_Results
        {
            get { return _phanAnhVPXD_TraCuu_Results; }
            set { SetProperty(ref _phanAnhVPXD_TraCuu_Results, value); }
        }
        #endregion

        #region ItemThreshold
        /// <summary>
        /// Holds the next page number to request, not an item count.
        /// </summary>
        private int _itemThreshold = 1;

        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set { SetProperty(ref _itemThreshold, value); }
        }

        #endregion

        #endregion

        public ICommand ItemThresholdReachedCommand { get; set; }
        public ICommand XuLyCommand { get; private set; }
        public ICommand XemChiTietCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }

        /// <summary>
        /// The getter builds a new Command on each read. IsBusy drops taps while a file-viewer
        /// navigation is still running.
        /// </summary>
        public ICommand XemTapTinCommand { get
            {
                return new Command<string>(async (url) =>
                {
                    if (IsBusy) return;

                    IsBusy = true;

                    await OnNavigationFileViewer(url);
                    IsBusy = false;
                });
            }
        }



        public DanhSachThiHanhQuyetDinhViewModel(
          ITraCuuPhanAnhVPXDDb TraCuuPhanAnhVPXDDb,
          IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb)
        {
            this.TraCuuPhanAnhVPXDDb = TraCuuPhanAnhVPXDDb;
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;


            // This command has no guard of its own; ItemsTresholdReached uses IsLoading to drop
            // overlapping loads.
            ItemThresholdReachedCommand = new Command(async () =>
            {
                await ItemsTresholdReached();
            });

            XuLyCommand = new Command<XuLyParam>(async (XuLyParam item) =>
            {
                if (IsBusy) return;

                IsBusy = true;

                var param = new NavigationParameters();

                // Only ThiHanhQuyetDinh items navigate. Any other type just clears IsBusy.
                if (item.LoaiXL == LoaiXuLy.ThiHanhQuyetDinh)
                {
                    param.Add("ViPhamID", item.ID);
                    param.Add("MaLoaiViPham", item.MaLoaiViPham);

                    await NavigationService.NavigateToAsync(typeof(ThiHanhQuyetDinhViewModel), param);
                }

                IsBusy = false;
            });

            XemChiTietCommand = new Command<PhanAnhVPXD_TraCuu_Result>(async (PhanAnhVPXD_TraCuu_Result item) =>
            {
                var param = new NavigationParameters();

                param.Add("ViPhamID", item.ID);

                await NavigationService.NavigateToAsync(typeof(ChiTietPhanAnhVPXDViewModel), param);

            });

            RefreshCommand = new Command(() =>
            {
                InitData();
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Other navigation types without the refresh key keep the list and page number as they
            // are.
            if (navigationType == NavigationType.New
            || parameters.ContainsKey(REFRESHPAGE_PARAM))
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// As async void, it runs fire-and-forget: callers return before loading finishes, and they
        /// do not observe its exceptions.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;

            ConfigUtils.ShowLoading(null, MaskType.Gradient);

            PhanAnhVPXD_TraCuu_Results = new ObservableCollection<PhanAnhVPXD_TraCuu_Result>();
            // Keep the instance this call created, to detect whether a later InitData replaced it
            // during the await.
            var target = PhanAnhVPXD_TraCuu_Results;
            ItemThreshold = 1;
            var hasData = await GetData();
            // If a second refresh started meanwhile, this call's result belongs to a discarded
            // list. The newer call sets IsHaveData instead.
            if (target == PhanAnhVPXD_TraCuu_Results)
                IsHaveData = hasData;

            IsLoadingInit = false;

            ConfigUtils.HideLoading();
        }

        private async Task ItemsTresholdReached()
        {
            // Scroll events can fire repeatedly; this guard keeps two pages from being fetched or
            // appended at once.
            if (IsLoading)
            {
                return;
            }

            IsLoading = true;

            await GetData();

            IsLoading = false;
        }

        private async Task<bool> GetData()
        {
            var target = PhanAnhVPXD_TraCuu_Results;
            try
            {
                PhanAnhVPXD_TraCuu_Param param = new PhanAnhVPXD_TraCuu_Param()
                {
                    PageNum = ItemThreshold,
                    PageSize = 10
                };

                var _results = await this.TraCuuPhanAnhVPXDDb.PhanAnhVPXD_TraCuuTinhTrangQuyetDinh(param);
                // The collection was replaced by InitData while this request ran. The stale page
                // is dropped, and ItemThreshold is left for the new load to manage.
                if (target != PhanAnhVPXD_TraCuu_Results)
                    return false;

                // A null or empty result falls through to the end-of-list handling below.
                if (_results?.Count > 0)
                {

                    foreach (var item in _results)
                    {
                        // Turns the "@"-separated file string into a list of full file addresses
                        // for display.
                        item.ListURLFilePhanAnh = ConfigUtils.SplitStringToListFile(item.UrlFilePhanAnh, new string[] { "@" }, "http://files.example/App.Site/website/");

                        PhanAnhVPXD_TraCuu_Results.Add(item);
                    }
                    // For example, after page 1 loads, ItemThreshold becomes 2, so the next
                    // threshold event requests page 2.
                    ItemThreshold++;

                    return true;
                }

            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachThiHanhQuyetDinhViewModel", "GetData");
                // Keep the current page number so the next load can request it again.
                return false;
            }
            // Reached on an empty page, so -1 marks the list as exhausted;
            // the next load requests page -1 unless InitData resets it to 1.
            ItemThreshold = -1;
            return false;
        }

        public override void Destroy()
        {
            // Closes any loading overlay that InitData may still be showing when the page is torn
            // down.
            ConfigUtils.HideLoading();
            base.Destroy();
        }

    }
}
