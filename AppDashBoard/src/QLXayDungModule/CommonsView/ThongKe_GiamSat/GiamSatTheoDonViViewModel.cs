/*
 * Loads the per-unit monitoring statistics for the current user and exposes them as a bindable
 * list. The constructor starts the load without waiting, so the list stays empty until the service
 * call returns. The result is then assigned to the property and also saved in the local Akavache
 * cache.
 */
using Akavache;
using System.Reactive.Linq;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Newtonsoft.Json;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.ObjectModel;

namespace QLXayDungModule.CommonsView.ThongKe_GiamSat
{
    public class GiamSatTheoDonViViewModel : MainViewModelBase
    {
        IThongKe _thongkedb;

        ObservableCollection<GiamSatDonVi> _lstGiamSat;
        public ObservableCollection<GiamSatDonVi> LstGiamSat
        {
            get { return _lstGiamSat; }
            set { SetProperty(ref _lstGiamSat, value); }
        }


        public GiamSatTheoDonViViewModel(INavigationService navigationService, IThongKe thongKe)
        {
            _thongkedb = thongKe;
            // The constructor returns before the data arrives, and LstGiamSat remains null until
            // the await completes.
            Get_ThongKeCongTrinh();
        }
        async void Get_ThongKeCongTrinh()
        {
            try
            {
                var serviceParam = new Param_CongTrinh
                {
                    UserID = ConfigUtils.GetUserID(),
                    MaDonVi = ConfigUtils.GetMaDonVi(),
                    DonViID = ConfigUtils.GetDonViID().ToString(),
                    RoleName = ConfigUtils.GetRoleNameXayDung(),
                    PhuongXaID = ConfigUtils.GetPhuongXaID()
                };
                var result = await _thongkedb.Get_ListGiamSatDonVi(serviceParam);

                // A null result leaves both the list and the cache unchanged.
                if (result != null)
                {
                    LstGiamSat = new ObservableCollection<GiamSatDonVi>(result);


                    // The key includes the user ID, so each user on the machine gets a separate
                    // cache entry.
                    await BlobCache.LocalMachine.InsertObject($"{ConfigUtils.GetUserID()}_GiamSatCongTrinh", LstGiamSat);
                }
            }
            catch (System.Exception ex)
            {
                // Failures are only written to debug output, and the list keeps its previous
                // value.
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }

    }
}
