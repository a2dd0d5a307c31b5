/*
 * Loads per-violation-type counts for one status, ward and date range taken from the navigation
 * parameters, totals them into Tong, and lets the user open the record list for one type.
 * OnNavigationAsync builds both the title and listparam. GoListTKVPCommand serializes listparam as
 * JSON for DanhSachTKVPViewModel, which reads its four entries by position.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.ViewModels.XuLyViPham.ThongKe;
using Newtonsoft.Json;
using NugetNavigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.XuLyViPham.ThongKe
{
    public class ThongKeTheoLoaiViewModel:ViewModelBase
    {
        public ThongKeTheoLoaiViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            try
            {
                IsLoadingInit = true;
                // Nothing is loaded unless TinhTrang is present; ThongKeViPhamViewModel adds it
                // only for the status codes it recognises.
                if (parameters.ContainsKey("TinhTrang"))
                {
                    string MaPhuong = parameters["MaPhuong"]?.ToString();
                    string TinhTrang = parameters["TinhTrang"]?.ToString();
                    string TuNgay = parameters["TuNgay"]?.ToString();
                    string DenNgay = parameters["DenNgay"]?.ToString();
                    string TuNgayUTC = parameters["TuNgayUTC"]?.ToString();
                    string DenNgayUTC = parameters["DenNgayUTC"]?.ToString();

                    // The passed title is upper-cased and followed by the two dd/MM/yyyy display
                    // dates joined by " - ".
                    Title = $"{parameters["Title"]?.ToString().ToUpper()} {TuNgay} - {DenNgay}";
                    // The order matters: DanhSachTKVPViewModel reads index 0 as start date, 1 as
                    // end date, 2 as ward code and 3 as status. The UTC-named values are the
                    // yyyy-MM-dd strings meant for the service.
                    listparam = new List<string>();
                    listparam.Add(TuNgayUTC);
                    listparam.Add(DenNgayUTC);
                    listparam.Add(MaPhuong);
                    listparam.Add(TinhTrang);
                    var list = await PhanAnhVPTTDb.ThongKeTheoLoaiViPham(TuNgayUTC,DenNgayUTC,MaPhuong,TinhTrang);
                    if (list != null)
                    {
                        foreach (var item in list)
                        {
                            // Tong adds to its current value instead of being reset; on a fresh
                            // instance, counts of 3 and 5 leave it at 8.
                            Tong += item.SoLoaiViPham;
                        }
                        // IsHaveData is set to false when a list is returned, and to true when the
                        // result is null or an exception occurs.
                        IsHaveData = false;
                        ThongKeTheoLoai = list;
                    }
                    else
                    {
                        IsHaveData = true;
                    }
                }
                // Skipped when an exception is thrown; the catch block clears IsLoadingInit then.
                IsLoadingInit = false;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                IsHaveData = true;
                IsLoadingInit = false;
            }


            base.OnNavigationAsync(parameters, navigationType);
        }
        public Command GoListTKVPCommand => new Command<ThongKeTheoLoaiVP>(async obj =>
        {
            var param = new NavigationParameters();
            var ListParam = JsonConvert.SerializeObject(listparam);
            param.Add("ListParam", ListParam);
            // The tapped row's LoaiViPhamID becomes the LoaiVpId that the list page passes to the
            // service.
            param.Add("LoaiVpId", obj.LoaiViPhamID.ToString());
            await NavigationService.NavigateToAsync(typeof(DanhSachTKVPViewModel), param);
        });
        private string _date;

        public string Date
        {
            get => _date;
            set => SetProperty(ref _date, value);
        }
        private ObservableCollection<ThongKeTheoLoaiVP> _thongKeTheoLoai;
        public ObservableCollection<ThongKeTheoLoaiVP> ThongKeTheoLoai
        {
            get => _thongKeTheoLoai;
            set => SetProperty(ref _thongKeTheoLoai, value);
        }
        private int _tong;

        public int Tong
        {
            get => _tong;
            set => SetProperty(ref _tong, value);
        }
        private List<string> listparam;
    }
}
