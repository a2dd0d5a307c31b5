/*
 * Drives a paged, filterable list of records. Changing TuNgay, DenNgay or ItemLoaiViPham, or
 * picking a type through ChonHXLCommnand, calls InitData, which swaps in an empty collection,
 * resets ItemThreshold to 1 and loads the first page; ItemThresholdReachedCommand appends later
 * pages through GetData. ItemThreshold doubles as the page number sent to the service. GoChiTiet
 * and XuLyCommand open other view models with the tapped record's ID.
 */
using AppDashBoard.Commons;
using AppDashBoard.Models;
using AppDashBoard.Models.Main;
using AppDashBoard.ViewModels.XuLyHoSo;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.HSTH
{
    public class TraCuuPAHSViewModel : ViewModelBase
    {
        private string _username;
        private DateTime _tuNgay;
        private DateTime _denNgay;
        private string _loaiXuLy;
        private string _tinhtrang;
        private string _hxl;
        private LoaiPhanAnhDoThi _itemLoaiViPham;
        private ObservableCollection<ThongKePhanAnhHoSo_List> _danhSach_PhanAnhHSTH;
        /// <summary>
        /// Next page number to request, starting at 1; GetData sets it to -1 once a page comes back
        /// empty or the call fails.
        /// </summary>
        private int _itemThreshold;

        public DateTime TuNgay
        {
            get { return _tuNgay; }
            set
            {
                // The equality check keeps a reassignment of the same date from starting a full
                // reload.
                if (_tuNgay != value)
                {
                    SetProperty(ref _tuNgay, value);
                    InitData();
                }
            }
        }

        public DateTime DenNgay
        {
            get { return _denNgay; }
            set
            {
                if (_denNgay != value)
                {
                    SetProperty(ref _denNgay, value);
                    InitData();
                }
            }
        }

        public string LoaiXuLy
        {
            get => _loaiXuLy;
            set => SetProperty(ref _loaiXuLy, value);
        }
        public LoaiPhanAnhDoThi ItemLoaiViPham
        {
            get { return _itemLoaiViPham; }
            set
            {
                // Unlike the date setters there is no equality check, so every assignment, even of
                // the same item, reloads the list.
                SetProperty(ref _itemLoaiViPham, value);
                InitData();
            }
        }


        public ObservableCollection<ThongKePhanAnhHoSo_List> DanhSach_PhanAnhHSTH
        {
            get => _danhSach_PhanAnhHSTH;
            set => SetProperty(ref _danhSach_PhanAnhHSTH, value);
        }

        /// <summary>
        /// A new Command is built on every read. IsBusy drops repeated taps during navigation; the
        /// ID goes as a string under ViPhamID, while XuLyCommand sends the int under PhanAnhHoSoID.
        /// </summary>
        public Command GoChiTiet => new Command<ThongKePhanAnhHoSo_List>(async (value) =>
        {
            if (IsBusy) return;
            IsBusy = true;
            var parameters = new NavigationParameters
            {
                { "ViPhamID", value.PhanAnhHoSoID.ToString() }
            };
            await NavigationService.NavigateToAsync(typeof(ChiTietPAHSViewModel), parameters);
            IsBusy = false;
        });

        public Command XuLyCommand => new Command<ThongKePhanAnhHoSo_List>(async (obj) =>
        {
            if (IsBusy)
                return;
            IsBusy = true;

            var parameters = new NavigationParameters
            {
                { "PhanAnhHoSoID", obj.PhanAnhHoSoID },
            };
            await NavigationService.NavigateToAsync(typeof(LapBB_XLTaiChoViewModel), parameters);
            IsBusy = false;
        });

        /// <summary>
        /// Toggles LoaiXuLy: a different value selects it, the current value clears it to null. For
        /// example, "DXL" with LoaiXuLy null selects "DXL", and a second "DXL" clears it; the list
        /// reloads either way.
        /// </summary>
        public Command ChonHXLCommnand => new Command<string>((loai) =>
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


        public TraCuuPAHSViewModel(INavigationService navigationService) : base(navigationService)
        {
            _username = "demo.user";
            // Backing fields are set directly so the date setters do not each start a load; the
            // default range is the last 90 days up to today, then one explicit load follows.
            _tuNgay = DateTime.Now.Date.AddDays(-90);
            _denNgay = DateTime.Now.Date;
            _itemThreshold = 1;

            InitData();
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Reloads only for Relative navigation; other types keep the current list.
            if (navigationType == NavigationType.Relative)
            {
                InitData();
            }
            return base.OnNavigationAsync(parameters, navigationType);
        }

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
        /// Runs as async void, so callers never await it and two loads can overlap; GetData's
        /// collection check discards the older results. Exceptions are logged and the loading
        /// overlay is hidden in every case.
        /// </summary>
        private async void InitData()
        {
            IsLoadingInit = true;
            App._common.ShowLoading("Đang tải dữ liệu", Acr.UserDialogs.MaskType.Black);
            try
            {
                DanhSach_PhanAnhHSTH = new ObservableCollection<ThongKePhanAnhHoSo_List>();

                ItemThreshold = 1;
                IsHaveData = await GetData();
            }
            catch (Exception exe)
            {
                WriteLogApp.ExceptionLog(exe, "DanhSachXuLyHSViewModel", "InitData");
            }
            finally
            {
                IsLoadingInit = false;
                App._common.HideLoading();
            }

        }

        private async Task ItemsTresholdReached()
        {
            // IsLoading blocks a second page request while one is still running.
            if (IsLoading) return;
            IsLoading = true;

            await GetData();

            IsLoading = false;
        }


        private async Task<bool> GetData()
        {
            try
            {
                var i = ItemThreshold;
                var danhSach = DanhSach_PhanAnhHSTH;
                List<ThongKePhanAnhHoSo_List> temp = await DataGetOnService.PhanAnhVPTTDb.TraCuu_All_PAHS(ItemLoaiViPham?.LoaiViPhamID.ToString(), LoaiXuLy,
                    TuNgay.ToString("yyyy-MM-dd"), DenNgay.ToString("yyyy-MM-dd"), i.ToString());
                // Page and collection were captured before the await; if InitData replaced the
                // collection meanwhile, this page belongs to the old query and is discarded
                // without touching ItemThreshold.
                if (danhSach != DanhSach_PhanAnhHSTH) return DanhSach_PhanAnhHSTH.Count > 0;
                if (temp?.Count > 0)
                {
                    foreach (var item in temp)
                    {
                        // Only the first non-null URL of each record gets the site prefix; with
                        // URL1 and URL2 both set, only URL1 is prefixed.
                        if (item.URL1 != null)
                        {
                            item.URL1 = "http://portal.example/App.Site/website/" + item.URL1;
                        }
                        else if (item.URL2 != null)
                        {
                            item.URL2 = "http://portal.example/App.Site/website/" + item.URL2;
                        }
                        else if (item.URL3 != null)
                        {
                            item.URL3 = "http://portal.example/App.Site/website/" + item.URL3;
                        }
                        DanhSach_PhanAnhHSTH.Add(item);
                    }
                    // Advances the page, e.g. from 1 to 2 after the first page loads.
                    ItemThreshold = ItemThreshold + 1;
                    return true;
                }
            }
            catch (Exception exe)
            {
                WriteLogApp.ExceptionLog(exe, "DanhSachXuLyHSViewModel", "GetData");
            }

            // Reached on a null or empty page or after an exception.
            ItemThreshold = -1;
            return false;
        }
    }
}
