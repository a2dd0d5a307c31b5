using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>Documents and directives: lists, annotate and forward, finish, notes, directives.</summary>
    [Collection("app")]
    public class DocumentsTests
    {
        readonly TheApp app;
        public DocumentsTests(TheApp app) { this.app = app; app.Reset(); }

        /// <summary>Taps the home tab's tile "Văn bản": the second "Văn bản" on the screen, after the tab of that name.</summary>
        void DocumentsTile()
        {
            app.See("[Văn bản]");
            app.Phone.Tap("Văn bản#2");
        }

        /// <summary>The documents tab's first document (1/VBĐ, 125/UBND-VP), then its action ICON, up to the page titled TITLE.</summary>
        void PortalDocumentAction(string icon, string title)
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.Phone.Tap("Văn bản");
            app.See("Số văn bản: 1/VBĐ");
            app.Phone.Tap(icon);
            app.See(title);
        }

        /// <summary>On the forward page, picks NAME among the users as the adviser (Tham mưu/Xử lý).</summary>
        void PickAdviser(string name)
        {
            app.Phone.Tap("Tham mưu/Xử lý");
            app.See("Người dùng");
            app.Phone.Tap("Người dùng");
            app.Phone.Tap(name);
            app.Phone.Tap("Lưu");
            app.See("Tham mưu: " + name);
        }

        /// <summary>Picks the shipped sample file (stubs/samples/bao-cao.pdf), or with "Album" the album's picture, for the page's attachments and waits until the portal has taken it.</summary>
        void AttachSampleFile(string source = "Tệp tin")
        {
            int Uploads() => app.Server.Log.Lines.Count(l => l.Contains("delegate/upload ->"));
            var before = Uploads();
            app.Phone.Tap("\uE412");
            app.Phone.Tap(source);
            app.Until(() => Uploads() > before, "no upload");
            app.Phone.Settle();
        }

        /// <summary>The day n working days (Monday to Friday) after today, as the servers compute a deadline.</summary>
        static DateTime WorkingDaysFromToday(int n)
        {
            var day = DateTime.Today;
            while (n > 0)
            {
                day = day.AddDays(1);
                if (day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday) n--;
            }
            return day;
        }

        Newtonsoft.Json.Linq.JObject Step(long id) => app.Server.Store.Find("vb_quatrinh", q => (long)q["QuaTrinhID"] == id);

        /// <summary>My documents by kind (handle, coordinate) and the outgoing ones awaiting issue, from the home tab.</summary>
        [Fact]
        public void DocumentListsByKindAndOutgoingByState()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            DocumentsTile();
            app.See("88/SXD-QLN");
            var mark = app.Server.Log.Lines.Count;
            app.Phone.Tap("Phối hợp");
            app.Until(() => !app.Phone.Show().Contains("88/SXD-QLN"), "still showing 88/SXD-QLN");
            app.See("19/PQLĐT");
            app.Until(() => app.Server.Log.Lines.Skip(mark).Any(l => l.Contains("DanhSachVanBanCXL")), "the tab's list was not asked of the server");
            app.Phone.Back();
            app.Phone.Tap("Chờ phát hành: 1");
            var screen = app.See("302/UBND-VP");
            Assert.DoesNotContain("301/UBND-VP", screen);
        }

        /// <summary>The fourth tab (finished documents) is paged: its next page comes when its last row shows.</summary>
        [Fact]
        public void FinishedDocumentsArePaged()
        {
            app.LogIn("chutich", "0901000001");
            DocumentsTile();
            app.See("88/SXD-QLN");
            app.Phone.Tap("Đã xử lý");
            Assert.DoesNotContain("601/SXD-LT", app.See("611/SXD-LT"));
            app.Phone.Scroll();
            app.See("601/SXD-LT");
        }

        /// <summary>The home tab's counts of incoming documents by source unit → a unit's documents → a document: its detail, its attached file (opened) and its processing history.</summary>
        [Fact]
        public void OpenADocumentItsFileAndHistory()
        {
            app.LogIn("chutich", "0901000001");
            Assert.Contains("UBND Thành phố", app.See("Sở Xây dựng"));
            app.Phone.Tap("1"); // UBND Thành phố, within the deadline
            app.See("210/UBND-ĐT");
            app.Phone.Tap("210/UBND-ĐT");
            var screen = app.See("Trích yếu: Về việc rà soát chỉ giới xây dựng tuyến đường Lê Lợi");
            Assert.Contains("Nơi phát hành: UBND Thành phố", screen);
            app.Phone.Tap("ke-hoach.pdf");
            app.See("document QLVB_ke-hoach.pdf");
            app.Phone.Tap("Quá trình");
            app.See("Người xử lý:");
        }

        /// <summary>A processing note, then finishing the document; both reach the server and the document leaves my list.</summary>
        [Fact]
        public void NoteThenFinishADocument()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            DocumentsTile();
            app.See("210/UBND-ĐT");
            app.Phone.Tap("Nội dung xử lý");
            app.See("Cập nhật nội dung xử lý");
            app.WaitLoaded();
            app.Phone.Type("Nhập nội dung", "Đã làm việc với phường");
            app.Phone.Tap("Lưu");
            app.See("Danh sách văn bản");
            Assert.Contains(app.Server.Store.Rows("vb_noidungxuly"), n => (string)n["NoiDungXL"] == "Đã làm việc với phường" && (long)n["VanBanID"] == 1001);

            int Loads() => app.Server.Log.Lines.Count(l => l.Contains("/api/GetByQuaTrinhID/") && l.Contains("->"));
            var loads = Loads();
            app.Phone.Tap("Kết thúc");
            app.See("Kết thúc văn bản");
            // The page loads the step's earlier note into the field: type once that has come back.
            app.Until(() => Loads() > loads, "the earlier note was not loaded");
            System.Threading.Thread.Sleep(300);
            app.Phone.Settle();
            app.Phone.Type("Nhập nội dung", "Đã rà soát xong");
            app.Phone.Tap("Lưu");
            app.See("Danh sách văn bản");
            app.Until(() => (string)Step(6)["NoiDungXuLy"] == "Đã rà soát xong", "the finish was not stored");
            Assert.True((bool)Step(6)["DaXuLy"]);
        }

        /// <summary>Documents awaiting my annotation; a row's detail and its work group chat.</summary>
        [Fact]
        public void PendingAnnotations()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.Phone.Tap("Bút phê");
            var screen = app.See("210/UBND-ĐT");
            Assert.DoesNotContain("88/SXD-QLN", screen);
            app.Phone.Tap("\uE85D");
            app.See("Trích yếu: Về việc rà soát chỉ giới xây dựng tuyến đường Lê Lợi");
            app.Phone.Back();
            app.Phone.Tap("\uF2B6");
            app.See("Nhập tin nhắn...");
            Assert.Contains(app.Server.Store.Rows("chatgroups"), g => g["groupCode"].ToString() == "4" && g["ID"].ToString() == "1001");   // the document's work group
        }

        /// <summary>The home tab's directive counts by source unit → a unit's overdue directives → a directive's detail.</summary>
        [Fact]
        public void DirectivesBySourceUnitToDetail()
        {
            app.LogIn("chutich", "0901000001");
            app.See("Chỉ đạo trực tiếp: 2");
            app.Phone.Tap("Chỉ đạo trực tiếp: 2");
            app.See("UBND Thành phố");
            app.Phone.Tap("1"); // UBND Thành phố, overdue
            app.See("45/KH-UBND");
            app.Phone.Tap("\uE85D");
            var screen = app.See("Trích yếu: Kế hoạch ra quân lập lại trật tự vỉa hè");
            Assert.Contains("Số văn bản: 45/KH-UBND", screen);
        }

        /// <summary>Directives addressed to me, with their state against the deadline → a directive's detail and its processing history.</summary>
        [Fact]
        public void DirectiveDetailAndHistory()
        {
            app.LogIn("chuyenvien", "0901000003");
            app.SeeMainScreen();
            app.Phone.Tap("Chỉ đạo");
            var screen = app.See("Giao chuyên viên chủ trì thực hiện");
            Assert.Contains("Quá hạn", screen);
            Assert.Contains("Phối hợp kiểm tra hiện trường", screen);
            app.Phone.Tap("Giao chuyên viên chủ trì thực hiện");
            screen = app.See("Số văn bản: 45/KH-UBND");
            Assert.Contains("Trích yếu: Kế hoạch ra quân lập lại trật tự vỉa hè", screen);
            app.Phone.Tap("Quá trình");
            app.See("Người xử lý:");
        }

        /// <summary>A directive addressed to me → annotate it (its row's button) and forward it to a colleague.</summary>
        [Fact]
        public void AnnotateADirectiveFromMyDirectives()
        {
            app.LogIn("chuyenvien", "0901000003");
            app.SeeMainScreen();
            app.Phone.Tap("Chỉ đạo");
            app.See("Giao chuyên viên chủ trì thực hiện");
            app.Phone.Tap("\uF378");
            app.See("Chuyển văn bản");
            app.Phone.Type("Nhập nội dung", "Đề nghị phòng phối hợp");
            PickAdviser("Trần Thị Bình");
            app.Phone.Tap("Chuyển");
            app.See("Văn bản chưa được ký, có muốn tiếp tục?");
            app.Phone.Tap("Có");
            app.Until(() => app.Server.Store.Rows("vb_quatrinh").Any(q => (long)q["NguoiXuLyID"] == 2 && (string)q["ButPhe"] == "Đề nghị phòng phối hợp"), "the forward was not stored");
            var sent = app.Server.Store.Rows("vb_quatrinh").Last();
            Assert.True((bool)app.Server.Store.Rows("vb_quatrinh").First(q => (long)q["NguoiXuLyID"] == 3 && (long)q["VanBanID"] == (long)sent["VanBanID"])["DaXuLy"]);
        }

        /// <summary>The recipient picker reopened after picking a user ticks that user only, not the user's department.</summary>
        [Fact]
        public void ReopenedRecipientPickerTicksOnlyThePick()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            DocumentsTile();
            app.See("88/SXD-QLN");
            app.Phone.Tap("Chuyển");
            app.See("Chuyển văn bản");
            PickAdviser("Lê Văn Cường");
            app.Phone.Tap("navigate_next");
            app.See("Phòng ban");
            app.Phone.Tap("Phòng ban");
            app.See("[Unchecked.png] | Phòng Quản lý đô thị");
            app.Phone.Tap("Người dùng");
            app.See("[Checkedc.png] | Lê Văn Cường");
        }

        /// <summary>Annotate and forward with the server's deadline to people picked from the unit and a department; an unsigned forward is refused until confirmed; the document leaves my list.</summary>
        [Fact]
        public void AnnotateAndForwardAnIncomingDocument()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            DocumentsTile();
            app.See("88/SXD-QLN");
            app.Phone.Tap("Theo dõi");
            app.Until(() => !app.Phone.Show().Contains("88/SXD-QLN"), "still showing 88/SXD-QLN");
            app.See("45/KH-UBND");
            app.Phone.Tap("Chuyển");
            app.See("Chuyển văn bản");
            app.See("Theo dõi tiến độ thực hiện"); // the step's opinion, from the server
            Assert.Throws<InvalidOperationException>(() => app.Phone.Type("Nhập ý kiến xử lý", "Khẩn trương triển khai")); // read-only: it is what is sent
            app.Phone.Type("Nhập nội dung", "Giao anh Cường chủ trì");
            int Dates() => app.Server.Log.Lines.Count(l => l.Contains("/api/GetDate/ ->"));
            var asked = Dates();
            app.Phone.Type("Nhập số ngày", "3");
            app.Until(() => Dates() > asked, "the deadline was not asked of the server");
            // Sent to nobody, the forward is refused and the document stays mine.
            app.Phone.Tap("Chuyển");
            app.See("Văn bản chưa được ký, có muốn tiếp tục?");
            app.Phone.Tap("Có");
            app.See("Tải không thành công, kiểm tra lại đường truyền.");
            Assert.False((bool)Step(5)["DaXuLy"]);
            PickAdviser("Lê Văn Cường");
            app.Phone.Tap("Chọn phối hợp");
            app.See("Phòng ban");
            app.Phone.Tap("Phòng ban");
            app.Phone.Tap("Phòng Quản lý đô thị");
            app.Phone.Tap("Bộ phận Địa chính - Xây dựng");
            app.Phone.Tap("Lưu");
            // Two departments in one role: each picker row has an id of its own.
            var picked = app.See("Phối hợp: ");
            Assert.Contains("Phòng Quản lý đô thị", picked);
            Assert.Contains("Bộ phận Địa chính - Xây dựng", picked);
            app.Phone.Tap("Chọn theo dõi");
            app.See("Người dùng");
            app.Phone.Tap("Người dùng");
            app.Phone.Tap("Trần Thị Bình");
            app.Phone.Tap("Lưu");
            app.See("Theo dõi: Trần Thị Bình");

            var before = app.Server.Store.Rows("vb_quatrinh").Count;
            app.Phone.Tap("Chuyển");
            app.See("Văn bản chưa được ký, có muốn tiếp tục?");
            app.Phone.Tap("Không");
            Assert.Equal(before, app.Server.Store.Rows("vb_quatrinh").Count);

            app.Phone.Tap("Chuyển");
            app.See("Văn bản chưa được ký, có muốn tiếp tục?");
            app.Phone.Tap("Có");
            app.See("Danh sách văn bản");
            var sent = app.Server.Store.Rows("vb_quatrinh").Skip(before).ToList();
            Assert.Equal(new[] { "1:3", "2:2", "2:3", "2:4", "3:2" }, sent.Select(q => q["LoaiXuLy"] + ":" + q["NguoiXuLyID"]).OrderBy(x => x));
            var deadline = WorkingDaysFromToday(3);
            Assert.All(sent, q =>
            {
                Assert.Equal(1003, (long)q["VanBanID"]);
                Assert.Equal("Giao anh Cường chủ trì", (string)q["ButPhe"]);
                Assert.Equal("Theo dõi tiến độ thực hiện", (string)q["NoiDungXuLy"]);   // the step's opinion goes on
                Assert.StartsWith(deadline.ToString("yyyy-MM-dd"), (string)q["HanXuLy"]);
            });
            Assert.True((bool)Step(5)["DaXuLy"]);
            // The document has moved on: the follow tab no longer lists it.
            app.Phone.Tap("Theo dõi");
            Assert.DoesNotContain("45/KH-UBND", app.See("Không tìm thấy kết quả!"));
        }

        /// <summary>The search tab → a document's portal detail with its attachment (opened).</summary>
        [Fact]
        public void SearchOpensADocumentsPortalDetailWithItsAttachment()
        {
            app.LogIn("chutich", "0901000001");
            app.SearchDocuments();
            app.Phone.Tap("\uF378");
            // The file's row can be tapped once the detail has loaded (an earlier toast may show its name sooner).
            app.Until(() =>
            {
                try { app.Phone.Tap("ke-hoach.pdf"); return true; }
                catch (InvalidOperationException) { return false; }
            }, "the attachment row never showed");
            app.See("document VanBanDen_ke-hoach.pdf");
        }
            /// <summary>The documents tab (being handled by me) → forward one with an uploaded file and the portal's computed deadline; it leaves my list.</summary>
        [Fact]
        public void ForwardAPortalDocumentWithAFileAndAComputedDeadline()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.Phone.Tap("Văn bản");
            app.See("Số văn bản: 2/VBĐ");
            app.See("Số văn bản: 1/VBĐ");
            app.Phone.Tap("\uE163");
            app.See("Chuyển VB: 125/UBND-VP");
            app.Phone.Type("Nhập nội dung", "Giao phòng chuyên môn");
            int Deadlines() => app.Server.Log.Lines.Count(l => l.Contains("get-thoi-han-xu-ly") && l.Contains("->"));
            var asked = Deadlines();
            app.Phone.Type("Nhập số ngày", "3");
            app.Until(() => Deadlines() > asked, "the deadline was not asked of the server");
            app.Phone.Tap("Xử lý chính");
            app.Phone.Tap("Chọn người xử lý");
            app.See("Lê Văn Cường");
            app.Phone.Tap("Lê Văn Cường");
            app.Phone.Tap("Chọn phòng ban");
            app.Phone.Tap("Bộ phận Địa chính - Xây dựng");
            app.Phone.Tap("Chọn");
            app.See("Lê Văn Cường,");
            AttachSampleFile();
            app.Phone.Tap("Chuyển");
            app.See("Đã chuyển thành công");
            app.Phone.Tap("Đồng ý");
            app.Until(() => !app.Phone.Show().Contains("Số văn bản: 1/VBĐ"), "still showing 1/VBĐ");

            var deadline = WorkingDaysFromToday(3);
            var doc = app.Server.Store.Find("qlvb_vanbanden", d => (long)d["CongViecId"] == 501);
            Assert.Equal("chuyenvien", (string)doc["NguoiXuLy"]);
            Assert.Equal(deadline.ToString("dd/MM/yyyy"), (string)doc["HanXuLy"]);
            Assert.Contains(doc["FileDinhKem"], f => (string)f["TenFile"] == "bao-cao.pdf");
            // The department picked whole is a recipient too.
            Assert.Contains(app.Server.Store.Rows("qlvb_quatrinh"), q => (long)q["VanBanId"] == 101 && ((string)q["Noidungxuly"]).Contains("Lê Văn Cường, Bộ phận Địa chính - Xây dựng"));
        }

        /// <summary>The forward's person picker keeps a pick that a later search hides, and brings an earlier pick back once.</summary>
        [Fact]
        public void ForwardPickerKeepsEachPickOnce()
        {
            PortalDocumentAction("\uE163", "Chuyển VB: 125/UBND-VP");
            app.Phone.Tap("Xử lý chính");
            app.Phone.Tap("Chọn người xử lý");
            app.See("Lê Văn Cường");
            app.Phone.Tap("Lê Văn Cường");
            app.Phone.Type("Tìm kiếm cán bộ/phòng ban", "Bình");
            app.Phone.Tap("\uF375");
            Assert.DoesNotContain("Lê Văn Cường", app.See("Trần Thị Bình"));
            app.Phone.Tap("Trần Thị Bình");
            app.Phone.Tap("Chọn");
            app.See("Trần Thị Bình,Lê Văn Cường,");
            app.Phone.Tap("Trần Thị Bình,Lê Văn Cường,");
            app.See("Chọn người xử lý");
            app.Phone.Tap("Chọn người xử lý");
            app.See("Lê Văn Cường");
            app.Phone.Tap("Chọn");
            Assert.DoesNotContain("Lê Văn Cường,Trần", app.See("Chuyển VB: 125/UBND-VP"));
        }

        /// <summary>A file whose upload failed (network off) stops the forward with a message.</summary>
        [Fact]
        public void ForwardWithAFailedUploadIsStopped()
        {
            PortalDocumentAction("\uE163", "Chuyển VB: 125/UBND-VP");
            app.Offline(() =>
            {
                app.Phone.Tap("\uE412");
                app.Phone.Tap("Tệp tin");
                app.See("[filepdf.png]");
                app.Phone.Tap("Chuyển");
                app.See("Vui lòng chờ tệp đính kèm tải lên xong");
                app.Phone.Tap("Đóng");
            });
        }

        /// <summary>Finish a document from the documents tab: refused without a file, done with one.</summary>
        [Fact]
        public void FinishAPortalDocumentNeedsAFile()
        {
            PortalDocumentAction("\uE5CA", "Kết thúc VB: 125/UBND-VP");
            app.Phone.Tap("Kết thúc");
            app.See("Vui lòng thực hiện chụp hình văn bản");
            app.Phone.Tap("Đóng");
            Assert.False((bool)app.Server.Store.Find("qlvb_vanbanden", d => (long)d["VanBanId"] == 101)["DaXuLy"]);

            AttachSampleFile();
            app.Phone.Tap("Kết thúc");
            app.Until(() => !app.Phone.Show().Contains("Kết thúc VB: 125/UBND-VP"), "still finishing 125/UBND-VP");
            app.Until(() => (bool)app.Server.Store.Find("qlvb_vanbanden", d => (long)d["VanBanId"] == 101)["DaXuLy"], "the finish was not stored");
            Assert.Contains(app.Server.Store.Rows("qlvb_quatrinh"), q => (long)q["VanBanId"] == 101 && ((string)q["Noidungxuly"]).Contains("bao-cao.pdf"));
        }

        /// <summary>On the finish page, a picture attached after a file opens as itself in the viewer.</summary>
        [Fact]
        public void FinishPageViewsTheTappedPicture()
        {
            PortalDocumentAction("\uE5CA", "Kết thúc VB: 125/UBND-VP");
            AttachSampleFile();
            AttachSampleFile("Album");
            AttachSampleFile("Album");
            app.Phone.Tap("hien-truong.jpg");
            app.Phone.Tap("Xem");
            app.See("Đính kèm 1/2");
        }
    }
}
