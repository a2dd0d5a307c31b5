/*
 * Shows a paged list of handling records from PhanAnhVPTTDb.DanhSachXuLyPAHS, filtered by the
 * chosen violation type and a handling option, and leads from each record to its detail or to the
 * on-site record form. InitData rebuilds the list from page 1. The threshold command appends later
 * pages through GetData, which uses ItemThreshold as the page number. Setting ItemLoaiViPham or
 * toggling an option with ChonHXLCommnand changes the filter state (_tinhtrang, _hxl) and calls
 * InitData. Because InitData swaps in a new collection, GetData compares that reference to tell
 * whether a page answers a filter that has since changed.
 */
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.Models.Main;
using NugetNavigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using XuLyHosoVM = AppDashBoard.ViewModels.XuLyHoSo;

namespace AppDashBoard.ViewModels.XuLyViPham.HSTH
{
    public class DanhSachXuLyHSViewModel : ViewModelBase
    {
        string _loaiviphamID;
        string _tinhtrang;
        string _hxl;

        private string _loaiXuLy;
        public string LoaiXuLy
        {
            get { return _loaiXuLy; }
            set
            {
                SetProperty(ref _loaiXuLy, value);
            }
        }
        private LoaiPhanAnhDoThi _itemLoaiViPham;

        public LoaiPhanAnhDoThi ItemLoaiViPham
        {
            get
            {
                return _itemLoaiViPham;
            }
            set
            {
                SetProperty(ref _itemLoaiViPham, value);
                // Every assignment reloads, even when the same value is set again, because
                // InitData runs after SetProperty regardless of its result.
                InitData();
            }
        }

