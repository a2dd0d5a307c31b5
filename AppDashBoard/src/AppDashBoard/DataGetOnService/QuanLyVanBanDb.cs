/*
 * Wraps two remote back ends for the dashboard screens and turns their replies into model objects.
 * Calls to the document-management service go through the shared IHttpService field, either as
 * CallHttpPostApi with a relative path and base address or as GetAsync/PostAsync with a full
 * address. Calls to the portal web service go through this class's own CallAPIAsyncPost and
 * CallAPIAsyncGet helpers: parameters are packed as one JSON string in a form field named json,
 * and replies are unwrapped by ConvertType from their data envelope. Most methods read the current
 * user, unit, department and role from App._appSetting, and date ranges from CommonUrl, so those
 * must be filled before any call. Failures mostly come back as null, -1, false or DateTime.Now
 * rather than exceptions, so callers must check results.
 */
using App.Config;
using AppDashBoard.Models;
using AppDashBoard.Models.ButPhe;
using AppDashBoard.Models.ChiDao;
using AppDashBoard.Models.Main;
using AppDashBoard.Models.ThongKeHSDaXuLy;
using AppDashBoard.Services;
using AppDashBoard.Services.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public class QuanLyVanBanDb
    {
        /// <summary>
        /// Static, so every instance shares one service, and each new instance replaces it with
        /// whatever the ServiceLocator resolves at that moment.
        /// </summary>
        private static IHttpService httpService;
        /// <summary>
        /// Filled once in the constructor with a Basic Authorization entry; each instance gets its
        /// own copy.
        /// </summary>
        private Headers _header;
        /// <summary>
        /// Kept as text and sent as PageSize by ThongKeChiDaoList and listVanBanCXL; other methods
        /// send their own literal page size of 10 instead.
        /// </summary>
        private string pageSize = "10";

        public class Data
        {
            public string ThoiHanXuLy { set; get; }
        }

        /// <summary>
        /// IHttpService must already be registered with the ServiceLocator before this runs, or the
        /// resolve fails and construction fails with it.
        /// </summary>
        public QuanLyVanBanDb()
        {
            httpService = ServiceLocator.Instance.Resolve<IHttpService>();

            // Basic authentication expects user and password joined by a colon before encoding.
            string username = string.Format("{0}:{1}", "<username>", "<password>");
            // The joined text is taken as UTF-8 bytes and Base64-encoded, which is the token form
            // the Basic scheme expects after the word Basic.
            string usernamePassEncoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(username));

            _header = new Headers();
            // The scheme name and a single space must come before the token, or the server will
            // not parse the header.
            _header.Add("Authorization", "Basic " + usernamePassEncoded);
        }


        #region Danh sach CV nhac viec

        //lay sl cv chua xu ly
        public async Task<List<LstVanBanModel>> listButPheVanBanCXL(int PageNum)
        {
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                // Only a relative path; CallHttpPostApi combines it with the base address given as
                // its third argument.
                var url_ = "/api/ThongKeButPheChuaXuLy";
                data.Add("UserID", App._appSetting.UserID.ToString());
                data.Add("DonViID", App._appSetting.DonViID.ToString());
                data.Add("PageNum", PageNum.ToString());
                // Unlike the other values this one is added as a number rather than text, so how
                // it is written into the request depends on CallHttpPostApi.
                data.Add("PageSize", 10); //10 record 1 lan

                // The last argument is passed as null, leaving any extra header choice to the
                // service's defaults.
                var result = await httpService.CallHttpPostApi(url_, data, "http://vanban.example/App/ServiceAPI", null);
                // A null or empty reply is treated as no data, and the caller gets null rather
                // than an empty list.
                if (!string.IsNullOrEmpty(result))
                {
                    return JsonConvert.DeserializeObject<List<LstVanBanModel>>(result);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Debugger.Break only signals a breakpoint to a debugger; the method then returns
                // null, so callers see a failed request the same way as an empty reply.
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        //Load doi dung
        public async Task<QuaTrinhModel> loadDoiDung(string QuaTrinhID)
        {
            try
            {
                // The id is appended as a raw path segment, so it must not contain characters that
                // need URL escaping.
                string url = "http://vanban.example/App/ServiceAPI/api/GetByQuaTrinhID/" + QuaTrinhID;
                var response = await httpService.GetAsync(url);

                // The server can answer with the literal text null; that is handled like an empty
                // body so both give null.
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<QuaTrinhModel>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Returns the integer the server sends back, or -1 when the reply is empty, the literal
        /// null, or any step throws, so a server-sent -1 cannot be told apart from a failure.
        /// </summary>
        public async Task<int> goSaveKetThucVanBan(string quaTrinhID, string NoiDungKetThuc)
        {
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                string url = "http://vanban.example/App/ServiceAPI/api/VANBANDEN_KetThuc";

                // The acting user always comes from the current app settings, not from a
                // parameter.
                data.Add("UserID", App._appSetting.UserID.ToString());
                data.Add("quaTrinhID", quaTrinhID);
                data.Add("NoiDungKetThuc", NoiDungKetThuc);

                var response = await httpService.PostAsync(url, data);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<int>(response.Content);
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return -1;
            }
        }
        #endregion Danh sach CV nhac viec


        #region Thong ke ho so theo iso

        /// <summary>
        /// The optional cap text is sent unchanged; with the default it is sent as an empty string
        /// rather than left out.
        /// </summary>
        public async Task<List<ThongKeIsoTong>> ThongKeIsoTong(string cap="")
        {
            try
            {
                var url_ = "/iso/rpt_soluonghoso_donvi_theocap";

                Dictionary<string, object> data = new Dictionary<string, object>();
                // Both dates are read from CommonUrl at call time, so the range in use is whatever
                // was last set there.
                data.Add("tuNgay", CommonUrl.tuNgay);
                data.Add("denNgay", CommonUrl.denNgay);
                data.Add("cap", cap);

                var result = await httpService.CallHttpPostApi(url_, data, "https://portal.example/vi-dashboard-api-1.0", null);

                if (!string.IsNullOrEmpty(result))
                {
                    return JsonConvert.DeserializeObject<List<ThongKeIsoTong>>(result);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Unlike the document-service methods, these portal statistics calls return null
                // on an exception without any debugger signal.
                return null;
            }
        }

        /// <summary>
        /// Same request shape as ThongKeIsoTong, sent to a different report path, and the reply is
        /// read as the same ThongKeIsoTong list.
        /// </summary>
        public async Task<List<ThongKeIsoTong>> ThongKeIsotheocaptiepnhan(string cap = "")
        {
            try
            {
                var url_ = "/iso/rpt_soluonghoso_donvi_theocaptiepnhan";

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("tuNgay", CommonUrl.tuNgay);
                data.Add("denNgay", CommonUrl.denNgay);
                data.Add("cap", cap);

                var result = await httpService.CallHttpPostApi(url_, data, "https://portal.example/vi-dashboard-api-1.0", null);

                if (!string.IsNullOrEmpty(result))
                {
                    return JsonConvert.DeserializeObject<List<ThongKeIsoTong>>(result);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// One level down from the unit totals: the chosen receiving department is sent as
        /// phongtiepnhanid to get counts per field.
        /// </summary>
        public async Task<List<ThongKeIsoTong>> ThongKeIsotheocap_linhvuc(string phongBanId, string cap = "")
        {
            try
            {
                var url_ = "/iso/rpt_soluonghoso_linhvuc_theocap";

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("tuNgay", CommonUrl.tuNgay);
                data.Add("denNgay", CommonUrl.denNgay);
                data.Add("cap", cap);
                // phongBanId is sent under the key phongtiepnhanid, which is the name the report
                // expects.
                data.Add("phongtiepnhanid", phongBanId);

                var result = await httpService.CallHttpPostApi(url_, data, "https://portal.example/vi-dashboard-api-1.0", null);

                if (!string.IsNullOrEmpty(result))
                {
                    return JsonConvert.DeserializeObject<List<ThongKeIsoTong>>(result);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Third level: department and field together narrow the counts down to file types.
        /// </summary>
        public async Task<List<ThongKeIsoTong>> ThongKeIsotheocap_loaihoso(string phongBanId, string linhVucID, string cap = "")
        {
            try
            {
                var url_ = "/iso/rpt_soluonghoso_loaihoso_theocap";

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("tuNgay", CommonUrl.tuNgay);
                data.Add("denNgay", CommonUrl.denNgay);
                data.Add("cap", cap);
                data.Add("phongtiepnhanid", phongBanId);
                data.Add("linhvucid", linhVucID);

                var result = await httpService.CallHttpPostApi(url_, data, "https://portal.example/vi-dashboard-api-1.0", null);

                if (!string.IsNullOrEmpty(result))
                {
                    return JsonConvert.DeserializeObject<List<ThongKeIsoTong>>(result);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        /// <summary>
        /// Paged list at the bottom of the ISO drill-down; department, field and file type ids from
        /// the earlier levels are sent with the statistic type, search text and page values, all as
        /// text.
        /// </summary>
        public async Task<List<ThongKeIsoList>> ThongKeIsotheocap_DanhSach(string phongBanId, string linhVucID, string loaihosoid, string LoaiTK, string keySearch, string page, string pageSize, string cap = "")
        {
            try
            {
                var url_ = "/iso/get_danhsachhoso_loaiTK_theocap";

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("tuNgay", CommonUrl.tuNgay);
                data.Add("denNgay", CommonUrl.denNgay);
                data.Add("cap", cap);
                data.Add("phongtiepnhanid", phongBanId);
                data.Add("linhvucid", linhVucID);
                data.Add("loaihosoid", loaihosoid);
                data.Add("LoaiTK", LoaiTK);
                // The key is spelled keySearh here, and that exact spelling is what goes into the
                // request.
                data.Add("keySearh", keySearch);
                data.Add("pageNum", page);
                data.Add("pageSize", pageSize);

                var result = await httpService.CallHttpPostApi(url_, data, "https://portal.example/vi-dashboard-api-1.0", null);

                if (!string.IsNullOrEmpty(result))
                {
                    // The list arrives inside a MapHoSo wrapper, so the wrapper is read first and
                    // its list is returned.
                    var results = JsonConvert.DeserializeObject<MapHoSo>(result);
                    // Deserializing the JSON text null gives a null wrapper; that case falls
                    // through to the null return below.
                    if (results != null)
                    {
                        return results.danhSachHoSoMotCua;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up one file by its one-stop id and returns the whole reply as a DanhSachHoSo, or
        /// null on an empty reply or an exception.
        /// </summary>
        public async Task<DanhSachHoSo> ThongKeIsoChiTiet(string motCuaID)
        {
            try
            {
                var url_ = "/iso/get_thongtin_hoso";

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("hoSoMotCuaId", motCuaID);

                var result = await httpService.CallHttpPostApi(url_, data, "https://portal.example/vi-dashboard-api-1.0", null);

                if (!string.IsNullOrEmpty(result))
                {
                    return JsonConvert.DeserializeObject<DanhSachHoSo>(result);
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion Thong ke ho so theo iso


        #region Don thu khieu nai to cao

        public async Task<TK_KNTC_Tong> ThongKeKhieuNaiToCaoTong()
        {
            try
            {
                var url_ = "/kntc/thongke_KNTC";
                // No parameters are needed, so null is passed as the request data.
                var result = await httpService.CallHttpPostApi(url_, null, "https://portal.example/vi-dashboard-api-1.0", null);

                if (!string.IsNullOrEmpty(result))
                {
                    return JsonConvert.DeserializeObject<TK_KNTC_Tong>(result);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Same call pattern as the overall complaint totals, but the reply is a list with one
        /// TK_KNTC_Tong per unit.
        /// </summary>
        public async Task<List<TK_KNTC_Tong>> ThongKeKhieuNaiToCao_DonVi()
        {
            try
            {
                var url_ = "/kntc/thongkebyDept_KNTC";
                var result = await httpService.CallHttpPostApi(url_, null, "https://portal.example/vi-dashboard-api-1.0", null);

                if (!string.IsNullOrEmpty(result))
                {
                    return JsonConvert.DeserializeObject<List<TK_KNTC_Tong>>(result);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Only key, orgId and pageIndex go into the request; the page size is fixed at 10.
        /// </summary>
        public async Task<List<ThongKeKNTC>> ThongKeKhieuNaiToCao_DS(string key, string orgId, string pageIndex, string keySearch)
        {
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();

                data.Add("page", pageIndex);
                // Page size is added as a number, not text.
                data.Add("pageSize", 10);
                data.Add("orgId", orgId);
                data.Add("key", key);

                var url_ = "/kntc/danhsachhoso_KNTC";
                var result = await httpService.CallHttpPostApi(url_, data, "https://portal.example/vi-dashboard-api-1.0", null);

                if (!string.IsNullOrEmpty(result))
                {
                    // The list arrives inside a MapKNTC wrapper; its listStatisticDept is what the
                    // caller gets.
                    var results = JsonConvert.DeserializeObject<MapKNTC>(result);
                    if (results != null)
                    {
                        return results.listStatisticDept;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Fetches one complaint record by its id; the reply is read whole as a ThongKeKNTC_Detail.
        /// </summary>
        public async Task<ThongKeKNTC_Detail> ThongKeKhieuNaiToCao_ChiTiet(string donThuId)
        {
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("donthuId", donThuId);

                var url_ = "/kntc/get_thongtindonthuKNTC";
                var result = await httpService.CallHttpPostApi(url_, data, "https://portal.example/vi-dashboard-api-1.0", null);

                if (!string.IsNullOrEmpty(result))
                {
                    return JsonConvert.DeserializeObject<ThongKeKNTC_Detail>(result);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion Don thu khieu nai to cao


        #region But phe
        public async Task<ChiTietVanBan_ChiDao_Model> getDetail_ButPheVanBan(string ButPheVanBanID)
        {
            try
            {
                // Path segments are the annotation id, current user id and current unit id,
                // followed by a fixed final segment I; none are URL-escaped.
                string url = "http://vanban.example/App/ServiceAPI/api/ChiTietButPheVanBan/" + ButPheVanBanID + "/" + App._appSetting.UserID.ToString() + "/" + App._appSetting.DonViID.ToString() +
                                                        "/I";
                var response = await httpService.GetAsync(url);

                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<ChiTietVanBan_ChiDao_Model>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }
        #endregion But phe


        #region Chi dao

        /// <summary>
        /// Posts the filters for a directives list. PageSize comes from the pageSize field, PageNum
        /// is turned into text, and DonViID always comes from app settings rather than a parameter.
        /// </summary>
        public async Task<List<ThongKeChiDaoList_Model>> ThongKeChiDaoList(string BoSoID, string tinhTrang, string NguoiXuLyID, string PhongBanID, string userID, string LoaiThongKe, int PageNum)
        {
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("BoSoID", BoSoID);
                // Status codes map as CH to 1, QH to 2, and anything else, including null or lower
                // case, to 3; for example tinhTrang "QH" sends TrangThai "2".
                data.Add("TrangThai", tinhTrang == "CH" ? "1" : tinhTrang == "QH" ? "2" : "3");
                data.Add("NguoiXuLyID", NguoiXuLyID);
                data.Add("PhongBanID", PhongBanID);
                data.Add("DonViID", App._appSetting.DonViID.ToString());
                // The userID parameter goes out as NguoiChiDaoID.
                data.Add("NguoiChiDaoID", userID);

                data.Add("LoaiThongKe", LoaiThongKe);
                data.Add("PageNum", PageNum.ToString());
                data.Add("PageSize", pageSize);


                var url_ = "http://vanban.example/App/ServiceAPI/api/ThongKeChiDaoList/";
                var response = await httpService.PostAsync(url_, data);

                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<ThongKeChiDaoList_Model>>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Unlike most methods here, the unit id comes from the argument, not from app settings;
        /// LoaiThongKe is fixed to N.
        /// </summary>
        public async Task<ThongKeChiDaoTongModel> getThongKeChiDaoNguon(long DonViID)
        {
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("DonViID", DonViID.ToString());
                data.Add("LoaiThongKe", "N"); //get all list

                var url_ = "http://vanban.example/App/ServiceAPI/api/ThongKeChiDaoSo/";
                var response = await httpService.PostAsync(url_, data);

                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<ThongKeChiDaoTongModel>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }


        // getListChiDao
        public async Task<ThongKeChiDaoTongModel> getListChiDao(string userID, string donviID, string BoSoID, string loaiThongKe, bool CapDoThongke, string DK_LoaiChiDao, string DK_quyen, bool DK_isPhongXuLy_CapDoPhong)
        {
            // Builds one request for directive counts whose filters depend on which argument is
            // set. BoSoID wins first, then DK_LoaiChiDao, and only when both are null do DK_quyen
            // and DK_isPhongXuLy_CapDoPhong decide.
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                // Default values go in first with Add. The branches below overwrite them through
                // the indexer, because calling Add again with an existing key would throw.
                data.Add("DonViID", App._appSetting.DonViID.ToString());
                // bool.ToString gives True or False with a capital letter; the branches that
                // override it write lower-case false.
                data.Add("CapDoThongke", CapDoThongke.ToString());         //default is false
                data.Add("LoaiThongKe", "P");       // //default is "P"                      

                //if detail
                if (BoSoID != null)
                {
                    // N: do ai chi dao   P: do chinh quyen chi dao
                    if (BoSoID == "0")
                    {
                        // A BoSoID of 0 keeps the P statistic type; for example BoSoID "0" sends
                        // LoaiThongKe P and BoSoID 0.
                        data["LoaiThongKe"] = "P";
                    }
                    else
                    {
                        // Any other BoSoID, including an empty string, switches to N_.
                        data["LoaiThongKe"] = "N_";
                    }
                    // In this branch userID, donviID and loaiThongKe are not sent.
                    data.Add("BoSoID", BoSoID);

                }
                else if (DK_LoaiChiDao != null)
                {
                    // các chỉ đạo của tôi: là trường hợp đang dang căn cứ vào người chỉ đạo để thống kê , 
                    // nếu cấp đổ thống kê= false, thì sẽ xem những chỉ đạo có cùng NGƯỜI CHỈ ĐẠO, không cần biết là do phòng nào chỉ đạo
                    // nếu cáp đổ thống kê =true, thì sẽ xem những chỉ đạo có cùng NGƯỜI CHỈ ĐẠO, NẾU cap go=" lonh dao so thi " se la nhung chi dao cua lanh dao so,
                    // neu cap đo = phonghuyen then se la chi dao thuoc tinh chi 

                    data["LoaiThongKe"] = loaiThongKe;
                    // Calling ToString on a null userID throws; the catch below then turns that
                    // into a null result.
                    data.Add("NguoiChiDaoID", userID.ToString());
                    // Here the donviID argument is sent as PhongBanID, while DonViID above still
                    // comes from app settings.
                    data.Add("PhongBanID", donviID);
                }
                else
                {
                    //each type, 2 user types                
                    if (DK_quyen == "QH")
                    {
                        // quyền quan hệ:  thì xem số lượng văn bản các sở, ngành, phòng , 
                        // =>hiển thị số lượng văn bản các sở ngành, phòng, uy ban quan lý
                        data["LoaiThongKe"] = "N";
                        // CapDoThongke is forced to false whatever the caller passed.
                        data["CapDoThongke"] = "false";
                    }
                    else
                    {
                        // For example, with BoSoID and DK_LoaiChiDao null, DK_quyen LD and this
                        // flag true, the request carries P_, the PhongBanID from app settings and
                        // CapDoThongke false.
                        if (DK_isPhongXuLy_CapDoPhong)
                        {
                            // các chỉ đạo đến phòng của tôi: 
                            //1/ lãnh đạo
                            // repere_dept là id của phòng chỉ đạo
                            // mặc định phongbanID=0
                            data["LoaiThongKe"] = "P_";
                            // The value from app settings is added as it is, without turning it
                            // into text.
                            data.Add("PhongBanID", App._appSetting.PhongBanID);
                            data["CapDoThongke"] = "false";
                        }
                        else
                        {
                            // các chỉ đạo đến tôi : căn cứ vào REPERE_USER_ID                          
                            data["LoaiThongKe"] = "T_";
                            // When the department flag is false, the statistic is tied to the
                            // caller's own user id through NguoiChiDaoID under type T_.
                            data.Add("NguoiChiDaoID", userID.ToString());
                            data["CapDoThongke"] = "false"; // thì chỉ xem chỉ đạo có runder = ID cua minh
                        }
                    }

                }


                // Every branch posts to the same counting endpoint; only the fields in the
                // dictionary differ.
                var url_ = "http://vanban.example/App/ServiceAPI/api/ThongKeChiDaoSo/";
                var response = await httpService.PostAsync(url_, data);

                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<ThongKeChiDaoTongModel>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        //get quy trinh nhan, xu ly, chi dao
        public async Task<List<Quatrinh>> getQuaTrinh_VanBan(string vanbanid, string loaivanban = "I")
        {
            try
            {
                string url = "http://vanban.example/App/ServiceAPI/api/QuaTrinhVanBanByID/" + vanbanid + "/" + loaivanban;
                var response = await httpService.GetAsync(url);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<Quatrinh>>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        public async Task<ChiTietVanBanModel> getDetail_VanBan(string vanbanid, string loaivanban = null)
        {
            try
            {
                string url = "";
                // A null type picks the pending-document detail endpoint, which takes only the id;
                // any other value, even empty, picks the typed endpoint.
                if (loaivanban == null)
                {
                    url = "http://vanban.example/App/ServiceAPI/api/ChiTietVanBanCXL/" + vanbanid;
                }
                else
                {
                    url = "http://vanban.example/App/ServiceAPI/api/ChiTietVanBan/" + vanbanid + "/" + loaivanban;
                }

                // Both choices end with the current user and unit; for example id 15 with null
                // type gives the path ChiTietVanBanCXL/15/{UserID}/{DonViID}.
                url = url + "/" + App._appSetting.UserID.ToString() + "/" + App._appSetting.DonViID.ToString();


                var response = await httpService.GetAsync(url);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<ChiTietVanBanModel>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }
        #endregion Chi dao


        public async Task<QuaTrinhChuyenHienTai> GetYKXL(string QuaTrinhID)
        {
            try
            {
                // A null id is sent as 0 so the path never ends with an empty segment; an empty
                // string is still passed through as it is.
                var quaTrinhIdOrZero = "0";
                if (QuaTrinhID != null)
                {
                    quaTrinhIdOrZero = QuaTrinhID;
                }
                string url = "http://vanban.example/App/ServiceAPI/api/YKXL_ChuyenVanBan/" + quaTrinhIdOrZero;
                var response = await httpService.GetAsync(url);

                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<QuaTrinhChuyenHienTai>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Asks the server for a date that lies soNgay days after today; the date counting is done
        /// by the server.
        /// </summary>
        public async Task<DateTime> autoAddDate(string soNgay)
        {
            try
            {
                // In a custom date format the / stands for the current culture's date separator,
                // so the text sent depends on the device culture.
                var NgayBd = DateTime.Now.ToString("yyyy/MM/dd");

                // With a null day count no request is made and the current time is returned.
                if (soNgay != null)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data.Add("NgayBD", NgayBd);
                    data.Add("soNgay", soNgay);

                    var url_ = "http://vanban.example/App/ServiceAPI/api/GetDate/";
                    var response = await httpService.PostAsync(url_, data);
                    if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                    {
                        return JsonConvert.DeserializeObject<DateTime>(response.Content);
                    }
                }

                // Reached when the reply is empty or the literal null, so callers get the current
                // time for both no day count and no answer.
                return DateTime.Now;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                // Errors also return the current time, so a failed request looks like a date with
                // no days added.
                return DateTime.Now;
            }
        }

        //Lay DS user
        public async Task<List<LstNguoiDung_Model>> GetDanhSachNguoiDung(int donViID, string phongBanID)
        {
            try
            {
                // The numeric unit id is turned into text and the department id is appended raw as
                // the last segment.
                string url = "http://vanban.example/App/ServiceAPI/api/GetDanhSachNguoiDung/" + donViID.ToString() + "/" + phongBanID;
                var response = await httpService.GetAsync(url);

                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<LstNguoiDung_Model>>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        //List phòng ban
        public async Task<List<LstPhongBan_Model>> ListPhongBan(string userID, string donViID)
        {
            try
            {
                // Both ids are plain path segments, in user then unit order.
                string url = "http://vanban.example/App/ServiceAPI/api/GetDanhSachPhongBan/" + userID + "/" + donViID;
                var response = await httpService.GetAsync(url);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<LstPhongBan_Model>>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        //xu ly chuyen van ban
        public async Task<int> Save_VanBanDenChuyen(long UserID, string PhongBanID, string QuaTrinhID, string VanBanID, string NoiDungButPhe, string YKienXuLy,
                                                    string TinNhan, string HopThu, string VBCD, string Image, string HanXuLy, Dictionary<string, string> DanhSachXuLyChinh,
                                                    Dictionary<string, string> DanhSachPhoiHop, Dictionary<string, string> DanhSachTheoDoi)
        {
            try
            {
                // Each dictionary becomes key=value pairs joined by semicolons, for example
                // {"5":"A","7":"B"} becomes 5=A;7=B; the order follows the dictionary's
                // enumeration.
                string chuoiDSLXuLyChinh = string.Join(";", DanhSachXuLyChinh.Select(x => x.Key + "=" + x.Value).ToArray());
                // A null dictionary makes Select throw; the catch below then turns that into -1.
                string chuoiDSPhoiHop = string.Join(";", DanhSachPhoiHop.Select(x => x.Key + "=" + x.Value).ToArray());
                string chuoiDSTheoDoi = string.Join(";", DanhSachTheoDoi.Select(x => x.Key + "=" + x.Value).ToArray());

                Dictionary<string, object> data = new Dictionary<string, object>();
                var url = "http://vanban.example/App/ServiceAPI/api/VanBanDenChuyen";

                // A null PhongBanID throws here and also ends in -1; QuaTrinhID and VanBanID below
                // use ?. and are sent as null instead.
                data.Add("PhongBanID", PhongBanID.ToString());
                data.Add("UserID", UserID.ToString());
                data.Add("QuaTrinhID", QuaTrinhID?.ToString());
                data.Add("VanBanID", VanBanID?.ToString());
                data.Add("NoiDungButPhe", NoiDungButPhe);
                data.Add("YKienXuLy", YKienXuLy);
                data.Add("TinNhan", TinNhan);
                data.Add("HopThu", HopThu);
                data.Add("VBCD", VBCD);
                data.Add("Image", Image);
                data.Add("HanXuLy", HanXuLy);
                // These three fields carry the semicolon pair text built above, not JSON, despite
                // their key names.
                data.Add("DanhSachXuLyChinh_json", chuoiDSLXuLyChinh);
                data.Add("DanhSachPhoiHop_json", chuoiDSPhoiHop);
                data.Add("DanhSachTheoDoi_json", chuoiDSTheoDoi);

                var result = await httpService.PostAsync(url, data);
                if (!string.IsNullOrEmpty(result.Content) && result.Content != "null")
                {
                    // The server's integer reply is passed back to the caller; -1 marks an empty
                    // reply or any exception.
                    return JsonConvert.DeserializeObject<int>(result.Content);
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return -1;
            }
        }

        /// <summary>
        /// Saves processing content for one document as the current user; returns the server's
        /// integer, or -1 on an empty reply or an error.
        /// </summary>
        public async Task<int> goSaveXuLyVanBan(string VanBanID, string NoiDungXL)
        {
            try
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                string url = "http://vanban.example/App/ServiceAPI/api/VANBANDEN_Ins_NoiDungXuLy_Dashboard";

                data.Add("UserID", App._appSetting.UserID.ToString());
                data.Add("VanBanID", VanBanID);
                data.Add("NoiDungXL", NoiDungXL);

                var response = await httpService.PostAsync(url, data);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<int>(response.Content);
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return -1;
            }
        }


        //van ban cho xu ly/ dang chuyen
        //lay DS vanban
        public async Task<List<LstVanBanModel>> listVanBanCXL(string loaixuly, string LoaiVanBan,
                                                               string phongBanID, string nguoiXuLyID, string trangThai, int PageNum, bool isCheckClickTong = false, int xuLyID = 0)
        {
            // Picks one of four list endpoints from LoaiVanBan. The pending branch sends its own
            // fields and returns at once; the incoming and outgoing branches fall through to a
            // shared set of filter fields.
            try
            {
                string url;
                Dictionary<string, object> data = new Dictionary<string, object>();

                // User and unit from app settings are sent on every path.
                data.Add("UserID", App._appSetting.UserID.ToString());
                data.Add("DonViID", App._appSetting.DonViID.ToString());


                //Van ban den
                if (LoaiVanBan == "VanBanDen")
                {
                    // isCheckClickTong only matters for incoming documents; for example VanBanDen
                    // with true picks the totals variant.
                    if (!isCheckClickTong)
                    {
                        url = "http://vanban.example/App/ServiceAPI/api/ThongKeVanBanDen_Lst";
                    }
                    else
                    {
                        url = "http://vanban.example/App/ServiceAPI/api/ThongKeVanBanDen_Lst_new_Tong";
                    }
                }
                //Van ban di
                else if (LoaiVanBan == "VanBanDi")
                {
                    url = "http://vanban.example/App/ServiceAPI/api/ThongKeVanBanDi_Lst";
                }
                //Van ban cho xu ly - CXL
                else
                {
                    // Any LoaiVanBan other than the two exact, case-sensitive values lands here,
                    // including null or vanbanden in lower case.
                    url = "http://vanban.example/App/ServiceAPI/api/DanhSachVanBanCXL";

                    data.Add("PageNum", PageNum.ToString());
                    data.Add("PageSize", pageSize);
                    // loaixuly is only sent on this pending path.
                    data.Add("LoaiXuLy", loaixuly);

                    var res = await httpService.PostAsync(url, data);

                    if (!string.IsNullOrEmpty(res.Content) && res.Content != "null")
                    {
                        return JsonConvert.DeserializeObject<List<LstVanBanModel>>(res.Content);
                    }
                    else
                    {
                        return null;
                    }

                }




                //van ban den/di _ dang chuyen

                data.Add("XuLyID", xuLyID.ToString());
                // Only incoming and outgoing lists get here. xuLyID, phongBanID, nguoiXuLyID and
                // trangThai are added, along with the same page fields as the pending path.
                data.Add("phongBanID", phongBanID);
                data.Add("nguoiXuLyID", nguoiXuLyID);
                data.Add("trangThai", trangThai);
                data.Add("PageSize", pageSize);
                data.Add("PageNum", PageNum.ToString());

                var response = await httpService.PostAsync(url, data);

                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<LstVanBanModel>>(response.Content);
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        public async Task<List<VanBanDen_Result>> TimKiemVanBan(string KeySearch, string Type, int PageNum)
        {
            // This method has no try block, so errors from the post or from deserializing reach
            // the caller instead of coming back as null.
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("keySearch", KeySearch);
            data.Add("type", Type);
            // The page number is added as an int, not text.
            data.Add("pageNum", PageNum);
            data.Add("pageSize", 10); //10 record 1 time
            var url = "http://vanban.example/App/ServiceAPI/api/GetListTraCuuVanBan";

            var results = await httpService.PostAsync(url, data);

            if (!string.IsNullOrEmpty(results.Content) && results.Content != "null")
            {
                return JsonConvert.DeserializeObject<List<VanBanDen_Result>>(results.Content);
            }
            else
            {
                return null;
            }
        }



        #region Van ban-thong ke


        // thong ke van ban di
        public async Task<List<ThongKeVanBanDi>> getThongKeVanBanDi()
        {
            try
            {
                string url = "";

                var userID = App._appSetting.UserID.ToString();
                var donViID = App._appSetting.DonViID.ToString();
                var phongBanID = App._appSetting.PhongBanID.ToString();


                // The QH role sends 0 in the first two path segments; any other role sends its own
                // department id and 0.
                if (App._appSetting.RoleNameXayDung == "QH") //quyen quan he API:0
                {
                    url = "http://vanban.example/App/ServiceAPI/api/ThongKeVanBanDi/" + "0" + "/" + "0" + "/" + userID + "/" + donViID;
                }
                else //lanh dao - API:1
                {
                    // The int 0 here is turned into text by string concatenation, which gives the
                    // same path as the literal "0" above.
                    url = "http://vanban.example/App/ServiceAPI/api/ThongKeVanBanDi/" + phongBanID + "/" + 0 + "/" + userID + "/" + donViID;
                }


                var response = await httpService.GetAsync(url);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<ThongKeVanBanDi>>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }

        }

        // thong ke van ban den
        public async Task<VanBanDen_Model> getThongKeVanBanDen()
        {
            try
            {
                string url = "";

                var userID = App._appSetting.UserID.ToString();
                var donViID = App._appSetting.DonViID.ToString();
                var phongBanID = App._appSetting.PhongBanID.ToString();

                // The QH role uses the _new endpoint with segments 0/0, while other roles use the
                // plain endpoint with their department id and 1.
                if (App._appSetting.RoleNameXayDung == "QH")
                {
                    url = "http://vanban.example/App/ServiceAPI/api/ThongKeVanBanDen_new/" + "0" + "/" + "0"; //luc0 API 0      
                }
                else
                {
                    url = "http://vanban.example/App/ServiceAPI/api/ThongKeVanBanDen/" + phongBanID + "/" + "1"; //LANH DAO API 1
                }

                // User and unit go at the end of both paths, so the full shape is
                // base/first/second/user/unit.
                url = url + "/" + userID + "/" + donViID;


                var response = await httpService.GetAsync(url);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    var results = JsonConvert.DeserializeObject<VanBanDen_Model>(response.Content);

                    return results;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }
        #endregion Van ban-thong ke



        #region Nhac viec
        public async Task<ThongKeNhacViec_Model> TK_NhacViec_TheoUser()
        {
            try
            {
                // Reminder counts are scoped to the current user and unit from app settings.
                string url = "http://vanban.example/App/ServiceAPI/api/CongViecChuaXuLyByUserID/" + App._appSetting.UserID.ToString() + "/" + App._appSetting.DonViID.ToString();
                var response = await httpService.GetAsync(url);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<ThongKeNhacViec_Model>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Errors return null here without the debugger signal used by the neighbouring
                // methods.
                return null;
            }

        }
        #endregion Nhac viec




        #region T1/2022
        //Thống kê văn bản theo user

        public async Task<List<ThongKeChiDaoModel>> TK_getListThongKeChiDao(string UserID)
        {
            try
            {
                // Unlike most methods, the user id comes from the argument rather than from app
                // settings.
                string url = "http://vanban.example/App/ServiceAPI/api/CongViecChuaXuLyByUser_DanhSachChiDao/" + UserID;

                var response = await httpService.GetAsync(url);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<ThongKeChiDaoModel>>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        #endregion T1/2022

        public async Task<VBDen_TheoUser> TK_VBD_TheoUser_()
        {
            // The anonymous object's property names become the JSON keys the portal reads;
            // renaming one changes the request. Dates here use the VB range in CommonUrl, not the
            // ISO one.
            var dataPost = new
            {
                tuNgay = CommonUrl.tuNgayVB,
                denNgay = CommonUrl.denNgayVB,
                pageNum = 1,
                pageSize = 10,
                userName = App._appSetting.UserName
            };
            Dictionary<string, object> data = new Dictionary<string, object>();
            // The whole object is sent as one JSON string inside a single form field named json.
            data.Add("json", JsonConvert.SerializeObject(dataPost));
            var url = "https://portal.example/ui-servicemobile-portlet/api/secure/jsonws/thongkevanbanden/thong-ke-van-ban-dang-xy-ly-user";

            // CallAPIAsyncPost returns null on a network error or timeout, which the empty check
            // then turns into a null result.
            var response = await CallAPIAsyncPost(url, data);
            if (!string.IsNullOrEmpty(response))
            {
                // Only the first row is returned; an empty list gives null, and so does a failed
                // unwrap, through ?.
                return ConvertType<List<VBDen_TheoUser>>(response)?.FirstOrDefault();
            }

            return null;
        }

        public async Task<List<Ds_TK_VBTheoUser>> DS_VBD_TheoUser(string keySearch,string loaiTK, int PageNum)
        {
            // The same statistic as above but listed page by page. Here the user goes under
            // tenUser rather than userName, and the search text under key.
            var dataPost = new
            {
                tuNgay = CommonUrl.tuNgayVB,
                denNgay = CommonUrl.denNgayVB,
                pageNum = PageNum,
                pageSize = 10,
                tenUser = App._appSetting.UserName,
                key = keySearch,
                loaiTK = loaiTK
            };
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("json", JsonConvert.SerializeObject(dataPost));
            var url = "https://portal.example/ui-servicemobile-portlet/api/secure/jsonws/thongkevanbanden/danh-sach-van-ban-dang-xu-ly-user";

            var response = await CallAPIAsyncPost(url, data);
            if (!string.IsNullOrEmpty(response))
            {
                // ConvertType reads data.array; any shape mismatch gives null rather than an
                // exception.
                return ConvertType<List<Ds_TK_VBTheoUser>>(response);
            }

            return null;
        }

        public async Task<List<VanBanDen_DXL>> VanBan_DXL_TheoUser(string _keySearch, int loaiVanBanId, int pageNum, int PageSize)
        {
            // Page size here is the caller's, and the user is sent under loginName.
            var dataPost = new
            {
                tuNgay = CommonUrl.tuNgayVB,
                denNgay = CommonUrl.denNgayVB,
                pageNum = pageNum,
                pageSize = PageSize,
                loginName = App._appSetting.UserName,
                keySearch = _keySearch,
                loaiVanBanId = loaiVanBanId
            };
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("json", JsonConvert.SerializeObject(dataPost));
            var url = "https://portal.example/ui-servicemobile-portlet/api/jsonws/xulyvanban/danh-sach-cong-viec-van-ban-den-dxl";

            var response = await CallAPIAsyncPost(url, data);
            if (!string.IsNullOrEmpty(response))
            {
                return ConvertType<List<VanBanDen_DXL>>(response);
            }

            return null;
        }

        public async Task<List<DS_PhongBan_VBD>> VanBan_TheoPhongBan()
        {
            // The unit-wide statistic sends a fixed loaiChiDao of 0 and a fixed keySearch value,
            // with no user field.
            var dataPost = new
            {
                tuNgay = CommonUrl.tuNgayVB,
                denNgay = CommonUrl.denNgayVB,
                loaiChiDao = 0,
                keySearch = "999"
            };
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("json", JsonConvert.SerializeObject(dataPost));
            var url = "https://portal.example/ui-servicemobile-portlet/api/secure/jsonws/thongkevanbanden/thong-ke-van-ban-dang-xy-ly-phong-ban";

            var response = await CallAPIAsyncPost(url, data);
            if (!string.IsNullOrEmpty(response))
            {
                return ConvertType<List<DS_PhongBan_VBD>>(response);
            }

            return null;
        }

        public async Task<List<DS_PhongBan_VBD>> VanBan_TheoPhongBan_PhanLoai(string MaPhanLoai)
        {
            // Same as VanBan_TheoPhongBan plus a classification code; tenUser and loaiTK are sent
            // as empty strings rather than left out.
            var dataPost = new
            {
                tuNgay = CommonUrl.tuNgayVB,
                denNgay = CommonUrl.denNgayVB,
                loaiChiDao = 0,
                keySearch = "999",
                tenUser = "",
                loaiTK = "",
                maPhanLoai = MaPhanLoai
            };
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("json", JsonConvert.SerializeObject(dataPost));
            var url = "https://portal.example/ui-servicemobile-portlet/api/secure/jsonws/thongkevanbanden/thong-ke-van-ban-dang-xy-ly-phan-loai";

            var response = await CallAPIAsyncPost(url, data);
            if (!string.IsNullOrEmpty(response))
            {
                return ConvertType<List<DS_PhongBan_VBD>>(response);
            }

            return null;
        }

        public async Task<List<Ds_TK_VBTheoUser>> DS_VanBan_TheoPhongBan(string loaiTK, string key, string phongBanId, string pageNum, string pageSize)
        {
            // pageNum and pageSize are strings here, so Json.NET writes them as JSON strings, not
            // numbers.
            var dataPost = new
            {
                tuNgay = CommonUrl.tuNgayVB,
                denNgay = CommonUrl.denNgayVB,
                pageNum = pageNum,
                pageSize = pageSize,
                loaiTK = loaiTK,
                key = key,
                phongId = phongBanId
            };
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("json", JsonConvert.SerializeObject(dataPost));
            var url = "https://portal.example/ui-servicemobile-portlet/api/secure/jsonws/thongkevanbanden/danh-sach-van-ban-dang-xu-ly-phong-ban";

            var response = await CallAPIAsyncPost(url, data);
            if (!string.IsNullOrEmpty(response))
            {
                return ConvertType<List<Ds_TK_VBTheoUser>>(response);
            }

            return null;
        }

        public async Task<List<Ds_TK_VBTheoUser>> DS_VanBan_TheoPhongBan_PhanLoai(string MaPhanLoai, string loaiTK, string key, string phongBanId, string pageNum, string pageSize = "10")
        {
            var dataPost = new
            {
                tuNgay = CommonUrl.tuNgayVB,
                denNgay = CommonUrl.denNgayVB,
                pageNum = pageNum,
                pageSize = pageSize,
                loaiTK = loaiTK,
                key = key,
                phongId = phongBanId,
                maPhanLoai = MaPhanLoai
            };
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("json", JsonConvert.SerializeObject(dataPost));
            var url = "https://portal.example/ui-servicemobile-portlet/api/secure/jsonws/thongkevanbanden/danh-sach-van-ban-dang-xu-ly-phong-ban-phan-loai";

            var response = await CallAPIAsyncPost(url, data);
            if (!string.IsNullOrEmpty(response))
            {
                return ConvertType<List<Ds_TK_VBTheoUser>>(response);
            }

            return null;
        }

        public async Task<FileResult> GetFileVanBan(string fileEntryId, string type)
        {
            // Both values are placed into the query string as they are, without URL escaping, so
            // they must already be safe to appear in a URL.
            var url = $"https://portal.example/ui-servicemobile-portlet/api/jsonws/danhmucdungchung/get-tep-tin-dinh-kem?fileEntryId={fileEntryId}&type={type}";

            var response = await CallAPIAsyncGet(url);
            if (!string.IsNullOrEmpty(response))
            {
                // A single object rather than a list: isArray false makes ConvertType read data
                // directly.
                return ConvertType<FileResult>(response, false);
            }

            return null;
        }

        public async Task<ChiTietVBD> GetDetailVanBan(string vanBanID)
        {
            var url = $"https://portal.example/ui-servicemobile-portlet/api/jsonws/xulyvanban/get-chi-tiet-van-ban?vanBanId={vanBanID}&type=I";

            var response = await CallAPIAsyncGet(url);
            if (!string.IsNullOrEmpty(response))
            {
                return ConvertType<ChiTietVBD>(response, false);
            }

            return null;
        }

        /// <summary>
        /// Ends a document as the current user; the attachment object is nested into the JSON as it
        /// is.
        /// </summary>
        public async Task<bool> KetThucVanBan(int vanBanId, object TepDinhKem)
        {
            var dataPost = new
            {
                vanBanId = vanBanId,
                tenUser = App._appSetting.UserName,
                tepDinhKem = TepDinhKem
            };
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("json", JsonConvert.SerializeObject(dataPost));
            var url = "https://portal.example/ui-servicemobile-portlet/api/jsonws/xulyvanban/ket-thuc-van-ban";

            var response = await CallAPIAsyncPost(url, data);
            if (!string.IsNullOrEmpty(response))
            {
                // This reply is read as a top-level QLVB_Result rather than through the data
                // envelope, and its Success flag is the result; an empty reply gives false.
                var model = JsonConvert.DeserializeObject<QLVB_Result>(response);
                return model.Success;
            }

            return false;
        }

        public async Task<bool> ChuyenVanBan(int CongViecId, long ngayXL, string NoiDungXuLy, object NguoiNhans, object PhongBanNhans, object TepDinhKem)
        {
            // The recipient and attachment arguments are typed as object and nested into the JSON
            // as Json.NET serializes them.
            var dataPost = new
            {
                congViecId = CongViecId,
                ngayXuLy = ngayXL,
                noiDungXuLy = NoiDungXuLy,
                lstNguoiNhans = NguoiNhans,
                lstPhongBanNhans = PhongBanNhans,
                tenUser = App._appSetting.UserName,
                tepDinhKem = TepDinhKem
            };
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("json", JsonConvert.SerializeObject(dataPost));
            var url = "https://portal.example/ui-servicemobile-portlet/api/jsonws/xulyvanban/chuyen-van-ban-den";

            var response = await CallAPIAsyncPost(url, data);
            if (!string.IsNullOrEmpty(response))
            {
                // As with KetThucVanBan, success is judged only from the Success flag in the
                // reply.
                var model = JsonConvert.DeserializeObject<QLVB_Result>(response);
                return model.Success;
            }

            return false;
        }

        public async Task<List<ThongKeVanBanTheoNguonDenResult>> ThongKeVanBanTheoNguonDen()
        {
            try
            {
                // No parameters; the path ends with a slash and the reply is read as a list of
                // statistics by source.
                string url = "http://vanban.example/App/ServiceAPI/api/ThongKeVanBanTheoNguonDen/";
                var response = await httpService.GetAsync(url);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<ThongKeVanBanTheoNguonDenResult>>(response.Content);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Break();
                return null;
            }
        }

        public async Task<List<Ds_VanBan_TheoLoai>> DSThongKe_VB_TheoLoai(string MaPhanLoai, string KeySearch, int PageNum)
        {
            // Page size is fixed at 10 while the caller chooses the page.
            var dataPost = new
            {
                tuNgay = CommonUrl.tuNgayVB,
                denNgay = CommonUrl.denNgayVB,
                key = KeySearch,
                pageNum = PageNum,
                pageSize = 10,
                maPhanLoai = MaPhanLoai,
            };
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("json", JsonConvert.SerializeObject(dataPost));
            var url = "https://portal.example/ui-servicemobile-portlet/api/secure/jsonws/thongkevanbanden/danh-sach-van-ban-dang-xu-ly-phan-loai";

            var response = await CallAPIAsyncPost(url, data);
            if (!string.IsNullOrEmpty(response))
            {
                return ConvertType<List<Ds_VanBan_TheoLoai>>(response);
            }

            return null;
        }

        #region Vùng chung xử lý văn bản API
        //Lấy danh sách người dùng
        public async Task<List<DanhSachUserC>> Get_DS_User()
        {
            // A plain GET with no parameters; the user list comes from data.array.
            var url = "https://portal.example/ui-servicemobile-portlet/api/jsonws/danhmucdungchung/get-users";

            var response = await CallAPIAsyncGet(url);
            if (!string.IsNullOrEmpty(response))
            {
                return ConvertType<List<DanhSachUserC>>(response);
            }

            return null;
        }

        //Lấy danh sách phòng ban
        public async Task<List<PhongBan_Model>> Get_DS_PhongBan()
        {
            // Same pattern as Get_DS_User, but for the department list.
            var url = "https://portal.example/ui-servicemobile-portlet/api/jsonws/danhmucdungchung/get-phong-bans";

            var response = await CallAPIAsyncGet(url);
            if (!string.IsNullOrEmpty(response))
            {
                return ConvertType<List<PhongBan_Model>>(response);
            }

            return null;
        }

        //tính hạnh xử lý
        public async Task<string> TinhHanXL(string congViecId, string SoNgay)
        {
            // Both values are interpolated into the query string unescaped.
            var url = $"https://portal.example/ui-servicemobile-portlet/api/secure/jsonws/xulyvanban/get-thoi-han-xu-ly?congViecId={congViecId}&soNgayXuLy={SoNgay}";

            var response = await CallAPIAsyncGet(url);
            if (!string.IsNullOrEmpty(response))
            {
                var json = JObject.Parse(response);
                // Reads data.thoiHanXuLy as text; a missing thoiHanXuLy gives null through ?.
                return json["data"]["thoiHanXuLy"]?.ToString();
            }

            return null;
        }

        #endregion

        

        #region Common method
        /// <summary>
        /// Unwraps the portal envelope. With isArray true the object under data.array is converted,
        /// for example {"data":{"array":[{...}]}} gives a one-item list; with isArray false the
        /// object under data itself is converted.
        /// </summary>
        public T ConvertType<T>(string json, bool isArray = true)
        {
            try
            {
                var result = JObject.Parse(json);
                if (!isArray)
                    return result["data"].ToObject<T>();
                return result["data"]["array"].ToObject<T>();
            }
            catch (Exception)
            {
                // Invalid JSON, a missing data or array key, or a type mismatch all end here; for
                // reference types default(T) is null, so callers only need to check for null.
                return default(T);
            }
        }

        /// <summary>
        /// The upload reply keeps its items under a top-level list key. There is no catch here, so
        /// errors go to the caller, which is UploadFileTemp and has its own.
        /// </summary>
        public T ConvertType_Upload<T>(string json)
        {
            var result = Newtonsoft.Json.Linq.JObject.Parse(json);
            return result["list"].ToObject<T>();
        }

        public async Task<string> CallAPIAsyncPost(string url, Dictionary<string, object> data)
        {
            // A new client is made for each call and given a 60-second limit; a timeout surfaces
            // as an exception and is turned into null below.
            var _httpClient = new HttpClient();
            _httpClient.Timeout = System.TimeSpan.FromSeconds(60);
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                // The fixed user:password pair is ASCII-encoded and Base64-encoded into the Basic
                // header on this client only.
                var user = Encoding.ASCII.GetBytes("<api-user>:<api-password>");
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(user));
                // Parameters are form-encoded by the project's CustomFormUrlEncodedContent; the
                // request message only carries that content, which is then posted to url.
                request.Content = new CustomFormUrlEncodedContent(data);
                var response = await _httpClient.PostAsync(url, request.Content);
                // The body is returned whatever the HTTP status, so an error page comes back as
                // text and is left for ConvertType to reject.
                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<string> CallAPIAsyncGet(string url)
        {
            // Same setup as the POST helper: a fresh client, a 60-second limit and the same Basic
            // credentials.
            var _httpClient = new HttpClient();
            _httpClient.Timeout = System.TimeSpan.FromSeconds(60);
            try
            {
                var user = Encoding.ASCII.GetBytes("<api-user>:<api-password>");
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(user));
                var response = await _httpClient.GetAsync(url);
                // The body is returned whatever the status code; network errors and timeouts give
                // null.
                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<Upload_Result> UploadFileTemp(string fileName, byte[] data)
        {
            try
            {
                var url_upload = "https://portal.example/delegate/upload";
                var _httpClient = new HttpClient();
                // This client gets only the 60-second limit; no Authorization header is set on it.
                _httpClient.Timeout = System.TimeSpan.FromSeconds(60);
                var content = new MultipartFormDataContent();

                // The file part is built on a pool thread and awaited, so the content is complete
                // before the post starts.
                await Task.Run(() =>
                {
                    var fileContent = new ByteArrayContent(data);
                    // The file goes in a part named File, carrying the given file name.
                    content.Add(fileContent, "File", fileName);
                });

                var response = await _httpClient.PostAsync(url_upload, content);
                var results = await response.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(results))
                {
                    // The reply's list key is read as a list and its first item returned; an empty
                    // list gives null, and any error is caught below as null.
                    return ConvertType_Upload<List<Upload_Result>>(results).FirstOrDefault();
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion Vùng chung xử lý văn bản API
    }
}
