/*
 * Loads and shows the inspection history of a construction site, either by a building permit ID
 * or, for a site without a permit, by its address (house number, street ID, ward and district
 * codes). On forward navigation it builds three service parameter objects from ConfigUtils, reads
 * the permit ID or the address fields from the navigation parameters, and fetches the history
 * list. RefreshCommand repeats that choice by testing giayphepid. InitChiTietKiemTra loads the
 * detail of one inspection with the same permit or no-permit test and maps both results onto one
 * result type for the view. The commands return early while IsBusy is set.
 */
using Acr.UserDialogs;
using AppDashBoard.Commons;
using ShareXayDung;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using NugetNavigation;
using NugetNavigation.Interfaces;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    class LichSuKiemTraViewModel : MainViewModelBase
    {
        /// <summary>
        /// Navigation keys the caller supplies. The permit ID key wins when present. The address
        /// path runs only when the SoNha key exists, and then every other address key is read by
        /// direct cast, so each must be present with the expected type.
        /// </summary>
        public const string GIAYPHEPXAYDUNGIDPARAM = "GiayPhepXayDungID";
        public const string SONHAPARAM = "SoNha";
        public const string DUONGIDPARAM = "DuongID";
        public const string TENDUONGPARAM = "TenDuong";
        public const string MAPHUONGPARAM = "MaPhuong";
        public const string TENPHUONGPARAM = "TenPhuong";
        public const string MAQUANPARAM = "MaQuan";
        public const string TENQUANPARAM = "TenQuan";


        #region Properties

        private string soNha;
        private long duongID;
        private string tenDuong;
        private string maPhuong;
        private string tenPhuong;
        private string maQuan;
        private string tenQuan;
        public readonly ILichSuCongTrinhDb lichSuCongTrinhDb;
        private readonly ICommon common;
        /// <summary>
        /// Zero means no permit. Any value above zero sends both the history refresh and the detail
        /// load to the permit services. It is set only on forward navigation.
        /// </summary>
        private long giayphepid = 0;
        private IAppSettings appSettings;

        /// <summary>
        /// These three objects stay null until InitControl runs on forward navigation, so every
        /// load depends on that call having happened first.
        /// </summary>
        private LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung_Param ParamService;
        private LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param ParamServiceKhongPhep;
        private LichSuCongTrinh_GetThongTinKiemTra_Param ParamServiceThongTinKiemTra;
        List<LichSuCongTrinh_GetLichSuKiemTra_Result> _lichSuKiemTras;
        public List<LichSuCongTrinh_GetLichSuKiemTra_Result> LichSuKiemTras { get => _lichSuKiemTras; set => SetProperty(ref _lichSuKiemTras, value); }

        LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result _thongTinKiemTra;
        public LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result ThongTinKiemTra { get => _thongTinKiemTra; set => SetProperty(ref _thongTinKiemTra, value); }
        /// <summary>
        /// Starts true so the detail area is not shown as empty before any detail has been
        /// requested.
        /// </summary>
        private bool _isHaveThongTinKiemTra = true;
        public bool IsHaveThongTinKiemTra { get => _isHaveThongTinKiemTra; set => SetProperty(ref _isHaveThongTinKiemTra, value); }

        #region command
        public ICommand RefreshCommand { get; set; }
        public ICommand RefreshKiemTraCommand { get; set; }

        /// <summary>
        /// Each read of this property builds a new Command. The string parameter is passed on to
        /// OnNavigationFileViewerAlfresco.
        /// </summary>
        public ICommand XemTapTinAlfrescoCommand
        {
            get => new Command<string>(async (url) =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                await OnNavigationFileViewerAlfresco(url);
                IsBusy = false;    
            });
        }


        #endregion

        #endregion
        public LichSuKiemTraViewModel(ILichSuCongTrinhDb lichSuCongTrinhDb)
        {
            this.lichSuCongTrinhDb = lichSuCongTrinhDb;

            RefreshCommand = new Command(async () =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                if (giayphepid > 0)
                {
                    InitLichSuKiemTraGiayPhepXayDung();
                }
                else
                {
                    InitLichSuKiemTraKhongPhep();
                }
                IsBusy = false;
            });

            // Reloads the detail using the IDs stored by the last InitChiTietKiemTra call. Before
            // any such call, these are whatever defaults the fresh parameter object holds.
            RefreshKiemTraCommand = new Command(async () =>
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                await InitChiTietKiemTra(ParamServiceThongTinKiemTra.QL_ViPhamXayDungID, ParamServiceThongTinKiemTra.ThongTinKiemTraID);
                IsBusy = false;
            });
        }

        /// <summary>
        /// Only forward navigation reloads anything. Other navigation types just reach the base
        /// handler, so existing data stays.
        /// </summary>
        public override async Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            if (navigationType == NavigationType.Forward)
            {
                InitControl();
                if (parameters.ContainsKey(GIAYPHEPXAYDUNGIDPARAM))
                {
                    // An unboxing cast: the stored value must be a boxed long. A boxed int here
                    // would throw InvalidCastException.
                    giayphepid = (long)parameters[GIAYPHEPXAYDUNGIDPARAM];
                    InitLichSuKiemTraGiayPhepXayDung();
                }
                else
                {
                    if (parameters.ContainsKey(SONHAPARAM))
                    {
                        soNha = (string)parameters[SONHAPARAM];
                        // Same unboxing rule as the permit ID. The street ID must be passed as a
                        // long.
                        duongID = (long)parameters[DUONGIDPARAM];
                        tenDuong = (string)parameters[TENDUONGPARAM];
                        maPhuong = (string)parameters[MAPHUONGPARAM];
                        tenPhuong = (string)parameters[TENPHUONGPARAM];
                        maQuan = (string)parameters[MAQUANPARAM];
                        tenQuan = (string)parameters[TENQUANPARAM];


                        InitLichSuKiemTraKhongPhep();
                    }
                }
            }
            await base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Each call replaces all three parameter objects with fresh unit and user values,
        /// discarding any IDs or address fields set earlier.
        /// </summary>
        private void InitControl()
        {
            ParamService = new LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung_Param() { DonViID = ConfigUtils.GetDonViID(), MaDonVi = ConfigUtils.GetMaDonVi(), UserID = ConfigUtils.GetUserID() };
            ParamServiceThongTinKiemTra = new LichSuCongTrinh_GetThongTinKiemTra_Param() { DonViID = ConfigUtils.GetDonViID(), MaDonVi = ConfigUtils.GetMaDonVi(), UserID = ConfigUtils.GetUserID() };
            ParamServiceKhongPhep = new LichSuCongTrinh_GetLichSuKiemTra_KhongPhep_Param() { DonViID = ConfigUtils.GetDonViID(), MaDonVi = ConfigUtils.GetMaDonVi(), UserID = ConfigUtils.GetUserID() };
        }

        /// <summary>
        /// Sends only the house number, street ID, ward code and district code. The stored names
        /// are not used here. A failing call is logged and swallowed, so LichSuKiemTras and
        /// IsHaveData keep their previous values.
        /// </summary>
        private async Task InitLichSuKiemTraKhongPhep()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading();
            try
            {
                ParamServiceKhongPhep.SoNha = soNha;
                ParamServiceKhongPhep.DuongID = duongID;
                ParamServiceKhongPhep.MaPhuongXa = maPhuong;
                ParamServiceKhongPhep.MaQuanHuyen = maQuan;
                LichSuKiemTras = await lichSuCongTrinhDb.LichSuCongTrinh_GetLichSuKiemTra_KhongPhep(ParamServiceKhongPhep);


                // A null result and an empty list are treated alike and both set IsHaveData to
                // false.
                if ((_lichSuKiemTras?.Count ?? 0) > 0)
                {
                    IsHaveData = true;

                }
                else
                    IsHaveData = false;
            }

            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, this.GetType().Name, nameof(InitLichSuKiemTraKhongPhep));
            }
            finally
            {
                // Runs in finally so the loading overlay is hidden even when the service call
                // throws.
                ConfigUtils.HideLoading();

                IsLoadingInit = false;
            }
        }
        /// <summary>
        /// Same flow as the no-permit load, except the only filter is the stored permit ID.
        /// </summary>
        private async Task InitLichSuKiemTraGiayPhepXayDung()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading();
            try
            {
                ParamService.GiayPhepXayDungID = giayphepid;
                LichSuKiemTras = await lichSuCongTrinhDb.LichSuCongTrinh_GetLichSuKiemTra_GiayPhepXayDung(ParamService);


                if ((_lichSuKiemTras?.Count ?? 0) > 0)
                {
                    IsHaveData = true;


                }
                else
                    IsHaveData = false;
            }

            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, this.GetType().Name, nameof(InitLichSuKiemTraGiayPhepXayDung));
            }
            finally
            {
                ConfigUtils.HideLoading();

                IsLoadingInit = false;
            }
        }


        /// <summary>
        /// The IDs are written into the shared parameter object before the call so
        /// RefreshKiemTraCommand can repeat the same request later.
        /// </summary>
        public async Task InitChiTietKiemTra(long viPhamID, long thongTinKiemTraID)
        {
            IsLoading = true;
            try
            {
            ParamServiceThongTinKiemTra.QL_ViPhamXayDungID = viPhamID;
            ParamServiceThongTinKiemTra.ThongTinKiemTraID = thongTinKiemTraID;
            if (giayphepid > 0)
            {
                var itm = await lichSuCongTrinhDb.LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung(ParamServiceThongTinKiemTra);
                if (itm != null)
                {
                    // FileBB holds file entries separated by '@'. Empty pieces are dropped, so
                    // "a.pdf@@b.pdf@" becomes ["a.pdf", "b.pdf"]. A null FileBB leaves LstFileBB
                    // null.
                    itm.LstFileBB = itm.FileBB?.Split(new char[] { '@' }).Where(x => !string.IsNullOrEmpty(x)).ToList();
                    ThongTinKiemTra = itm;
                    IsHaveThongTinKiemTra = true;
                }
                else
                {
                    // ThongTinKiemTra keeps its previous object here, and only the flag tells the
                    // view that no detail was found.
                    IsHaveThongTinKiemTra = false;
                }
            }
            else
            {
                var itm = await lichSuCongTrinhDb.LichSuCongTrinh_GetThongTinKiemTra_KhongPhep(ParamServiceThongTinKiemTra);
                if (itm != null)
                {
                    itm.LstFileBB = itm.FileBB?.Split(new char[] { '@' }).Where(x => !string.IsNullOrEmpty(x)).ToList();
                    // Only these six fields are copied into the permit result type. Any other
                    // property of ThongTinKiemTra stays at its default for no-permit sites.
                    ThongTinKiemTra = new LichSuCongTrinh_GetThongTinKiemTra_GiayPhepXayDung_Result()
                    {
                        CanBoKiemTra = itm.CanBoKiemTra,
                        SoBB = itm.SoBB,
                        NgayLapBB = itm.NgayLapBB,
                        NgayKiemTraDuKien = itm.NgayKiemTraDuKien,
                        NoiDungXuLyBB = itm.NoiDungXuLyBB,
                        LstFileBB = itm.LstFileBB
                    };
                    IsHaveThongTinKiemTra = true;
                }
                else
                {
                    IsHaveThongTinKiemTra = false;
                }
            }
            }
            catch (Exception ex)
            {
                // If either service call throws, the error is logged, the empty view offers a
                // reload and IsLoading is still cleared.
                WriteLogApp.ExceptionLog(ex, this.GetType().Name, nameof(InitChiTietKiemTra));
                IsHaveThongTinKiemTra = false;
            }
            finally
            {
                // Cleared in finally, so the detail loading indicator always ends even after an
                // exception.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Hides any loading overlay a history load left open if the page is torn down mid-request.
        /// </summary>
        public override void Destroy()
        {
            ConfigUtils.HideLoading();

            base.Destroy();
        }
    }

}
