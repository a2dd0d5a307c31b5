/*
 * End-to-end tests of the violation-handling menus, run through the device screen and checked
 * against the server's store and log. Static helpers post forms straight to the service, as other
 * users' apps would, to create reports and move them through handling steps. Instance helpers
 * drive the screen and read rows back. The tests then assert stored fields, chiefly the
 * TinhTrangID status that each handling action sets. All tests share the one TheApp instance,
 * reset per test. Counts of server log lines serve as before-and-after marks for uploads and
 * pushes.
 */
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
    /// <summary>Urban-order violation handling, "Xử lý phản ánh", through the device screen.</summary>
    [Collection("app")]
    public class ViolationsTests
    {
        /// <summary>
        /// Shared device, server and store for the whole collection; tests in the "app" collection
        /// do not run in parallel, so they cannot disturb each other's state.
        /// </summary>
        readonly TheApp app;
        /// <summary>
        /// xUnit builds a new instance for each test, so this Reset runs before every test and each
        /// one starts from the shipped data.
        /// </summary>
        public ViolationsTests(TheApp app) { this.app = app; app.Reset(); }

        /// <summary>Posts a form to the violation service, as another phone's app does; the answer.</summary>
        static string Post(string endpoint, System.Collections.Generic.Dictionary<string, string> form)
        {
            // A fresh client for each call, disposed when the method returns.
            using var http = new System.Net.Http.HttpClient();
            // Blocks on .Result, so each post has finished before the test goes on to the screen.
            var reply = http.PostAsync("http://portal.example/App.Portal/ServiceAPI/api/" + endpoint, new System.Net.Http.FormUrlEncodedContent(form)).Result;
            // EnsureSuccessStatusCode throws on a non-success status, so a refused post fails the
            // test at once instead of returning an error body.
            return reply.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
        }

        /// <summary>A citizen's app reports an advertisement at PLACE Nguyễn Huệ, ward 1 (unit 2 handles it): the newest report, first in every list; its id.</summary>
        static long Report(string place, string text) =>
            (long)JObject.Parse(Post("PhanAnhTrucTuyenIns", new() { ["PhuongID"] = "1", ["DuongID"] = "2", ["SoNha"] = place, ["LoaiViPhamID"] = "2", ["NoiDungPhanAnh"] = text, ["NguoiPhanAnh"] = "Người dân" }))["ID"];

        /// <summary>An officer handles the report on her phone: her app posts the step.</summary>
        static void Step(string endpoint, long id, string userName, params (string Key, string Value)[] fields)
        {
            // Built from the extra fields first; ToDictionary throws if two fields share a key.
            var form = fields.ToDictionary(f => f.Key, f => f.Value);
            // Set after the extra fields, so these three keys always carry the id and user given,
            // whatever the fields held; the user name also serves as the full name.
            form["ViPhamID"] = id.ToString(); form["UserName"] = userName; form["FullName"] = userName;
            // The answer is discarded; only a failing status, which Post turns into an exception,
            // is noticed.
            Post(endpoint, form);
        }

        /// <summary>Ward 1's officer records the report (status 2, waiting for a decision).</summary>
        static void Record(long id) => Step("ViPhamUpd", id, "phuong1", ("SoBB", "9/BB-" + DateTime.Now.Year), ("NoiDungXuLy", "Lập biên bản"), ("DonViXuLyID", "2"));

        /// <summary>Sends a report from this phone's form, with a photo.</summary>
        void SendReport(string place, string ward, string street, string type, string text)
        {
            // The ward is checked before anything is typed, because the form fills it from the
            // device's position and later picks would be overwritten if it loaded afterwards.
            app.OpenMenu("Xử lý phản ánh", "Phản ánh và xử lý vi phạm");
            // Waiting for this text is what tells the helper the form has loaded.
            app.See("Chọn Phường: Phường 1");
            // The photo goes first; TakePhoto waits for its upload, so the later fields are typed
            // on a settled screen.
            TakePhoto("camera.png");
            app.Phone.Type("Số nhà hoặc mô tả địa điểm (bắt buộc)", place);
            // Ward before street: the street picker works from the chosen ward, and PickWhenLoaded
            // waits for each list to load.
            app.PickWhenLoaded("Chọn Phường", ward);
            app.PickWhenLoaded("Chọn Đường", street);
            app.Phone.Tap(type);
            app.Phone.Type("Nội dung báo cáo", text);
            app.Phone.Tap("GỬI TIN");
            // Success must be seen and the dialog closed, so a following SendReport or OpenMenu
            // starts from a clear screen.
            app.See("Gửi phản ánh thành công");
            app.Phone.Tap("Đóng");
        }

        /// <summary>
        /// Reads the stored report by its id from the server's store; the tests call it again after
        /// each action to see the current state, not a stale copy.
        /// </summary>
        JObject Row(long id) => app.Server.Store.Find("vipham", v => v.Long("ViPhamID") == id);

        /// <summary>Waits until the list shows the one place and not the other.</summary>
        void Lists(string shown, string hidden) =>
            app.Until(() => { var screen = app.Phone.Show(); return screen.Contains(shown) && !screen.Contains(hidden); }, "\"" + shown + "\" listed without \"" + hidden + "\"");

        /// <summary>
        /// Checks the form's two refusals in order, the multi-type join, the category and the push
        /// that a stored report triggers.
        /// </summary>
        [Fact]
        public void ReportAViolationWithAPhotoAtTheDevicesPositionIsStored()
        {
            // phuong1 is ward 1's unit user, so the push the new report sends reaches this phone.
            app.LogIn("phuong1", "0901000004");
            app.OpenMenu("Xử lý phản ánh", "Phản ánh và xử lý vi phạm");
            app.See("Chọn Phường: Phường 1");          // the ward nearest the device's position
            TakePhoto("camera.png");
            // Sending with only a photo: the address is checked first.
            app.Phone.Tap("GỬI TIN");
            app.See("Vui lòng nhập số nhà hoặc địa điểm vi phạm");      // refused: no address
            app.Phone.Tap("Đóng");
            app.Phone.Type("Số nhà hoặc mô tả địa điểm (bắt buộc)", "15");
            // A street chosen but no behaviour type yet, so the next refusal is about the type.
            app.Phone.Pick("Chọn Đường", "Nguyễn Huệ");
            app.Phone.Tap("GỬI TIN");
            app.See("Vui lòng chọn hành vi vi phạm");                    // refused: no type
            app.Phone.Tap("Đóng");
            app.Phone.Tap("Hư hỏng mặt đường");             // an infrastructure type (LoaiPADT 4)
            // A second type; the stored names are joined with a comma in tap order, which is what
            // the assertion below expects.
            app.Phone.Tap("Đổ rác không đúng nơi quy định");
            app.Phone.Type("Nội dung báo cáo", "Mặt đường sụt lún trước số 15");
            // Log lines before sending; Skip(mark) below looks only at what the send added, so
            // earlier pushes cannot satisfy the check.
            var mark = app.Server.Log.Lines.Count;
            app.Phone.Tap("GỬI TIN");
            app.See("Gửi phản ánh thành công");
            app.See("(snackbar: Thông báo: Có 1 phản ánh từ người dân)");       // pushed as PAHT to ward 1's unit, phuong1's
            // User 4 is the one the push goes to; the comment above ties that unit to phuong1.
            Assert.Contains(app.Server.Log.Lines.Skip(mark), l => l.Contains("report push to user 4: Thông báo / PAHT"));

            var row = app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Mặt đường sụt lún trước số 15");
            Assert.NotNull(row);
            Assert.Equal("1", row.Str("PhuongID"));
            Assert.Equal("2", row.Str("DuongID"));
            // Tap order kept: "Hư hỏng mặt đường" first, then "Đổ rác không đúng nơi quy định".
            Assert.Equal("Hư hỏng mặt đường,Đổ rác không đúng nơi quy định", row.Str("TenLoaiViPham"));
            Assert.Equal("4", row.Str("LoaiPADT"));                      // filed under its first type's category, not the form's "1"
            // Only the prefix is compared, so the digits past it may vary with the device's
            // position.
            Assert.StartsWith("10.66", row.Str("GPS_lat"));
            // The stored URL1 carries a leading slash that the upload row's Path does not, hence
            // the "/" prefix.
            Assert.NotNull(app.Server.Store.Find("uploads", u => "/" + u.Str("Path") == row.Str("URL1")));
        }

        /// <summary>
        /// The video goes to its own endpoint, counted separately from photos; the report is sent
        /// only after that upload is seen.
        /// </summary>
        [Fact]
        public void ReportAViolationWithAVideoUploadsItFirst()
        {
            app.LogIn("chuyenvien", "0901000003");
            app.OpenMenu("Xử lý phản ánh", "Phản ánh và xử lý vi phạm");
            app.See("Chọn Phường: Phường 1");
            // Count before tapping, so the wait below asks for a new upload, not any earlier one.
            var uploads = Uploads("receiTypeFileFromApp");
            app.Phone.Tap("camera.png");
            app.See("Quay phim");
            app.Phone.Tap("Quay phim");
            app.Phone.Type("Số nhà hoặc mô tả địa điểm (bắt buộc)", "17");
            app.Phone.Pick("Chọn Đường", "Nguyễn Huệ");
            app.Phone.Tap("Hư hỏng mặt đường");
            app.Phone.Type("Nội dung báo cáo", "Quay phim xe chiếm lòng đường");
            // The send must come after the upload, or the row would have no video URL to store.
            app.Until(() => Uploads("receiTypeFileFromApp") > uploads, "the video was not uploaded");
            // Settle lets the screen finish updating after the upload before the send button is
            // tapped.
            app.Phone.Settle();
            app.Phone.Tap("GỬI TIN");
            app.See("Gửi phản ánh thành công");
            var row = app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Quay phim xe chiếm lòng đường");
            // The video's file name is stored as the report's first media URL; here it matches
            // Path with no slash added.
            Assert.EndsWith(".mp4", row.Str("URL1"));
            Assert.NotNull(app.Server.Store.Find("uploads", u => u.Str("Path") == row.Str("URL1")));
        }

        /// <summary>
        /// No media at all: the refusal is shown, and no row with this content may reach the store.
        /// </summary>
        [Fact]
        public void ReportWithoutPhotoOrVideoIsRefused()
        {
            app.LogIn("chuyenvien", "0901000003");
            app.OpenMenu("Xử lý phản ánh", "Phản ánh và xử lý vi phạm");
            app.See("Chọn Phường: Phường 1");
            app.Phone.Type("Số nhà hoặc mô tả địa điểm (bắt buộc)", "16");
            app.Phone.Type("Nội dung báo cáo", "Không có hình");
            app.Phone.Tap("GỬI TIN");
            app.See("Vui lòng thực hiện ít nhất 1 hình hoặc video");
            app.Phone.Tap("Đóng");
            Assert.Null(app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Không có hình"));
        }

        /// <summary>
        /// Glyph text of the three icon buttons on a list row; tapping by text finds them. XuLy
        /// opens the handling actions, Chat the work-group chat, ChiTiet the detail.
        /// </summary>
        const string XuLy = "\uF2BD", Chat = "\uF2B6", ChiTiet = "\uF378";   // the row's icon buttons

        /// <summary>
        /// Each filter hides exactly one other report. 85 differs from 88 in type, 86 in ward, 87
        /// in street, so each step below can check that the right one drops out.
        /// </summary>
        [Fact]
        public void MySentReportsListTheReportAndOpenItsDetailAndWorkGroupChat()
        {
            app.LogIn("chuyenvien", "0901000003");
            // Each of the others differs from "88" in the filters applied before it was hidden by one only.
            SendReport("85", "Phường 1", "Nguyễn Huệ", "Hư hỏng mặt đường", "Phản ánh khác");
            SendReport("86", "Phường 2", "Hai Bà Trưng", "Quảng cáo sai quy định", "Phản ánh khác");
            SendReport("87", "Phường 1", "Lê Lợi", "Quảng cáo sai quy định", "Phản ánh khác");
            SendReport("88", "Phường 1", "Nguyễn Huệ", "Quảng cáo sai quy định", "Biển quảng cáo dựng giữa lối đi");
            // The id is read from the store, since reports sent from the screen return none; it
            // ties the chat group to this report.
            var id = app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Biển quảng cáo dựng giữa lối đi").Long("ViPhamID");
            app.OpenMenu("Xử lý phản ánh", "Xem nội dung đã gửi");
            app.See("85, Nguyễn Huệ, Phường 1");
            app.Phone.Tap("Trật tự đô thị");
            app.See("Quảng cáo sai quy định");
            app.Phone.Tap("Quảng cáo sai quy định");                   // type filter
            // After the type filter, 85 (an infrastructure type) must be gone while 88 stays.
            Lists("88, Nguyễn Huệ, Phường 1", "85, Nguyễn Huệ, Phường 1");
            app.Phone.Toggle("TÌM KIẾM NÂNG CAO");
            app.PickWhenLoaded("Chọn Phường", "Phường 1");                   // ward filter
            // Ward 1 chosen: 86 in ward 2 drops out.
            Lists("88, Nguyễn Huệ, Phường 1", "86, Hai Bà Trưng, Phường 2");
            app.PickWhenLoaded("Chọn Đường", "Nguyễn Huệ");                  // street filter
            // Street chosen: 87 on Lê Lợi drops out, leaving 88 alone.
            Lists("88, Nguyễn Huệ, Phường 1", "87, Lê Lợi, Phường 1");
            app.Phone.Tap(ChiTiet);
            app.See("Biển quảng cáo dựng giữa lối đi");
            // Back from the detail must return to the filtered list, not reload it unfiltered.
            app.Phone.Back();
            app.See("88, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(Chat);
            app.See("Nhập tin nhắn...");
            // Opening the chat creates a group row whose ID is the report id, under groupCode "5".
            Assert.NotNull(app.Server.Store.Find("chatgroups", g => g.Str("groupCode") == "5" && g.Long("ID") == id));
        }

        /// <summary>
        /// Changing the ward must clear a street picked for the old one. With the street left in
        /// place, 86 on Hai Bà Trưng in ward 2 would stay hidden.
        /// </summary>
        [Fact]
        public void MySentReportsDropTheStreetOfTheWardLeft()
        {
            app.LogIn("chuyenvien", "0901000003");
            SendReport("85", "Phường 1", "Nguyễn Huệ", "Hư hỏng mặt đường", "Phản ánh khác");
            SendReport("86", "Phường 2", "Hai Bà Trưng", "Quảng cáo sai quy định", "Phản ánh khác");
            app.OpenMenu("Xử lý phản ánh", "Xem nội dung đã gửi");
            app.See("86, Hai Bà Trưng, Phường 2");
            app.Phone.Toggle("TÌM KIẾM NÂNG CAO");
            app.PickWhenLoaded("Chọn Phường", "Phường 1");
            app.PickWhenLoaded("Chọn Đường", "Nguyễn Huệ");
            Lists("85, Nguyễn Huệ, Phường 1", "86, Hai Bà Trưng, Phường 2");
            // Ward 2 now, and Nguyễn Huệ no longer applies, so 86 shows and 85 in ward 1 is
            // hidden.
            app.PickWhenLoaded("Chọn Phường", "Phường 2");                   // ward 1's street no longer filters
            Lists("86, Hai Bà Trưng, Phường 2", "85, Nguyễn Huệ, Phường 1");
        }

        /// <summary>
        /// Spam mark from the handling list; the tests expect status 9 for it.
        /// </summary>
        [Fact]
        public void HandlingListMarksAReportAsSpam()
        {
            app.LogIn("chutich", "0901000001");
            // Created through the service, not the screen, so it is the newest report and heads
            // the list.
            var id = Report("99", "Rác thải đổ trộm ven kênh");
            app.OpenMenu("Xử lý phản ánh", "Xử lý");
            app.See("99, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Tin rác");
            app.Phone.Tap("Tin rác");
            app.See("Bạn có muốn đưa tin này vào mục Tin Rác ?");
            app.Phone.Tap("Có");
            app.See("Gửi thành công");
            // Status 9 is what the spam mark stores; the last test waits for the same value.
            Assert.Equal(9, Row(id).Long("TinhTrangID"));
        }

        /// <summary>Takes a photo with the camera button, and waits until it is uploaded.</summary>
        void TakePhoto(string button)
        {
            // Photo uploads counted before the tap; the wait below needs the count to grow past
            // it.
            var uploads = Uploads();
            app.Phone.Tap(button);
            app.See("Chụp hình");
            app.Phone.Tap("Chụp hình");
            // Until polls the predicate and fails the test with the message if it never holds.
            app.Until(() => Uploads() > uploads, "the photo was not uploaded");
            app.Phone.Settle();
        }

        /// <summary>
        /// Counts every log line that mentions the endpoint; counts only grow, so callers compare
        /// before and after rather than testing a fixed number.
        /// </summary>
        int Uploads(string endpoint = "upload.ashx") => app.Server.Log.Lines.Count(l => l.Contains(endpoint));

        /// <summary>
        /// Covers the record's number rules: none yet refuses, none offline, one cancelled with a
        /// reason, then a new one, and finally status 2 with the number stored.
        /// </summary>
        [Fact]
        public void HandlingListRecordsAViolationWithANumberAndAPhoto()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("55", "Lấn chiếm lòng đường bán hàng");
            app.OpenMenu("Xử lý phản ánh", "Xử lý");
            app.See("55, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Lập biên bản");
            app.Phone.Tap("Lập biên bản");
            app.See("Lấn chiếm lòng đường bán hàng");
            // Sending before a number is taken is refused.
            app.Phone.Tap("Gửi Tin");
            app.See("Chưa lấy số biên bản");         // refused: no record number yet
            app.Phone.Tap("Đóng");
            // The tap made offline must leave no number, so the next tap online is the first to
            // take one.
            app.Offline(() => { app.Phone.Tap("Lấy số tự động"); app.Phone.Settle(); });     // no number without the network
            app.Phone.Tap("Lấy số tự động");
            app.See("Hủy biên bản");
            // Cancelling asks for a reason, which the store keeps together with the report id.
            app.Phone.Tap("Hủy biên bản");                              // cancel the number taken
            app.Phone.Type("Lý do hủy", "Lấy nhầm số");
            app.Phone.Tap("Đồng ý");
            // ViPhamID is compared as text here, as the id's string form.
            app.Until(() => app.Server.Store.Find("vp_sobienban", s => s.Str("ViPhamID") == id.ToString() && s.Str("LyDoHuy") == "Lấy nhầm số") != null, "the cancelled number was not stored");
            // The cancel button disappears once the number is dropped; a number taken after that
            // is a new one.
            app.Until(() => !app.Phone.Show().Contains("Hủy biên bản"), "the number was not cancelled");
            app.Phone.Tap("Lấy số tự động");
            app.See("Hủy biên bản");
            app.Phone.Type("Nội dung xử lý", "Lập biên bản lấn chiếm");
            app.Phone.Type("Nhập tên chủ vi phạm", "Hộ kinh doanh số 55");
            // The camera button on this screen has its own glyph, distinct from the report form's
            // "camera.png".
            TakePhoto("\uE412");
            app.Phone.Tap("Gửi Tin");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            var row = Row(id);
            // Status 2 is the recorded state, the same one the Record helper sets through the
            // service.
            Assert.Equal(2, row.Long("TinhTrangID"));
            Assert.False(string.IsNullOrEmpty(row.Str("SoBB")));
        }

        /// <summary>Files a report at PLACE on Nguyễn Huệ and opens its on-site handling with CONTENT typed.</summary>
        long OpenOnSiteHandling(string place, string text, string content)
        {
            // Logs in as chutich, files a fresh report and opens its on-site form with the content
            // typed, stopping before the send so callers can test the photo rule.
            app.LogIn("chutich", "0901000001");
            var id = Report(place, text);
            app.OpenMenu("Xử lý phản ánh", "Xử lý");
            app.See(place + ", Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Xử lý tại chỗ");
            app.Phone.Tap("Xử lý tại chỗ");
            app.See("Lưu ý: Áp dụng những trường hợp xử lý tại chỗ");
            app.Phone.Type("Nội dung báo cáo", content);
            // The id lets callers read the row back after sending.
            return id;
        }

        /// <summary>
        /// On-site handling needs a photo; with one, the tests expect status 5 and the report text
        /// and photo URL stored in the after-handling fields.
        /// </summary>
        [Fact]
        public void HandlingListHandlesAReportOnSiteWithAPhoto()
        {
            var id = OpenOnSiteHandling("11", "Hàng rong trước cổng trường", "Nhắc nhở, đã dọn");
            app.Phone.Tap("Gửi");
            // A typed content alone is refused.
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

        /// <summary>
        /// A photo taken offline shows a tile but never uploads, so it must count as no photo and
        /// the report must stay at its first status.
        /// </summary>
        [Fact]
        public void HandlingOnSiteIsRefusedWhenItsOnlyPhotoFailedToUpload()
        {
            var id = OpenOnSiteHandling("14", "Bày hàng lấn lối đi", "Nhắc nhở");
            app.Offline(() =>
            {
                app.Phone.Tap("\uE412");
                app.See("Chụp hình");
                app.Phone.Tap("Chụp hình");
                // No TakePhoto here: it would wait for an upload that cannot happen offline.
                app.Phone.Settle();
            });
            app.Phone.Tap("Gửi");
            app.See("Chưa chụp hình");                 // the tile whose upload failed is no photo
            // Status 1 is the state of a freshly filed report, unchanged because nothing was sent.
            Assert.Equal(1, Row(id).Long("TinhTrangID"));
        }

        /// <summary>
        /// Uses only the shipped reports; the two tab counts are read from the screen, then each
        /// tab is checked to hide the other's newest report.
        /// </summary>
        [Fact]
        public void HandlingListDueDateTabsSplitReportsInTimeFromOverdueOnes()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý phản ánh", "Xử lý");
            app.See("20, Nguyễn Huệ, Phường 1");
            app.Phone.Toggle("TÌM KIẾM NÂNG CAO");
            // The three lines must appear together, so both counts are checked in their tab order.
            app.See("Chưa xử lý\n4\n2\n");    // the tabs' counts: of the shipped reports to handle, 4 in time and 2 past their due date
            app.Phone.Tap("2");
            // 15 is past due and 20 in time, so each tab shows one and hides the other.
            Lists("15, Lê Lợi, Phường 1", "20, Nguyễn Huệ, Phường 1");     // the newest of those past their due date
            app.Phone.Tap("4");
            Lists("20, Nguyễn Huệ, Phường 1", "15, Lê Lợi, Phường 1");
        }

        /// <summary>
        /// A reply to the sender; the tests expect status 6 and the reply text in NoiDungPhanHoi.
        /// </summary>
        [Fact]
        public void HandlingListRepliesToAReport()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("12", "Tiếng ồn karaoke ban đêm");
            app.OpenMenu("Xử lý phản ánh", "Xử lý");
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

        /// <summary>
        /// One loop for both lists because both open the same transfer page; only the expected
        /// status differs.
        /// </summary>
        [Fact]
        public void HandlingAndPenaltyDecisionsListsTransferAReportToAWard()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("13", "Cây xanh ngã đổ chắn đường");
            var recorded = Report("45", "Biên bản chuyển quận quyết định");
            // Recorded first, so this report is listed under penalty decisions instead of
            // handling.
            Record(recorded);
            // The one transfer page from both lists: a report to handle is transferred (7), a recorded one still waits for a decision (2), now at ward 2.
            foreach (var (list, place, report, state) in new[] { ("Xử lý", "13", id, 7L), ("Quyết định xử phạt", "45", recorded, 2L) })
            {
                app.OpenMenu("Xử lý phản ánh", list);
                app.See(place + ", Nguyễn Huệ, Phường 1");
                app.Phone.Tap(XuLy);
                app.See("Chuyển");
                app.Phone.Tap("Chuyển");
                app.See("Lưu ý: Những vi phạm không thuộc thẩm quyền xử lý");
                app.Phone.Type("Nội dung chuyển", "Chuyển phường xử lý");
                app.Phone.Tap("Gửi");
                // The unit is required; the typed content alone is refused.
                app.See("Chưa chọn đơn vị chuyển");        // refused: no unit chosen
                app.Phone.Tap("Đóng");
                app.PickWhenLoaded("Chọn Phường - Phòng", "Ủy ban nhân dân Phường 2");
                app.Phone.Tap("Gửi");
                app.See("Đã gửi thông tin thành công");
                app.Phone.Tap("Đóng");
                // The handling report becomes 7 while the recorded one keeps 2, and in both cases
                // the handling unit changes.
                Assert.Equal(state, Row(report).Long("TinhTrangID"));
                // Unit 3 is the one picked here, "Ủy ban nhân dân Phường 2".
                Assert.Equal(3, Row(report).Long("DonViXuLyID"));
            }
        }

        /// <summary>
        /// The follow-up list needs a report with a decision, so record and decision are both
        /// posted through the service before the screen opens.
        /// </summary>
        [Fact]
        public void FollowUpListReportsOnADecidedReport()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("46", "Đã có quyết định, chờ kiểm tra khắc phục");
            Record(id);
            // Posts the decision as phuong1 would, with decision type 1 and unit 2, moving the
            // report into the follow-up list.
            Step("UpdateLapQuyetDinh", id, "phuong1", ("SoQD", "3/QĐ-XPHC"), ("LoaiQuyetDinhID", "1"), ("NoiDungQuyetDinh", "Phạt tiền"), ("DonViXuLyID", "2"));
            app.OpenMenu("Xử lý phản ánh", "Kiểm tra khắc phục sau xử lý");
            app.See("46, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Nhập nội dung báo cáo");
            app.Phone.Type("Nhập nội dung báo cáo", "Đã khắc phục xong");
            TakePhoto("\uE412");
            app.Phone.Tap("Gửi");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            var row = Row(id);
            // Status 4 marks the report as checked after handling.
            Assert.Equal(4, row.Long("TinhTrangID"));
            Assert.Equal("Đã khắc phục xong", row.Str("NoiDungBaoCaoSauXL"));
        }

        /// <summary>Records a report at PLACE Nguyễn Huệ, then fills its penalty decision (number SOQD, content FINE) with a photo, up to sending.</summary>
        long FillPenaltyDecision(string place, string text, string soQD, string fine)
        {
            // Service-made report, recorded at once so it appears in the penalty decisions list.
            var id = Report(place, text);
            Record(id);
            app.OpenMenu("Xử lý phản ánh", "Quyết định xử phạt");
            app.See(place + ", Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Lập quyết định");
            app.Phone.Tap("Lập quyết định");
            app.See(text);
            app.Phone.Type("Số quyết định", soQD);
            // The decision types come from the server; the one picked is stored as LoaiQuyetDinhID
            // "1".
            app.Phone.Pick("Chọn loại quyết định", "Quyết định xử phạt vi phạm hành chính");   // from the server's list
            app.Phone.Type("Nội dung báo cáo", fine);
            TakePhoto("\uE412");
            // Returns before sending, so one caller sends normally and the other first fails
            // offline.
            return id;
        }

        /// <summary>
        /// Sends the filled decision; the tests expect status 3, the decision number and type, and
        /// a file for the photo.
        /// </summary>
        [Fact]
        public void PenaltyDecisionsListMakesADecisionOfTheServersTypeWithAPhoto()
        {
            app.LogIn("chutich", "0901000001");
            var id = FillPenaltyDecision("44", "Đã lập biên bản, chờ quyết định", "12/QĐ-XPHC", "Phạt tiền 2.000.000 đồng");
            app.Phone.Tap("Gửi Tin");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            var row = Row(id);
            Assert.Equal(3, row.Long("TinhTrangID"));
            Assert.Equal("12/QĐ-XPHC", row.Str("SoQD"));
            Assert.Equal("1", row.Str("LoaiQuyetDinhID"));
            Assert.False(string.IsNullOrEmpty(row.Str("FileQD")));
        }

        /// <summary>
        /// A send that fails offline must not add the photo a second time when it is sent again.
        /// </summary>
        [Fact]
        public void PenaltyDecisionSentAgainAfterAFailureKeepsItsPhotoOnce()
        {
            app.LogIn("chutich", "0901000001");
            var id = FillPenaltyDecision("46", "Quyết định gửi lại", "13/QĐ-XPHC", "Phạt tiền 1.000.000 đồng");
            app.Offline(() =>
            {
                app.Phone.Tap("Gửi Tin");
                // The failure is shown and the form stays filled for the retry.
                app.See("Gửi thông tin không thành công");
                app.Phone.Tap("Đóng");
            });
            app.Phone.Tap("Gửi Tin");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            Assert.Single(Row(id).Str("FileQD").Split('@', StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Checks the counts against the shipped data plus one new report: 16 shipped and 1 new
        /// give the cumulative 17.
        /// </summary>
        [Fact]
        public void StatisticsCountTheStoresReportsAndDrillDownByTypeToADetail()
        {
            app.LogIn("chutich", "0901000001");
            Report("22", "Thống kê: phản ánh hôm nay");     // with the 16 shipped reports
            app.OpenMenu("Xử lý phản ánh", "Thống kê tình hình xử phạt");
            // Only the reports inside the screen's default range are counted here, so this figure
            // is below the cumulative total.
            app.See("Nhận\n10\n");             // the last 30 days, the screen's default range
            app.See("Số lượt phản ánh: 17\n");    // cumulative: every report
            app.PickWhenLoaded("Chọn đơn vị", "Phường 1");       // by ward
            app.Phone.Tap("Báo cáo");
            // Limited to ward 1 after Báo cáo: 7 received, 3 of them at the record stage.
            app.See("Nhận\n7\n");
            app.See("Biên bản\n3\n");       // by status
            app.Phone.Tap("Nhận");
            app.See("Tổng cộng");
            app.See("Quảng cáo sai quy định | 3\n");   // by type; the count opens the list
            // Tapping the count opens the reports behind it; the new one, at 22, heads that list.
            app.Phone.Tap("3");
            app.See("22, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(ChiTiet);
            app.See("Thống kê: phản ánh hôm nay");
        }

        /// <summary>
        /// This menu only shows the web report page's path on the screen; nothing is stored.
        /// </summary>
        [Fact]
        public void StatisticsOfHandlingOpenTheWebReportPage()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý phản ánh", "Thống kê tình hình xử lý");
            app.See("/ThongKe/ThongKeViPhamTongHop)");
        }

        [Fact]
        public void SpamListShowsSpam()
        {
            app.LogIn("chutich", "0901000001");
            // Marked spam through the service as phuong1, so only the list itself is driven from
            // the screen.
            Step("TinRac", Report("33", "Tin rác hôm nay"), "phuong1");
            app.OpenMenu("Xử lý phản ánh", "Tin rác, tin lặp");
            app.See("33, Nguyễn Huệ, Phường 1");
        }

        [Fact]
        public void SpamListFiltersByCategory()
        {
            app.LogIn("chutich", "0901000001");
            // Report 3 becomes spam in a different category from the shipped spam, so the category
            // filter has two rows to tell apart.
            Step("TinRac", 3, "phuong1");          // the shipped litter report (Vệ sinh môi trường); the shipped spam is an advertisement (Trật tự đô thị)
            app.OpenMenu("Xử lý phản ánh", "Tin rác, tin lặp");
            app.See("60, Hai Bà Trưng, Phường 2");
            app.Phone.Tap("Vệ sinh môi trường");
            // The Vệ sinh môi trường filter keeps 30 and hides the advertisement at 60.
            Lists("30, Hai Bà Trưng, Phường 2", "60, Hai Bà Trưng, Phường 2");
        }

        /// <summary>
        /// Checks paging, the category filter and clearing it, and following a report from its
        /// detail.
        /// </summary>
        [Fact]
        public void LookUpPagesAndOpensTheDetailWhoseFollowListsTheReportAmongTheUsersFollowsOnly()
        {
            app.LogIn("chutich", "0901000001");
            // A report that is never followed, so the follow list can be shown to leave it out.
            Report("49", "Phản ánh không quan tâm");
            var id = Report("66", "Lề đường bị đào bới không hoàn trả");
            app.OpenMenu("Xử lý phản ánh", "Tra cứu");
            // Entry shows page 1 once (README), and a scroll the next page; so does a category chosen and cleared.
            app.See("66, Nguyễn Huệ, Phường 1");
            // Waits for the first page to finish loading; scrolling earlier could fetch the same
            // page twice.
            app.WaitLoaded();
            app.Phone.Scroll();
            app.See("66, Hai Bà Trưng, Phường 2");
            // Split gives two parts only when the text occurs exactly once, so page 1 was not
            // added twice.
            Assert.Equal(2, app.Phone.Show().Split("66, Nguyễn Huệ, Phường 1").Length);
            app.Phone.Tap("Trật tự đô thị");
            // Trật tự đô thị keeps the new report and hides 30, which is outside that category.
            Lists("66, Nguyễn Huệ, Phường 1", "30, Hai Bà Trưng");
            app.Phone.Tap("Trật tự đô thị");
            // A second tap clears the category; only page 1 is shown again, so the row on page 2
            // is absent until the next scroll.
            Lists("30, Hai Bà Trưng", "66, Hai Bà Trưng");
            app.Phone.Scroll();
            app.See("66, Hai Bà Trưng, Phường 2");
            app.Phone.Tap(ChiTiet);
            app.See("Lề đường bị đào bới không hoàn trả");
            // Follow rows for this report and user 1. The count must be 1 after following and 0
            // after unfollowing, so a duplicate row would also fail.
            int Follows() => app.Server.Store.Rows("vp_quantam", q => q.Long("ViPhamId") == id && q.Long("UserId") == 1).Count;   // chutich is user 1
            app.Phone.Tap("Quan tâm");
            // The button's colour is checked with the count, so both the store and the screen show
            // the follow.
            app.Until(() => Follows() == 1 && app.Phone.Show(colours: true).Contains("Quan tâm (in Yellow)"), "the follow was not stored");
            app.OpenMenu("Xử lý phản ánh", "Danh sách vi phạm quan tâm");
            var screen = app.See("66, Nguyễn Huệ, Phường 1");
            // The list holds only reports the user follows, so 49 is absent.
            Assert.DoesNotContain("49, Nguyễn Huệ, Phường 1", screen);
            app.Phone.Tap(ChiTiet);
            app.See("Lề đường bị đào bới không hoàn trả");
            // Settles first, so the unfollow tap hits the button's final state.
            app.Phone.Settle();
            app.Phone.Tap("Quan tâm");
            app.Until(() => Follows() == 0, "the follow was not removed");
        }

        [Fact]
        public void HandlingListDeletesAReHandledReport()
        {
            app.LogIn("chutich", "0901000001");
            // Shipped report 16, listed at 57, is the one sent back for handling again; only such
            // reports offer Xóa.
            const long id = 16;                        // the sample report sent back for handling again
            app.OpenMenu("Xử lý phản ánh", "Xử lý");
            app.See("57, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Xóa");                            // shown for a report sent back for handling again
            app.Phone.Tap("Xóa");
            app.See("Bạn có muốn xóa tin này không ?");
            app.Phone.Tap("Có");
            // Deletion sets the IsDelete flag on the row, which keeps existing, so Row(id) still
            // finds it.
            app.Until(() => Row(id).Is("IsDelete", "true"), "the report was not deleted");
            app.Until(() => !app.Phone.Show().Contains("57, Nguyễn Huệ, Phường 1"), "the deleted report still listed");
        }

        /// <summary>A citizen's complaint about how the report was handled, as the citizens' app sends it.</summary>
        static void Complaint(long id, string text) =>
            Post("PhanAnhIns", new() { ["ViPhamID"] = id.ToString(), ["TenNguoiPhanAnh"] = "Người dân", ["ThongTinLienLac"] = "0900000000", ["NoiDung"] = text, ["IsTraLoiPhanAnh"] = "false" });

        /// <summary>
        /// The shipped complaint is past its deadline, so it is hidden under Còn hạn, shown under
        /// Quá hạn, and answered from its detail.
        /// </summary>
        [Fact]
        public void ComplaintsAfterHandlingSplitByDeadlineAndOpenTheDetailWhereTheReplyIsStored()
        {
            app.LogIn("chutich", "0901000001");
            // Lists citizens' complaints made after a report was handled.
            app.OpenMenu("Xử lý phản ánh", "Tin phản ánh sau xử lý");
            // The shipped complaint is about report 5, past its deadline: it shows under "Quá hạn", not under "Còn hạn".
            app.See("50, Nguyễn Huệ, Phường 1");
            app.Phone.Toggle("TÌM KIẾM NÂNG CAO");
            app.Phone.Tap("Còn hạn");
            app.Until(() => !app.Phone.Show().Contains("50, Nguyễn Huệ, Phường 1"), "the overdue complaint listed in time");
            app.Phone.Tap("Quá hạn");
            app.See("50, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(ChiTiet);
            app.See("Ổ gà lớn giữa đường");
            app.See("Đã xử lý nhưng ổ gà vẫn còn");
            app.Phone.Type("Nội dung phản ánh", "Phường sẽ kiểm tra lại");
            app.Phone.Tap("Gửi tin");
            app.See("Đã gửi phản ánh");             // the reply list is styled again without failing
            // The reply is stored against report 5 in vp_phananh.
            app.Until(() => app.Server.Store.Find("vp_phananh", p => p.Long("ViPhamId") == 5 && p.Str("NoiDung") == "Phường sẽ kiểm tra lại") != null, "the reply was not stored");
        }

        /// <summary>
        /// A complaint posted after login reaches the open phone as a snackbar; tapping it opens
        /// the exchange, where the reply is sent and stored.
        /// </summary>
        [Fact]
        public void ACitizensComplaintIsPushedAsPASXLToTheUnitAndTheReplyIsStored()
        {
            // Report 5 was handled by ward 1's unit, whose user is phuong1.
            app.LogIn("phuong1", "0901000004");
            // Posted through the citizens' service while phuong1 is logged in, so its push arrives
            // on this phone.
            Complaint(5, "Chưa hài lòng với kết quả");
            app.See("(snackbar: Thông báo: Có 1 phản ánh từ người dân)");
            app.Phone.Tap("Thông báo: Có 1 phản ánh từ người dân");
            app.See("Chưa hài lòng với kết quả");
            app.Phone.Tap("Gửi tin");
            // An empty reply is refused before anything is posted.
            app.See("Vui lòng nhập nội dung.");          // refused: no text
            app.Phone.Type("Nội dung phản ánh", "Đã cử cán bộ kiểm tra lại");
            app.Phone.Tap("Gửi tin");
            // The screen shows the cleared field as "Nội dung phản ánh: }", so the text must not
            // stay in the box after sending.
            app.See("Nội dung phản ánh: }");             // sent: the field is cleared and the exchange reloaded
            app.See("Đã cử cán bộ kiểm tra lại\nTin gửi lúc");
            // NguoiPhanHoi keeps the replying user, phuong1.
            Assert.NotNull(app.Server.Store.Find("vp_phananh", p => p.Long("ViPhamId") == 5 && p.Str("NoiDung") == "Đã cử cán bộ kiểm tra lại" && p.Str("NguoiPhanHoi") == "phuong1"));
        }

        /// <summary>
        /// A citizen's report with behaviour type 1 pushes to the ward's unit. The snackbar opens
        /// its detail, where the only actions are the recording grid and one spam button.
        /// </summary>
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
            // Exactly one "[Tin rác]" line, so no second action grid is shown.
            Assert.Single(screen.Split('\n'), l => l.Trim() == "[Tin rác]");
            app.Phone.Tap("Tin rác");                  // the route opens the detail in handling mode
            app.See("Bạn có muốn đưa tin này vào mục Tin Rác ?");
            app.Phone.Tap("Có");
            // The row is found by its text, since the inline post's id is not kept; status 9 is
            // the spam mark.
            app.Until(() => app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Xe máy đậu trên vỉa hè trước chợ").Long("TinhTrangID") == 9, "the spam mark was not stored");
        }
    }
}
