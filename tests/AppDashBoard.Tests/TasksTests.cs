/*
 * UI tests for tasks and schedules, run against the shared app fixture of the "app" collection.
 * Each test logs in as chutich, truongphong or chuyenvien, drives the phone by tapping visible
 * text or icon glyphs, and then checks both the screen text and the rows the fake server stored in
 * giaoviec, giaoviec_quatrinh, lichcongtac, lichcanhan and uploads. Several tests count server log
 * lines before an action and wait until the count grows, so they only go on once a request has
 * actually been served. The helpers TapInTime, Search, OpenAttendees and SeeInHistory chain the
 * navigations the tests repeat.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>Tasks and schedules, through the device screen.</summary>
    [Collection("app")]
    public class TasksTests
    {
        /// <summary>
        /// One fixture is shared by the whole collection; xUnit builds a new instance per test, so
        /// the constructor's Reset runs before every test.
        /// </summary>
        readonly TheApp app;
        public TasksTests(TheApp app) { this.app = app; app.Reset(); }

        /// <summary>Taps the home tile "Còn hạn: N" whatever N the earlier tests left.</summary>
        void TapInTime()
        {
            // Show returns the whole screen as text. Each line is trimmed because list rows may be
            // indented. For example "  Còn hạn: 5" becomes "Còn hạn: 5", and that exact text is
            // tapped. First throws if no such line is on screen.
            var line = app.Phone.Show().Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("Còn hạn: "));
            app.Phone.Tap(line);
        }

        /// <summary>
        /// The report left out of the in-time list is the one the head's test finds under "Quá
        /// hạn", so the leader's list must be filtered by state.
        /// </summary>
        [Fact]
        public void LeaderSeesTheUnitsTasksInTimeOnly()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            TapInTime();
            var screen = app.See("Rà soát các công trình xây dựng không phép");
            Assert.Contains("Kiểm tra hiện trạng vỉa hè đường Lê Lợi", screen);
            Assert.DoesNotContain("Báo cáo tình hình trật tự đô thị quý I", screen);
        }

        [Fact]
        public void HeadSeesTheirTaskCountsAndTheLateOnes()
        {
            app.LogIn("truongphong", "0901000002");
            app.SeeMainScreen();
            // The head's seeded counts: five tasks in time, one late and none due soon; the late
            // tile leads to the list below.
            app.See("Còn hạn: 5");
            app.See("Quá hạn: 1");
            app.See("Sắp đến hạn: 0");
            app.Phone.Tap("Quá hạn: 1");
            // "Tôi giao": none of the tasks the head gave is late; its empty first page still counts both tabs.
            Assert.Contains("[Tôi giao (0)]", app.See("[Cần làm (1)]")); // both start at (0)
            // Tapping the tab reloads it, and the assertions then check that the other tab's count
            // is still kept.
            app.Phone.Tap("Cần làm (1)");
            var screen = app.See("Báo cáo tình hình trật tự đô thị quý I");
            Assert.DoesNotContain("Rà soát các công trình xây dựng không phép", screen);
            Assert.Contains("[Tôi giao (0)]", screen);   // each tab counts its own list
            Assert.Contains("[Cần làm (1)]", screen);
        }

        [Fact]
        public void AnotherUsersTaskChangeReloadsTheHomeCounts()
        {
            // The mark is taken before logging in, so only this session's log lines are searched
            // for the realtime start.
            var mark = app.Server.Log.Lines.Count;
            app.LogIn("chuyenvien", "0901000003");
            app.SeeMainScreen();
            app.See("Còn hạn: 1");
            app.See("Sắp đến hạn: 0");
            // The pushed notice below can only reach the app once its own realtime connection has
            // started, so the test waits for that request first.
            app.Until(() => app.Server.Log.Lines.Skip(mark).Any(l => l.Contains("App.Dashboard/ServiceRealtime/signalr/start")), "no realtime connection");
            // These are requests for the home statistics of user 13, the id the schedule test
            // finds stored for chuyenvien.
            int Reloads() => app.Server.Log.Lines.Count(l => l.Contains("ThongKe_GiaoViec_Tong/13/"));
            var before = Reloads();
            // The head's app gives chuyenvien a task due tomorrow, then tells the others of it, as ThemGiaoViec does.
            using var http = new System.Net.Http.HttpClient();
            // Inserts a task straight through the portal API as user 12 for "CN_13,", so it goes
            // to chuyenvien. Its deadline is tomorrow at 17:00, which puts it among tasks due
            // soon. The response's GiaoViecID is read below.
            var task = JObject.Parse(http.PostAsync("http://portal.example/App.Portal/ServiceAPI/api/App_GiaoViec_Ins_V2/", new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["NguoiGiaoViecID"] = "12", ["TenNguoiGiaoViec"] = "Trần Thị Bình", ["NoiDungGiaoViec"] = "Báo cáo gấp số hộ lấn chiếm",
                ["HanXuLyGV"] = TheApp.Day(1, "yyyy-MM-dd") + " 17:00:00", ["TepTin"] = "", ["ListCB_DV"] = "CN_13,",
            })).Result.Content.ReadAsStringAsync().Result);
            // A second client joins the realtime hub as user 2, the same user id the task-creation
            // test finds in the server log when the head's app tells the others.
            var hub = new HubConnection("http://dashboard.example/App.Dashboard/ServiceRealtime", new Dictionary<string, string> { ["UserID"] = "2", ["Token"] = "" });
            var proxy = hub.CreateHubProxy("chat");
            Assert.True(hub.Start().Wait(TheApp.Wait));
            // Type "GV" and the new task's id make the broadcast that has the home counts
            // reloaded. Each Wait is bounded by TheApp.Wait, and the asserts fail if it runs out.
            Assert.True(proxy.Invoke("realTimeData", new { loai = "GV", Id = (long)task["GiaoViecID"], groupId = 0, list = "CN_13,", userId = 0, donviId = 0 }).Wait(TheApp.Wait));
            hub.Stop();
            // The counts move from 0 to 1 due soon and from 1 to 2 in time, and the larger reload
            // count shows the statistics were requested again.
            app.See("Sắp đến hạn: 1");
            app.See("Còn hạn: 2");
            Assert.True(Reloads() > before);
        }

        [Fact]
        public void MenuTasksIGaveListsThemWithTheirState()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.OpenMenu("Công việc đã giao");
            var screen = app.See("Tổng hợp ý kiến cử tri");
            // "Đã duyệt" is the given task's state. The in-time task the leader sees on the home
            // list is absent, because this menu lists only tasks the leader gave.
            Assert.Contains("Đã duyệt", screen);
            Assert.DoesNotContain("Kiểm tra hiện trạng vỉa hè", screen);
        }

        [Fact]
        public void WeekScheduleTabShowsMyAndTheUnitsApprovedMeetingsByDay()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.Phone.Tap("Lịch công tác");
            var screen = app.See("Họp giao ban đầu tuần");
            // TheApp.Day(0) formats today's date as the list heads a day. The personal tab shows
            // today's approved meeting but not the unit's entries. The "Ủy ban" tab adds the
            // unit's entry two days ahead.
            Assert.Contains(TheApp.Day(0) + " - ", screen);
            Assert.DoesNotContain("Kiểm tra công trình đường Lê Lợi", screen);
            Assert.DoesNotContain("Tiếp công dân định kỳ", screen);
            app.Phone.Tap("Ủy ban");
            screen = app.See("Tiếp công dân định kỳ");
            Assert.Contains(TheApp.Day(2) + " - ", screen);
            Assert.Contains("Họp giao ban đầu tuần", screen);
        }

        [Fact]
        public void ApproverListsWaitingSchedules()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.OpenMenu("Duyệt lịch");
            var screen = app.See("Kiểm tra công trình đường Lê Lợi");
            // The meeting seen on the week schedule is already approved, so the approval list must
            // not show it.
            Assert.DoesNotContain("Họp giao ban đầu tuần", screen);
        }

        [Fact]
        public void StaffReportsATaskWithAFileAndItIsStoredWithItsHistory()
        {
            app.LogIn("chuyenvien", "0901000003");
            app.SeeMainScreen();
            TapInTime();
            app.See("Kiểm tra hiện trạng vỉa hè đường Lê Lợi");
            // Filters the in-time list, so the buttons tapped next belong to this one task.
            Search("Kiểm tra hiện trạng vỉa hè");
            app.See("Kiểm tra hiện trạng vỉa hè đường Lê Lợi");
            app.Phone.Tap("Báo cáo");
            app.See("Gửi Báo Cáo");
            // Picks the sample file as an attachment; "bao-cao.pdf" appearing confirms the pick,
            // and WaitLoaded is awaited before typing and sending.
            app.Phone.Tap("Tệp đính kèm:");
            app.Phone.Tap("Tập tin");
            app.See("bao-cao.pdf");
            app.WaitLoaded();
            app.Phone.Type("Nhập nội dung giao việc ...", "Đã kiểm tra, vỉa hè bị lấn chiếm 20m");
            app.Phone.Tap("Gửi Báo Cáo");
            app.See("Đã báo cáo thành công");
            // A report sets task 3 to state 2, stores the text and the uploaded file's path under
            // Upload, and adds a history row.
            var task = app.Server.Store.Find("giaoviec", t => (long)t["GiaoViecID"] == 3);
            Assert.Equal("Đã kiểm tra, vỉa hè bị lấn chiếm 20m", (string)task["NoiDungBaoCao"]);
            Assert.Equal(2, (int)task["TinhTrangID"]);
            Assert.Contains("Upload/bao-cao.pdf", (string)task["FileBaoCao"]);
            Assert.Contains(app.Server.Store.Rows("giaoviec_quatrinh"), q => (long)q["GiaoViecID"] == 3 && ((string)q["NoiDung"]).Contains("lấn chiếm 20m"));
            // "Thoát" closes the success alert, and the leader then logs in to see the report from
            // the giver's side.
            app.Phone.Tap("Thoát");
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            TapInTime();
            app.See("Rà soát các công trình xây dựng không phép");
            Search("Kiểm tra hiện trạng vỉa hè");
            // Splitting on "Chi tiết" gives two parts only when the text occurs once. For example
            // "A Chi tiết B" gives ["A ", " B"], so the filtered list holds exactly one task.
            app.Until(() => app.Phone.Show().Split("Chi tiết").Length == 2, "not one task found");
            app.Phone.Tap("Chi tiết");
            app.See("Nội dung báo cáo: Đã kiểm tra, vỉa hè bị lấn chiếm 20m");
            app.See("bao-cao.pdf");
            app.Phone.Tap("Quá trình");
            app.See("Báo cáo: Đã kiểm tra, vỉa hè bị lấn chiếm 20m");
        }

        [Fact]
        public void MissionsByUnitLeadToThatUnitsMissionsInTime()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.Phone.Tap("Phân công nhiệm vụ");
            app.See("Ủy ban nhân dân Phường 1");
            // "1" is a count cell in the unit's row, and tapping it opens that unit's missions in
            // time.
            app.Phone.Tap("1");
            var screen = app.See("Lập phương án giải tỏa lấn chiếm vỉa hè");
            Assert.DoesNotContain("Báo cáo công tác phòng chống dịch", screen);
        }

        /// <summary>
        /// States as stored here: 2 is reported, 3 is approved and 4 is returned; an empty return
        /// reason is refused first.
        /// </summary>
        [Fact]
        public void LeaderApprovesOneReportedTaskAndReturnsAnother()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            TapInTime();
            app.See("Rà soát các công trình xây dựng không phép");
            Search("Thống kê hộ kinh doanh");
            app.See("Đã thống kê 120 hộ");
            app.Phone.Tap("Duyệt");
            app.Phone.Tap("Đồng ý");
            app.Until(() => (int)app.Server.Store.Find("giaoviec", t => (long)t["GiaoViecID"] == 5)["TinhTrangID"] == 3, "the approval was not stored");
            // Once approved, the task leaves the filtered list, which then shows the empty-result
            // message.
            app.See("Không tìm thấy kết quả!");

            Search("Cập nhật bản đồ quy hoạch");
            app.See("Đã cập nhật 3 phường");
            app.Phone.Tap("Trả lại báo cáo");
            app.Phone.Tap("Trả lại");
            // The refusal alert closes with "Thoát", and the reason is typed on the same form
            // afterwards.
            app.See("Vui lòng nhập nội dung phản hồi");
            app.Phone.Tap("Thoát");
            app.Phone.Type("Nhập nội dung trả lại", "Thiếu phường 5");
            app.Phone.Tap("Trả lại");
            app.Until(() => (string)app.Server.Store.Find("giaoviec", t => (long)t["GiaoViecID"] == 6)["NoiDungTraLai"] == "Thiếu phường 5", "the return was not stored");
            Assert.Equal(4, (int)app.Server.Store.Find("giaoviec", t => (long)t["GiaoViecID"] == 6)["TinhTrangID"]);
        }

        [Fact]
        public void MenuTasksReportedToMeListsTheReport()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.OpenMenu("Công việc đã báo cáo");
            var screen = app.See("Khảo sát nhu cầu bãi giữ xe");
            Assert.Contains("Cần thêm 2 bãi giữ xe", screen);
            Assert.DoesNotContain("Rà soát các công trình xây dựng không phép", screen);
        }

        [Fact]
        public void ApproverApprovesDeletesAndPostponesSchedules()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.OpenMenu("Duyệt lịch");
            app.See("Họp triển khai phòng cháy chữa cháy");
            // "done", "delete" and "cancel" are the row's icon names. They lead to daDuyet 1, a
            // removed row and daDuyet 2, in that order. Each action is confirmed with "Có" first.
            app.Phone.Tap("done");
            app.Phone.Tap("Có");
            app.See("Duyệt thành công.");
            Assert.Equal(1, (int)app.Server.Store.Find("lichcongtac", l => (long)l["lichCongTacID"] == 3)["daDuyet"]);
            // The list refreshes after the alert, so the test waits for the approved entry to drop
            // out before tapping the next row.
            app.Until(() => !app.Phone.Show().Contains("Họp triển khai phòng cháy chữa cháy"), "the approved entry stayed listed");
            app.See("Họp rà soát hồ sơ đất đai");
            app.Phone.Tap("delete");
            app.Phone.Tap("Có");
            app.See("Xóa thành công.");
            Assert.Null(app.Server.Store.Find("lichcongtac", l => (long)l["lichCongTacID"] == 4));
            app.Until(() => !app.Phone.Show().Contains("Họp rà soát hồ sơ đất đai"), "the deleted entry stayed listed");
            app.See("Họp tổng kết phong trào thi đua");
            app.Phone.Tap("cancel");
            app.See("Hoãn lịch thành công.");
            Assert.Equal(2, (int)app.Server.Store.Find("lichcongtac", l => (long)l["lichCongTacID"] == 5)["daDuyet"]);
        }

        [Fact]
        public void IndicatorsByUnitLeadToThatUnitsIndicatorsMet()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.Phone.Tap("Chỉ tiêu cấp quận");
            app.See("Ủy ban nhân dân Quận");
            // "1" is the district unit's count cell, and tapping it opens the indicators that unit
            // met.
            app.Phone.Tap("1");
            var screen = app.See("Tỷ lệ hồ sơ giải quyết đúng hạn");
            Assert.DoesNotContain("Số vụ vi phạm được xử lý", screen);
            // Two Backs return to the home screen, where the ward tile is found.
            app.Phone.Back(); app.Phone.Back();
            app.Phone.Tap("Chỉ tiêu cấp phường");     // the wards' indicators, not the district's units again
            Assert.DoesNotContain("Ủy ban nhân dân Quận", app.See("Ủy ban nhân dân Phường 1"));
        }

        [Fact]
        public void LeaderAssignsASubTaskWithAFileAndItShowsInTheTasksHistory()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            TapInTime();
            app.See("Rà soát các công trình xây dựng không phép");
            Search("Rà soát các công trình");
            app.See("Rà soát các công trình xây dựng không phép");
            app.Phone.Tap("Phân công");
            // On timeout the message holds the phone's recorded errors and the current screen,
            // which help tell why the form never opened.
            Assert.True(app.Phone.WaitFor("Nội dung phân công", TheApp.Wait), string.Join("\n", app.Phone.Errors) + app.Phone.Show());
            app.Phone.Tap("Tệp đính kèm:");
            app.Phone.Tap("Tập tin");
            app.See("bao-cao.pdf");
            app.WaitLoaded();
            app.Phone.Tap("Chọn cán bộ/đơn vị phân công");
            app.See("Lê Văn Cường");
            app.Phone.Tap("Lê Văn Cường");
            // "Xong" closes the picker, and the counter shows that exactly one recipient was kept.
            app.Phone.Tap("Xong");
            app.See("Cán Bộ/Đơn Vị đã chọn: 1");
            app.Phone.Type("Nhập nội dung giao việc ...", "Khảo sát 5 công trình đường Hai Bà Trưng");
            app.Phone.Tap("Phân Công");
            app.Until(() => app.Server.Store.Find("giaoviec", t => (string)t["NoiDungGiaoViec"] == "Khảo sát 5 công trình đường Hai Bà Trưng") != null, "the sub-task was not stored");
            var sub = app.Server.Store.Find("giaoviec", t => (string)t["NoiDungGiaoViec"] == "Khảo sát 5 công trình đường Hai Bà Trưng");
            // The sub-task hangs under task 1, the one searched for, and goes to user 13, Lê Văn
            // Cường. The parent task's history gets a row naming it.
            Assert.Equal(1, (long)sub["ParentID"]);
            Assert.Equal(13, (long)sub["NguoiXuLyID"]);
            Assert.Contains("Upload/bao-cao.pdf", (string)sub["FileGiaoViec"]);
            Assert.Contains(app.Server.Store.Rows("giaoviec_quatrinh"), q => (long)q["GiaoViecID"] == 1 && ((string)q["NoiDung"]).Contains("Hai Bà Trưng"));
            SeeInHistory("Rà soát các công trình", "Phân công: Khảo sát 5 công trình đường Hai Bà Trưng");
            // Leaves the history page for the list, where the new sub-task is found by its own
            // text.
            app.Phone.Back();
            Search("Khảo sát 5 công trình");
            app.Until(() => app.Phone.Show().Split("Chi tiết").Length == 2, "not one task found");
            app.Phone.Tap("Chi tiết");
            app.See("Giao cho: Lê Văn Cường");
            app.See("bao-cao.pdf");
        }

        [Fact]
        public void LeaderDeletesATaskAndItLeavesTheStore()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            TapInTime();
            app.See("Rà soát các công trình xây dựng không phép");
            Search("Kiểm tra hiện trạng vỉa hè");
            // The executor line marks the search result's row, and its "Tác vụ" menu holds "Xóa"
            // and "Sửa".
            app.See("Người thực hiện: Lê Văn Cường");
            app.Phone.Tap("Tác vụ");
            app.Phone.Tap("Xóa");
            app.Phone.Tap("Đồng ý");
            app.Until(() => app.Server.Store.Find("giaoviec", t => (long)t["GiaoViecID"] == 3) == null, "the task was not deleted");
            // The store is checked first. The screen is waited on separately, because the list
            // refreshes on its own time.
            app.Until(() => !app.Phone.Show().Contains("Người thực hiện: Lê Văn Cường"), "the task stayed listed");
        }

        [Fact]
        public void LeaderEditsATaskAndTheNewContentIsStored()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            TapInTime();
            app.See("Rà soát các công trình xây dựng không phép");
            Search("Kiểm tra hiện trạng vỉa hè");
            app.See("Người thực hiện: Lê Văn Cường");
            app.Phone.Tap("Tác vụ");
            app.Phone.Tap("Sửa");
            // The edit form opens with the current assignee ticked; only the content is changed
            // here.
            app.See("Cập Nhật");
            app.See("Lê Văn Cường");
            app.Phone.Type("Nhập nội dung giao việc ...", "Kiểm tra vỉa hè đường Lê Lợi và Pasteur");
            app.Phone.Tap("Cập Nhật");
            app.Until(() => (string)app.Server.Store.Find("giaoviec", t => (long)t["GiaoViecID"] == 3)["NoiDungGiaoViec"] == "Kiểm tra vỉa hè đường Lê Lợi và Pasteur", "the edit was not stored");
            SeeInHistory("Kiểm tra vỉa hè", "Sửa: Kiểm tra vỉa hè đường Lê Lợi và Pasteur");
        }

        [Fact]
        public void HeadAddsAScheduleEntryWithAttendeesPlaceAndChair()
        {
            app.LogIn("truongphong", "0901000002");
            app.SeeMainScreen();
            app.Phone.Tap("Lịch công tác");
            app.See("Họp giao ban đầu tuần");
            app.Phone.Tap("plus");
            app.See("Chọn người chủ trì");
            // The form loads its chairs and rooms side by side: pick each once it is there.
            app.PickWhenLoaded("Chọn người chủ trì", "Nguyễn Văn An");
            app.PickWhenLoaded("Chọn địa điểm", "Hội trường");
            app.Phone.Type("Nhập nội dung", "Họp bàn kế hoạch chỉnh trang đô thị");
            // In the attendee picker, "Lưu" returns to the form (its chair field shows again), and
            // the second "Lưu" saves the entry.
            OpenAttendees();
            app.Phone.Tap("Lê Văn Cường");
            app.Phone.Tap("Lưu");
            app.See("Chọn người chủ trì");
            app.Phone.Tap("Lưu");
            app.Until(() => app.Server.Store.Find("lichcongtac", l => (string)l["noiDungCongViec"] == "Họp bàn kế hoạch chỉnh trang đô thị") != null, "the entry was not stored");
            var row = app.Server.Store.Find("lichcongtac", l => (string)l["noiDungCongViec"] == "Họp bàn kế hoạch chỉnh trang đô thị");
            // The chair, room and attendee are stored by name on the schedule row.
            Assert.Equal("Nguyễn Văn An", (string)row["nguoiChuTri"]);
            Assert.Equal("Hội trường", (string)row["tenPhongHop"]);
            Assert.Equal("Lê Văn Cường", (string)row["thanhPhan"]);
        }

        /// <summary>On the schedule form, opens the attendee picker once its list has loaded (it loads beside the form's other lists).</summary>
        void OpenAttendees()
        {
            app.Until(() =>
            {
                if (!app.Phone.Show().Contains("Danh sách thành phần tham dự.")) app.Phone.Tap("playlist_add"); // Until asks once more when done
                app.See("Danh sách thành phần tham dự.");
                // The list gets one second to appear. Otherwise the picker is closed and Until
                // opens it again on its next round.
                if (app.Phone.WaitFor("Lê Văn Cường", System.TimeSpan.FromSeconds(1))) return true;
                app.Phone.Back();
                app.See("Chọn người chủ trì");
                return false;
            }, "no attendees");
        }

        [Fact]
        public void AttendeeSearchClearedListsEveryAttendeeAgain()
        {
            app.LogIn("truongphong", "0901000002");
            app.SeeMainScreen();
            app.Phone.Tap("Lịch công tác");
            app.See("Họp giao ban đầu tuần");
            app.Phone.Tap("plus");
            app.See("Chọn người chủ trì");
            OpenAttendees();
            // The search is lower case without diacritics, and it must still leave Lê Văn Cường.
            app.Phone.Type("Tìm kiếm thành viên", "cuong");
            app.Phone.Tap("\uF375");
            app.Until(() => !app.Phone.Show().Contains("Nguyễn Văn An"), "the search should leave only Lê Văn Cường");
            // Clearing the box and searching again has to bring back the full list, not keep the
            // last filter.
            app.Phone.Type("Tìm kiếm thành viên", "");
            app.Phone.Tap("\uF375");
            app.See("Nguyễn Văn An");
            app.See("Lê Văn Cường");
        }

        [Fact]
        public void ApproverMovesAWaitingScheduleToAnotherDayAndRoomWithAReason()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.OpenMenu("Duyệt lịch");
            app.See("Họp triển khai phòng cháy chữa cháy");
            // The "replay" icon opens the form for moving the entry.
            app.Phone.Tap("replay");
            app.PickWhenLoaded("Chọn địa điểm", "Hội trường");
            // The date field is labelled with today's short date; picking 2099-01-10 sets the new
            // day.
            app.Phone.Pick(System.DateTime.Today.ToString("d"), "2099-01-10");
            app.Phone.Tap("Lưu");
            // Saving without a reason is refused, so the reason is typed and the save repeated.
            app.See("Vui lòng nhập lý do.");
            app.Phone.Type("Nhập nội dung", "Phòng họp số 2 đang sửa");
            app.Phone.Tap("Lưu");
            app.Until(() => (string)app.Server.Store.Find("lichcongtac", l => (long)l["lichCongTacID"] == 3)["lyDoDoi"] == "Phòng họp số 2 đang sửa", "the move was not stored");
            Assert.Equal("Hội trường", (string)app.Server.Store.Find("lichcongtac", l => (long)l["lichCongTacID"] == 3)["tenPhongHop"]);
            Assert.StartsWith("2099-01-10", (string)app.Server.Store.Find("lichcongtac", l => (long)l["lichCongTacID"] == 3)["ngayHop"]);
            // Once the first waiting entry is moved, the next waiting entry is still listed.
            app.See("Họp tổng kết phong trào thi đua");
        }

        [Fact]
        public void ApproverEditsAWaitingScheduleEntryAndAttachesAFile()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.OpenMenu("Duyệt lịch");
            app.See("Họp triển khai phòng cháy chữa cháy");
            app.Phone.Tap("edit");
            // The edit form opens filled with the entry's calendar and room. Only the chair and
            // content change, and the file is added.
            app.See("Chọn lịch: Lịch Ủy ban nhân dân Quận");
            app.See("Chọn địa điểm: Phòng họp số 2");
            app.PickWhenLoaded("Chọn người chủ trì", "Nguyễn Văn An");
            app.Phone.Type("Nhập nội dung", "Họp triển khai PCCC mùa khô");
            app.Phone.Tap("Tệp đính kèm:");
            app.Phone.Tap("Tập tin");
            app.See("bao-cao.pdf");
            app.WaitLoaded();
            app.Phone.Tap("Lưu");
            app.See("Nội dung: Họp triển khai PCCC mùa khô");
            var row = app.Server.Store.Find("lichcongtac", l => (long)l["lichCongTacID"] == 3);
            Assert.Equal("Nguyễn Văn An", (string)row["nguoiChuTri"]);
            Assert.Equal("Phòng họp số 2", (string)row["tenPhongHop"]);
            // The attendee set before is kept, because the edit did not touch it.
            Assert.Equal("Lê Văn Cường", (string)row["thanhPhan"]);
            app.Phone.Tap("edit");
            // Reopening the form shows the saved file as a line of its own.
            app.See("\nbao-cao.pdf\n");
        }

        [Fact]
        public void PersonalScheduleUsesTheDatesPickedInTheCalendarAndEmptyContentIsRefused()
        {
            app.LogIn("chuyenvien", "0901000003");
            app.SeeMainScreen();
            app.OpenMenu("Lịch cá nhân");
            app.See("Nhập nội dung");
            // An empty save is refused before any dates are chosen.
            app.Phone.Tap("Lưu");
            app.See("Vui lòng nhập nội dung.");
            // The date field is labelled with today's date as dd/MM/yyyy, and tapping it opens the
            // range picker.
            app.Phone.Tap(System.DateTime.Today.ToString("dd/MM/yyyy"));
            app.See("Chọn ngày");
            app.Phone.Pick("Từ ngày", "2099-02-03");
            app.Phone.Pick("Đến ngày", "2099-02-05");
            app.Phone.Tap("Chọn");
            // After "Chọn" the field shows the range's end date.
            app.See("05/02/2099");
            app.Phone.Type("Nhập nội dung", "Tập huấn nghiệp vụ");
            app.Phone.Tap("Lưu");
            app.See("Đăng ký thành công");
            var row = app.Server.Store.Find("lichcanhan", r => (string)r["NoiDung"] == "Tập huấn nghiệp vụ");
            Assert.Equal(13, (long)row["UserID"]);
            Assert.StartsWith("2099-02-03", (string)row["NgayBatDau"]);
            Assert.StartsWith("2099-02-05", (string)row["NgayKetThuc"]);
            // The entry then appears on the user's own schedule under its start day.
            app.Phone.Tap("Lịch công tác");                // the user's own schedule lists it
            app.See("03/02/2099 - ");
            app.See("Tập huấn nghiệp vụ");
        }

        [Fact]
        public void TaskStatisticsLeadFromAGiverToAnAssigneesTasks()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.Phone.Tap("Phân công giao việc");
            // A giver's row: name, then the in-time count, then the late count.
            app.See("Nguyễn Văn An | 5 | 1");
            app.Phone.Back();
            // Offline, the page is built from cached rows, and its totals must be summed from
            // those rows.
            app.Offline(() =>
            {
                app.Phone.Tap("Phân công giao việc");
                app.See("Tổng cộng\n6\n1");     // the totals follow the cached rows
            });
            // The in-time count "5" leads to that giver's assignees.
            app.Phone.Tap("5");
            app.See("TK CÁN BỘ/ĐƠN VỊ THỰC HIỆN");
            app.See("Trần Thị Bình | 5 | 0");
            app.Phone.Back();
            app.Offline(() =>
            {
                app.Phone.Tap("5");
                app.See("Tổng cộng\n5\n0");     // the totals follow the cached rows
            });
            // The assignee's "5" lists that person's tasks in time, without the late report or the
            // task of another assignee.
            app.Phone.Tap("5");
            var screen = app.See("Rà soát các công trình xây dựng không phép");
            Assert.Contains("Khảo sát nhu cầu bãi giữ xe", screen);
            Assert.DoesNotContain("Báo cáo tình hình trật tự đô thị quý I", screen);
            Assert.DoesNotContain("Kiểm tra hiện trạng vỉa hè", screen);
        }

        /// <summary>Opened offline, a giver's overdue assignees show none of the in-time rows seen before.</summary>
        [Fact]
        public void TaskStatisticsOfflineShowNoRowsOfAnotherState()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            app.Phone.Tap("Phân công giao việc");
            app.See("Nguyễn Văn An | 5 | 1");
            app.Phone.Tap("5");
            app.See("Trần Thị Bình | 5 | 0");
            app.Phone.Back();
            app.See("Nguyễn Văn An | 5 | 1");
            app.Offline(() =>
            {
                app.Phone.Tap("1");
                // The late cell, opened offline, must not reuse the in-time rows cached a moment
                // ago, so it shows the empty-result message.
                Assert.DoesNotContain("Trần Thị Bình | 5 | 0", app.See("Không tìm thấy kết quả!"));
            });
        }

        [Fact]
        public void HeadCreatesATaskWithAFileForAPickedUserAndEmptyInputIsRefused()
        {
            // Log lines from before this test are skipped in the realtime checks below.
            var mark = app.Server.Log.Lines.Count;
            app.LogIn("truongphong", "0901000002");
            app.SeeMainScreen();
            app.Phone.Tap("Thêm giao việc");
            // The hint marks that no recipient is picked yet. Saving in this state raises an
            // alert, closed with "Đồng ý".
            app.See("Vui lòng chọn Cán Bộ/Đơn Vị phân công");
            app.Phone.Tap("Thêm Mới");
            app.See("Đồng ý");
            app.Phone.Tap("Đồng ý");
            app.Phone.Tap("Tệp đính kèm:");
            app.Phone.Tap("Tập tin");
            app.See("bao-cao.pdf");
            app.WaitLoaded();
            app.Phone.Tap("Vui lòng chọn Cán Bộ/Đơn Vị phân công");
            app.See("Lê Văn Cường");
            app.Phone.Tap("Lê Văn Cường");
            app.Phone.Tap("Xong");
            app.See("Nội dung giao việc");
            app.Phone.Tap("Thêm Mới");
            // With a recipient but no content, saving is refused again.
            app.See("Vui lòng nhập nội dung giao việc");
            app.Phone.Tap("Đồng ý");
            // Both refused saves added nothing: the seeded eight tasks are still all there.
            Assert.Equal(8, app.Server.Store.Rows("giaoviec").Count);
            app.Phone.Type("Nhập nội dung giao việc ...", "Góp ý kế hoạch chỉnh trang vỉa hè");
            // The deadline field is labelled with today's date; the pick sets 2099-03-01, which is
            // stored as a date only.
            app.Phone.Pick(System.DateTime.Today.ToString("dd/MM/yyyy"), "2099-03-01");
            // the app tells others only when its realtime connection has started
            app.Until(() => app.Server.Log.Lines.Skip(mark).Any(l => l.Contains("App.Dashboard/ServiceRealtime/signalr/start")), "no realtime connection");
            app.Phone.Tap("Thêm Mới");
            app.See("Giao việc thành công");
            var task = app.Server.Store.Find("giaoviec", t => (string)t["NoiDungGiaoViec"] == "Góp ý kế hoạch chỉnh trang vỉa hè");
            Assert.Equal(12, (long)task["NguoiGiaoID"]);
            Assert.Equal(13, (long)task["NguoiXuLyID"]);
            Assert.Equal("2099-03-01", (string)task["HanXuLy"]);
            Assert.Contains("Upload/bao-cao.pdf", (string)task["FileGiaoViec"]);
            // The upload also gets a row of its own, with the same path the task stores.
            Assert.Contains(app.Server.Store.Rows("uploads"), u => (string)u["Path"] == "Upload/bao-cao.pdf");
            // The notice is logged as coming from user 2 with type "GV", the same call the reload
            // test makes by hand.
            app.Until(() => app.Server.Log.Lines.Skip(mark).Any(l => l.Contains("hub chat.realTimeData from user 2") && l.Contains("\"GV\"")), "the others were not told");
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
            TapInTime();
            app.See("Rà soát các công trình xây dựng không phép");
            Search("Góp ý kế hoạch");
            app.See("Người thực hiện: Lê Văn Cường");
            app.Phone.Tap("Chi tiết");
            // The giver shows as Trần Thị Bình, the name of the user 12 who gave the task.
            Assert.Contains("Người giao: Trần Thị Bình", app.See("Giao cho: Lê Văn Cường"));
            app.See("bao-cao.pdf");
        }

        /// <summary>Closes the success alert, opens the leader's list afresh, finds the one task, opens its detail and sees the text in its history.</summary>
        void SeeInHistory(string search, string text)
        {
            app.See("[Thoát]");
            app.Phone.Tap("Thoát");
            app.Phone.Back(); // the list left behind reloads on return, which would race the search
            app.SeeMainScreen();
            TapInTime();
            app.See("Rà soát các công trình xây dựng không phép");
            Search(search);
            // The same one-occurrence check as in the reporting test; it makes sure "Chi tiết"
            // opens the searched task.
            app.Until(() => app.Phone.Show().Split("Chi tiết").Length == 2, "not one task found");
            app.Phone.Tap("Chi tiết");
            app.See("Quá trình");
            app.Phone.Tap("Quá trình");
            app.See(text);
        }

        /// <summary>Types into the list's search box and taps its search icon.</summary>
        void Search(string text)
        {
            app.Phone.Type("Nhập nội dung cần tìm", text);
            app.Phone.Tap("\uF375");
        }
    }
}
