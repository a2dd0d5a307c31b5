using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using ServerStandIn;
using Xamarin.Forms;
using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>The home tab, its statistics drill-downs, public services and late-file complaints.</summary>
    [Collection("app")]
    public class DashboardTests
    {
        const string Detail = "\uf378"; // the list rows' "details" icon button
        readonly TheApp app;
        /// <summary>
        /// xUnit builds a new instance of this class for each test and passes in the TheApp
        /// instance, so Reset runs before every test here.
        /// </summary>
        public DashboardTests(TheApp app) { this.app = app; app.Reset(); }

        [Fact]
        public void HomeShowsTilesAndSyncBringsTodaysMeetings()
        {
            app.LogIn("chutich", "0901000001");
            // See returns the screen text it matched, so the two tiles are checked on the same
            // screen as the task figures.
            var screen = app.See("Giao việc: ");
            Assert.Contains("Trật tự đô thị", screen);
            Assert.Contains("Khiếu nại tố cáo", screen);
            // Worked example: 2 / 3 = 0.6667, shown with two decimals as 66.67%.
            app.See("Hài lòng khi nộp hồ sơ: 66.67%"); // 2 of the 3 stored ratings
            // The 33.33% must share a screen with the 100% hand-back rate, so both satisfaction
            // figures have loaded together.
            Assert.Contains("33.33%", app.See("Hài lòng khi trả hồ sơ: 100%"));

            app.Phone.Tap("Đồng bộ");
            app.See("Họp giao ban đầu tuần");   // today's meeting that the user chairs

            // The percentage label is itself the tap target that opens the satisfaction
            // drill-down.
            app.Phone.Tap("Hài lòng khi nộp hồ sơ: 66.67%");
            app.See("# Tỷ lệ đánh giá hài lòng nộp hồ sơ");
        }

        [Fact]
        public void IsoFilesByFieldThenProcedureThenListThenDetailWithSteps()
        {
            app.LogIn("chutich", "0901000001");
            app.See("Hồ sơ một cửa");
            app.Phone.Tap("Hồ sơ một cửa");
            app.See("THỐNG KÊ THEO LĨNH VỰC");
            // The row reads as field, then two counts; the offline block below reuses these
            // counts.
            app.See("- Xây dựng | 1 | 1");
            // Going back first means the offline tap below reopens the page, rather than reading
            // the one already on screen.
            app.Phone.Back();
            app.Offline(() =>
            {
                app.Phone.Tap("Hồ sơ một cửa");
                app.See("Tổng cộng\n2\n1");     // the totals follow the cached rows
            });
            // The "1" is a count cell, and the test taps it by its text to reach the per-procedure
            // statistics.
            app.Phone.Tap("1");
            app.See("THỐNG KÊ THEO THỦ TỤC");
            app.Phone.Tap("1");
            app.See("BN-0102");
            app.Phone.Tap(Detail);
            app.See("Chi tiết hồ sơ");
            app.Phone.Tap("Quá trình");
            app.See("Trần Thị Bình"); // the step's handler
        }

        [Fact]
        public void IsoFilesRefreshedOfflineLeaveNoLoadingDialog()
        {
            app.LogIn("chutich", "0901000001");
            app.See("Hồ sơ một cửa");
            app.Phone.Tap("Hồ sơ một cửa");
            app.See("THỐNG KÊ THEO LĨNH VỰC");
            app.Offline(() =>
            {
                // The refresh runs with no network, so it must end in the no-network toast.
                // WaitLoaded then checks that no loading dialog stays open.
                app.Phone.Tap("ic_refresh_white.png");
                app.See("(toast: Không có đường truyền mạng.)");
                app.WaitLoaded();
            });
        }

        [Fact]
        public void IsoFilesByLevelReachTheDetail()
        {
            app.LogIn("chutich", "0901000001");
            app.See("Hồ sơ cấp huyện"); // the home tab's ISO tiles have loaded
            app.Phone.Tap("Hồ sơ cấp huyện");
            app.See("THỐNG KÊ THEO LĨNH VỰC");
            app.Phone.Tap("Xây dựng");
            app.See("THỐNG KÊ THEO LOẠI");
            app.Phone.Tap("1");
            app.See("BN-0102");
            app.Phone.Tap(Detail);
            // The detail reached by level has to name the field the list was filtered on.
            app.See("Lĩnh vực: Xây dựng");
            app.Phone.Tap("Quá trình");
            app.See("Trần Thị Bình");

            // the ward level (BN-0106 is open) goes by receiving unit first: start again from the home tab
            app.Restart();
            app.See("Hồ sơ cấp xã");
            app.Phone.Tap("Hồ sơ cấp xã");
            // On the ward level the receiving unit comes first, so the field "Hộ tịch" only shows
            // after the unit is tapped.
            app.See("Bộ phận Địa chính - Xây dựng");
            app.Phone.Tap("Bộ phận Địa chính - Xây dựng");
            app.See("Hộ tịch");
        }

        [Fact]
        public void IsoRemindersShowTheHandlersOpenFilesByField()
        {
            app.LogIn("chuyenvien", "0901000003");
            app.Phone.Tap("Hồ sơ");
            app.See("THỐNG KÊ THEO LĨNH VỰC");
            app.See("- Xây dựng | 1 | 1"); // BN-0102 in time, BN-0101 late
            app.Phone.Back();
            app.Offline(() =>
            {
                app.Phone.Tap("Hồ sơ");
                // These totals differ from the chairman's 2/1 because this user's cached rows are
                // only the files they handle.
                app.See("Tổng cộng\n1\n1");     // the totals follow the cached rows
            });
            app.Phone.Tap("1");                // the in-time count opens its list: BN-0102 only
            // The list must hold only the in-time file of this field, so both the late file and
            // the other field's file are checked as absent.
            var list = app.See("BN-0102");
            Assert.DoesNotContain("BN-0101", list); // late
            Assert.DoesNotContain("BN-0106", list); // in time, another field
        }

        [Fact]
        public void ComplaintRemindersShowTheHandlersOpenLettersByType()
        {
            app.LogIn("chuyenvien", "0901000003");
            app.Phone.Tap("Khiếu nại");
            app.See("THỐNG KÊ THEO LOẠI ĐƠN");
            // Each row reads as type, then late count, then in-time count, so the two rows
            // together hold one letter each.
            var screen = app.See("- Tố cáo | 1 | 0");
            Assert.Contains("- Khiếu nại | 0 | 1", screen);
            app.Phone.Tap("1");                // Khiếu nại late (first row) opens its list: KN-301 only
            var list = app.See("KN-301");
            Assert.DoesNotContain("KN-302", list); // in time
            Assert.DoesNotContain("KN-303", list); // finished
        }

        [Fact]
        public void ProcessedFilesLateByFieldAndOnTimeByLevel()
        {
            app.LogIn("chutich", "0901000001");
            // The label writes the decimal with a comma and the chart with a dot. Both are matched
            // as shown, and the chart text comes before the label on the screen.
            Assert.Contains("Tổng\n66.67%\nĐúng hạn\n33.33%", app.See("Đúng hạn: 66,67%")); // 2 of the 3 finished files, in the on-time chart, filled before the label
            app.See("Trễ hạn: 50%");
            app.Phone.Tap("Trễ hạn: 50%");
            app.See("Hộ tịch");
            app.See("THỐNG KÊ THEO LĨNH VỰC");
            app.Phone.Back();

            // The same on-time label opens a different drill-down, by level, from the late one
            // tapped above.
            app.Phone.Tap("Đúng hạn: 66,67%");           // this year's finished files by level
            app.See("THỐNG KÊ HỒ SƠ ĐÃ XỬ LÝ");
            app.See("100.00%");
            // Worked example: one late file of the two on the ward level gives 1 and 50.00%.
            app.See("Hồ sơ cấp xã\n1\n50.00%");         // BN-0104 late, BN-0103 on time; BN-0105 on time
            app.Phone.Tap("Hồ sơ cấp huyện");
            app.See("Phòng Quản lý đô thị");
            app.Phone.Tap("Phòng Quản lý đô thị");
            app.See("Xây dựng");
            app.Phone.Tap("Xây dựng");
            app.See("Cấp phép sửa chữa nhà");
        }

        [Fact]
        public void HomeTakesTheUserBackWhenNoTaskFiguresWereKept()
        {
            app.LogIn("phuong1", "0901000004"); // no task role: no task figures are kept
            // The error count is taken after log-in, so only errors raised by the tap, the Back
            // and the Settle can change it.
            var errors = app.Phone.Errors.Count;
            app.Phone.Tap("Khiếu nại tố cáo");
            app.See("THỐNG KÊ THEO LOẠI ĐƠN");
            app.Phone.Back();
            app.See("Nhắc việc hôm nay");
            app.Phone.Settle();
            // The home tab must have come back without adding an error, even though this user has
            // no task figures.
            Assert.Equal(errors, app.Phone.Errors.Count);
        }

        [Fact]
        public void ComplaintsByDepartmentThenListThenDetail()
        {
            app.LogIn("chutich", "0901000001");
            app.See("Khiếu nại tố cáo");
            app.Phone.Tap("Khiếu nại tố cáo");
            app.See("Phòng Quản lý đô thị");
            app.Phone.Back();
            app.Offline(() =>
            {
                app.Phone.Tap("Khiếu nại tố cáo");
                // The two counts must match the cached department rows loaded on the online visit
                // above.
                app.See("Tổng cộng\n1\n1");     // the totals follow the cached rows
            });
            app.Phone.Tap("1");
            app.See("KN-302");
            app.Phone.Tap(Detail);
            app.See("Chi tiết khiếu nại tố cáo");
            app.See("Nội dung: Tố cáo xây dựng trái phép");
            app.Phone.Tap("Quá trình");
            app.See("Tiếp nhận | Trần Thị Bình"); // the step and its handler
        }

        [Fact]
        public void LandRecordsCountsThenListThenDetail()
        {
            app.LogIn("chutich", "0901000001");
            app.See("Hồ sơ đất đai");
            app.Phone.Tap("Hồ sơ đất đai");
            app.See("Đăng ký biến động");
            app.Phone.Back();
            app.Offline(() =>
            {
                app.Phone.Tap("Hồ sơ đất đai");
                // The totals come from the land rows cached while online.
                app.See("Tổng cộng\n1\n1");     // the totals follow the cached rows
            });
            app.Phone.Tap("1#2");                    // late: DD-401, whose history is one step
            app.See("DD-401");
            app.Phone.Tap(Detail);
            app.See("Chi tiết hồ sơ đất đai");
            app.See("Ông bà Mai Văn Phúc");
            app.Phone.Tap("Quá trình");
            app.See("Trần Thị Bình");
        }

        [Fact]
        public void ViolationsListThenDetail()
        {
            app.LogIn("chutich", "0901000001");
            app.See("Trật tự đô thị");
            app.Phone.Tap("Trật tự đô thị");
            app.See("THỐNG KÊ THEO LOẠI VI PHẠM");
            app.Phone.Tap("2");                      // Quảng cáo sai quy định: two waiting for a record, in time
            app.See("20, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(Detail);
            app.See("Nội dung: Phản ánh trùng với tin đã xử lý"); // the newest of the two
            // Three Backs undo the three taps above (tile, count, detail), which returns to the
            // screen holding the "Hạ tầng đô thị" tile.
            app.Phone.Back(); app.Phone.Back(); app.Phone.Back();
            app.Phone.Tap("Hạ tầng đô thị");
            app.See("Ủy ban nhân dân Phường 2");
            app.Phone.Back();
            app.Offline(() =>
            {
                app.Phone.Tap("Hạ tầng đô thị");
                app.See("Tổng cộng\n1\n0");     // the totals follow the cached rows
            });
            // The single in-time count opens the ward's one violation.
            app.Phone.Tap("1");
            app.See("30, Hai Bà Trưng, Phường 2");
        }

        [Fact]
        public void ViolationCountsOpenedOfflineKeepTheLastOnesShown()
        {
            app.LogIn("chutich", "0901000001");
            app.See("Trật tự đô thị");
            app.Phone.Tap("Trật tự đô thị");
            app.See("Quảng cáo sai quy định");
            app.Phone.Back();
            app.Offline(() =>
            {
                for (var i = 0; i < 2; i++) // the offline fetch of the first visit must not empty the second's
                {
                    // Each visit runs offline, so each shows the toast, yet the type list and the
                    // totals must still come from the rows cached online.
                    app.Phone.Tap("Trật tự đô thị");
                    app.See("(toast: Không có đường truyền mạng.)");
                    app.See("Quảng cáo sai quy định");
                    app.See("Tổng cộng\n2\n2");     // the unit totals follow the cached rows
                    app.Phone.Back();
                }
            });
        }

        [Fact]
        public void LateFileComplaintsListDetailAndFollow()
        {
            app.LogIn("chutich", "0901000001");
            // The tile total of 3 equals the page's 2 + 1 below.
            app.See("Hồ sơ trễ hạn\nTổng: 3");      // the tile counts the complaints its page lists
            app.Phone.Tap("Hồ sơ trễ hạn");
            app.See("Tổng cộng\n2\n1");
            app.See("- Hồ sơ trễ hạn | 2 | 1");
            app.Phone.Back();
            app.Offline(() =>
            {
                app.Phone.Tap("Hồ sơ trễ hạn");
                app.See("Tổng cộng\n2\n1");     // the totals follow the cached rows
            });
            app.Phone.Tap("2");
            app.See("Hồ sơ khai sinh chưa được trả");
            app.Phone.Tap(Detail);
            app.See("Chi tiết phản ánh");
            // The row count before the tap is the baseline, so the test does not rely on how many
            // follows are seeded.
            var before = app.Server.Store.Rows("pahs_quantam").Count;
            app.Phone.Tap("Quan tâm");
            // Until polls the condition, because the store write and the star change both arrive
            // after the command answers.
            app.Until(() => app.Server.Store.Rows("pahs_quantam").Count == before + 1 && FollowShown(), "the follow was not stored");
            app.Phone.Tap("Quan tâm");
            // The second tap has to remove the very row the first one added, which brings the
            // count back to the baseline.
            app.Until(() => app.Server.Store.Rows("pahs_quantam").Count == before && !FollowShown(), "the unfollow was not shown");
        }

        [Fact]
        public void HotlineCountsByTypeThenList()
        {
            app.LogIn("chutich", "0901000001");
            app.See("Điểm nóng");
            app.Phone.Tap("Điểm nóng");
            app.See("Tụ tập đua xe trái phép");     // the types of the hotline group only
            // Only the hotline group's types are listed, so a type from the violations statistics
            // must be absent.
            Assert.DoesNotContain("Quảng cáo sai quy định", app.Phone.Show());
            app.Phone.Tap("1");
            app.See("Danh sách đường dây nóng");
            app.See("15, Lê Lợi, Phường 1");
        }

        [Fact]
        public void PublicServicesApproveOneAndDeleteOne()
        {
            app.LogIn("qldt", "0901000006");
            app.OpenMenu("Danh sách đơn vị đo vẽ");
            app.See("Công ty TNHH Thiết kế Hoàng Gia");
            // Counts approved units. A row whose DaDuyet is missing or null counts as not
            // approved.
            int Approved() => app.Server.Store.Rows("dvc_donvithietke", u => (bool?)u["DaDuyet"] ?? false).Count;
            // Both baselines are read before any tap, so the approval is checked as +1 and the
            // deletion as -1 against them.
            int count = app.Server.Store.Rows("dvc_donvithietke").Count, approved = Approved();
            // the first pending unit (the latest registered) has an account with a phone, to be told of the approval

            app.Phone.Tap("Xác nhận đã duyệt");
            app.Phone.Tap("Đồng ý");
            app.Until(() => Approved() == approved + 1, "the approval was not stored");
            app.See("Đã duyệt thành công");
            app.Phone.Tap("Đóng");
            // The approved unit must leave the pending list. It shows up again under the approved
            // tab at the end of the test.
            app.Until(() => !app.Phone.Show().Contains("Công ty CP Kiến trúc An Phú"), "the approved unit stayed in the pending list");

            // The deletion acts on the pending list as it stands after the approval.
            app.Phone.Tap("Xóa đơn vị");
            app.Phone.Tap("Đồng ý");
            app.Until(() => app.Server.Store.Rows("dvc_donvithietke").Count == count - 1, "the unit was not deleted");
            app.See("Xóa thành công");
            app.Phone.Tap("Đóng");
            app.Phone.Tap("Đã duyệt");
            // The approved tab must show the unit approved above next to the one that was already
            // approved.
            app.See("Công ty TNHH Minh Long");
            app.See("Công ty CP Kiến trúc An Phú");
        }

        [Fact]
        public void LateFileHandlingListThenDetailOffersActions()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý phản ánh hồ sơ trễ hạn", "Xử lý");
            app.See("Hồ sơ cấp phép xây dựng trễ hẹn 10 ngày");
            app.Phone.Tap(Detail);
            var screen = app.See("Thông tin phản ánh hồ sơ");
            // The detail page must offer both the handle action and the forward action.
            Assert.Contains("[Xử lý]", screen);
            Assert.Contains("[Chuyển]", screen);
            app.See("Hồ sơ cấp phép xây dựng trễ hẹn 10 ngày");
            // Counts follow rows for record 701 by user 1 only, so follows by other users or on
            // other records do not change the result.
            int Follows() => app.Server.Store.Rows("pahs_quantam", q => q.Long("PhanAnhHoSoID") == 701 && q.Long("UserId") == 1).Count;
            app.Phone.Tap("Quan tâm");
            app.Until(() => Follows() == 1 && FollowShown(), "the follow was not stored");
            app.Offline(() => { app.Phone.Tap("Quan tâm"); app.Phone.Settle(); });     // a failed request answers no follow row
            // Back online, a single tap must still lead to the unfollowed state (count 0, star not
            // yellow), whatever the offline tap did.
            app.Phone.Tap("Quan tâm");
            app.Until(() => Follows() == 0 && !FollowShown(), "the unfollow was not shown");

            app.Phone.Back(); app.Phone.Back();
            app.Phone.Tap("Tra cứu");
            app.See("Tra cứu phản ánh hồ sơ");
            // The look-up covers the last 90 days, so all four records show until the handled
            // filter is applied.
            app.See("Hồ sơ khai sinh chưa được trả"); // the last 90 days: all four
            app.Phone.Tap("Đã xử lý");
            // Applying the filter must drop the unhandled birth-certificate record before the
            // handled one is opened.
            app.Until(() => !app.Phone.Show().Contains("Hồ sơ khai sinh"), "the handled filter was not applied");
            app.See("Cán bộ tiếp dân chậm trễ");
            app.Phone.Tap(Detail);
            app.See("Thông tin phản ánh hồ sơ");
            app.See("Cán bộ tiếp dân chậm trễ");
        }

        [Fact]
        public void LateFileHandledOnSiteAndForwardedToAWardAreStored()
        {
            app.LogIn("chutich", "0901000001");
            // Looks up a record by id each time it is called, so every assert reads the store as
            // it is at that moment.
            JObject Pahs(long id) => app.Server.Store.Find("pahs", p => p.Long("PhanAnhHoSoID") == id);
            void OpenList(string text)
            {
                app.OpenMenu("Xử lý phản ánh hồ sơ trễ hạn");
                app.See("Tra cứu các phản ánh đã được xử lý");
                app.Phone.Tap("Xử lý");
                app.See("Chưa xử lý");
                app.See(text);
            }
            void OpenDetail(string text)
            {
                OpenList(text);
                app.Phone.Tap(Detail);
                app.See("Thông tin phản ánh hồ sơ");
                // Waiting for the record's text makes sure the detail has loaded before its
                // actions are tapped.
                app.See(text); // loaded: its actions need the detail
            }

            OpenDetail("Hồ sơ cấp phép xây dựng trễ hẹn 10 ngày");
            app.Phone.Tap("Xử lý");
            app.See("Lưu ý: Áp dụng những trường hợp xử lý tại chỗ");
            // Counts the upload.ashx requests in the server log, which tells the test when the
            // photo has been sent.
            int Uploads() => app.Server.Log.Lines.Count(l => l.Contains("upload.ashx"));
            var uploads = Uploads();
            app.Phone.Tap("\uE412");
            app.Phone.Tap("Chụp hình");
            app.Phone.Type("Nội dung báo cáo", "Đã trả kết quả cho công dân");
            // Sending before the upload ends would be refused, as the last test shows, so the test
            // waits for the log line and then settles.
            app.Until(() => Uploads() > uploads, "the photo was not uploaded");
            app.Phone.Settle();
            app.Phone.Tap("Gửi");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            // After the success dialog closes, the app must return to the record's detail page.
            app.Until(() => app.Phone.Show().StartsWith("# Thông tin phản ánh hồ sơ"), "it did not go back to the detail");
            // Each assert calls Pahs again, so each one reads the stored row after the send.
            Assert.Equal(15, Pahs(701).Long("TinhTrangID"));
            Assert.Equal("Đã trả kết quả cho công dân", Pahs(701).Str("NoiDungBaoCaoSauXL"));
            Assert.EndsWith(".jpg@", Pahs(701).Str("URLBaoCaoSauXL"));

            OpenList("Hồ sơ sửa chữa nhà chưa có kết quả");
            // The count cell is tapped by its text; the handled record 701 must no longer be in
            // the list it opens.
            app.Phone.Tap("2"); // the in-time count (702, 704): the one handled above is no longer listed
            app.Until(() => !app.Phone.Show().Contains("Hồ sơ cấp phép xây dựng"), "the list kept the handled one");
            app.See("Hồ sơ sửa chữa nhà chưa có kết quả");
            app.Phone.Tap("\uf2bd"); // the first row's handle button
            app.Phone.Tap("Chuyển");
            // PickWhenLoaded chooses the unit only once the unit list has loaded.
            app.PickWhenLoaded("Chọn Phòng Ban", "Ủy ban nhân dân Phường 2");
            app.Phone.Type("Nội dung chuyển", "Chuyển phường xử lý");
            app.Phone.Tap("Gửi");
            app.See("Đã gửi thông tin thành công");
            app.Phone.Tap("Đóng");
            // After the dialog closes, the forward page must have been left.
            app.Until(() => !app.Phone.Show().StartsWith("# Chuyển Phòng Ban"), "it did not go back");
            // The forward stores the picked unit's id and the typed text on record 702.
            Assert.Equal(3, Pahs(702).Long("DonViID"));
            Assert.Equal("Chuyển phường xử lý", Pahs(702).Str("NoiDungChuyen"));
        }

        [Fact]
        public void LateFileHandlingRefusesToSendAPhotoWhoseUploadFailed()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Xử lý phản ánh hồ sơ trễ hạn", "Xử lý");
            app.See("Hồ sơ cấp phép xây dựng trễ hẹn 10 ngày");
            app.Phone.Tap(Detail);
            app.See("Thông tin phản ánh hồ sơ");
            app.See("Hồ sơ cấp phép xây dựng trễ hẹn 10 ngày");
            app.Phone.Tap("Xử lý");
            app.See("Lưu ý: Áp dụng những trường hợp xử lý tại chỗ");
            app.Offline(() =>
            {
                app.Phone.Tap("\uE412");
                app.Phone.Tap("Chụp hình");
                app.See("Tải hình lên không thành công");
                app.Phone.Tap("Đóng");
            });
            app.Phone.Type("Nội dung báo cáo", "Đã trả kết quả cho công dân");
            app.Phone.Tap("Gửi");
            // The failed photo stays attached, so sending is refused until it is removed.
            app.See("Có hình chưa tải lên xong hoặc bị lỗi, vui lòng chờ hoặc xóa hình đó");     // refused: not sent without its photo
            app.Phone.Tap("Đóng");
            // The report text never reaches the store, so the record's field stays null.
            Assert.Null(app.Server.Store.Find("pahs", p => p.Long("PhanAnhHoSoID") == 701).Str("NoiDungBaoCaoSauXL"));
        }

        /// <summary>The follow star shows yellow: the follow command has its answer (it ignores taps until then).</summary>
        bool FollowShown() => app.Phone.Show(colours: true).Contains("Quan tâm (in Yellow)");
    }
}
