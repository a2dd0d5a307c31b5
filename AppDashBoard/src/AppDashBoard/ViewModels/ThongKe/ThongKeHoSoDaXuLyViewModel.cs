/*
 * Drives a four-level drill-down of processed-case statistics: by level, then by department, then
 * by field, then by case type. Each level opens a view paired with this same view model type and
 * passes the statistic kind, the keys chosen so far and an optional date range as navigation
 * parameters. OnNavigationAsync stores those values in the private fields and calls the matching
 * InitData overload. That overload queries ThongKeHoSoDaXuLyDb, fills one result property and sets
 * IsHaveData. The commands read the same fields to build the parameters for the next level, so
 * whatever was stored on arrival is what gets forwarded further down.
 */
using AppDashBoard.DataGetOnService;
using AppDashBoard.Models;
using AppDashBoard.ViewModels;
using AppDashBoard.Views.ThongKe;
using NugetNavigation;
using NugetNavigation.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace AppDashBoard.ViewModels.ThongKe
{
    public class ThongKeHoSoDaXuLyViewModel : ViewModelBase
    {
        /// <summary>
        /// Parameter keys used both when writing parameters in the commands and when reading them
        /// in OnNavigationAsync, so both sides stay in step.
        /// </summary>
        public const string LoaiThongKeParam = "LoaiThongKe";
        public const string PhongBanIDParam = "PhongBanID";
        public const string LinhVucIDParam = "LinhVucID";
        public const string CapCodeParam = "CapCode";
        public const string TuNgayParam = "tungay";
        public const string DenNgayParam = "denngay";

        #region Fields
        /// <summary>
        /// Filter state taken from the incoming parameters. GoThongKeLinhVuc forwards capCode and
        /// GoThongKeLoaiHoSo forwards capCode and phongBanID as they were stored when this level
        /// opened.
        /// </summary>
        private int phongBanID;
        private int linhVucID;
        private string capCode;
        private string tuNgay;
        private string denNgay;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Filled only at the level stage, from the first row returned for "capHuyen". It is null
        /// when the query gives null or an empty list.
        /// </summary>
        private ThongKeHoSoDaXuLyTheoCapResult _thongKeHoSoDaXuLyTheoCapHuyen;
        public ThongKeHoSoDaXuLyTheoCapResult ThongKeHoSoDaXuLyTheoCapHuyen
        {
            get { return _thongKeHoSoDaXuLyTheoCapHuyen; }
            set { SetProperty(ref _thongKeHoSoDaXuLyTheoCapHuyen, value); }
        }

        /// <summary>
        /// Same as the property above, but for the "capXa" query.
        /// </summary>
        private ThongKeHoSoDaXuLyTheoCapResult _thongKeHoSoDaXuLyTheoCapXa;
        public ThongKeHoSoDaXuLyTheoCapResult ThongKeHoSoDaXuLyTheoCapXa
        {
            get { return _thongKeHoSoDaXuLyTheoCapXa; }
            set { SetProperty(ref _thongKeHoSoDaXuLyTheoCapXa, value); }
        }

        /// <summary>
        /// Filled by InitData(string). The next two lists are filled by the two- and three-argument
        /// overloads.
        /// </summary>
        private List<ThongKeHoSoDaXuLyTheoPhongBanResult> _thongKeHoSoDaXuLyTheoPhongBan;
        public List<ThongKeHoSoDaXuLyTheoPhongBanResult> ThongKeHoSoDaXuLyTheoPhongBan
        {
            get { return _thongKeHoSoDaXuLyTheoPhongBan; }
            set { SetProperty(ref _thongKeHoSoDaXuLyTheoPhongBan, value); }
        }

        private List<ThongKeHoSoDaXuLyTheoLinhVucResult> _thongKeHoSoDaXuLyTheoLinhVuc;
        public List<ThongKeHoSoDaXuLyTheoLinhVucResult> ThongKeHoSoDaXuLyTheoLinhVuc
        {
            get { return _thongKeHoSoDaXuLyTheoLinhVuc; }
            set { SetProperty(ref _thongKeHoSoDaXuLyTheoLinhVuc, value); }
        }

        private List<ThongKeHoSoDaXuLyTheoLoaiHoSoResult> _thongKeHoSoDaXuLyTheoLoaiHoSo;
        public List<ThongKeHoSoDaXuLyTheoLoaiHoSoResult> ThongKeHoSoDaXuLyTheoLoaiHoSo
        {
            get { return _thongKeHoSoDaXuLyTheoLoaiHoSo; }
            set { SetProperty(ref _thongKeHoSoDaXuLyTheoLoaiHoSo, value); }
        }
        #endregion Properties

        #region Command
        /// <summary>
        /// GoThongKePhongBan expects a string command parameter (the level code), and the other two
        /// expect an int ID, so each binding must supply a value of that type.
        /// </summary>
        public ICommand GoThongKePhongBan { get; set; }
        public ICommand GoThongKeLinhVuc { get; set; }
        public ICommand GoThongKeLoaiHoSo { get; set; }
        #endregion Command

        #region CTor
        public ThongKeHoSoDaXuLyViewModel(INavigationService navigationService) : base(navigationService)
        {
            InitCommand();
        }
        #endregion CTor

        #region Override Methods
        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Without a statistic kind, nothing is loaded and the fields keep their previous
            // values. The base method is still called.
            if (parameters.ContainsKey(LoaiThongKeParam))
            {
                // Both dates are optional. A missing key leaves the field null, and the commands
                // check for null before forwarding the range.
                tuNgay = parameters.ContainsKey(TuNgayParam) ? parameters[TuNgayParam].ToString() : null;
                denNgay = parameters.ContainsKey(DenNgayParam) ? parameters[DenNgayParam].ToString() : null;

                // The commands add the kind as an enum value, so ToString yields its name, for
                // example "ThongKeTheoLinhVuc", and Enum.Parse turns that name back into the enum.
                switch ((LoaiThongKeHoSoDaXuLy)Enum.Parse(typeof(LoaiThongKeHoSoDaXuLy), parameters[LoaiThongKeParam]?.ToString()))
                {
                    case LoaiThongKeHoSoDaXuLy.ThongKeTheoCap:
                        InitData();
                        break;

                    case LoaiThongKeHoSoDaXuLy.ThongKeTheoPhongBan:
                        // Each deeper level reads the keys of every level above it, so these
                        // parameters must be present for the kind that was sent.
                        capCode = parameters[CapCodeParam].ToString();
                        InitData(capCode);
                        break;

                    case LoaiThongKeHoSoDaXuLy.ThongKeTheoLinhVuc:
                        capCode = parameters[CapCodeParam].ToString();
                        // Unboxing cast: the stored value must be a boxed int, which
                        // GoThongKeLinhVuc and GoThongKeLoaiHoSo supply.
                        phongBanID = (int)parameters[PhongBanIDParam];
                        InitData(capCode, phongBanID);
                        break;

                    case LoaiThongKeHoSoDaXuLy.ThongKeTheoLoaiHoSo:
                        capCode = parameters[CapCodeParam].ToString();
                        phongBanID = (int)parameters[PhongBanIDParam];
                        linhVucID = (int)parameters[LinhVucIDParam];
                        InitData(capCode, phongBanID, linhVucID);
                        break;

                    // Any other kind loads nothing.
                    default:
                        break;
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }
        #endregion Override Methods

        #region Asenble Methods
        private void InitCommand()
        {
            // The IsBusy check stops a repeated tap from starting a second navigation while the
            // first is awaited.
            GoThongKePhongBan = new Command<string>(async (string _cap) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                // The level code comes from the command parameter and becomes capCode at the
                // department level.
                NavigationParameters parameters = new NavigationParameters
                {
                    {LoaiThongKeParam, LoaiThongKeHoSoDaXuLy.ThongKeTheoPhongBan},
                    {CapCodeParam, _cap }
                };
                // The range is forwarded only when both ends are set. Otherwise the next level has
                // both dates null and queries without them.
                if (tuNgay != null && denNgay != null)
                {
                    parameters.Add(TuNgayParam, tuNgay);
                    parameters.Add(DenNgayParam, denNgay);
                }
                await NavigationService.NavigateToAsync<ThongKeHoSoDaXuLyTheoPhongBanView, ThongKeHoSoDaXuLyViewModel>(parameters);
                IsBusy = false;
            });

            // The department ID comes from the tap, and capCode comes from this level's field.
            GoThongKeLinhVuc = new Command<int>(async (int _phongBanID) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters
                {
                    {LoaiThongKeParam, LoaiThongKeHoSoDaXuLy.ThongKeTheoLinhVuc},
                    {CapCodeParam, capCode},
                    {PhongBanIDParam, _phongBanID}
                };
                if (tuNgay != null && denNgay != null)
                {
                    parameters.Add(TuNgayParam, tuNgay);
                    parameters.Add(DenNgayParam, denNgay);
                }
                await NavigationService.NavigateToAsync<ThongKeHoSoDaXuLyTheoLinhVucView, ThongKeHoSoDaXuLyViewModel>(parameters);
                IsBusy = false;
            });

            // Carries all three keys: capCode and phongBanID from fields, and the field ID from
            // the tap.
            GoThongKeLoaiHoSo = new Command<int>(async (int _linhVucID) =>
            {
                if (IsBusy) return;
                IsBusy = true;
                NavigationParameters parameters = new NavigationParameters
                {
                    {LoaiThongKeParam, LoaiThongKeHoSoDaXuLy.ThongKeTheoLoaiHoSo},
                    {CapCodeParam, capCode},
                    {PhongBanIDParam, phongBanID},
                    {LinhVucIDParam, _linhVucID }
                };
                if (tuNgay != null && denNgay != null)
                {
                    parameters.Add(TuNgayParam, tuNgay);
                    parameters.Add(DenNgayParam, denNgay);
                }
                await NavigationService.NavigateToAsync<ThongKeHoSoDaXuLyTheoLoaiHoSoView, ThongKeHoSoDaXuLyViewModel>(parameters);
                IsBusy = false;
            });
        }

        /// <summary>
        /// Runs two queries one after the other. As an async void method it is not awaited by
        /// OnNavigationAsync. Exceptions are reported through App Center Crashes and not rethrown,
        /// and the loading indicator is hidden in finally on both paths.
        /// </summary>
        public async void InitData()
        {
            try
            {
                App._common.ShowLoading("Đang tải dữ liệu", Acr.UserDialogs.MaskType.None);

                var data = await ThongKeHoSoDaXuLyDb.ThongKeHoSoDaXuLyTheoCap("capHuyen", tuNgay, denNgay);
                // Only the first row of each result is kept.
                ThongKeHoSoDaXuLyTheoCapHuyen = data?.FirstOrDefault();

                var data2 = await ThongKeHoSoDaXuLyDb.ThongKeHoSoDaXuLyTheoCap("capXa", tuNgay, denNgay);
                ThongKeHoSoDaXuLyTheoCapXa = data2?.FirstOrDefault();

                //Check IsHaveData
                if (ThongKeHoSoDaXuLyTheoCapHuyen == null && ThongKeHoSoDaXuLyTheoCapXa == null)
                {
                    // False only when both summaries are null. One summary is enough to count as
                    // having data.
                    IsHaveData = false;
                }
                else
                {
                    IsHaveData = true;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                App._common.HideLoading();
            }
        }

        /// <summary>
        /// The capCode parameter shadows the field of the same name. OnNavigationAsync passes the
        /// field's value, so they are equal.
        /// </summary>
        public async void InitData(string capCode)
        {
            try
            {
                App._common.ShowLoading("Đang tải dữ liệu", Acr.UserDialogs.MaskType.None);

                var data = await ThongKeHoSoDaXuLyDb.ThongKeHoSoDaXuLy_DanhSachPhongBan(capCode, tuNgay, denNgay);
                // A null result and an empty list both give IsHaveData false, because null?.Count
                // > 0 evaluates to false.
                ThongKeHoSoDaXuLyTheoPhongBan = data;
                //Check IsHaveData
                if (ThongKeHoSoDaXuLyTheoPhongBan?.Count > 0)
                {
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                App._common.HideLoading();
            }
        }

        /// <summary>
        /// Loads the field list for one department within the given level and date range.
        /// </summary>
        public async void InitData(string capCode, int phongBanID)
        {
            try
            {
                App._common.ShowLoading("Đang tải dữ liệu", Acr.UserDialogs.MaskType.None);

                var data = await ThongKeHoSoDaXuLyDb.ThongKeHoSoDaXuLy_DanhSachLinhVuc(capCode, phongBanID, tuNgay, denNgay);
                ThongKeHoSoDaXuLyTheoLinhVuc = data;
                //Check IsHaveData
                if (ThongKeHoSoDaXuLyTheoLinhVuc?.Count > 0)
                {
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                App._common.HideLoading();
            }
        }

        /// <summary>
        /// Loads the case-type list for one field, and checks it the same way as the other list
        /// loaders.
        /// </summary>
        public async void InitData(string capCode, int phongBanID, int linhVucID)
        {
            try
            {
                App._common.ShowLoading("Đang tải dữ liệu", Acr.UserDialogs.MaskType.None);

                ThongKeHoSoDaXuLyTheoLoaiHoSo = await ThongKeHoSoDaXuLyDb.ThongKeHoSoDaXuLy_DanhSachLoaiHoSo(capCode, phongBanID, linhVucID, tuNgay, denNgay);
                //Check IsHaveData
                if (ThongKeHoSoDaXuLyTheoLoaiHoSo?.Count > 0)
                {
                    IsHaveData = true;
                }
                else
                {
                    IsHaveData = false;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                App._common.HideLoading();
            }
        }
        #endregion Asenble Methods

        #region Destroy
        /// <summary>
        /// Hides the loading indicator so that it does not stay on screen if the page goes away
        /// while a load is in progress.
        /// </summary>
        public override void Destroy()
        {
            App._common.HideLoading();
            base.Destroy();
        }
        #endregion Destroy
    }
}
