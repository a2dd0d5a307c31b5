/*
 * Fetches every permit for the user's unit and ward together with its inspection count. It keeps
 * the permits whose count is zero and publishes them as LstCongTrinh. The load starts from the
 * constructor as an async void method, so the list stays null until the reply arrives. Assigning
 * the property later replaces the collection in one step.
 */
using NugetNavigation;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System.Collections.ObjectModel;
using System.Linq;

namespace QLXayDungModule.CommonsView.ThongKe_ChuaKiemTra
{
    /// <summary>
    /// Licensed works of the user's area that no inspection has visited yet (the dashboard's
    /// "not inspected" figure); loaded once, when the view model is constructed.
    /// </summary>
    public class ChuaKiemTraListViewModel : MainViewModelBase
    {
        readonly IGiayPhepXayDungDb _giayPhepXayDungDb;

        ObservableCollection<GiayPhepXayDungGetLst_Result> _lstCongTrinh;
        public ObservableCollection<GiayPhepXayDungGetLst_Result> LstCongTrinh
        {
            get { return _lstCongTrinh; }
            set { SetProperty(ref _lstCongTrinh, value); }
        }

        public ChuaKiemTraListViewModel(INavigationService navigationService, IGiayPhepXayDungDb giayPhepXayDungDb)
        {
            _giayPhepXayDungDb = giayPhepXayDungDb;
            // This call is not awaited, so the constructor returns before LstCongTrinh is filled.
            LoadData();
        }

        async void LoadData()
        {
            // The loading indicator shown here is hidden only after the list has been assigned.
            ConfigUtils.ShowLoading();
            // PageNum 1 with PageSize int.MaxValue asks for every row in one page. The zero-count
            // filter below therefore sees the whole set, not just the first page.
            var param = new GiayPhepXayDungGetLst_Param
            {
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID(),
                MaDonVi = ConfigUtils.GetMaDonVi(),
                RoleNameXayDung = ConfigUtils.GetRoleNameXayDung(),
                PhuongXaID = ConfigUtils.GetPhuongXaID(),
                PageNum = 1,
                PageSize = int.MaxValue
            };
            var lst = await _giayPhepXayDungDb.GiayPhepXayDung_GetLst_GetSoLuotKiemTra(param);
            // Only rows with SoLuotKiemTra == 0 are kept. For example, counts 0, 2 and 0 leave two
            // works. A new collection replaces the old one rather than being filled in place.
            LstCongTrinh = new ObservableCollection<GiayPhepXayDungGetLst_Result>(lst.Where(x => x.SoLuotKiemTra == 0));
            ConfigUtils.HideLoading();
        }
    }
}
