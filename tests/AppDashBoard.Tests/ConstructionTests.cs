using System.Linq;
using ServerStandIn;
using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>Construction management: menus "Xử lý xây dựng" and "Thống kê xây dựng".</summary>
    [Collection("app")]
    public class ConstructionTests
    {

        /// <summary>
        /// The fixture is shared through the xUnit "app" collection, so the tests in that
        /// collection run one at a time against one TheApp. xUnit builds a new ConstructionTests
        /// for each test, so Reset runs before every test.
        /// </summary>
        readonly TheApp app;
        public ConstructionTests(TheApp app) { this.app = app; app.Reset(); }

        /// <summary>The report list's filter panel (toolbar icon): one violation type, then "Lọc".</summary>
        void Filter(string type)
        {
            // The caption is checked before the type is tapped, so that the tap hits the opened
            // panel's option. Settle comes after "Lọc", so the caller reads the refiltered list.
            app.Phone.Tap("filled.png");
            app.See("Loại phản ánh:");
            app.Phone.Tap(type);
            app.Phone.Tap("Lọc");
            app.Phone.Settle();
        }

        /// <summary>Attaches the album's picture through the button and waits for its upload: a send while a file uploads is refused.</summary>
        void AttachFromAlbum(string button)
        {
            // The count is taken before the tap, so a higher count afterwards comes from this
            // attach. Rows copies every row, which is enough for a count.
            var uploads = app.Server.Store.Rows("uploads").Count;
            app.Phone.Tap(button);
            app.Phone.Tap("Album");
            app.Until(() => app.Server.Store.Rows("uploads").Count > uploads, "no file was uploaded");
            app.Phone.Settle();
        }

        [Fact]
        public void ReportListsShowEachModesStatesAndOpenTheDetailWithItsDecision()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Thi hành quyết định");
            app.Phone.Tap("Quyết định");
            // The decision list must show 5 Đinh Tiên Hoàng and not 30 Lê Lợi, and the enforcement
            // list below the reverse, so each mode lists only its own states.
            var decide = app.See("5 Đinh Tiên Hoàng");
            Assert.DoesNotContain("30 Lê Lợi", decide);
            app.Phone.Back();

            app.Phone.Tap("Thi hành quyết định");
            var enforce = app.See("30 Lê Lợi");
            Assert.DoesNotContain("5 Đinh Tiên Hoàng", enforce);
            // The arrow on the enforcement list opens 30 Lê Lợi's detail, which must show both its
            // state and the decision's content.
            app.Phone.Tap("forward.png");
            app.See("Thông tin phản ánh");
            var detail = app.See("30 Lê Lợi, Phường Bến Nghé");
            Assert.Contains("Đã lập quyết định", detail);
            Assert.Contains("Phạt 20.000.000 đồng", detail);
        }

        [Fact]
        public void LookUpFiltersByStatusAndAWardOfTheUsersDistrict()
        {
            // A project-management officer is held to the user's district and picks one of its wards.
            app.LogIn("gddc", "0901000009");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Tra cứu");
            app.Phone.Tap("Tra cứu");
            Assert.Contains("8 Hai Bà Trưng", app.See("12 Lê Lợi"));
            app.Phone.Tap("filled.png");
            app.See("Chọn tình trạng:");
            // The ward options arrive from the server after the panel shows, so PickWhenLoaded is
            // used rather than a plain Pick.
            app.PickWhenLoaded("Chọn phường", "Phường Tân Định");
            app.Phone.Tap("Mới tiếp nhận");
            app.Phone.Tap("Lọc");
            // Show gives the current screen text. The loop waits for 12 Lê Lợi to leave it; after
            // that, 8 Hai Bà Trưng must remain and 40 Hai Bà Trưng must be gone.
            app.Until(() => !app.Phone.Show().Contains("12 Lê Lợi"), "not filtered");
            Assert.DoesNotContain("40 Hai Bà Trưng", app.See("8 Hai Bà Trưng"));
        }

        [Fact]
        public void ClearingTheLookUpsFilterListsEveryStatusAgain()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Tra cứu");
            app.Phone.Tap("Tra cứu");
            app.See("12 Lê Lợi");
            app.Phone.Tap("filled.png");
            app.See("Chọn tình trạng:");
            app.Phone.Tap("Đã lập quyết định");
            app.Phone.Tap("Lọc");
            app.Until(() => !app.Phone.Show().Contains("12 Lê Lợi"), "not filtered");
            app.Phone.Tap("filled.png");
            app.Phone.Tap("Xóa lọc");
            // Once "Xóa lọc" is tapped, 12 Lê Lợi, which the "Đã lập quyết định" filter hid, shows
            // again beside 30 Lê Lợi.
            Assert.Contains("30 Lê Lợi", app.See("12 Lê Lợi"));
        }

        [Fact]
        public void ClearingTheFilterOfTheReportsToHandleListsThemAllAgain()
        {
            app.LogIn("qldt", "0901000006");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Tin rác");
            app.Phone.Tap("Xử lý");
            app.See("12 Lê Lợi");
            Filter("Xây dựng sai phép");
            // The violation-type filter hides 8 Hai Bà Trưng; clearing it below must bring that
            // report back.
            Assert.DoesNotContain("8 Hai Bà Trưng", app.See("12 Lê Lợi"));
            app.Phone.Tap("filled.png");
            app.Phone.Tap("Xóa lọc");
            app.See("8 Hai Bà Trưng");
        }

        [Fact]
        public void ReplyIsRefusedWithoutContentThenStoredAndMovesTheReportOn()
        {
            app.LogIn("qldt", "0901000006");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Tin rác");
            app.Phone.Tap("Xử lý");
            app.See("12 Lê Lợi");
            Filter("Xây dựng sai phép");
            Assert.DoesNotContain("8 Hai Bà Trưng", app.See("12 Lê Lợi"));
            app.Phone.Tap("xuly.png");
            app.See("Chức năng xử lý");
            app.Phone.Tap("\uE85F"); // the handling panel's icon captioned "Phản hồi"
            app.See("Nội dung");

            app.Phone.Tap("Cập nhật");
            app.See("Chưa nhập nội dung");
            // Saving with no content must leave report 101 at state 1. Find returns a copy, so
            // this is the value stored at that moment.
            Assert.Equal("1", app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == 101)["TinhTrangID"].ToString());

            app.Phone.Type("Nội dung", "Đã nhắc chủ nhà dừng thi công");
            // The mark is taken before the save, so Skip(mark) below sees only the log lines
            // written from here on. ServerLog only ever appends, so a count works as a mark.
            var mark = app.Server.Log.Lines.Count;
            app.Phone.Tap("Cập nhật");
            // A previous test's "Lưu thành công" toast may still show: wait for the store instead.
            app.Until(() =>
                app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == 101)["TinhTrangID"].ToString() == "5", "the reply was not stored");
            // The toast is checked only after the store shows state 5, so a toast left over from
            // an earlier test cannot pass for this one.
            app.See("Lưu thành công");
            var row = app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == 101);
            Assert.Equal("Đã nhắc chủ nhà dừng thi công", row["NoiDungPhanHoi"].ToString());
            Assert.Contains(app.Server.Log.Lines.Skip(mark), l => l.Contains("construction push to user 9: Thông báo / PhanHoi_QLXD"));   // to gddc's phone
            // Replied, the report leaves the list of reports to handle.
            app.See("Không tìm thấy dữ liệu");
        }

        [Fact]
        public void StatisticsShowFiguresRemindersSupervisionAndEachListWithItsDetail()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Thống kê xây dựng");
            // Two violations found by inspection, as another officer's app saves them: on the licensed work 98/GPXD (wrong permit) and at report 104's unlicensed address (no permit).
            void Inspect(string day, string number, string content, params (string Key, string Value)[] fields)
            {
                // Each call builds the whole form the other officer's app would post: the caller's
                // fields plus the record number, the suffix BB-KT, the content, the officer and
                // the district.
                var form = fields.ToDictionary(f => f.Key, f => f.Value);
                form["NgayXuLy"] = day + "T09:00:00"; form["SoBienBan"] = number; form["Sufix"] = "BB-KT"; form["NoiDungXuLy"] = content;
                form["UserID"] = "2"; form["CanBoXuLy"] = "truongphong"; form["TenCanBoXuLy"] = "Trần Thị Bình"; form["MaQuan"] = "Q1";
                using var http = new System.Net.Http.HttpClient();
                Assert.Equal("true", http.PostAsync("http://qlxd.example/App/Service_QLXD/api/KiemTraThongTinXayDung/", new System.Net.Http.FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result);
            }
            // One inspection is posted 30 days back on permit 2 with code XDSP, and one 10 days
            // back with no permit (ID 0) and code XDKP. The figures and lists below expect both.
            Inspect(TheApp.Day(-30, "yyyy-MM-dd"), "9", "Xây vượt tầng cho phép", ("GiayPhepXayDungID", "2"), ("DuongID", "2"), ("MaPhuong", "P02"), ("MaLoaiViPham", "XDSP"));
            Inspect(TheApp.Day(-10, "yyyy-MM-dd"), "10", "Xây nhà không phép", ("GiayPhepXayDungID", "0"), ("SoNha", "8"), ("DuongID", "3"), ("MaPhuong", "P03"), ("MaLoaiViPham", "XDKP"));
            app.See("Chưa thực hiện");
            app.Phone.Tap("Cập nhật");
            // Open checks that a button shows, taps it and returns the new screen's text once the
            // given text is seen. Detail goes from a count to an inspection to its record, then
            // Backs twice to the list it began on.
            string Open(string button, string see) { app.See(button); app.Phone.Tap(button); return app.See(see); }
            void Detail(string count, string check, string record, string content)
            {
                app.Phone.Tap(count);
                app.See(check);
                app.Phone.Tap(check);
                Assert.Contains(content, app.See(record));
                app.Phone.Back();
                app.Phone.Back();
            }

            // The figures: reminders per violation type, works not yet inspected, the inspected works per unit (list icon).
            app.See("Công trình chưa kiểm tra: 1");
            app.Phone.Tap("list.png");
            // The first list icon's panel: the three bracketed figures after Phường Đa Kao are
            // checked in the panel's order, and the text must also show Phường Tân Định.
            Assert.Contains("Phường Đa Kao\n[1]\n[1]\n[0]", app.See("Phường Tân Định"));
            app.Phone.Tap("Đóng");
            // Repairs without a registration per ward (its panel's first tab): the shipped one in Phường Tân Định.
            app.Phone.Tap("list.png#2");
            app.See("Phường Đa Kao\n[0]\nPhường Tân Định\n[1]");
            app.Phone.Tap("Đóng");
            Assert.Contains("8 Hai Bà Trưng", Open("Còn hạn 1", "12 Lê Lợi"));
            app.Phone.Back();
            // A report in hand for 20 days is past its week.
            Assert.DoesNotContain("8 Hai Bà Trưng", Open("Quá hạn 1", "3 Hai Bà Trưng"));
            app.Phone.Back();
            // After the two posts above, the test expects the per-unit row to count 1 unlicensed
            // violation and 1 wrong-permit violation.
            Assert.Contains("Đã cấp phép duyệt | 2 | Đã khởi công | 1 | Đã kiểm tra | 1 | Vi phạm không phép | 1 | Vi phạm sai phép | 1", Open("Giám sát theo đơn vị", "Quận 1"));
            app.Phone.Back();
            // 98/GPXD has inspections (see the last Detail below), so only 125/GPXD is left in
            // this list.
            Assert.DoesNotContain("98/GPXD", Open("Công trình chưa kiểm tra: 1", "125/GPXD"));
            app.Phone.Back();
            Assert.Contains("98/GPXD", Open("Đã cấp phép", "125/GPXD"));
            app.Phone.Back();
            // Both permits are in the licensed list, but only 98/GPXD shows among the works
            // inspected with a violation.
            Assert.DoesNotContain("125/GPXD", Open("Kiểm tra có vi phạm", "98/GPXD"));
            app.Phone.Back();
            Open("Xây dựng không phép", "8 Hai Bà Trưng");
            // The unlicensed work's single inspection is the one posted 10 days back as 10/BB-KT.
            // The same record must open from both the "Xây dựng không phép" and the "Vi phạm không
            // phép" lists.
            Detail("Số lượt kiểm tra: 1", $"Lần kiểm tra thứ 1 ({TheApp.Day(-10)} )", "Số BB: 10/BB-KT", "Xây nhà không phép");
            Open("Vi phạm không phép", "8 Hai Bà Trưng");
            Detail("Số lượt kiểm tra: 1", $"Lần kiểm tra thứ 1 ({TheApp.Day(-10)} )", "Số BB: 10/BB-KT", "Xây nhà không phép");
            Open("Vi phạm sai phép", "98/GPXD");
            // 98/GPXD counts 2 inspections, and the one posted 30 days back as 9/BB-KT is numbered
            // first.
            Detail("Số lượt kiểm tra: 2", $"Lần kiểm tra thứ 1 ({TheApp.Day(-30)} )", "Số BB: 9/BB-KT", "Xây vượt tầng cho phép");
        }

        [Fact]
        public void RecordingAViolationNeedsItsFieldsAndAFileThenIsStored()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Tin rác");
            app.Phone.Tap("Xử lý");
            app.See("8 Hai Bà Trưng");
            Filter("Xây dựng không phép");
            Assert.DoesNotContain("12 Lê Lợi", app.See("8 Hai Bà Trưng"));
            app.Phone.Tap("xuly.png");
            app.See("Chức năng xử lý");
            app.Phone.Tap("\uE85D"); // the handling panel's icon captioned "Lập biên bản"
            app.See("Thông tin thửa đất");
            // The address pickers start from the report's district, ward and street.
            Assert.Contains("{Quận/Huyện: Quận 1 ▾}\n{Phường/Xã: Phường Tân Định ▾}", app.See("{Đường: Hai Bà Trưng ▾}"));

            app.Phone.Tap("Cập nhật");
            // The first save, with nothing typed, stops at the missing record number.
            app.See("Chưa nhập số biên bản");
            app.Phone.Type("Số biên bản", "21");
            app.Phone.Type("Ký hiệu", "BB-QLDT");
            app.Phone.Type("Nội dung", "Xây tầng 4 không phép");
            app.Phone.Type("Thành phần kiểm tra", "Đội trật tự đô thị");
            app.Phone.Type("Số thửa", "12");
            app.Phone.Type("Số tờ", "3");
            // This adds a second plot row. Its fields take the #2 suffix, which picks the second
            // field with that caption.
            app.Phone.Tap("Thêm thửa đất");
            app.Phone.Type("Số thửa#2", "13");
            app.Phone.Type("Số tờ#2", "4");
            app.Phone.Type("Chủ đầu tư", "Nguyễn Văn A");
            app.Phone.Type("Số nhà", "12");
            app.Phone.Tap("Cập nhật");
            // Every field is filled but no file is attached, so the save is refused and report 104
            // stays at state 1 (checked next).
            app.See("Vui lòng đính kèm thêm tập tin");
            Assert.Equal("1", app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == 104)["TinhTrangID"].ToString());

            // The album hands the shipped sample photo (stubs/samples); it is uploaded first.
            AttachFromAlbum("Đính kèm tập tin");
            app.Phone.Tap("Cập nhật");
            app.Until(() =>
                app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == 104)["TinhTrangID"].ToString() == "2", "the record was not stored");
            var row = app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == 104);
            Assert.Equal("21", row["SoBB"].ToString());
            // StrThuaDats is stored as JSON text. Both plots must appear in it, with SoThua
            // written as a number rather than a quoted string.
            Assert.Contains("\"SoThua\":12", row.Str("StrThuaDats"));
            Assert.Contains("\"SoThua\":13", row.Str("StrThuaDats"));
            Assert.StartsWith("Upload/PhanAnhVPXD_", row["FileBB"].ToString());
        }

        [Fact]
        public void DecisionWithTwoRowsIsStoredThenEnforced()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Thi hành quyết định");
            app.Phone.Tap("Quyết định");
            app.See("5 Đinh Tiên Hoàng");
            app.Phone.Tap("xuly.png");
            app.See("Chọn loại quyết định:");
            // Both are refused before any row exists: saving with no decision row, and adding a
            // row with no type.
            app.Phone.Tap("Cập nhật");
            app.See("Vui lòng thêm quyết định!");
            app.Phone.Tap("Thêm quyết định");
            app.See("Vui lòng chọn loại quyết định");

            // Two handling rows, each with its type from the server's list and a photo.
            foreach (var (type, number, content) in new[] { ("Xử phạt vi phạm hành chính", "15", "Phạt 30.000.000 đồng"), ("Cưỡng chế tháo dỡ", "16", "Tháo dỡ tầng 4") })
            {
                // The types arrive from the server after the page shows.
                app.PickWhenLoaded("Chọn loại quyết định", type);
                app.Phone.Type("Số", number);
                app.Phone.Type("Kí hiệu", "QD-UBND");
                app.Phone.Type("Nội dung", content);
                AttachFromAlbum("Đính kèm ảnh chụp");
                app.Phone.Tap("Thêm quyết định");
                // An added row shows as "Số QĐ: number/suffix". Waiting for it confirms the add
                // before the next row is filled.
                app.See("Số QĐ: " + number + "/QD-UBND");
            }
            app.Phone.Tap("Cập nhật");
            app.Until(() =>
                app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == 102)["TinhTrangID"].ToString() == "3", "the decision was not stored");
            var rows = app.Server.Store.Rows("qlxd_quyetdinh", q => q["PhanAnhID"].ToString() == "102");
            // Rows keeps the table's insertion order, so this checks that the rows were posted in
            // the order they were added.
            Assert.Equal(new[] { "Xử phạt vi phạm hành chính", "Cưỡng chế tháo dỡ" }, rows.Select(q => q["LoaiQD"].ToString()));

            // The report now waits for enforcement of its latest decision.
            app.See("40 Hai Bà Trưng");
            app.Phone.Back();
            app.See("Thi hành quyết định");
            app.Phone.Tap("Thi hành quyết định");
            app.See("5 Đinh Tiên Hoàng");
            app.Phone.Tap("xuly.png");
            app.See("Đính kèm ảnh chụp");
            app.Phone.Type("Nội dung", "Đã tháo dỡ xong");
            AttachFromAlbum("Đính kèm ảnh chụp");
            app.Phone.Tap("Cập nhật");
            app.Until(() =>
                app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == 102)["TinhTrangID"].ToString() == "4", "the enforcement was not stored");
            // Only the second, latest decision is marked as enforced. The (bool?) cast gives null
            // where DaThiHanh is missing, and a null would also fail this check.
            Assert.Equal(new bool?[] { false, true }, app.Server.Store.Rows("qlxd_quyetdinh", q => q["PhanAnhID"].ToString() == "102").Select(q => (bool?)q["DaThiHanh"]));
        }

        [Fact]
        public void DecisionRowInEditIsSavedAfterAnEarlierRowIsRemoved()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Thi hành quyết định");
            app.Phone.Tap("Quyết định");
            app.See("5 Đinh Tiên Hoàng");
            app.Phone.Tap("xuly.png");
            app.See("Chọn loại quyết định:");
            foreach (var (type, number) in new[] { ("Xử phạt vi phạm hành chính", "15"), ("Cưỡng chế tháo dỡ", "16") })
            {
                app.PickWhenLoaded("Chọn loại quyết định", type);
                app.Phone.Type("Số", number);
                app.Phone.Type("Kí hiệu", "QD-UBND");
                app.Phone.Type("Nội dung", "Tháo dỡ tầng 4");
                AttachFromAlbum("Đính kèm ảnh chụp");
                app.Phone.Tap("Thêm quyết định");
                app.See("Số QĐ: " + number + "/QD-UBND");
            }
            // The second row is opened for editing (its pencil), the first row removed (its cross, after the date's and the file's), then the edit saved.
            app.Phone.Tap("\uE150#2");
            app.Phone.Type("Số", "17");
            app.Phone.Tap("\uE14C#3");
            app.Phone.Tap("Lưu");
            // After the edit is saved, the list shows 17 and no longer shows 16.
            Assert.DoesNotContain("Số QĐ: 16/QD-UBND", app.See("Số QĐ: 17/QD-UBND"));
        }

        [Fact]
        public void AnotherOfficersStepIsPushedWithItsConstructionKeyAndOpensTheReportsDetailWithThatKeysAction()
        {
            app.LogIn("qldt", "0901000006");
            // Trần Thị Bình (user 2) handles a report on her phone: her app posts the step.
            void Step(string step, string report, params (string, string)[] fields)
            {
                // Every step carries the report id and the acting officer, user 2; the other
                // fields come from the caller.
                var form = fields.ToDictionary(f => f.Item1, f => f.Item2);
                form["ViPhamXayDungID"] = report; form["UserID"] = "2"; form["TenCanBoXuLy"] = "Trần Thị Bình";
                using var http = new System.Net.Http.HttpClient();
                http.PostAsync("http://qlxd.example/App/Service_QLXD/api/" + step + "/", new System.Net.Http.FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
                // The push reaches the logged-in phone as a snackbar, and tapping it opens the
                // report's detail.
                app.See("(snackbar: Thông báo: Có 1 phản ánh từ người dân)");
                app.Phone.Tap("Thông báo: Có 1 phản ánh từ người dân");
            }
            // A record transferred to her unit (Phòng Quản lý đô thị, qldt's and gddc's) offers the handling actions; a record made leads on to the decision.
            var mark = app.Server.Log.Lines.Count;
            Step("XuLy_PhanAnhVPXD_ChuyenBienBan", "101", ("DonViXuLyID", "4"), ("NoiDungXuLy", "Chuyển phòng xử lý"));
            // Skip(mark) keeps pushes from earlier tests out of this check.
            Assert.Contains(app.Server.Log.Lines.Skip(mark), l => l.Contains("construction push to user 9: Thông báo / ChuyenBienBan_QLXD"));
            app.See("Thông tin phản ánh");
            // The transferred report 101 opens showing "Đã chuyển", and its handling button leads
            // to the handling panel.
            Assert.Contains("Đã chuyển", app.See("12 Lê Lợi, Phường Bến Nghé"));
            app.Phone.Tap("xuly.png");
            app.See("Chức năng xử lý");
            Step("XuLy_PhanAnhVPXD_LapBienBan", "102", ("SoBienBan", "17"), ("Sufix", "BB-QLDT"), ("NoiDungXuLy", "Xây sai thiết kế"));
            // After a record is made on report 102, its detail opens, and its handling button
            // leads on to the decision form.
            app.See("5 Đinh Tiên Hoàng, Phường Đa Kao");
            app.Phone.Tap("xuly.png");
            app.See("Chọn loại quyết định:");
        }

        [Fact]
        public void PermitsListByStateThenStartAndCompletionDatesAreStored()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Cập nhật thông tin công trình");
            app.Phone.Tap("Cập nhật thông tin công trình");
            // This list shows 125/GPXD but not 98/GPXD, and its first entry is the one whose dates
            // are saved (permit ID 1, checked below).
            Assert.DoesNotContain("98/GPXD", app.See("125/GPXD"));
            app.Phone.Tap("xuly.png");
            app.See("Ngày khởi công:");
            app.Phone.Tap("Cập nhật");
            // Saving with no date picked is refused.
            app.See("Chưa chọn ngày");
            app.Phone.Pick("Ngày khởi công:", "2024-03-01");
            app.Phone.Pick("Ngày hoàn thành:", "2025-06-30");
            app.Phone.Tap("Cập nhật");
            // Another test's "Lưu thành công" toast may still show: wait for the store instead.
            app.Until(() =>
                app.Server.Store.Find("qlxd_giayphep", g => (long)g["ID"] == 1).Str("NgayKhoiCong") != null, "the start date was not stored");
            var permit = app.Server.Store.Find("qlxd_giayphep", g => (long)g["ID"] == 1);
            // .Date compares only the day, so a time part sent along with the date does not
            // matter.
            Assert.Equal(new System.DateTime(2024, 3, 1), ((System.DateTime)permit["NgayKhoiCong"]).Date);
            Assert.Equal(new System.DateTime(2025, 6, 30), ((System.DateTime)permit["NgayHoanThanh"]).Date);
        }
        [Fact]
        public void HistoryListsWorksThenTheirInspectionsAndReportsWithDetails()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Lịch sử công trình");
            app.Phone.Tap("Lịch sử công trình");
            // Both lists load on open: the licensed works, and the unlicensed addresses under their tab.
            Assert.Contains("98/GPXD", app.See("125/GPXD"));
            app.Phone.Tap("Số lượt kiểm tra: 1");
            app.See("Lần kiểm tra thứ 1");
            // The inspection seeded 18 days back opens its record, 3/BB-KT, with that record's
            // content.
            app.Phone.Tap($"Lần kiểm tra thứ 1 ({TheApp.Day(-18)} )");
            Assert.Contains("Thi công đúng giấy phép", app.See("Số BB: 3/BB-KT"));
            app.Phone.Back();
            app.See("98/GPXD");

            app.Phone.Tap("Không phép");
            Assert.DoesNotContain("125/GPXD", app.See("8 Hai Bà Trưng, Phường Tân Định"));
            app.Phone.Tap("Số lượt phản ánh: 1");
            app.See("Lần phản ánh thứ 1");
            // The report entry carries today's date, in the form the list entries show.
            app.Phone.Tap($"Lần phản ánh thứ 1 ({TheApp.Day(0)} )");
            app.See("Thông tin phản ánh");
            Assert.Contains("Xây nhà trên đất nông nghiệp", app.See("Mới tiếp nhận"));
        }

        [Fact]
        public void InspectingAnUnlicensedWorkNeedsItsRecordAndAFileThenShowsInItsHistory()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Kiểm tra");
            app.Phone.Tap("Kiểm tra");
            app.See("Kiểm tra không phép");
            app.Phone.Tap("Kiểm tra không phép");
            Assert.DoesNotContain("Số lượt kiểm tra", app.See("8 Hai Bà Trưng, Phường Tân Định"));
            int Wards() => app.Server.Log.Lines.Count(l => l.Contains("/GetListPhuongXa/ -> "));
            var wards = Wards();
            // This toolbar glyph opens the new inspection form. The wards are counted before the
            // tap, so the +2 below covers the page's own ward load plus the reload after the
            // district is picked.
            app.Phone.Tap("\uE145");
            app.See("Thông tin thửa đất");
            app.Phone.Tap("Cập nhật");
            app.See("Chưa nhập số biên bản");
            app.Phone.Type("Số biên bản", "5");
            app.Phone.Type("Ký hiệu", "BB-KT");
            app.Phone.Type("Nội dung kiểm tra", "Xây 3 tầng không phép");
            app.Phone.Type("Số thửa", "12");
            app.Phone.Type("Số tờ", "3");
            app.PickWhenLoaded("Quận/Huyện", "Quận 1");
            // The district's wards are asked again (after the page's first list): pick from the new list.
            app.Until(() => Wards() >= wards + 2, "the wards were not reloaded");
            app.Phone.Settle();
            app.PickWhenLoaded("Phường/Xã", "Phường Tân Định");
            app.PickWhenLoaded("Đường", "Hai Bà Trưng");
            app.Phone.Type("Số nhà", "8");
            app.Phone.Type("Chủ đầu tư", "Nguyễn Văn A");
            app.Phone.Tap("Cập nhật");
            app.See("Vui lòng đính kèm thêm tập tin");
            // The table still has only the one row it started with, so the refused save stored
            // nothing.
            Assert.Single(app.Server.Store.Rows("qlxd_kiemtra"));

            AttachFromAlbum("Đính kèm tập tin");
            app.Phone.Tap("Cập nhật");
            app.Until(() => app.Server.Store.Rows("qlxd_kiemtra").Count == 2, "the inspection was not stored");
            // Insert appends, so the last row is the one just saved.
            var check = app.Server.Store.Rows("qlxd_kiemtra").Last();
            Assert.Equal("8", check.Str("SoNha"));
            // Phường Tân Định was picked above, and the test expects its code, P03, in the row.
            Assert.Equal("P03", check.Str("MaPhuong"));
            Assert.Contains("\"SoThua\":12", check.Str("StrThuaDats"));
            Assert.StartsWith("Upload/", check.Str("FileBB"));

            // Back in the list, the work counts the inspection, which opens with its record.
            app.See("Số lượt kiểm tra: 1");
            app.Phone.Tap("Số lượt kiểm tra: 1");
            app.See("Lần kiểm tra thứ 1");
            // The inspection was saved today. Entries show their date as dd/MM/yyyy followed by a
            // space before the closing bracket.
            app.Phone.Tap("Lần kiểm tra thứ 1 (" + System.DateTime.Now.ToString("dd/MM/yyyy") + " )");
            Assert.Contains("Xây 3 tầng không phép", app.See("Số BB: 5/BB-KT"));
            // The work's reports.
            app.Phone.Back();
            app.Phone.Tap("Số lượt phản ánh: 1");
            app.See($"Lần phản ánh thứ 1 ({TheApp.Day(0)} )");
        }
            [Fact]
        public void OnSiteHandlingTransferAndSpamAreEachStoredAndMoveTheReportOn()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Tin rác");
            app.Phone.Tap("Xử lý");
            app.See("12 Lê Lợi");
            // Each call reads a fresh copy of the report's row, so Until sees every change.
            string State(long id) => app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == id)["TinhTrangID"].ToString();

            // On site: refused without a file, then stored with its content and photo.
            Filter("Xây dựng sai phép");
            app.Phone.Tap("xuly.png");
            app.See("Chức năng xử lý");
            app.Phone.Tap("\uE869"); // the handling panel's icon captioned "Xử lý tại chổ"
            app.See("Vi phạm:");
            app.Phone.Tap("Cập nhật");
            // The on-site form is refused for the missing file before any content is typed.
            app.See("Vui lòng đính kèm thêm tập tin");
            app.Phone.Type("Nội dung", "Yêu cầu tháo dỡ phần xây thêm");
            AttachFromAlbum("Đính kèm ảnh chụp");
            app.Phone.Tap("Cập nhật");
            app.Until(() => State(101) == "6", "the on-site handling was not stored");
            var row = app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == 101);
            Assert.Equal("Yêu cầu tháo dỡ phần xây thêm", row["NoiDungXLTaiCho"].ToString());
            // Both the typed content and the uploaded photo's path are stored on report 101, which
            // reached state 6.
            Assert.StartsWith("Upload/", row["FileXLTaiCho"].ToString());
            // The look-up's detail of the report shows the text typed.
            app.See("Không tìm thấy dữ liệu");
            app.Phone.Back();
            app.Phone.Tap("Tra cứu");
            app.See("Đã xử lý tại chỗ");
            app.Phone.Tap("forward.png#3"); // 12 Lê Lợi, the third report of the look-up
            // The detail must show the on-site text together with the handling officer's line.
            Assert.Contains("Yêu cầu tháo dỡ phần xây thêm", app.See("Người xử lý: Nguyễn Văn An"));
            app.Phone.Back();
            app.Phone.Back();

            // Transfer: refused without a unit, then stored with it; the report stays to handle.
            app.Phone.Tap("Xử lý");
            // The transfer acts on 8 Hai Bà Trưng, which State(104) follows below.
            Filter("Xây dựng không phép");
            app.See("8 Hai Bà Trưng");
            app.Phone.Tap("xuly.png");
            app.See("Chức năng xử lý");
            app.Phone.Tap("\uE860"); // the handling panel's icon captioned "Chuyển biên bản"
            app.See("Chọn đơn vị chuyển");
            app.Phone.Tap("Cập nhật");
            app.See("Chưa chọn đơn vị nhận");
            app.PickWhenLoaded("Chọn đơn vị chuyển", "UBND Phường Bến Nghé");
            app.Phone.Type("Nội dung", "Chuyển phường xử lý");
            app.Phone.Tap("Cập nhật");
            app.Until(() => State(104) == "7", "the transfer was not stored");
            // The picked unit, UBND Phường Bến Nghé, is expected to be stored as DonViXuLyID 2.
            Assert.Equal("2", app.Server.Store.Find("qlxd_phananh", p => (long)p["ID"] == 104)["DonViXuLyID"].ToString());

            // Spam: the transferred report goes to the spam list. The list reloads after the transfer page closes.
            app.Until(() =>
            {
                // A Tap that throws InvalidOperationException counts as "not yet", so Until keeps
                // retrying until the reloaded list offers the handling button.
                try { app.Phone.Tap("xuly.png"); return true; }
                catch (System.InvalidOperationException) { return false; }
            }, "the list did not show the transferred report");
            app.See("Chức năng xử lý");
            app.Phone.Tap("\uE872"); // the handling panel's icon captioned "Tin rác"
            app.See("Thông tin xử lý");
            app.Phone.Type("Nội dung", "Tin trùng");
            app.Phone.Tap("Cập nhật");
            // State 9 marks the spam; afterwards the report and its content must show under the
            // "Tin rác" list.
            app.Until(() => State(104) == "9", "the spam mark was not stored");
            app.Phone.Back();
            app.See("Danh sách các tin rác, tin lặp");
            app.Phone.Tap("Tin rác");
            app.See("8 Hai Bà Trưng");
            app.See("Tin trùng");
        }
            [Fact]
        public void StatisticsDecisionListOpensTheRecordPanelOfADecision()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Thống kê xây dựng");
            app.See("Chưa thực hiện");
            app.Phone.Tap("Cập nhật");
            app.Phone.Settle();
            app.Phone.Tap("Chưa thực hiện");
            Assert.Contains("Phạt 20.000.000 đồng", app.See("#Số BB: 14/BB-QLDT"));
            app.Phone.Tap("#Số BB: 14/BB-QLDT");
            app.See("Thông tin lập biên bản");
            // The record panel shows the record number, the time 09:00 and the date 7 days back,
            // and its content must include the violation text.
            Assert.Contains("Xây sai thiết kế tầng 3", app.See($"Số BB: 14/BB-QLDT ( 09:00 {TheApp.Day(-7)} )"));
        }

        [Fact]
        public void StatisticsInspectedWorksListOnlyTheInspectedWorks()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Thống kê xây dựng");
            app.See("Kiểm tra công trình");
            app.Phone.Tap("Cập nhật");
            app.Phone.Settle();
            app.Phone.Tap("Kiểm tra công trình");
            // Only the inspected work shows: 98/GPXD is listed and 125/GPXD is not.
            Assert.DoesNotContain("125/GPXD", app.See("98/GPXD"));
        }
            [Fact]
        public void MapButtonOfAWorkOpensTheRouteToItsPosition()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Kiểm tra");
            app.Phone.Tap("Kiểm tra");
            app.See("125/GPXD");
            // The map button hands a route URI to Launcher, whose recorded request the screen text
            // must show with the permit's coordinates.
            app.Phone.Tap("map_location.png");
            // The work's map button hands the route to the phone's map app (Launcher), from here to the permit's GPS position.
            app.See("daddr=10.7745,106.7019");
        }
            [Fact]
        public void InspectScreenOfALicensedWorkShowsItsInspectionHistory()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Kiểm tra");
            // The second tab is chosen at once, while the first tab's list is still on its way.
            int asked = app.Server.Log.Lines.Count(l => l.Contains("GiayPhepXayDung_GetLst_GetSoLuotKiemTra"));
            app.Phone.Tap("Kiểm tra");
            app.Phone.Tap("Đang xây dựng");
            app.Until(() =>
                app.Server.Log.Lines.Count(l => l.Contains("GiayPhepXayDung_GetLst_GetSoLuotKiemTra")) >= asked + 2, "the lists were not answered");
            app.See("98/GPXD");
            app.Phone.Settle();
            // The first tab's list, which holds 125/GPXD, must neither replace nor join the second
            // tab's list.
            Assert.DoesNotContain("125/GPXD", app.Phone.Show());
            app.Phone.Tap("xuly.png");
            app.See("Thông tin kiểm tra");
            app.Phone.Tap("Lịch sử kiểm tra");
            app.See("Thi công đúng giấy phép");
        }

        [Fact]
        public void UnlicensedTabChosenAgainWhileItsListLoadsListsEachWorkOnce()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý xây dựng");
            app.See("Kiểm tra");
            app.Phone.Tap("Kiểm tra");
            app.See("125/GPXD");
            // The tab is chosen again at once: its first list is still on its way and must not land in the second.
            int asked = app.Server.Log.Lines.Count(l => l.Contains("LichSuCongTrinh_GetLstCongTrinh_KhongPhep"));
            app.Phone.Tap("Kiểm tra không phép");
            app.Phone.Tap("Kiểm tra không phép");
            app.Until(() =>
                app.Server.Log.Lines.Count(l => l.Contains("LichSuCongTrinh_GetLstCongTrinh_KhongPhep")) >= asked + 2, "the lists were not answered");
            app.See("8 Hai Bà Trưng, Phường Tân Định");
            app.Phone.Settle();
            // There must be exactly one match: had the first answer been added to the second list,
            // the address would show twice.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(app.Phone.Show(), "8 Hai Bà Trưng"));
        }
    
}
}
