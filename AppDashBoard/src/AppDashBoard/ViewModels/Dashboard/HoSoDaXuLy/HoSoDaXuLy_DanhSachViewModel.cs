/*
 * Loads a statistics list for the statistic type passed in by navigation and exposes it for
 * binding. OnNavigationAsync stores the "LoaiThongKe" value and starts GetData without awaiting
 * it. GetData fetches the list from DashBoardMainDb, replaces TKHoSo when rows come back, and
 * clears IsLoading whether the call succeeds or throws.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using AppDashBoard.Commons;
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models.ThongKeHSDaXuLy;
using NugetNavigation;
using NugetNavigation.Mvvm;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.Dashboard.HoSoDaXuLy
{
    public class HoSoDaXuLy_DanhSachViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only from the navigation parameter and passed to the query unchanged, so it stays
        /// null when that parameter's value is null.
        /// </summary>
        private string loaiTK = null;
        
        private ObservableCollection<ThongKeHoSo_List> _Item = null;

        public ObservableCollection<ThongKeHoSo_List> TKHoSo
        {
            get => _Item;
            set => SetProperty(ref _Item, value);
        }
        private ICommon _common = App._common;
        
        

        /// <summary>
        /// Fixed when the view model is built, as day/month/year; nothing in this class refreshes
        /// it.
        /// </summary>
        private string _ngayCapNhat = DateTime.Now.ToString("dd/MM/yyyy");
        public string NgayCapNhat
        {
            get => _ngayCapNhat;
            set => SetProperty(ref _ngayCapNhat, value);
        }

        public HoSoDaXuLy_DanhSachViewModel(INavigationService navigationService) : base(navigationService)
        {
            IsLoading = true;
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (parameters.ContainsKey("LoaiThongKe"))
            {
                loaiTK = parameters["LoaiThongKe"]?.ToString();
                // Runs without being awaited, so navigation goes on while the fetch is still
                // running; nothing loads when the key is absent.
                GetData();
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        public async void GetData()
        {
            try
            {
                var jsondata = await DashBoardMainDb.ThongKeHoSoDaXuLy_DanhSach(loaiTK);
                // A null or empty result keeps the previous collection, which is null on the first
                // load.
                if (jsondata?.Count > 0)
                {
                    TKHoSo = new ObservableCollection<ThongKeHoSo_List>(jsondata);
                }
                IsLoading = false;
            }
            catch (Exception e)
            {
                IsLoading = false;
                // Breaks into an attached debugger; the exception is otherwise swallowed.
                Debugger.Break();
            }
        }
    }
}
