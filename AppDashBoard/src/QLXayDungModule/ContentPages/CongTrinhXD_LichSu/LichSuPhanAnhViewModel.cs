/*
 * Loads a list of PhanAnhVPXD_TraCuu_Result records for one of two lookups and exposes them to the
 * page, choosing the lookup by which navigation parameter arrives. On a normal navigation,
 * OnNavigationAsync rebuilds the request objects through InitControl, stores either the
 * GiayPhepXayDungID value or the SoNha group of values, and starts the matching async loader.
 * RefreshCommand later re-runs a loader based on the stored giayphepid. A loader that gets a
 * non-empty result passes it to PassDataToView, which publishes the whole list plus a detail
 * object copied from the first entry. IsBusy keeps the two file-viewer commands from running on
 * top of each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppDashBoard.Commons;
using QLXayDungModule.ContentPages.PhanAnh_TraCuu_ChiTiet;
using NugetNavigation;
using ShareXayDung;
using ShareXayDung.Interfaces;
using ShareXayDung.Models;
using Xamarin.Forms;

namespace QLXayDungModule.ContentPages.CongTrinhXD_LichSu
{
    internal class LichSuPhanAnhViewModel : MainViewModelBase
    {
        /// <summary>
        /// Keys read from the navigation parameters. GIAYPHEPXAYDUNGIDPARAM is checked first, so it
        /// wins if both it and SONHAPARAM are present; when SONHAPARAM is used, all seven
        /// SoNha-group keys are read without checks.
        /// </summary>
        public const string GIAYPHEPXAYDUNGIDPARAM = "GiayPhepXayDungID";
        public const string SONHAPARAM = "SoNha";
        public const string DUONGIDPARAM = "DuongID";
        public const string TENDUONGPARAM = "TenDuong";
        public const string MAPHUONGPARAM = "MaPhuong";
        public const string TENPHUONGPARAM = "TenPhuong";
        public const string MAQUANPARAM = "MaQuan";
        public const string TENQUANPARAM = "TenQuan";
        public readonly IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb;
        public readonly ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb;
        /// <summary>
        /// Null until InitControl runs on the first normal navigation. After that, each loader
        /// overwrites the lookup fields on its request object before every call.
        /// </summary>
        public PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID_Param ParamService_DanhSachPhanAnh;
        public PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG_Param ParamService_QLKP_DanhSachPhanAnh;
        /// <summary>
        /// Zero, the default, makes RefreshCommand use the SoNha lookup, so any positive ID stored
        /// here takes precedence on refresh.
        /// </summary>
        private long giayphepid;
        private string soNha, tenDuong, maPhuong, tenPhuong, maQuan, tenQuan;
        private long duongID;
        private List<PhanAnhVPXD_TraCuu_Result> _detailPhanAnhSelected;

        /// <summary>
        /// Holds the exact list passed to PassDataToView, or null after an empty or null result.
        /// </summary>
        public List<PhanAnhVPXD_TraCuu_Result> DetailPhanAnhSelected
        {
            get => _detailPhanAnhSelected;
            set
            {
                SetProperty(ref _detailPhanAnhSelected, value);
            }
        }
        /// <summary>
        /// A separate object filled by copying fields from the first list entry, rather than a
        /// reference to that entry.
        /// </summary>
        private PhanAnhVPXD_ChiTiet_Result _detailPhanAnhFirstItem;
        public PhanAnhVPXD_ChiTiet_Result DetailPhanAnhFirstItem
        {
            get => _detailPhanAnhFirstItem;
            set
            {
                SetProperty(ref _detailPhanAnhFirstItem, value);
            }
        }

        public ICommand XemChiTietCommand { get; set; }
        public ICommand RefreshCommand { get; set; }
        /// <summary>
        /// The getter builds a new Command on every read. The shared IsBusy flag turns a second tap
        /// into a no-op while a viewer is opening.
        /// </summary>
        public ICommand XemTapTinCommand
        {
            get => new Command<string>(async (string url) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                await OnNavigationFileViewer(url);
                IsBusy = false;
            });
        }
        public ICommand XemTapTinAlfrescoCommand
        {
            get => new Command<string>(async (string url) =>
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                await OnNavigationFileViewerAlfresco(url);
                IsBusy = false;
            });
        }

        public LichSuPhanAnhViewModel(IXuLyPhanAnhVPXDDb XuLyPhanAnhVPXDDb, ITraCuuPhanAnhVPXDDb traCuuPhanAnhVPXDDb)
        {
            this.XuLyPhanAnhVPXDDb = XuLyPhanAnhVPXDDb;
            this.traCuuPhanAnhVPXDDb = traCuuPhanAnhVPXDDb;

            // For example, after a SoNha navigation giayphepid is still 0, so refresh reloads by
            // the stored SoNha values. After a GiayPhepXayDungID navigation with 15, refresh
            // reloads by permit ID 15.
            RefreshCommand = new Command(() =>
            {
                if (giayphepid > 0)
                    OnPhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID();
                else
                    OnQLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh();
            });
            // Sends the tapped row's ID under the "ViPhamID" key to ChiTietPhanAnhVPXDViewModel.
            XemChiTietCommand = new Command<PhanAnhVPXD_TraCuu_Result>(async (PhanAnhVPXD_TraCuu_Result item) =>
            {
                var parameters = new NavigationParameters();
                parameters.Add("ViPhamID", item.ID);
                await NavigationService.NavigateToAsync(typeof(ChiTietPhanAnhVPXDViewModel), parameters);
            });
        }

        public override Task OnNavigationAsync(INavigationParameters parameters, NavigationType navigationType)
        {
            // Only normal navigation reloads, so returning to this page keeps the list already
            // shown.
            if (navigationType == NavigationType.Normal)
            {
                InitControl();

                if (parameters.ContainsKey(GIAYPHEPXAYDUNGIDPARAM))
                {
                    // The value must be boxed as a long. Unboxing a boxed int with this cast
                    // throws InvalidCastException.
                    giayphepid = (long)parameters[GIAYPHEPXAYDUNGIDPARAM];
                    OnPhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID();
                }
                else if (parameters.ContainsKey(SONHAPARAM))
                {
                    soNha = (string)parameters[SONHAPARAM];
                    // DUONGIDPARAM must also hold a boxed long. The string casts accept null
                    // values.
                    duongID = (long)parameters[DUONGIDPARAM];
                    tenDuong = (string)parameters[TENDUONGPARAM];
                    maPhuong = (string)parameters[MAPHUONGPARAM];
                    tenPhuong = (string)parameters[TENPHUONGPARAM];
                    maQuan = (string)parameters[MAQUANPARAM];
                    tenQuan = (string)parameters[TENQUANPARAM];
                    OnQLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh();
                }
            }

            return base.OnNavigationAsync(parameters, navigationType);
        }

        /// <summary>
        /// Reads the MaDonVi, UserID and DonViID values from ConfigUtils into fresh request
        /// objects, so lookup fields from an earlier navigation do not carry over.
        /// </summary>
        private void InitControl()
        {
            ParamService_DanhSachPhanAnh = new PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID_Param()
            {
                MaDonVi = ConfigUtils.GetMaDonVi(),
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID()
            };
            ParamService_QLKP_DanhSachPhanAnh = new PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG_Param()
            {
                MaDonVi = ConfigUtils.GetMaDonVi(),
                UserID = ConfigUtils.GetUserID(),
                DonViID = ConfigUtils.GetDonViID()
            };
        }

        /// <summary>
        /// async void, so callers cannot await it and it returns at the first await. Any exception
        /// is caught and logged here, and finally always hides the loading indicator.
        /// </summary>
        public async void OnPhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading();
            try
            {
                ParamService_DanhSachPhanAnh.GiayPhepXayDungID = giayphepid;
                var res = await traCuuPhanAnhVPXDDb.PhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID(ParamService_DanhSachPhanAnh);
                // A null result gives a null Count, and null > 0 is false, so both null and empty
                // results take the else branch. That branch clears the detail, list and
                // IsHaveData.
                if (res?.Count > 0)
                {
                    PassDataToView(res);
                    IsHaveData = true;
                }
                else
                {
                    DetailPhanAnhFirstItem = null;
                    DetailPhanAnhSelected = null;
                    IsHaveData = false;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuPhanAnhViewModel", "OnPhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID");
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }

        /// <summary>
        /// Copies all seven stored SoNha-group fields into the request on every call, so a refresh
        /// repeats the same query.
        /// </summary>
        public async void OnQLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh()
        {
            IsLoadingInit = true;
            ConfigUtils.ShowLoading();
            try
            {
                ParamService_QLKP_DanhSachPhanAnh.SoNha = soNha;
                ParamService_QLKP_DanhSachPhanAnh.DuongID = duongID;
                ParamService_QLKP_DanhSachPhanAnh.TenDuong = tenDuong;
                ParamService_QLKP_DanhSachPhanAnh.MaPhuong = maPhuong;
                ParamService_QLKP_DanhSachPhanAnh.TenPhuong = tenPhuong;
                ParamService_QLKP_DanhSachPhanAnh.MaQuan = maQuan;
                ParamService_QLKP_DanhSachPhanAnh.TenQuan = tenQuan;
                var res = await traCuuPhanAnhVPXDDb.PhanAnhVPXD_DanhSachPhanAnh_ByDiaChiQLKP_VIPHAMXAYDUNG(ParamService_QLKP_DanhSachPhanAnh);
                if (res?.Count > 0)
                {
                    PassDataToView(res);
                    IsHaveData = true;
                }
                else
                {
                    DetailPhanAnhFirstItem = null;
                    DetailPhanAnhSelected = null;
                    IsHaveData = false;
                }
            }
            catch (Exception ex)
            {
                WriteLogApp.ExceptionLog(ex, "LichSuPhanAnhViewModel", "OnQLKP_VIPHAMXAYDUNG_GetLst_ThongTinKiemTra_PhanAnh");
            }
            finally
            {
                IsLoadingInit = false;
                ConfigUtils.HideLoading();
            }
        }

        /// <summary>
        /// The list is published even if its first element is null. In that case
        /// DetailPhanAnhFirstItem keeps its previous value.
        /// </summary>
        private void PassDataToView(List<PhanAnhVPXD_TraCuu_Result> data)
        {
            try
            {
                var firstItem = data.FirstOrDefault();
                if (firstItem != null)
                {
                    // ListURLFilePhanAnh is built by splitting UrlFilePhanAnh on "@" with a fixed
                    // base string through ConfigUtils.SplitStringToListFile. The other file fields
                    // are copied unchanged.
                    DetailPhanAnhFirstItem = new PhanAnhVPXD_ChiTiet_Result()
                    {
                        MaLoaiViPham = firstItem.MaLoaiViPham,
                        ListURLFilePhanAnh = ConfigUtils.SplitStringToListFile(firstItem.UrlFilePhanAnh, new string[] { "@" }, "http://files.example/App/website/"),
                        ViTri = firstItem.ViTri,
                        ThoiGianPhanAnh = firstItem.ThoiGianPhanAnh,
                        TenLoaiViPham = firstItem.TenLoaiViPham,
                        TinhTrangID = firstItem.TinhTrangID,
                        TenTinhTrang = firstItem.TenTinhTrang,
                        ThongTinNguoiPhanAnh = firstItem.ThongTinNguoiPhanAnh,
                        NoiDungPhanAnh = firstItem.NoiDungPhanAnh,

                        SoBB = firstItem.SoBB,
                        SufixSoBB = firstItem.SufixSoBB,
                        NoiDungXuLyBB = firstItem.NoiDungXuLyBB,
                        NguoiXuLyBB = firstItem.NguoiXuLyBB,
                        NgayLapBB = firstItem.NgayLapBB,
                        FileBB = firstItem.FileBB,

                        NoiDungXLTaiCho = firstItem.NoiDungXLTaiCho,
                        NguoiXLTaiCho = firstItem.NguoiXLTaiCho,
                        NgayXLTaiCho = firstItem.NgayXLTaiCho,
                        FileXLTaiCho = firstItem.FileXLTaiCho,

                        NguoiChuyenBB = firstItem.NguoiChuyenBB,
                        NgayChuyenBB = firstItem.NgayChuyenBB,
                        NoiDungChuyenBB = firstItem.NoiDungChuyenBB,

                        NguoiPhanHoi = firstItem.NguoiPhanHoi,
                        NgayPhanHoi = firstItem.NgayPhanHoi,
                        NoiDungPhanHoi = firstItem.NoiDungPhanHoi,

                        NguoiXLTinRac = firstItem.NguoiXLTinRac,
                        NgayXLTinRac = firstItem.NgayXLTinRac,
                        NoiDungXLTinRac = firstItem.NoiDungXLTinRac
                    };
                }
                DetailPhanAnhSelected = data;
            }
            catch (Exception ex)
            {
                // Failures here are logged and swallowed, so the caller still sets IsHaveData to
                // true.
                WriteLogApp.ExceptionLog(ex, "LichSuCongTrinhViewModel", "OnPhanAnhVPXD_DanhSachPhanAnh_ByGiayPhepXayDungID");
            }
        }

        /// <summary>
        /// Hides the loading indicator so it does not stay visible if the page is torn down while a
        /// loader is still running.
        /// </summary>
        public override void Destroy()
        {
            ConfigUtils.HideLoading();
            base.Destroy();
        }
    }
}
