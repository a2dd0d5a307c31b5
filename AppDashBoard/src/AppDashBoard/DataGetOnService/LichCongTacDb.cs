/*
 * Wraps calls to a remote service API for reminder tasks and work schedules, turning each call
 * into one HTTP request and a deserialized result. The constructor fixes a base address once. Each
 * method then appends its own endpoint path and either adds route segments or builds a parameter
 * dictionary from its arguments and the shared App._appSetting values. The request goes out
 * through the injected IHttpService, with GetAsync or PostAsync. A body that is non-empty and not
 * the literal text null is parsed with Json.NET; anything else, and any exception, yields null for
 * reference and nullable results or -1 for int and long results.
 */
using AppDashBoard.Models.LichCongTac;
using AppDashBoard.Models.Main;
using AppDashBoard.Services.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace AppDashBoard.DataGetOnService
{
    public class LichCongTacDb
    {
        private readonly IHttpService _httpservice;
        /// <summary>
        /// Set once in the constructor and never changed afterwards; every endpoint URL is this
        /// prefix followed by a path that starts with /api/.
        /// </summary>
        private readonly string Url_DB;

        public LichCongTacDb(IHttpService httpService)
        {
            _httpservice = httpService;
            // The prefix is concatenated at construction, so pointing at another server needs a
            // new instance rather than a property change.
            Url_DB = "http://office.example" + "/App.Office/ServiceAPI";
        }

        /// <summary>
        /// Posts the current user name and unit id together with the given date string, which is
        /// forwarded as-is. The caller gets the parsed list, or null when the body is empty or the
        /// literal null, or when anything throws. Null therefore means either no data or a failed
        /// call.
        /// </summary>
        public async Task<List<CongViecTrongDiem>> Menu_GetListNhacNho_TrongDiem(string NgayNhacNho)
        {
            try
            {
                var _params = new Dictionary<string, object>();
                // App._appSetting is read at call time, not cached, so a change to the signed-in
                // user takes effect on the next request.
                _params.Add("UserName", App._appSetting.UserName);
                _params.Add("DonViID", App._appSetting.DonViID.ToString());
                _params.Add("NgayNhacNho", NgayNhacNho);
                var UrlDB = Url_DB + "/api/GetListNhacNho/";
                var response = await _httpservice.PostAsync(UrlDB,_params);
                // An empty body and a literal JSON null both skip parsing and drop to the fallback
                // below; every method in this class repeats this test.
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<CongViecTrongDiem>>(response.Content);
                }
                return null;
            }
            catch (Exception ex)
            {
                // Pauses an attached debugger here. The exception itself is dropped and only the
                // fallback reaches the caller, so a network error and a malformed JSON body look
                // the same from outside.
                Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Sends id as a raw URL segment over GET, with no escaping, and a null id leaves the path
        /// ending at the slash. Returns the server's integer or -1, so a failure cannot be told
        /// apart from a server that itself answers -1.
        /// </summary>
        public async Task<int> XoaCongViecQuanTrong(string id)
        {
            try
            {
                var UrlDB = Url_DB + "/api/ListNhacNho_Del/"+ id;
                var response = await _httpservice.GetAsync(UrlDB);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<int>(response.Content);
                }
                return -1;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return -1;
            }
        }

        /// <summary>
        /// Unlike the insert below, DonViID here comes from App._appSetting rather than an
        /// argument, and the ID argument selects the record. Every value travels as a string, so
        /// any date formatting is the caller's responsibility.
        /// </summary>
        public async Task<int> CongViecTrongDiemUpd(string ID,string TieuDe, string NoiDung, string LapLai, string NgayNhacNho,string NgayKetThuc)
        {
            try
            {
                // Dictionary.Add throws ArgumentException on a repeated key, which the catch turns
                // into -1, so each key may be added only once.
                var _params = new Dictionary<string, object>();
                _params.Add("ID", ID);
                _params.Add("DonViID", App._appSetting.DonViID.ToString());
                _params.Add("TieuDe", TieuDe);
                _params.Add("NoiDung", NoiDung);
                _params.Add("LapLai", LapLai);
                _params.Add("NgayNhacNho", NgayNhacNho);
                _params.Add("NgayKetThuc", NgayKetThuc);
                _params.Add("UserName", App._appSetting.UserName);
                var UrlDB = Url_DB + "/api/ListNhacNho_Upd/";
                var response = await _httpservice.PostAsync(UrlDB, _params);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<int>(response.Content);
                }
                return -1;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return -1;
            }
        }

        /// <summary>
        /// The unit id is taken from the caller, not from settings; the server's answer is parsed
        /// as a long, with -1 as the fallback.
        /// </summary>
        public async Task<long> ThemMoi_ListNhacNho_Ins(string DonViID , string TieuDe, string NoiDung, string LapLai, string NgayNhacNho, string NgayKetThuc)
        {
            try
            {
                var _params = new Dictionary<string, object>();
                _params.Add("DonViID", DonViID);
                _params.Add("TieuDe", TieuDe);
                _params.Add("NoiDung", NoiDung);
                _params.Add("LapLai", LapLai);
                _params.Add("NgayNhacNho", NgayNhacNho);
                _params.Add("NgayKetThuc", NgayKetThuc);
                _params.Add("UserName", App._appSetting.UserName);
                var UrlDB = Url_DB + "/api/ListNhacNho_Ins/";
                var response = await _httpservice.PostAsync(UrlDB, _params);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<long>(response.Content);
                }
                return -1;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return -1;
            }
        }

        /// <summary>
        /// Parameterless GET; no user or unit value is sent with this request, and the result is a
        /// list or null.
        /// </summary>
        public async Task<List<Models.LichCongTac.DanhSachDuyetLich_Model>> Get_DanhSachDuyetLich()
        {
            try
            {
                var UrlDB = Url_DB + "/api/DanhSachDuyetLich/";
                var response = await _httpservice.GetAsync(UrlDB);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<Models.LichCongTac.DanhSachDuyetLich_Model>>(response.Content);
                }
                return null;
            }
            catch(Exception ex)
            {
                Debugger.Break();
                return null;
            }
        }

        public async Task<int> Get_DuyetLich(int lichCongTacID,int type)
        {
            try
            {
                // The path has three segments in fixed order: schedule id,
                // App._appSetting.MasterID, then type. For example, id 15 and type 2 with MasterID
                // 7 give Url_DB + /api/DuyetLich/15/7/2, and swapping the order would address a
                // different record.
                var UrlDB = Url_DB + "/api/DuyetLich/" + lichCongTacID.ToString() + "/" + App._appSetting.MasterID.ToString()+"/"+type.ToString();
                var response = await _httpservice.GetAsync(UrlDB);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<int>(response.Content);
                }
                return -1;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return -1;
            }
        }
        /// <summary>
        /// Same layout as Get_DuyetLich without the type segment: id 15 with MasterID 7 gives
        /// /api/HoanLich/15/7.
        /// </summary>
        public async Task<int> Get_HoanLich(int lichCongTacID)
        {
            try
            {
                var UrlDB = Url_DB + "/api/HoanLich/" + lichCongTacID.ToString() + "/" + App._appSetting.MasterID.ToString();
                var response = await _httpservice.GetAsync(UrlDB);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<int>(response.Content);
                }
                return -1;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return -1;
            }
        }

        /// <summary>
        /// Same two-segment layout under /api/XoaLich/; -1 stands for both failure and a server
        /// answer of -1.
        /// </summary>
        public async Task<int> Get_XoaLich(int lichCongTacID)
        {
            try
            {
                var UrlDB = Url_DB + "/api/XoaLich/" + lichCongTacID.ToString() + "/" + App._appSetting.MasterID.ToString();
                var response = await _httpservice.GetAsync(UrlDB);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<int>(response.Content);
                }
                return -1;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return -1;
            }
        }

        /// <summary>
        /// Takes the id as a string and appends it unescaped; returns one deserialized object, or
        /// null.
        /// </summary>
        public async Task<Models.LichCongTac.Detail_LichCongTac> Get_ChiTietLichCongTac(string lichCongTacID)
        {
            try
            {
                var UrlDB = Url_DB + "/api/TimLichCongTac/" + lichCongTacID;
                var response = await _httpservice.GetAsync(UrlDB);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<Models.LichCongTac.Detail_LichCongTac>(response.Content);
                }
                return null;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Sends PortalID under the key UserID, while the schedule edits below send MasterID under
        /// that same key, so the two ids must not be swapped between requests. Type is forwarded
        /// untouched.
        /// </summary>
        public async Task<List<Models.LichCongTac.ThanhPhanThamDu_DiaDiem_Model>> Get_ListThanhPhanDu(string Type)
        {
            try
            {
                var _params = new Dictionary<string, object>();
                _params.Add("UserID", App._appSetting.PortalID.ToString());
                _params.Add("DonViID", App._appSetting.DonViID.ToString());
                _params.Add("Type", Type);
                var UrlDB = Url_DB + "/api/GetListThanhPhan/";
                var response = await _httpservice.PostAsync(UrlDB, _params);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<Models.LichCongTac.ThanhPhanThamDu_DiaDiem_Model>>(response.Content);
                }
                return null;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Same body as Get_ListThanhPhanDu minus Type, deserialized into the same item model.
        /// </summary>
        public async Task<List<Models.LichCongTac.ThanhPhanThamDu_DiaDiem_Model>> Get_ListDiaDiem()
        {
            try
            {
                var _params = new Dictionary<string, object>();
                _params.Add("UserID", App._appSetting.PortalID.ToString());
                _params.Add("DonViID", App._appSetting.DonViID.ToString());
                var UrlDB = Url_DB + "/api/GetListDiaDiem/";
                var response = await _httpservice.PostAsync(UrlDB, _params);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List<Models.LichCongTac.ThanhPhanThamDu_DiaDiem_Model>>(response.Content);
                }
                return null;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return null;
            }
        }

        public async Task<List<Models.LichCongTac.NguoiChuTri_Model>> Get_ListNguoiChuTri()
        {
            try
            {
                // PortalID and then DonViID become path segments, and that order has to match the
                // route.
                var UrlDB = Url_DB + "/api/GetListNguoiChuTri/" + App._appSetting.PortalID.ToString() + "/" + App._appSetting.DonViID.ToString();
                var response = await _httpservice.GetAsync(UrlDB);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List< Models.LichCongTac.NguoiChuTri_Model>>(response.Content);
                }
                return null;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Parameterless GET that returns the parsed list or null.
        /// </summary>
        public async Task<List<Models.LichCongTac.LichCua_Model>> Get_ListLichLamViecCua()
        {
            try
            {
                var UrlDB = Url_DB + "/api/GetListLichLamViecCua/";
                var response = await _httpservice.GetAsync(UrlDB);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<List< Models.LichCongTac.LichCua_Model>>(response.Content);
                }
                return null;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Sends the same field set as ThemMoiLichCongTac plus LichCongTacID to pick the record
        /// being edited. Keys go out exactly as written, including DonviID, which differs in case
        /// from the DonViID used elsewhere, so renaming a key changes what the server receives.
        /// </summary>
        public async Task<long?> SuaLichCongTac(string Noidung, string ThanhPhan, string NgayHop, string PhongBanID , string PhongBan, string NguoiChuTri, string CanBoID_ChuTri, string LoaiLich, string ThanhPhanThamDuNgoai, string ChuanBi, string LichCongTacID, string tepDinhKem = "", string diaDiemKhac = "")
        {
            try
            {
                var _params = new Dictionary<string, object>();
                _params.Add("Noidung", Noidung);
                _params.Add("ThanhPhan", ThanhPhan);
                _params.Add("NgayHop", NgayHop);
                _params.Add("PhongBanID", PhongBanID);
                _params.Add("PhongBan", PhongBan);
                _params.Add("NguoiChuTri", NguoiChuTri);
                _params.Add("CanBoID_ChuTri", CanBoID_ChuTri);
                _params.Add("LoaiLich", LoaiLich);
                _params.Add("ThanhPhanThamDuNgoai", ThanhPhanThamDuNgoai);
                _params.Add("ChuanBi", ChuanBi);
                _params.Add("LichCongTacID", LichCongTacID);
                _params.Add("DonviID", App._appSetting.DonViID.ToString());
                // Here UserID carries MasterID, not the PortalID used by the list lookups.
                _params.Add("UserID", App._appSetting.MasterID.ToString());
                _params.Add("UserName", App._appSetting.UserName);
                // tepDinhKem and diaDiemKhac default to empty strings, so both keys are present
                // even when the caller omits them.
                _params.Add("tepDinhKem", tepDinhKem);
                _params.Add("diaDiemKhac", diaDiemKhac);
                var UrlDB = Url_DB + "/api/SuaLichCongTac/";
                var response = await _httpservice.PostAsync(UrlDB, _params);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    // long? can hold a parsed null, but a literal null body has already returned
                    // through the check above, so null here comes only from that earlier branch or
                    // the catch.
                    return JsonConvert.DeserializeObject<long?>(response.Content);
                }
                return null;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Builds the edit's field set without LichCongTacID and posts it to the insert endpoint;
        /// the result and fallback follow SuaLichCongTac.
        /// </summary>
        public async Task<long?> ThemMoiLichCongTac(string Noidung, string ThanhPhan, string NgayHop, string PhongBanID, string PhongBan, string NguoiChuTri, string CanBoID_ChuTri, string LoaiLich, string ThanhPhanThamDuNgoai, string ChuanBi, string tepDinhKem = "", string diaDiemKhac = "")
        {
            try
            {
                var _params = new Dictionary<string, object>();
                _params.Add("Noidung", Noidung);
                _params.Add("ThanhPhan", ThanhPhan);
                _params.Add("NgayHop", NgayHop);
                _params.Add("PhongBanID", PhongBanID);
                _params.Add("PhongBan", PhongBan);
                _params.Add("NguoiChuTri", NguoiChuTri);
                _params.Add("CanBoID_ChuTri", CanBoID_ChuTri);
                _params.Add("LoaiLich", LoaiLich);
                _params.Add("ThanhPhanThamDuNgoai", ThanhPhanThamDuNgoai);
                _params.Add("ChuanBi", ChuanBi);
                _params.Add("DonviID", App._appSetting.DonViID.ToString());
                _params.Add("UserID", App._appSetting.MasterID.ToString());
                _params.Add("UserName", App._appSetting.UserName);
                _params.Add("tepDinhKem", tepDinhKem);
                _params.Add("diaDiemKhac", diaDiemKhac);
                var UrlDB = Url_DB + "/api/ThemMoiLichCongTac/";
                var response = await _httpservice.PostAsync(UrlDB, _params);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<long?>(response.Content);
                }
                return null;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return null;
            }
        }

        /// <summary>
        /// Forwards the five arguments unchanged and records the current MasterID as CreatedUserID;
        /// returns the parsed long or -1.
        /// </summary>
        public async Task<long> DoiLich(string LichCongTacID, string NgayHop, string LyDo, string PhongHopID,string TenPhongHopDoi)
        {
            try
            {
                var _params = new Dictionary<string, object>();

                _params.Add("LichCongTacID", LichCongTacID);
                _params.Add("NgayHop", NgayHop);
                _params.Add("LyDo", LyDo);
                _params.Add("PhongHopID", PhongHopID);
                _params.Add("TenPhongHopDoi", TenPhongHopDoi);
                _params.Add("CreatedUserID", App._appSetting.MasterID.ToString());

                var UrlDB = Url_DB + "/api/DoiLich/";
                var response = await _httpservice.PostAsync(UrlDB, _params);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<long>(response.Content);
                }
                return -1;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return -1;
            }
        }

        /// <summary>
        /// Sends PortalID as UserID, matching the list lookups rather than the MasterID that the
        /// schedule edits send.
        /// </summary>
        public async Task<long> DangKyLichCaNhan(string NgayBatDau, string NgayKetThuc, string NoiDung)
        {
            try
            {
                var _params = new Dictionary<string, object>();

                _params.Add("NgayBatDau", NgayBatDau);
                _params.Add("NgayKetThuc", NgayKetThuc);
                _params.Add("NoiDung", NoiDung);
                _params.Add("UserID", App._appSetting.PortalID.ToString());
                var UrlDB = Url_DB + "/api/DangKyLichCaNhan/";
                var response = await _httpservice.PostAsync(UrlDB, _params);
                if (!string.IsNullOrEmpty(response.Content) && response.Content != "null")
                {
                    return JsonConvert.DeserializeObject<long>(response.Content);
                }
                return -1;
            }
            catch (Exception ex)
            {
                Debugger.Break();
                return -1;
            }

        }
    }
}
