/*
 * Wraps a set of server endpoints for reporting, listing, processing and forwarding violation and
 * feedback records, each exposed as a static async method. Every method follows the same path: it
 * builds either a URL with path segments or a dictionary of named fields, hands it to the shared
 * IHttpService as a GET or POST, and turns the returned JSON text into a model, a list, an
 * observable collection or a primitive. The only shared state is the static httpService field, so
 * Init must run once before any other method is called. Every paged query sends a fixed page size
 * of 10 alongside a page number string supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.ObjectModel;
using AppDashBoard.Commons;
using AppDashBoard.Models;
using Newtonsoft.Json;
using AppDashBoard.Services.Http;
using AppDashBoard.Services;
using AppDashBoard.Models.Chats;
using AppDashBoard.Models.Main;

namespace AppDashBoard.DataGetOnService
{
	/// <summary>
	/// Holds no instance state because every member is static, so callers use the type name
	/// directly and all of them share one HTTP service reference.
	/// </summary>
	public class PhanAnhVPTTDb
	{
		/// <summary>
		/// Set only by Init and null until then, so any request method called earlier throws a
		/// NullReferenceException when it uses this field.
		/// </summary>
		static IHttpService httpService;
		public static void Init()
		{
			// Resolves the service from the app-wide locator each time Init runs; a second call
			// replaces the reference, and later requests use the new one.
			httpService = ServiceLocator.Instance.Resolve<IHttpService>();
		}



		//Get Location 
		public static async Task<GeoLocationReciveClass> GetLocation(string x, string y)
		{
			// Coordinates arrive as strings; a null x or y throws before any request is made,
			// because Replace is called on it.
			var dict = new Dictionary<string, object>();
            // Swaps decimal commas for dots so a value formatted with a comma decimal separator,
            // such as "106,6297", is sent as "106.6297"; every comma is replaced, not just the
            // first.
            dict.Add("X", x.Replace(",", "."));
            dict.Add("Y", y.Replace(",", "."));
            string url = "/api/SearchGeoAPI";
			// The two trailing null arguments are passed the same way by every HTTP call in this
			// class.
			string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
			// The response body is deserialized as one GeoLocationReciveClass object.
			return JsonConvertCommand<GeoLocationReciveClass>.JsonToItem(JsonResult);
		}

        // Get Phường / Đơn vị
        public static async Task<ObservableCollection<ListDonVi>> GetDMPhuong_DonVi(string IsHoSo = "0")
        {
            // IsHoSo becomes the last path segment, so the default "0" yields
            // "/api/GetDMPhuong_DonVi/0"; the value is appended as is, without URL encoding.
            string url = "/api/GetDMPhuong_DonVi/" + IsHoSo;
            string JsonResult = await httpService.CallHttpGetApi(url, null, null);
            return JsonConvertCommand<ListDonVi>.JsonToObservableCollection(JsonResult);
        }

        // Get Phường
        public static async Task<ObservableCollection<ListPhuong>> GetPhuong()
        {
            string url = "/api/GetDMPhuong";
            string JsonResult = await httpService.CallHttpGetApi(url, null, null);
            return JsonConvertCommand<ListPhuong>.JsonToObservableCollection(JsonResult);
        }
        //Get Đường
        public static async Task<ObservableCollection<ListDuong>> GetDuong(string maphuong)
        {
            // maphuong is appended without encoding; a null maphuong yields "/api/GetDMDuong/"
            // with an empty final segment, because concatenation treats null as an empty string.
            string url = "/api/GetDMDuong/" + maphuong;
            string JsonResult = await httpService.CallHttpGetApi(url, null, null);
            return JsonConvertCommand<ListDuong>.JsonToObservableCollection(JsonResult);
        }
        //Get Loại Vi phạm
        public static async Task<ObservableCollection<ListLoaiViPham>> GetLoaiViPham(string loaivp, string donviid = null)
        {
            // Builds a two-segment path; since concatenation treats null as empty, the default
            // donviid leaves a trailing slash, so loaivp "2" produces
            // "/api/DM_LoaiViPham_GetByLoaiPADT_DonVi/2/".
            string url = "/api/DM_LoaiViPham_GetByLoaiPADT_DonVi/" + loaivp + "/" + donviid;
            string JsonResult = await httpService.CallHttpGetApi(url, null, null);
            return JsonConvertCommand<ListLoaiViPham>.JsonToObservableCollection(JsonResult);
        }

        //Post Vi phạm
        public static async Task<SauKhiGuiBaoCao> PostViPham(BaoCaoViPhamModel param)
        {
            // The whole report model is converted by ToDictionaryStringObject into the field set
            // that is posted, and the reply is read back as one SauKhiGuiBaoCao.
            var dict = param.ToDictionaryStringObject();
            string url = "/api/PhanAnhTrucTuyenIns";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<SauKhiGuiBaoCao>.JsonToItem(JsonResult);
        }

        //Danh sách đã gửi
        public static async Task<ObservableCollection<ListTraCuuViPham>> DanhSachDaGui(string LoaiPADT, string LoaiViPhamID, string Imei, string PhuongID, string DuongID, string TinhTrang, string PageIndex)
        {
            // Filters are sent exactly as given, nulls included, since Dictionary accepts null
            // values; PageSize goes out as the integer 10 while PageIndex keeps the caller's
            // string form.
            var dict = new Dictionary<string, object>
            {
                { "LoaiViPhamID",LoaiViPhamID },
                { "Imei",Imei },
                { "PhuongID", PhuongID },
                { "LoaiPADT", LoaiPADT },
                { "DuongID", DuongID },
                { "TinhTrang", TinhTrang},
                { "PageIndex", PageIndex},
                { "PageSize", 10},

            };

            // The list is read into an ObservableCollection, which raises change notifications
            // when items are later added or removed.
            string url = "/api/TraCuuViPham";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ListTraCuuViPham>.JsonToObservableCollection(JsonResult);
        }

        //Danh sách Xử Lý
        public static async Task<ObservableCollection<ListTraCuuViPham>> DanhSachXuLy(string loaiPADT, string LoaiViPhamID, string HanXuLy, string UserName, string PhuongID, string DuongID, string TinhTrang, string PageIndex)
        {
            // Uses the same filter shape as DanhSachDaGui but is keyed by UserName and HanXuLy
            // instead of Imei, and it posts to a different endpoint.
            var dict = new Dictionary<string, object>
            {
                { "LoaiPADT",loaiPADT },
                { "LoaiViPhamID",LoaiViPhamID},
                { "UserName", UserName},
                { "HanXuLy", HanXuLy},
                { "PhuongID", PhuongID },
                { "DuongID", DuongID},
                { "TinhTrang", TinhTrang},
                { "PageIndex", PageIndex},
                { "PageSize", 10},
            };

            string url = "/api/ListLapBienBan";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ListTraCuuViPham>.JsonToObservableCollection(JsonResult);
        }

        // Hạn Xử lý 
        public static async Task<HanXuLyObject> GetHanXuLy(string UserName)
        {
            // Only the user name is sent, and the reply is a single HanXuLyObject; TinhHanXuLyPAHS
            // posts the identical body to a separate endpoint.
            var dict = new Dictionary<string, object>
            {
                { "UserName",UserName},

            };

            string url = "/api/TinhHanXuLy";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<HanXuLyObject>.JsonToItem(JsonResult);
        }

        //Chức Năng Tin rác
        public static async Task<bool> SendTinRac(string ViPhamID, string DonViChuyen, string UserName, string FullName, bool isHoSo = false)
        {
            // isHoSo is sent as text through bool.ToString, which gives "True" or "False" with a
            // capital letter rather than the JSON literals true or false.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID},
                { "UserName", UserName},
                { "DonViChuyen", DonViChuyen},
                { "FullName", FullName},
                { "isHoSo", isHoSo.ToString()},

            };

            string url = "/api/TinRac";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            // A null or empty body counts as failure and maps to false without calling the
            // deserializer.
            if (string.IsNullOrEmpty(JsonResult) == false)
            {
                // Expects a JSON boolean such as true; a body that Json.NET cannot read as a
                // boolean throws instead of falling back to false.
                return JsonConvert.DeserializeObject<bool>(JsonResult);
            }
            return false;
        }

        //Chi tiết vi phạm
        public static async Task<ObservableCollection<ViPhamDetail>> ChiTietViPham(string ViPhamID, string UserName = null)
        {
            // UserName defaults to null and is still sent under its key; the result is a
            // collection even for a single record id, whereas PhanAnhHoSo_Detail reads the same
            // ViPhamDetail type as one item.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID",ViPhamID},
                { "UserName",UserName},
            };

            string url = "/api/ViPhamDetail";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ViPhamDetail>.JsonToObservableCollection(JsonResult);
        }

        //Hủy Số Biên Bản Vi Phạm
        public static async Task<string[]> GetSoBienBan(string DonViID, string LoaiSoID)
        {
            // Posts the unit and number-type ids; the reply is expected as a JSON array of
            // strings.
            var dict = new Dictionary<string, object>
            {
                { "DonViID", DonViID},
                { "LoaiSoID", LoaiSoID}
            };

            string url = "/api/getSoBienBan";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            if (string.IsNullOrEmpty(JsonResult) == false)
            {
                return JsonConvert.DeserializeObject<string[]>(JsonResult);
            }
            // An empty reply returns null rather than an empty array, so callers have to check for
            // null before iterating.
            return null;
        }

        public static async Task<int> HuySoBienBan(string ViPhamID, string UserName, string LoaiSoID, string SoBienBan, string DonViID, string LyDoHuy)
        {
            // Posts the cancellation details, and the server's integer reply is passed through
            // unchanged.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID},
                { "UserName", UserName},
                { "LoaiSoID", LoaiSoID},
                { "SoBienBan", SoBienBan},
                { "DonViID", DonViID},
                { "LyDoHuy", LyDoHuy}
            };

            string url = "/api/HuySoBienBan";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            if (string.IsNullOrEmpty(JsonResult) == false)
            {
                return JsonConvert.DeserializeObject<int>(JsonResult);
            }
            // An empty reply is reported as 0, which cannot be told apart from a server reply of
            // 0.
            return 0;
        }

        //Xử lý Vi phạm
        public static async Task<XuLyBaoCao> GuiXuLy(string ViPhamID, string UserName, string NoiDungXuLy, string SoBB, string DonViXuLyID, string TenChuViPham, string FileBB)
        {
            // FileBB travels as a plain string field alongside the text fields; the reply is one
            // XuLyBaoCao, the same type returned by GuiQuyetDinh, NoiDungBaoCao and
            // XuLyTaiChoPAHS.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID},
                { "UserName", UserName},
                { "NoiDungXuLy", NoiDungXuLy },
                { "SoBB", SoBB},
                { "DonViXuLyID", DonViXuLyID},
                { "TenChuViPham", TenChuViPham},
                { "FileBB", FileBB}
            };

            string url = "/api/ViPhamUpd";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<XuLyBaoCao>.JsonToItem(JsonResult);
        }

        //Chức Năng Chuyển Vi Phạm
        public static async Task<List<App_PAHS_Chuyen_Result>> ChuyenViPham(string ViPhamID, string UserName, string FullName, string DonViChuyen, string isChuyenQuyetDinh, string DonViNhan, string NoiDung, string tenLinhVuc, string LinhVucID)
        {
            // isChuyenQuyetDinh is already a string, so whatever text the caller supplies is sent;
            // the parameter tenLinhVuc goes out under the capitalised key "TenLinhVuc".
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID },
                { "UserName", UserName},
                { "FullName", FullName},
                { "DonViChuyen", DonViChuyen },
                { "isChuyenQuyetDinh", isChuyenQuyetDinh},
                { "DonViNhan", DonViNhan},
                { "NoiDung", NoiDung},
                { "TenLinhVuc", tenLinhVuc},
                { "LinhVucID", LinhVucID},

            };

            string url = "/api/Update_Chuyen_HanhViKhac";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            // Unlike most list calls here, the transfer result is read as a plain List rather than
            // an ObservableCollection; ChuyenPAHS reads the same result type from its own
            // endpoint.
            return JsonConvertCommand<App_PAHS_Chuyen_Result>.JsonToList(JsonResult);
        }

        //Chức Năng Phản Hồi 
        public static async Task<string> LapBBPhanHon(string ViPhamID, string NoiDung, string UserName, string FullName)
        {
            // Posts the response text for one record together with the sender's user name and full
            // name.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID},
                { "UserName", UserName},
                { "FullName", FullName},
                { "NoiDung", NoiDung},
            };

            string url = "/api/PhanHoi";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            if (string.IsNullOrEmpty(JsonResult) == false)
            {
                // The reply is parsed as a JSON string, so its surrounding quotes are removed; for
                // example, a body of "abc" in quotes becomes abc.
                return JsonConvert.DeserializeObject<string>(JsonResult);
            }
            // Null marks an empty reply, the same convention GetSoBienBan uses.
            return null;
        }

        /// <summary>
        /// Sends the same fields as DanhSachXuLy, posted to the decision-list endpoint instead of
        /// the processing list.
        /// </summary>
        public static async Task<ObservableCollection<ListTraCuuViPham>> DanhSachQuyetDinh(string loaiPADT, string LoaiViPhamID, string HanXuLy, string UserName, string PhuongID, string DuongID, string TinhTrang, string PageIndex)
        {
            var dict = new Dictionary<string, object>
            {
                { "LoaiViPhamID",LoaiViPhamID},
                { "UserName",UserName},
                { "LoaiPADT",loaiPADT },
                { "HanXuLy", HanXuLy},
                { "PhuongID", PhuongID },
                { "DuongID", DuongID},
                { "TinhTrang", TinhTrang},
                { "PageIndex", PageIndex},
                { "PageSize", 10},
            };

            string url = "/api/ListLapQuyetDinh";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ListTraCuuViPham>.JsonToObservableCollection(JsonResult);
        }

        //Chức Năng Tra cứu
        public static async Task<ObservableCollection<ListTraCuuViPham>> DanhSachTraCuu(string TuNgay, string DenNgay, string loaiPA, string LoaiViPhamID, string TinhTrang, string PhuongID, string DuongID, string PageIndex)
        {
            // TuNgay and DenNgay are passed as strings with no formatting here, so the caller
            // decides the date format the server receives.
            var dict = new Dictionary<string, object>
            {
                { "TuNgay", TuNgay },
                { "DenNgay", DenNgay},
                { "LoaiViPhamID",LoaiViPhamID},
                { "LoaiPADT",loaiPA },
                { "PhuongID", PhuongID },
                { "DuongID", DuongID},
                { "TinhTrang", TinhTrang},
                { "PageIndex", PageIndex},
                { "PageSize", 10},
            };

            string url = "/api/TraCuuAll";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ListTraCuuViPham>.JsonToObservableCollection(JsonResult);
        }

        //Hàm lấy Danh mục quyết định 
        public static async Task<ObservableCollection<LoaiQuyetDinh>> GetDMQuyetDinh()
        {
            // Loads the decision-type catalog with a GET that takes no parameters.
            string url = "/api/GetDMQuyetDinh";
            string JsonResult = await httpService.CallHttpGetApi(url, null, null);
            return JsonConvertCommand<LoaiQuyetDinh>.JsonToObservableCollection(JsonResult);
        }

        //Hàm Lậpquyết định
        public static async Task<XuLyBaoCao> GuiQuyetDinh(string ViPhamID, string UserName, string NoiDungQuyetDinh, string SoQD, string DonViXuLyID, string LoaiQuyetDinhID, string FileQD, string NgayLapQD)
        {
            // NgayLapQD is sent as the caller's string, like the other date fields in this class;
            // the reply has the same shape as GuiXuLy's.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID},
                { "UserName", UserName},
                { "NoiDungQuyetDinh", NoiDungQuyetDinh },
                { "SoQD", SoQD},
                { "DonViXuLyID", DonViXuLyID},
                { "LoaiQuyetDinhID", LoaiQuyetDinhID},
                { "FileQD", FileQD},
                { "NgayLapQD", NgayLapQD},
            };

            string url = "/api/UpdateLapQuyetDinh";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<XuLyBaoCao>.JsonToItem(JsonResult);
        }

        //Danh Sách Sau Xử Lý
        public static async Task<ObservableCollection<ListTraCuuViPham>> DanhSachSauXuLy(string LoaiPADT, string TuNgay, string DenNgay, string LoaiViPhamID, string PhuongID, string DuongID, string PageIndex)
        {
            // This list takes no status or user filter, only the date range, location, report kind
            // and violation type.
            var dict = new Dictionary<string, object>
            {
                { "TuNgay", TuNgay},
                { "DenNgay",DenNgay},
                { "LoaiPADT",LoaiPADT},
                { "LoaiViPhamID",LoaiViPhamID },
                { "PhuongID", PhuongID },
                { "DuongID", DuongID},
                { "PageIndex", PageIndex},
                { "PageSize", 10},
            };

            string url = "/api/ListBaoCaoSauXL";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ListTraCuuViPham>.JsonToObservableCollection(JsonResult);
        }

        //Nội dung Báo Cáo
        public static async Task<XuLyBaoCao> NoiDungBaoCao(string ViPhamID, string NguoiChuyenID, string TenNguoiChuyen, string NoiDungBaoCao, string TinhTrangID, string URL)
        {
            // Sends the same six fields as XuLyTaiChoPAHS, and only the endpoint differs; URL here
            // is a string field in the body, not the request address held in url.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID},
                { "NguoiChuyenID", NguoiChuyenID},
                { "TenNguoiChuyen", TenNguoiChuyen },
                { "NoiDungBaoCao", NoiDungBaoCao},
                { "TinhTrangID", TinhTrangID},
                { "URL", URL}
            };

            string url = "/api/UpdateBaoCaoSauXL";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<XuLyBaoCao>.JsonToItem(JsonResult);
        }

        //Thống Kê Vi phạm trên bản đồ
        public static async Task<ObservableCollection<ThongKeXuLy>> GetThongKeViPham(string TuNgay, string DenNgay, string MaPhuong)
        {
            // Sends the date range and ward code, and all matching ThongKeXuLy rows come back in
            // one collection without paging.
            var dict = new Dictionary<string, object>
            {
                { "TuNgay", TuNgay},
                { "DenNgay",DenNgay},
                { "MaPhuong",MaPhuong}
            };

            string url = "/api/ThongKeTinhHinhXL";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ThongKeXuLy>.JsonToObservableCollection(JsonResult);
        }

        //Thống Kê tình hìn hxử lý toàn hệ thống
        public static async Task<ObservableCollection<ThongKeXuLy>> GetThongKeLuyKe()
        {
            // The system-wide totals take no filter, so this is a bare GET that returns the same
            // ThongKeXuLy type as GetThongKeViPham.
            string url = "/api/ThongKe_LuyKe";
            string JsonResult = await httpService.CallHttpGetApi(url, null, null);
            return JsonConvertCommand<ThongKeXuLy>.JsonToObservableCollection(JsonResult);
        }

        //Hàm Lấy Danh Mục Phường/Tổ
        public static async Task<ObservableCollection<ListPhuong>> GetDMPhuong_To()
        {
            // Returns the same ListPhuong type as GetPhuong, but from a separate catalog endpoint.
            string url = "/api/GetDMPhuong_To";
            string JsonResult = await httpService.CallHttpGetApi(url, null, null);
            return JsonConvertCommand<ListPhuong>.JsonToObservableCollection(JsonResult);
        }

        //Thống kê theo loại vi phạm
        public static async Task<ObservableCollection<ThongKeTheoLoaiVP>> ThongKeTheoLoaiViPham(string TuNgay, string DenNgay, string MaPhuong, string TinhTrang)
        {
            // Adds a TinhTrang filter to the fields GetThongKeViPham sends and reads rows grouped
            // per violation type.
            var dict = new Dictionary<string, object>
            {
                { "TuNgay", TuNgay},
                { "DenNgay",DenNgay},
                {"MaPhuong",MaPhuong },
                { "TinhTrang", TinhTrang}
            };

            string url = "/api/ThongKeTinhHinhXLTheoLoaiVP";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ThongKeTheoLoaiVP>.JsonToObservableCollection(JsonResult);
        }

        //Thống Kê Tình hình Xử Lý List
        public static async Task<ObservableCollection<ListTraCuuViPham>> ThongKeTinhHinhXLList(string TuNgay, string DenNgay, string MaPhuong, string TinhTrang, string LoaiViPhamID, string PageNum)
        {
            // The page number goes under the key PageNum here rather than PageIndex as in most
            // lists, so keep the key spelled as it is.
            var dict = new Dictionary<string, object>
            {
                { "TuNgay", TuNgay},
                { "DenNgay",DenNgay},
                { "MaPhuong",MaPhuong },
                { "TinhTrang", TinhTrang},
                { "LoaiViPhamID",LoaiViPhamID },
                { "PageNum",PageNum },
                { "PageSize", 10},
            };

            string url = "/api/ThongKeTinhHinhXLList";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ListTraCuuViPham>.JsonToObservableCollection(JsonResult);
        }

        // Danh Sách Tin Rác List
        public static async Task<ObservableCollection<ListTraCuuViPham>> DanhSachTinRac(string loaiPADT, string TuNgay, string DenNgay, string PhuongID, string DuongID, string LoaiViPhamID, string UserName, string PageIndex)
        {
            // Combines date range, location, violation type, report kind and user filters; every
            // value goes out as a string except PageSize.
            var dict = new Dictionary<string, object>
            {
                { "TuNgay", TuNgay},
                { "DenNgay",DenNgay},
                { "PhuongID",PhuongID },
                { "DuongID", DuongID},
                { "LoaiViPhamID",LoaiViPhamID },
                { "LoaiPADT",loaiPADT},
                { "UserName", UserName},
                { "PageIndex", PageIndex},
                { "PageSize", 10},
            };

            string url = "/api/ListTinRac";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ListTraCuuViPham>.JsonToObservableCollection(JsonResult);
        }

        //Chức năng Phản ánh
        public static async Task<ObservableCollection<ListTraCuuViPham>> DanhSachPhanAnh(string LoaiPADT, string TuNgay, string DenNgay, string PhuongID, string DuongID, string HanXuLy, string TinhTrang, string LoaiViPhamID, string PageIndex)
        {
            // Both HanXuLy and TinhTrang are sent, so this list can be narrowed by deadline as
            // well as by status.
            var dict = new Dictionary<string, object>
            {
                { "TuNgay", TuNgay},
                { "DenNgay",DenNgay},
                { "LoaiPADT",LoaiPADT },
                { "PhuongID",PhuongID },
                { "DuongID", DuongID},
                { "LoaiViPhamID",LoaiViPhamID},
                { "TinhTrang", TinhTrang},
                { "HanXuLy", HanXuLy},
                { "PageIndex", PageIndex},
                { "PageSize", 10},
            };

            string url = "/api/ListPhanAnh_New";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ListTraCuuViPham>.JsonToObservableCollection(JsonResult);
        }

        /// <summary>
        /// Posts only the record id, and the reply is deserialized as a single PhanAnhClass rather
        /// than a collection.
        /// </summary>
        public static async Task<PhanAnhClass> ChiTietPhanAnh(string ViPhamID)
        {
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID",ViPhamID},
            };
            string url = "/api/PhanAnhLst";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<PhanAnhClass>.JsonToItem(JsonResult);
        }

        /// <summary>
        /// IsTraLoiPhanAnh is a caller-supplied string rather than a bool, unlike SendTinRac's
        /// isHoSo, so its exact text reaches the server unchanged.
        /// </summary>
        public static async Task<PhanAnhSXL> PhanAnhIns(string ViPhamID, string TenNguoiPhanAnh, string ThongTinLienLac, string NguoiPhanHoi, string NoiDung, string IsTraLoiPhanAnh)
        {
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID },
                { "NguoiPhanHoi", NguoiPhanHoi},
                { "NoiDung", NoiDung},
                { "TenNguoiPhanAnh", TenNguoiPhanAnh },
                { "ThongTinLienLac", ThongTinLienLac},
                { "IsTraLoiPhanAnh", IsTraLoiPhanAnh},
            };

            string url = "/api/PhanAnhIns";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<PhanAnhSXL>.JsonToItem(JsonResult);
        }

        //Hồ sơ quan tâm
        public static async Task<ObservableCollection<ListTraCuuViPham>> DanhSachQuanTam(string loaiPADT, string UserID, string PhuongID, string DuongID, string LoaiVP, string PageNum)
        {
            // Pages with PageNum and filters by UserID rather than UserName; the violation type
            // goes under LoaiVP instead of the LoaiViPhamID key used elsewhere.
            var dict = new Dictionary<string, object>
            {
                { "PhuongID",PhuongID },
                { "DuongID", DuongID},
                { "LoaiPADT",loaiPADT },
                { "LoaiVP",LoaiVP },
                { "UserID", UserID},
                { "PageNum",PageNum },
                { "PageSize", 10},
            };

            string url = "/api/ViPhamQuanTamTraCuu";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ListTraCuuViPham>.JsonToObservableCollection(JsonResult);
        }

        //Hồ Sơ Quan Tâm
        public static async Task<ObservableCollection<QuanTamTraVe>> ViPhamQuanTam(string ViPhamID, string UserID, string DonViID)
        {
            // ViPhamQuanTam and HoSoQuanTam post the same three fields and read the same
            // QuanTamTraVe type; only the endpoint differs.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID},
                { "UserID", UserID },
                { "DonViID", DonViID},

            };

            string url = "/api/ViPhamQuanTam";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<QuanTamTraVe>.JsonToObservableCollection(JsonResult);
        }

        public static async Task<ObservableCollection<QuanTamTraVe>> HoSoQuanTam(string ViPhamID, string UserID, string DonViID)
        {
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID},
                { "UserID", UserID },
                { "DonViID", DonViID},

            };

            string url = "/api/PhanAnhHoSoQuanTam";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<QuanTamTraVe>.JsonToObservableCollection(JsonResult);
        }

        //Thống Kê Phản Ánh
        public static async Task<ObservableCollection<ListTraCuuViPham>> ThongKePhanAnhTongLst(string donviID, string TrangThai, string PageNum, string PageSize)
        {
            // Filters by unit and status only, and pages through PageNum with a page size of 10 in
            // the body.
            var dict = new Dictionary<string, object>
            {
                { "DonViID",donviID},
                { "TrangThai",TrangThai },
                { "PageNum", PageNum},
                { "PageSize", 10},

            };

            string url = "/api/ThongKePhanAnhTongLst_New";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ListTraCuuViPham>.JsonToObservableCollection(JsonResult);
        }

        //Xử Lý Lại Vi Phạm
        public static async Task<ObservableCollection<XuLyBaoCao>> XuLyLaiViPham(string ViPhamID, string UserName, string DonViId, string NoiDungXuLy)
        {
            // The unit id goes under "DonViId" with a lowercase d, unlike the "DonViID" spelling
            // used by other calls; key names are sent verbatim, so keep this spelling as it is.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID",ViPhamID},
                { "UserName",UserName},
                { "DonViId",DonViId},
                { "NoiDungXuLy",NoiDungXuLy}
            };

            string url = "/api/XuLyLaiViPham";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            // Although a single record is being reprocessed, the reply is read as a collection of
            // XuLyBaoCao.
            return JsonConvertCommand<XuLyBaoCao>.JsonToObservableCollection(JsonResult);
        }

        //Xóa lại vi phạm
        public static async Task<int> XoaViPham(string viphamid)
        {
            // Deletion is a GET with the id as the last path segment, appended without encoding.
            string url = "/api/XoaViPham/" + viphamid;
            string JsonResult = await httpService.CallHttpGetApi(url, null, null);
            if (string.IsNullOrEmpty(JsonResult) == false)
            {
                return JsonConvert.DeserializeObject<int>(JsonResult);
            }
            // An empty reply returns -1; unlike HuySoBienBan, which returns 0, this keeps an empty
            // reply apart from a server reply of 0.
            return -1;
        }

        //Hàm Lấy Danh Mục Loại Phản Ánh
        public static async Task<List<DMLoaiPA>> GetDMLoaiPA(string maloai)
        {
            // maloai is appended to the path, and a null value leaves a trailing slash; the
            // catalog comes back as a plain List.
            string url = "/api/GetDMLoaiPA/" + maloai;
            string JsonResult = await httpService.CallHttpGetApi(url, null, null);
            return JsonConvertCommand<DMLoaiPA>.JsonToList(JsonResult);
        }

        //Kiểu Mới 
        public static async Task<List<ThongKePhanAnhHoSo_List>> TraCuu_All_PAHS(string LoaiViPhamID, string TinhTrang, string TuNgay, string DenNgay, string PageIndex)
        {
            // Searches across all records using only type, status, date range and page filters,
            // and returns a plain List.
            var dict = new Dictionary<string, object>
            {
                { "LoaiViPhamID",LoaiViPhamID },
                { "TinhTrang",TinhTrang },
                { "TuNgay", TuNgay},
                { "DenNgay", DenNgay},
                { "PageIndex", PageIndex},
                { "PageSize", 10},

            };

            string url = "/api/TraCuu_All_PAHS";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ThongKePhanAnhHoSo_List>.JsonToList(JsonResult);
        }

        /// <summary>
        /// Fetches the detail of one record; unlike ChiTietViPham, it reads ViPhamDetail as a
        /// single item and sends no UserName.
        /// </summary>
        public static async Task<ViPhamDetail> PhanAnhHoSo_Detail(string ViPhamID)
        {
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID},
            };

            string url = "/api/PhanAnhHoSo_Detail";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ViPhamDetail>.JsonToItem(JsonResult);
        }

        /// <summary>
        /// Works like DanhSachXuLy but without the location and report-kind filters, and its
        /// results come back as a List.
        /// </summary>
        public static async Task<List<ThongKePhanAnhHoSo_List>> DanhSachXuLyPAHS(string LoaiViPhamID, string TinhTrang, string UserName, string HanXuLy, string PageIndex)
        {
            var dict = new Dictionary<string, object>
            {
                { "LoaiViPhamID",LoaiViPhamID},
                { "UserName",UserName},
                { "HanXuLy",HanXuLy},
                { "TinhTrang", TinhTrang},
                { "PageIndex", PageIndex},
                { "PageSize", 10},
            };

            string url = "/api/DanhSachXuLyPAHS";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<ThongKePhanAnhHoSo_List>.JsonToList(JsonResult);
        }

        /// <summary>
        /// Posts the same body as GetHanXuLy to a separate endpoint and reads the same
        /// HanXuLyObject type.
        /// </summary>
        public static async Task<HanXuLyObject> TinhHanXuLyPAHS(string UserName)
        {
            var dict = new Dictionary<string, object>
            {
                { "UserName",UserName},

            };

            string url = "/api/TinhHanXuLyPAHS";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<HanXuLyObject>.JsonToItem(JsonResult);
        }

        //Hàm xử lý tại chỗ
        public static async Task<XuLyBaoCao> XuLyTaiChoPAHS(string ViPhamID, string NguoiChuyenID, string TenNguoiChuyen, string NoiDungBaoCao, string TinhTrangID, string URL)
        {
            // Sends the same six fields as NoiDungBaoCao, but to /api/XuLyTaiChoPAHS; the reply is
            // one XuLyBaoCao.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID},
                { "NguoiChuyenID", NguoiChuyenID},
                { "TenNguoiChuyen", TenNguoiChuyen },
                { "NoiDungBaoCao", NoiDungBaoCao},
                { "TinhTrangID", TinhTrangID},
                { "URL", URL}
            };

            string url = "/api/XuLyTaiChoPAHS";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<XuLyBaoCao>.JsonToItem(JsonResult);
        }

        //Function chuyển hồ sơ
        public static async Task<List<App_PAHS_Chuyen_Result>> ChuyenPAHS(string ViPhamID, string UserName, string FullName, string DonViChuyen, string DonViNhan, string NoiDung)
        {
            // A shorter form of ChuyenViPham that sends no decision flag and no field information,
            // and reads the same result list type.
            var dict = new Dictionary<string, object>
            {
                { "ViPhamID", ViPhamID },
                { "UserName", UserName},
                { "FullName", FullName},
                { "DonViChuyen", DonViChuyen },
                { "DonViNhan", DonViNhan},
                { "NoiDung", NoiDung}
            };

            string url = "/api/ChuyenPAHS";
            string JsonResult = await httpService.CallHttpPostApi(url, dict, null, null);
            return JsonConvertCommand<App_PAHS_Chuyen_Result>.JsonToList(JsonResult);
        }
    }
}
