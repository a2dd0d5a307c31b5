using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using ServerStandIn;
using ServerStandIn.Endpoints;
using Xamarin.Forms;
using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>Urban-order violation handling, "Xử lý phản ánh" (issue 10), through the device screen.</summary>
    [Collection("app")]
    public class ViolationsTests
    {
        readonly TheApp app;
        public ViolationsTests(TheApp app) { this.app = app; }

        /// <summary>Opens one entry of the left menu's "Xử lý phản ánh" home.</summary>
        void Open(string entry)
        {
            app.Phone.Tap("☰");
            app.See("Xử lý phản ánh");
            app.Phone.Tap("Xử lý phản ánh");
            app.See(entry);
            app.Phone.Tap(entry);
        }

        /// <summary>Posts a form to the violation service, as another phone's app does; the answer.</summary>
        static string Post(string endpoint, System.Collections.Generic.Dictionary<string, string> form)
        {
            using var http = new System.Net.Http.HttpClient();
            var reply = http.PostAsync("http://portal.example/App.Portal/ServiceAPI/api/" + endpoint, new System.Net.Http.FormUrlEncodedContent(form)).Result;
            return reply.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
        }

        /// <summary>A citizen's app reports an advertisement at PLACE Nguyễn Huệ, ward 1 (unit 2 handles it): the newest report, first in every list; its id.</summary>
        static long Report(string place, string text) =>
            (long)JObject.Parse(Post("PhanAnhTrucTuyenIns", new() { ["PhuongID"] = "1", ["DuongID"] = "2", ["SoNha"] = place, ["LoaiViPhamID"] = "2", ["NoiDungPhanAnh"] = text, ["NguoiPhanAnh"] = "Người dân" }))["ID"];

        /// <summary>An officer handles the report on her phone: her app posts the step.</summary>
        static void Step(string endpoint, long id, string userName, params (string Key, string Value)[] fields)
        {
            var form = fields.ToDictionary(f => f.Key, f => f.Value);
            form["ViPhamID"] = id.ToString(); form["UserName"] = userName; form["FullName"] = userName;
            Post(endpoint, form);
        }

        /// <summary>Ward 1's officer records the report (status 2, waiting for a decision).</summary>
        static void Record(long id) => Step("ViPhamUpd", id, "phuong1", ("SoBB", "9/BB-" + DateTime.Now.Year), ("NoiDungXuLy", "Lập biên bản"), ("DonViXuLyID", "2"));

        /// <summary>Sends a report from this phone's form, with a photo.</summary>
        void SendReport(string place, string ward, string street, string type, string text)
        {
            Open("Phản ánh và xử lý vi phạm");
            app.See("Chọn Phường: Phường 1");
            TakePhoto("camera.png");
            app.Phone.Type("Số nhà hoặc mô tả địa điểm (bắt buộc)", place);
            PickWhenLoaded("Chọn Phường", ward);
            PickWhenLoaded("Chọn Đường", street);
            app.Phone.Tap(type);
            app.Phone.Type("Nội dung báo cáo", text);
            app.Phone.Tap("GỬI TIN");
            app.See("Gửi phản ánh thành công");
            app.Phone.Tap("Đóng");
        }

        /// <summary>Waits until the condition holds (at most TheApp.Wait).</summary>
        static void Until(Func<bool> condition)
        {
            var end = DateTime.UtcNow + TheApp.Wait;
            while (!condition() && DateTime.UtcNow < end) System.Threading.Thread.Sleep(100);
            Assert.True(condition());
        }

        /// <summary>Picks the item once the picker's list has come from the server.</summary>
        void PickWhenLoaded(string field, string item)
        {
            var end = DateTime.UtcNow + TheApp.Wait;
            while (true)
            {
                try { app.Phone.Pick(field, item); return; }
                catch (InvalidOperationException) when (DateTime.UtcNow < end) { System.Threading.Thread.Sleep(100); }
            }
        }

        JObject Row(long id)
        {
            lock (app.Server.Store.Sync)
                return app.Server.Store.Find("vipham", v => v.Long("ViPhamID") == id);
        }

        /// <summary>Waits until the list shows the one place and not the other.</summary>
        void Lists(string shown, string hidden) =>
            Until(() => { var screen = app.Phone.Show(); return screen.Contains(shown) && !screen.Contains(hidden); });

        [Fact]
        public void ReportAViolationWithAPhotoAtTheDevicesPositionIsStored()
        {
            SamplePhoto();
            app.LogIn("phuong1", "0901000004");
            Open("Phản ánh và xử lý vi phạm");
            app.See("Chọn Phường: Phường 1");          // the ward nearest the device's position
            TakePhoto("camera.png");
            app.Phone.Tap("GỬI TIN");
            app.See("Vui lòng nhập số nhà hoặc địa điểm vi phạm");      // refused: no address
            app.Phone.Tap("Đóng");
            app.Phone.Type("Số nhà hoặc mô tả địa điểm (bắt buộc)", "15");
            app.Phone.Pick("Chọn Đường", "Nguyễn Huệ");
            app.Phone.Tap("GỬI TIN");
            app.See("Vui lòng chọn hành vi vi phạm");                    // refused: no type
            app.Phone.Tap("Đóng");
            app.Phone.Tap("Hư hỏng mặt đường");             // an infrastructure type (LoaiPADT 4)
            app.Phone.Type("Nội dung báo cáo", "Mặt đường sụt lún trước số 15");
            app.Phone.Tap("GỬI TIN");
            app.See("Gửi phản ánh thành công");
            app.See("(snackbar: Thông báo: Có 1 phản ánh từ người dân)");       // pushed as PAHT to ward 1's unit, phuong1's
            Assert.Contains(app.Server.Log.Lines, l => l.Contains("report push to user 4: Thông báo / PAHT"));

            JObject row;
            lock (app.Server.Store.Sync)
                row = app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Mặt đường sụt lún trước số 15");
            Assert.NotNull(row);
            Assert.Equal("1", row.Str("PhuongID"));
            Assert.Equal("2", row.Str("DuongID"));
            Assert.Equal("4", row.Str("LoaiViPhamID"));
            Assert.Equal("4", row.Str("LoaiPADT"));                      // filed under its type's category, not the form's "1"
            Assert.StartsWith("10.66", row.Str("GPS_lat"));
            lock (app.Server.Store.Sync)
                Assert.NotNull(app.Server.Store.Find("uploads", u => "/" + u.Str("Path") == row.Str("URL1")));
        }

        [Fact]
        public void ReportAViolationWithAVideoUploadsItFirst()
        {
            SamplePhoto();
            File.WriteAllBytes(Path.Combine(Environment.GetEnvironmentVariable("APPDASHBOARD_SAMPLES"), "hien-truong.mp4"), new byte[] { 0, 0, 0, 0x18, 0x66, 0x74, 0x79, 0x70 });
            app.LogIn("chuyenvien", "0901000003");
            Open("Phản ánh và xử lý vi phạm");
            app.See("Chọn Phường: Phường 1");
            var uploads = Uploads("receiTypeFileFromApp");
            app.Phone.Tap("camera.png");
            app.See("Quay phim");
            app.Phone.Tap("Quay phim");
            app.Phone.Type("Số nhà hoặc mô tả địa điểm (bắt buộc)", "17");
            app.Phone.Pick("Chọn Đường", "Nguyễn Huệ");
            app.Phone.Tap("Lấn chiếm vỉa hè");
            app.Phone.Type("Nội dung báo cáo", "Quay phim xe chiếm lòng đường");
            Until(() => Uploads("receiTypeFileFromApp") > uploads);
            app.Phone.Settle();
            app.Phone.Tap("GỬI TIN");
            app.See("Gửi phản ánh thành công");
            JObject row;
            lock (app.Server.Store.Sync)
                row = app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Quay phim xe chiếm lòng đường");
            Assert.EndsWith(".mp4", row.Str("URL1"));
            lock (app.Server.Store.Sync)
                Assert.NotNull(app.Server.Store.Find("uploads", u => u.Str("Path") == row.Str("URL1")));
        }

        [Fact]
        public void ReportWithoutPhotoOrVideoIsRefused()
        {
            app.LogIn("chuyenvien", "0901000003");
            Open("Phản ánh và xử lý vi phạm");
            app.See("Chọn Phường: Phường 1");
            app.Phone.Type("Số nhà hoặc mô tả địa điểm (bắt buộc)", "16");
            app.Phone.Type("Nội dung báo cáo", "Không có hình");
            app.Phone.Tap("GỬI TIN");
            app.See("Vui lòng thực hiện ít nhất 1 hình hoặc video");
            app.Phone.Tap("Đóng");
            lock (app.Server.Store.Sync)
                Assert.Null(app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Không có hình"));
        }

        const string XuLy = "\uF2BD", Chat = "\uF2B6", ChiTiet = "\uF378";   // the row's icon buttons

        [Fact]
        public void MySentReportsListTheReportAndOpenItsDetailAndWorkGroupChat()
        {
            SamplePhoto();
            app.LogIn("chuyenvien", "0901000003");
            // Each of the others differs from "88" in the filters applied before it was hidden by one only.
            SendReport("85", "Phường 1", "Nguyễn Huệ", "Lấn chiếm vỉa hè", "Phản ánh khác");
            SendReport("86", "Phường 2", "Hai Bà Trưng", "Quảng cáo sai quy định", "Phản ánh khác");
            SendReport("87", "Phường 1", "Lê Lợi", "Quảng cáo sai quy định", "Phản ánh khác");
            SendReport("88", "Phường 1", "Nguyễn Huệ", "Quảng cáo sai quy định", "Biển quảng cáo dựng giữa lối đi");
            long id;
            lock (app.Server.Store.Sync)
                id = app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Biển quảng cáo dựng giữa lối đi").Long("ViPhamID");
            Open("Xem nội dung đã gửi");
            app.See("85, Nguyễn Huệ, Phường 1");
            app.Phone.Tap("Trật tự đô thị");
            app.See("Quảng cáo sai quy định");
            app.Phone.Tap("Quảng cáo sai quy định");                   // type filter
            Lists("88, Nguyễn Huệ, Phường 1", "85, Nguyễn Huệ, Phường 1");
            app.Phone.Toggle("TÌM KIẾM NÂNG CAO");
            PickWhenLoaded("Chọn Phường", "Phường 1");                   // ward filter
            Lists("88, Nguyễn Huệ, Phường 1", "86, Hai Bà Trưng, Phường 2");
            PickWhenLoaded("Chọn Đường", "Nguyễn Huệ");                  // street filter
            Lists("88, Nguyễn Huệ, Phường 1", "87, Lê Lợi, Phường 1");
            app.Phone.Tap(ChiTiet);
            app.See("Biển quảng cáo dựng giữa lối đi");
            app.Phone.Back();
            app.See("88, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(Chat);
            app.See("Nhập tin nhắn...");
            lock (app.Server.Store.Sync)
                Assert.NotNull(app.Server.Store.Find("chatgroups", g => g.Str("groupCode") == "5" && g.Long("ID") == id));
        }

        [Fact]
        public void HandlingListMarksAReportAsSpam()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("99", "Rác thải đổ trộm ven kênh");
            Open("Xử lý");
            app.See("99, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Tin rác");
            app.Phone.Tap("Tin rác");
            app.See("Bạn có muốn đưa tin này vào mục Tin Rác ?");
            app.Phone.Tap("Có");
            app.See("Gửi thành công");
            Assert.Equal(9, Row(id).Long("TinhTrangID"));
        }

        /// <summary>A small photo in a sample folder of its own, which the camera stand-in hands out.</summary>
        static void SamplePhoto()
        {
            var samples = Path.Combine(Path.GetTempPath(), "vptt-samples-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(samples);
            File.WriteAllBytes(Path.Combine(samples, "hien-truong.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 });
            Environment.SetEnvironmentVariable("APPDASHBOARD_SAMPLES", samples);
        }

        /// <summary>Takes a photo with the camera button, and waits until it is uploaded.</summary>
        void TakePhoto(string button)
        {
            var uploads = Uploads();
            app.Phone.Tap(button);
            app.See("Chụp hình");
            app.Phone.Tap("Chụp hình");
            Until(() => Uploads() > uploads);
            app.Phone.Settle();
        }

        int Uploads(string endpoint = "upload.ashx") => app.Server.Log.Lines.Count(l => l.Contains(endpoint));

        [Fact]
        public void HandlingListRecordsAViolationWithANumberAndAPhoto()
        {
            SamplePhoto();
            app.LogIn("chutich", "0901000001");
            var id = Report("55", "Lấn chiếm lòng đường bán hàng");
            Open("Xử lý");
            app.See("55, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Lập biên bản");
            app.Phone.Tap("Lập biên bản");
            app.See("Lấn chiếm lòng đường bán hàng");
            app.Phone.Tap("Gửi Tin");
            app.See("Chưa lấy số biên bản");         // refused: no record number yet
            app.Phone.Tap("Đóng");
            app.Phone.Tap("Lấy số tự động");
            app.See("Hủy biên bản");
            app.Phone.Tap("Hủy biên bản");                              // cancel the number taken
            app.Phone.Type("Lý do hủy", "Lấy nhầm số");
            app.Phone.Tap("Đồng ý");
            Until(() => { lock (app.Server.Store.Sync) return app.Server.Store.Find("vp_sobienban", s => s.Str("ViPhamID") == id.ToString() && s.Str("LyDoHuy") == "Lấy nhầm số") != null; });
            Until(() => !app.Phone.Show().Contains("Hủy biên bản"));
            app.Phone.Tap("Lấy số tự động");
            app.See("Hủy biên bản");
            app.Phone.Type("Nội dung xử lý", "Lập biên bản lấn chiếm");
            app.Phone.Type("Nhập tên chủ vi phạm", "Hộ kinh doanh số 55");
            TakePhoto("\uE412");
            app.Phone.Tap("Gửi Tin");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            var row = Row(id);
            Assert.Equal(2, row.Long("TinhTrangID"));
            Assert.False(string.IsNullOrEmpty(row.Str("SoBB")));
        }

        [Fact]
        public void HandlingListHandlesAReportOnSiteWithAPhoto()
        {
            SamplePhoto();
            app.LogIn("chutich", "0901000001");
            var id = Report("11", "Hàng rong trước cổng trường");
            Open("Xử lý");
            app.See("11, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Xử lý tại chỗ");
            app.Phone.Tap("Xử lý tại chỗ");
            app.See("Lưu ý: Áp dụng những trường hợp xử lý tại chỗ");
            app.Phone.Type("Nội dung báo cáo", "Nhắc nhở, đã dọn");
            app.Phone.Tap("Gửi");
            app.See("Chưa chụp hình");                 // refused: no photo yet
            app.Phone.Tap("Đóng");
            TakePhoto("\uE412");
            app.Phone.Tap("Gửi");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            var row = Row(id);
            Assert.Equal(5, row.Long("TinhTrangID"));
            Assert.Equal("Nhắc nhở, đã dọn", row.Str("NoiDungBaoCaoSauXL"));
            Assert.False(string.IsNullOrEmpty(row.Str("URLBaoCaoSauXL")));
        }

        [Fact]
        public void HandlingListDueDateTabsSplitReportsInTimeFromOverdueOnes()
        {
            app.LogIn("chutich", "0901000001");
            int inTime, overdue;
            string late;                                     // the newest of the shipped reports past their due date
            lock (app.Server.Store.Sync)
            {
                var open = app.Server.Store.Rows("vipham", v => (v.Long("TinhTrangID") == 1 || v.Long("TinhTrangID") == 7) && !v.Is("IsDelete", "true"));
                var lateOnes = open.Where(v => (DateTime)v["HanXuLy"] < DateTime.Now).OrderByDescending(v => (DateTime)v["ThoiGianPhanAnh"]).ToList();
                overdue = lateOnes.Count;
                inTime = open.Count - overdue;
                late = lateOnes[0].Str("ViTri");
            }
            Open("Xử lý");
            app.See("20, Nguyễn Huệ, Phường 1");
            app.Phone.Toggle("TÌM KIẾM NÂNG CAO");
            app.See("Chưa xử lý\n" + inTime + "\n" + overdue + "\n");    // the tabs' counts
            app.Phone.Tap(overdue.ToString());
            Lists(late, "20, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(inTime.ToString());
            Lists("20, Nguyễn Huệ, Phường 1", late);
        }

        [Fact]
        public void HandlingListRepliesToAReport()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("12", "Tiếng ồn karaoke ban đêm");
            Open("Xử lý");
            app.See("12, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Phản hồi");
            app.Phone.Tap("Phản hồi");
            app.See("Lưu ý: Phản hồi cho người gửi trường hợp chưa xử lý ngay được");
            app.Phone.Type("Nội dung phản hồi", "Đã ghi nhận, sẽ kiểm tra");
            app.Phone.Tap("Gửi");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            var row = Row(id);
            Assert.Equal(6, row.Long("TinhTrangID"));
            Assert.Equal("Đã ghi nhận, sẽ kiểm tra", row.Str("NoiDungPhanHoi"));
        }

        [Fact]
        public void HandlingListTransfersAReportToAWard()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("13", "Cây xanh ngã đổ chắn đường");
            Open("Xử lý");
            app.See("13, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Chuyển");
            app.Phone.Tap("Chuyển");
            app.See("Lưu ý: Những vi phạm không thuộc thẩm quyền xử lý");
            app.Phone.Type("Nội dung chuyển", "Chuyển phường xử lý");
            app.Phone.Tap("Gửi");
            app.See("Chưa chọn đơn vị chuyển");        // refused: no unit chosen
            app.Phone.Tap("Đóng");
            PickWhenLoaded("Chọn Phường - Phòng", "Ủy ban nhân dân Phường 2");
            app.Phone.Tap("Gửi");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            var row = Row(id);
            Assert.Equal(7, row.Long("TinhTrangID"));
            Assert.Equal(3, row.Long("DonViXuLyID"));
        }

        [Fact]
        public void PenaltyDecisionsListTransfersAReport()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("45", "Biên bản chuyển quận quyết định");
            Record(id);
            Open("Quyết định xử phạt");
            app.See("45, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Chuyển");
            app.Phone.Tap("Chuyển");
            app.See("Lưu ý: Những vi phạm không thuộc thẩm quyền xử lý");
            PickWhenLoaded("Chọn Phường - Phòng", "Ủy ban nhân dân Phường 2");
            app.Phone.Type("Nội dung chuyển", "Vượt thẩm quyền phường");
            app.Phone.Tap("Gửi");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            var row = Row(id);
            Assert.Equal(2, row.Long("TinhTrangID"));          // still waiting for a decision, now at ward 2
            Assert.Equal(3, row.Long("DonViXuLyID"));
        }

        [Fact]
        public void FollowUpListReportsOnADecidedReport()
        {
            SamplePhoto();
            app.LogIn("chutich", "0901000001");
            var id = Report("46", "Đã có quyết định, chờ kiểm tra khắc phục");
            Record(id);
            Step("UpdateLapQuyetDinh", id, "phuong1", ("SoQD", "3/QĐ-XPHC"), ("LoaiQuyetDinhID", "1"), ("NoiDungQuyetDinh", "Phạt tiền"), ("DonViXuLyID", "2"));
            Open("Kiểm tra khắc phục sau xử lý");
            app.See("46, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Nhập nội dung báo cáo");
            app.Phone.Type("Nhập nội dung báo cáo", "Đã khắc phục xong");
            TakePhoto("\uE412");
            app.Phone.Tap("Gửi");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            var row = Row(id);
            Assert.Equal(4, row.Long("TinhTrangID"));
            Assert.Equal("Đã khắc phục xong", row.Str("NoiDungBaoCaoSauXL"));
        }

        [Fact]
        public void PenaltyDecisionsListMakesADecisionOfTheServersTypeWithAPhoto()
        {
            SamplePhoto();
            app.LogIn("chutich", "0901000001");
            var id = Report("44", "Đã lập biên bản, chờ quyết định");
            Record(id);
            Open("Quyết định xử phạt");
            app.See("44, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Lập quyết định");
            app.Phone.Tap("Lập quyết định");
            app.See("Đã lập biên bản, chờ quyết định");
            app.Phone.Type("Số quyết định", "12/QĐ-XPHC");
            app.Phone.Pick("Chọn loại quyết định", "Quyết định xử phạt vi phạm hành chính");   // from the server's list
            app.Phone.Type("Nội dung báo cáo", "Phạt tiền 2.000.000 đồng");
            TakePhoto("\uE412");
            app.Phone.Tap("Gửi Tin");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            var row = Row(id);
            Assert.Equal(3, row.Long("TinhTrangID"));
            Assert.Equal("12/QĐ-XPHC", row.Str("SoQD"));
            Assert.Equal("1", row.Str("LoaiQuyetDinhID"));
            Assert.False(string.IsNullOrEmpty(row.Str("FileQD")));
        }

        [Fact]
        public void StatisticsCountTheStoresReportsAndDrillDownByTypeToADetail()
        {
            app.LogIn("chutich", "0901000001");
            Report("22", "Thống kê: phản ánh hôm nay");
            int month, all, ofType, ward, recorded;
            lock (app.Server.Store.Sync)
            {
                var rows = app.Server.Store.Rows("vipham", v => !v.Is("IsDelete", "true"));
                var recent = rows.Where(v => (DateTime)v["ThoiGianPhanAnh"] >= DateTime.Today.AddDays(-30)).ToList();
                month = recent.Count;
                ward = recent.Count(v => v.Str("PhuongID") == "1");
                recorded = recent.Count(v => v.Str("PhuongID") == "1" && !string.IsNullOrEmpty(v.Str("SoBB")));
                ofType = recent.Count(v => v.Str("PhuongID") == "1" && v.Str("LoaiViPhamID") == "2");
                all = rows.Count;
            }
            Open("Thống kê tình hình xử phạt");
            app.See("Nhận\n" + month + "\n");             // the last 30 days, the screen's default range
            app.See("Số lượt phản ánh: " + all + "\n");    // cumulative: every report
            PickWhenLoaded("Chọn đơn vị", "Phường 1");       // by ward
            app.Phone.Tap("Báo cáo");
            app.See("Nhận\n" + ward + "\n");
            app.See("Biên bản\n" + recorded + "\n");       // by status
            app.Phone.Tap("Nhận");
            app.See("Tổng cộng");
            app.See("Quảng cáo sai quy định | " + ofType + "\n");   // by type; the count opens the list
            app.Phone.Tap(ofType.ToString());
            app.See("22, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(ChiTiet);
            app.See("Thống kê: phản ánh hôm nay");
        }

        [Fact]
        public void StatisticsOfHandlingOpenTheWebReportPage()
        {
            app.LogIn("chutich", "0901000001");
            Open("Thống kê tình hình xử lý");
            app.See("/ThongKe/ThongKeViPhamTongHop)");
        }

        [Fact]
        public void SpamListShowsSpam()
        {
            app.LogIn("chutich", "0901000001");
            Step("TinRac", Report("33", "Tin rác hôm nay"), "phuong1");
            Open("Tin rác, tin lặp");
            app.See("33, Nguyễn Huệ, Phường 1");
        }

        [Fact]
        public void LookUpPagesAndOpensTheDetailWhoseFollowListsTheReportAmongTheUsersFollowsOnly()
        {
            app.LogIn("chutich", "0901000001");
            Report("49", "Phản ánh không quan tâm");
            var id = Report("66", "Lề đường bị đào bới không hoàn trả");
            Open("Tra cứu");
            // Entry loads page 1 twice (README): once both have come, a category chosen and cleared loads it once, and a scroll the next page.
            Until(() => app.Phone.Show().Split("66, Nguyễn Huệ, Phường 1").Length == 3);
            app.Phone.Tap("Trật tự đô thị");
            Lists("66, Nguyễn Huệ, Phường 1", "30, Hai Bà Trưng");
            app.Phone.Tap("Trật tự đô thị");
            Lists("30, Hai Bà Trưng", "66, Hai Bà Trưng");
            app.Phone.Scroll();
            app.See("66, Hai Bà Trưng, Phường 2");
            app.Phone.Tap(ChiTiet);
            app.See("Lề đường bị đào bới không hoàn trả");
            var userId = AppDashBoard.App._appSetting.UserID;
            int Follows() { lock (app.Server.Store.Sync) return app.Server.Store.Rows("vp_quantam", q => q.Long("ViPhamId") == id && q.Long("UserId") == userId).Count; }
            app.Phone.Tap("Quan tâm");
            Until(() => Follows() == 1);
            Open("Danh sách vi phạm quan tâm");
            var screen = app.See("66, Nguyễn Huệ, Phường 1");
            Assert.DoesNotContain("49, Nguyễn Huệ, Phường 1", screen);
            app.Phone.Tap(ChiTiet);
            app.See("Lề đường bị đào bới không hoàn trả");
            app.Phone.Settle();
            app.Phone.Tap("Quan tâm");
            Until(() => Follows() == 0);
        }

        [Fact]
        public void HandlingListDeletesAReHandledReport()
        {
            app.LogIn("chutich", "0901000001");
            const long id = 16;                        // the sample report sent back for handling again
            Open("Xử lý");
            app.See("57, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Xóa");                            // shown for a report sent back for handling again
            app.Phone.Tap("Xóa");
            app.See("Bạn có muốn xóa tin này không ?");
            app.Phone.Tap("Có");
            Until(() => Row(id).Is("IsDelete", "true"));
            Until(() => !app.Phone.Show().Contains("57, Nguyễn Huệ, Phường 1"));
        }

        /// <summary>A citizen's complaint about how the report was handled, as the citizens' app sends it.</summary>
        static void Complaint(long id, string text) =>
            Post("PhanAnhIns", new() { ["ViPhamID"] = id.ToString(), ["TenNguoiPhanAnh"] = "Người dân", ["ThongTinLienLac"] = "0900000000", ["NoiDung"] = text, ["IsTraLoiPhanAnh"] = "false" });

        [Fact]
        public void ComplaintsAfterHandlingSplitByDeadlineAndOpenTheDetailWhereTheReplyIsStored()
        {
            app.LogIn("chutich", "0901000001");
            Open("Tin phản ánh sau xử lý");
            // The shipped complaint is about report 5, past its deadline: it shows under "Quá hạn", not under "Còn hạn".
            app.See("50, Nguyễn Huệ, Phường 1");
            app.Phone.Toggle("TÌM KIẾM NÂNG CAO");
            app.Phone.Tap("Còn hạn");
            Until(() => !app.Phone.Show().Contains("50, Nguyễn Huệ, Phường 1"));
            app.Phone.Tap("Quá hạn");
            app.See("50, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(ChiTiet);
            app.See("Ổ gà lớn giữa đường");
            app.See("Đã xử lý nhưng ổ gà vẫn còn");
            app.Phone.Type("Nội dung phản ánh", "Phường sẽ kiểm tra lại");
            app.Phone.Tap("Gửi tin");
            app.See("Đã gửi phản ánh");             // the reply list is styled again without failing
            Until(() => { lock (app.Server.Store.Sync) return app.Server.Store.Find("vp_phananh", p => p.Long("ViPhamId") == 5 && p.Str("NoiDung") == "Phường sẽ kiểm tra lại") != null; });
        }

        [Fact]
        public void ACitizensComplaintIsPushedAsPASXLToTheUnitAndTheReplyIsStored()
        {
            // Report 5 was handled by ward 1's unit, whose user is phuong1.
            app.LogIn("phuong1", "0901000004");
            Complaint(5, "Chưa hài lòng với kết quả");
            app.See("(snackbar: Thông báo: Có 1 phản ánh từ người dân)");
            app.Phone.Tap("Thông báo: Có 1 phản ánh từ người dân");
            app.See("Chưa hài lòng với kết quả");
            app.Phone.Tap("Gửi tin");
            app.See("Vui lòng nhập nội dung.");          // refused: no text
            app.Phone.Type("Nội dung phản ánh", "Đã cử cán bộ kiểm tra lại");
            app.Phone.Tap("Gửi tin");
            app.See("Nội dung phản ánh: }");             // sent: the field is cleared and the exchange reloaded
            app.See("Đã cử cán bộ kiểm tra lại\nTin gửi lúc");
            lock (app.Server.Store.Sync)
                Assert.NotNull(app.Server.Store.Find("vp_phananh", p => p.Long("ViPhamId") == 5 && p.Str("NoiDung") == "Đã cử cán bộ kiểm tra lại" && p.Str("NguoiPhanHoi") == "phuong1"));
        }

        [Fact]
        public void ACitizensReportIsPushedAsPADTToTheWardsUnitAndOpensItsDetailFromTheSnackbar()
        {
            app.LogIn("phuong1", "0901000004");
            // A citizen's app sends a report in ward 1, which unit 2 (phuong1's) handles.
            Post("PhanAnhTrucTuyenIns", new() { ["PhuongID"] = "1", ["DuongID"] = "2", ["SoNha"] = "77", ["LoaiViPhamID"] = "1", ["NoiDungPhanAnh"] = "Xe máy đậu trên vỉa hè trước chợ", ["NguoiPhanAnh"] = "Người dân" });
            app.See("(snackbar: Thông báo: Có 1 phản ánh từ người dân)");
            app.Phone.Tap("Thông báo: Có 1 phản ánh từ người dân");
            var screen = app.See("Xe máy đậu trên vỉa hè trước chợ");
            // Not an "other" behaviour: only the grid that records a violation shows.
            Assert.Contains("[Lập biên bản]", screen);
            Assert.Single(screen.Split('\n'), l => l.Trim() == "[Tin rác]");
            app.Phone.Tap("Tin rác");                  // the route opens the detail in handling mode
            app.See("Bạn có muốn đưa tin này vào mục Tin Rác ?");
            app.Phone.Tap("Có");
            Until(() => { lock (app.Server.Store.Sync) return app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Xe máy đậu trên vỉa hè trước chợ").Long("TinhTrangID") == 9; });
        }
    }
}