        ObservableCollection<ThongKePhanAnhHoSo_List> _danhSach_PhanAnhHSTH;
        public ObservableCollection<ThongKePhanAnhHoSo_List> DanhSach_PhanAnhHSTH
        {
            get { return _danhSach_PhanAnhHSTH; }
            set
            {
                SetProperty(ref _danhSach_PhanAnhHSTH, value);
            }
        }
        public Command GoChiTiet
        {
            get
            {
                // The record ID is sent as a string under "ViPhamID". The IsBusy guard drops
                // repeated taps while a navigation is in progress.
                return new Command<ThongKePhanAnhHoSo_List>(async (ThongKePhanAnhHoSo_List value) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters parameters = new NavigationParameters()
                    {
                        { "ViPhamID", value.PhanAnhHoSoID.ToString() },
                    };
                    await NavigationService.NavigateToAsync(typeof(XuLyHosoVM.ChiTietPAHSViewModel), parameters);
                    IsBusy = false;
                });
            }
        }
        public Command XuLyCommand
        {
            get
            {
                // The record ID is sent unconverted under "PhanAnhHoSoID", which
                // LapBB_XLTaiChoViewModel reads back with ToString.
                return new Command<ThongKePhanAnhHoSo_List>(async (ThongKePhanAnhHoSo_List obj) =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    NavigationParameters parameters = new NavigationParameters()
                    {
                        { "PhanAnhHoSoID", obj.PhanAnhHoSoID },
                    };
                    await NavigationService.NavigateToAsync(typeof(LapBB_XLTaiChoViewModel), parameters);
                    IsBusy = false;

                });

            }
        }
        public Command ChonHXLCommnand
        {
            get
            {
                // Tapping the active option clears the filter; tapping another option sets it.
                // Example: "DXL" gives _tinhtrang "DXL" with _hxl null, and any other value v
                // gives _tinhtrang "CXL" with _hxl v. InitData is async void, so IsBusy is reset
                // once InitData reaches its first await, not when the load ends.
                return new Command<string>(loai =>
                {
                    if (IsBusy)
                        return;
                    IsBusy = true;
                    if (LoaiXuLy != loai)
                    {
                        if (loai != "DXL")
                        {
                            _tinhtrang = "CXL";
                            _hxl = loai;
                        }
                        else
                        {
                            _hxl = null;
                            _tinhtrang = "DXL";
                        }
                        LoaiXuLy = loai;
                    }
                    else
                    {
                        _hxl = null;
                        LoaiXuLy = null;
                        _tinhtrang = null;
                    }
                    InitData();
                    IsBusy = false;
                });

            }
        }
        string _username = App._appSetting.UserName;
        public DanhSachXuLyHSViewModel(INavigationService navigationService)
           : base(navigationService)
        {
        }
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only forward navigation loads data, so returning to this page keeps the list and
            // paging position it already had.
            if (navigationType == NavigationType.Forward)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }
        #region Pageination 
        /// <summary>
        /// Holds the next page number to request, starting at 1. GetData sets it to -1 after an
        /// empty, null or failed page.
        /// </summary>
        private int _itemThreshold = 1;
        public int ItemThreshold
        {
            get { return _itemThreshold; }
            set
            {
                SetProperty(ref _itemThreshold, value);
            }
        }
        public ICommand ItemThresholdReachedCommand
        {
            get
            {
                // ItemsTresholdReached ignores calls while IsLoading is set, so overlapping
                // threshold events fetch only one page at a time.
                return new Command(async () => await ItemsTresholdReached());
            }
        }
        async void InitData()
        {
            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu");
            try
            {
                // Replacing the collection, rather than clearing it, makes any GetData still
                // waiting on the old filter see a different reference and discard its page.
                DanhSach_PhanAnhHSTH = new ObservableCollection<ThongKePhanAnhHoSo_List>();
                ItemThreshold = 1;
                // IsHaveData reflects only whether the first page returned items.
                IsHaveData = await GetData();
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachXuLyHSViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                App._common.HideLoading();

            }

        }
        async Task ItemsTresholdReached()
        {
            if (IsLoading)
                return;
            IsLoading = true;
            await GetData();
            IsLoading = false;
        }


       async Task<bool> GetData()
        {
            // Captures the collection in use before the await so the result can be matched to the
            // filter that requested it.
            var danhSach = DanhSach_PhanAnhHSTH;
            try
            {
                int pageIndex = ItemThreshold;
                // With no violation type selected, the type argument is null. The page number goes
                // as text, e.g. "1".
                var DsPhanAnh = await PhanAnhVPTTDb.DanhSachXuLyPAHS(ItemLoaiViPham?.LoaiViPhamID.ToString(), _tinhtrang, App._appSetting.UserName, _hxl, pageIndex.ToString());
                // A page that arrives after the list was rebuilt belongs to the old filter.
                if (danhSach != DanhSach_PhanAnhHSTH)
                    return DanhSach_PhanAnhHSTH?.Count > 0;
                // Only the first non-null of URL1, URL2 and URL3 gets the site prefix. Example:
                // URL1 null, URL2 "a.jpg" and URL3 "b.jpg" leaves URL3 as "b.jpg".
                if (DsPhanAnh?.Count > 0)
                {
                    foreach (ThongKePhanAnhHoSo_List item in DsPhanAnh)
                    {
                        if (item.URL1 != null)
                        {
                            item.URL1 = $"http://records.example/website/{item.URL1}";
                        }
                        else if (item.URL2 != null)
                        {
                            item.URL2 = $"http://records.example/website/{item.URL2}";
                        }
                        else if (item.URL3 != null)
                        {
                            item.URL3 = $"http://records.example/website/{item.URL3}";
                        }
                        DanhSach_PhanAnhHSTH.Add(item);
                    }
                    // After page 1 fills, the next threshold call requests page 2.
                    ItemThreshold++;
                    return true;
                }
                ItemThreshold = -1;
                return false;

            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "DanhSachXuLyHSViewModel", "GetData");
            }
            // After a failure, a rebuilt list reports its own item count instead of ending the
            // paging of the new filter.
            if (danhSach != DanhSach_PhanAnhHSTH)
                return DanhSach_PhanAnhHSTH?.Count > 0;
            ItemThreshold = -1;

            return false;
        }

        #endregion
    }
}
