using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>The core screens: menu, contacts, search, feedback, profile, media, reminders, web reports, connection toasts.</summary>
    [Collection("app")]
    public class CoreScreensTests
    {
        readonly TheApp app;
        public CoreScreensTests(TheApp app) { this.app = app; app.Reset(); }

        // The icon glyph of the magnifier button beside every search field (TimKiem_InputView).
        const string SearchButton = "\uF375";

        [Fact]
        public void MenuRowsOpenTheirPagesAndHomeReturnsToTheTabs()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Danh sách góp ý");
            app.See("Danh sách góp ý NBTT");
            app.OpenMenu("Danh sách nhắc việc");
            app.See("# Danh sách nhắc việc");
            app.OpenMenu("Trang chủ");
            app.SeeMainScreen();
        }

        [Fact]
        public void ContactsAreGroupedSearchedAndHandedToThePhone()
        {
            app.LogIn("chutich", "0901000001");
            app.Phone.Tap("Danh bạ");
            var screen = app.See("Trần Thị Bình");
            Assert.Contains("- T", screen);
            Assert.Contains("Lê Văn Cường", screen);

            app.Phone.Type("Tìm kiếm thành viên", "binh");
            app.Phone.Tap(SearchButton);
            app.Until(() => !app.Phone.Show().Contains("Lê Văn Cường"), "the search should leave only Trần Thị Bình");
            app.See("Trần Thị Bình");

            app.Phone.Tap("Trần Thị Bình");
            foreach (var (icon, uri) in new[] { ("ic_phone_primary.png", "tel:0901000002"), ("ic_sms_primary.png", "sms:0901000002"), ("ic_mail_primary.png", "mailto:binh.tt@quan.example") })
            {
                app.Phone.Tap(icon);
                app.See("opened: " + uri);
                Assert.Contains(uri, Launcher.Opened);
                app.Phone.Back();
            }

            app.Phone.Tap("ic_TraoDoi_primary.png");
            app.See("Nhập tin nhắn");
        }

        [Fact]
        public void ContactsFilterByUnitAndPositionNarrowsTheList()
        {
            app.LogIn("chutich", "0901000001");
            app.Phone.Tap("Danh bạ");
            app.See("Lê Văn Cường");
            app.Phone.Tap("\uE6A2");
            app.See("Ủy ban nhân dân Quận | 3 thành viên");  // its users counted
            app.Phone.Tap("Ủy ban nhân dân Quận");
            app.Phone.Tap("Chức vụ");
            app.See("Chuyên viên | 4 thành viên");
            app.Phone.Tap("Trưởng phòng");
            app.Phone.Tap("dongy.png");
            app.See("# Danh bạ");
            // The list narrows to the one Trưởng phòng of the Quận's committee.
            app.Until(() => !app.Phone.Show().Contains("Lê Văn Cường"), "the filter should leave only the Trưởng phòng");
            app.See("Trưởng phòng - Ủy ban nhân dân Quận");
        }

        // The second picture of the sample violation record at 77 Nguyễn Huệ, as the media host serves it.
        static readonly byte[] Picture = { 0xFF, 0xD8, 0xFF, 0xE0, 7, 8 };

        /// <summary>Opens the detail of the sample record at 77 Nguyễn Huệ from the violation look-up.</summary>
        void OpenRecordAt77()
        {
            app.OpenMenu("Xử lý phản ánh");
            app.See("Tra cứu");
            app.Phone.Tap("Tra cứu");
            app.See("77, Nguyễn Huệ, Phường 1");
            app.Phone.Tap("\uF378");
        }

        /// <summary>Opens the second of the two pictures of the sample record at 77 Nguyễn Huệ in the media viewer.</summary>
        string OpenViolationImages()
        {
            OpenRecordAt77();
            app.See("[vp-sau.jpg]");
            app.Phone.Tap("vp-sau.jpg");
            return app.See("# Đính kèm 2/2");
        }

        [Fact]
        public void MediaViewerOpensAtTheTappedImageAndSavesItToThePhone()
        {
            app.LogIn("chutich", "0901000001");
            OpenViolationImages();      // at the tapped image, the second of the record's two
            // The phone is new for each run, and no other test saves this picture.
            var saved = System.IO.Path.Combine(app.DataDirectory, "storage", "DCIM", "vp-sau.jpg");
            app.Phone.Tap("ic_download_white.png");
            app.See("(toast: Đã lưu vào thiết bị.)");
            Assert.Equal(Picture, System.IO.File.ReadAllBytes(saved));
        }

        [Fact]
        public void MediaViewerSharesTheImageIntoAChat()
        {
            app.LogIn("chutich", "0901000001");
            OpenViolationImages();
            app.Phone.Tap("ic_share_white.png");
            app.See("Trao đổi gần nhất");
            app.Phone.Tap("Xem thêm");
            app.See("Trần Thị Bình");
            app.Phone.Tap("Trần Thị Bình");
            app.See("(toast: Đã chuyển đến Trần Thị Bình)");
            // An image message (type 1) holding the picture's address, in the two users' private chat.
            var sent = app.Server.Store.Rows("messages").Single(m => ((string)m["Message"]).EndsWith("/Upload/vp-sau.jpg"));
            Assert.Equal("1", (string)sent["MessageType"]);
            var group = app.Server.Store.Find("chatgroups", g => (long)g["groupId"] == (long)sent["groupId"]);
            Assert.Equal("6", (string)group["groupCode"]);
        }


        [Fact]
        public void RecordFilesOpenInTheMediaViewerPicturesAndDocuments()
        {
            app.LogIn("chutich", "0901000001");     // the sample record at 77 Nguyễn Huệ keeps a picture, a PDF and a video
            OpenRecordAt77();
            app.See("Biên bản số: 15");
            app.Phone.Tap("Biên bản số: 15");
            app.See("# Đính kèm 1/3");
            // Swipes on: the PDF opens in the phone's document viewer, the video plays full screen.
            app.Phone.Swipe();
            app.See("# Đính kèm 2/3");
            app.Phone.Tap("Xem File");
            app.See("(toast: document ModalSlide_");
            app.Phone.Swipe();
            app.See("# Đính kèm 3/3");
            app.Phone.Tap("icon_play_overlay.png");
            Assert.Contains("/Upload/bb-hien-truong.mp4)", app.See("(video: "));
        }

        [Fact]
        public void InspectionFilesOpenInTheAlfrescoViewerOrTheDocumentViewer()
        {
            app.LogIn("chutich", "0901000001");     // the sample inspection's record keeps a picture and a PDF
            app.OpenMenu("Xử lý xây dựng");
            app.See("Lịch sử công trình");
            app.Phone.Tap("Lịch sử công trình");
            app.See("Không phép");
            app.Phone.Tap("\uF375");
            app.See("98/GPXD");
            app.Phone.Tap("Số lượt kiểm tra: 1");
            app.See("Lần kiểm tra thứ 1");
            app.Phone.Tap($"Lần kiểm tra thứ 1 ({TheApp.Day(-18)} )");
            app.See("bb-hien-truong.jpg");
            app.Phone.Tap("bb-hien-truong.jpg");
            // The picture opens in the Alfresco viewer from its downloaded copy; the PDF in the phone's document viewer.
            var shown = System.Text.RegularExpressions.Regex.Match(app.See("bb-hien-truong.jpg)"), @"\(web page: (.*bb-hien-truong\.jpg)\)").Groups[1].Value;
            Assert.Equal(Picture, System.IO.File.ReadAllBytes(shown));
            app.Phone.Back();
            app.See("bb-bien-ban.pdf");
            app.Phone.Tap("bb-bien-ban.pdf");
            app.See("(toast: document Alfresco_bb-bien-ban.pdf");
        }

        [Fact]
        public void SearchFindsDocumentsAndCaseFilesByKeywordPagedAndRefusesAnEmptyOne()
        {
            app.LogIn("chutich", "0901000001");
            app.Phone.Tap("Tìm kiếm");
            app.See("Nhập nội dung cần tìm");
            app.Phone.Tap(SearchButton);
            app.See("(toast: Vui lòng nhập nội dung tìm kiếm.)");

            app.Phone.Type("Nhập nội dung cần tìm", "UBND");       // eleven documents' numbers, ten a page
            app.Phone.Tap(SearchButton);
            app.See("Về việc triển khai kế hoạch chỉnh trang đô thị năm 2026");
            var shown = app.See("Về việc chỉnh trang hẻm 12 Lê Lợi");
            Assert.DoesNotContain("Hướng dẫn cấp phép xây dựng", shown);
            Assert.DoesNotContain("Kế hoạch tuyên truyền an toàn giao thông", shown);
            app.Phone.Scroll();
            app.See("Kế hoạch tuyên truyền an toàn giao thông");

            app.Phone.Tap("\uF378");
            app.See("125/UBND-VP");
            Assert.DoesNotContain("tabs:", app.Phone.Show());
            app.Phone.Back();

            // Outgoing documents are another list: the incoming ones leave it, the outgoing ones with the keyword show.
            app.Phone.Tap("Văn bản đi");
            app.See("(•) Văn bản đi");
            app.Phone.Tap(SearchButton);
            app.Until(() => !app.Phone.Show().Contains("Về việc triển khai kế hoạch chỉnh trang đô thị năm 2026"), "the incoming documents should leave the list");
            app.See("Số phát hành: 16/KH-UBND | Nội dung trích yếu: Kế hoạch ra quân lập lại trật tự vỉa hè");

            app.Phone.Tap("Hồ sơ");
            app.Phone.Type("Nhập nội dung cần tìm", "Xây dựng");
            app.Phone.Tap(SearchButton);
            Assert.DoesNotContain("000.00.01.H01-260106-0002", app.See("Số biên nhận: 000.00.01.H01-260107-0003"));
            app.Phone.Type("Nhập nội dung cần tìm", "H01");        // all 24 dossiers' numbers, twenty a page
            app.Phone.Tap(SearchButton);
            Assert.DoesNotContain("H01-260121-0021", app.See("Số biên nhận: 000.00.01.H01-260120-0020"));
            app.Phone.Scroll();
            app.See("Số biên nhận: 000.00.01.H01-260124-0024");
        }

        [Fact]
        public void SearchResultTextIsCopiedByAPressLong()
        {
            app.LogIn("chutich", "0901000001");
            app.SearchDocuments();
            app.Phone.Hold("Nội dung trích yếu: Về việc triển khai kế hoạch chỉnh trang đô thị năm 2026");
            app.See("Sao chép");
            app.Phone.Tap("Sao chép");
            app.See("(toast: Đã sao chép)");
            // The field itself is copied, without its label.
            Assert.Equal("Về việc triển khai kế hoạch chỉnh trang đô thị năm 2026", Plugin.Clipboard.CrossClipboard.Current.GetTextAsync().Result);
        }

        [Fact]
        public void ProfileShowsTheServersDetailsAndSavesANewAvatar()
        {
            // The phone's album hands the shipped sample picture (stubs/samples).
            app.LogIn("chuyenvien", "0901000003");
            app.Phone.Tap("☰");
            app.Phone.Tap("profile.png");
            app.Phone.Settle();
            app.Phone.Back(); // the menu stays open over the pushed page until closed
            app.See("# Thông tin cá nhân");
            app.See("cuong.lv@quan.example");
            app.Phone.Tap("ic_photo_camera_black_24dp.png");
            app.Phone.Tap("Album");
            app.Phone.Settle();
            app.Phone.Tap("Lưu");
            app.See("Cập nhật thành công.");
            // The menu shows the saved picture (a stream image), and it still opens the profile.
            app.Phone.Tap("Chấp nhận");
            app.Phone.Tap("☰");
            app.Phone.Tap("image");
            app.Phone.Back();
            app.See("# Thông tin cá nhân");
            var avatar = (string)app.Server.Store.Find("users", u => (string)u["UserName"] == "chuyenvien")["UrlImage"];
            Assert.StartsWith("/Upload/UserImg_", avatar);
            Assert.Contains(app.Server.Store.Rows("uploads"), u => "/" + (string)u["Path"] == avatar);
        }

        [Fact]
        public void FeedbackIsSentThenListedAndSearched()
        {
            app.LogIn("truongphong", "0901000002");
            app.OpenMenu("Danh sách góp ý");
            app.See("Danh sách góp ý NBTT");
            app.Phone.Tap("Góp ý");
            app.See("GỬI GÓP Ý");
            app.Phone.Tap("GỬI GÓP Ý");
            app.See("Vui lòng nhập nội dung góp ý.");
            app.Phone.Tap("Đóng");

            app.Phone.Type("Nhập nội dung góp ý", "Thêm lọc danh bạ theo phòng ban");
            app.Phone.Tap("GỬI GÓP Ý");
            app.See("Gửi góp ý thành công.");
            app.Phone.Tap("Đóng");
            app.See("Thêm lọc danh bạ theo phòng ban");
            Assert.Contains(app.Server.Store.Rows("gopy"), g => (string)g["NoiDung"] == "Thêm lọc danh bạ theo phòng ban" && (string)g["Username"] == "truongphong");
            Assert.DoesNotContain("Đề nghị bổ sung tìm kiếm", app.Phone.Show());   // thirteen in all, ten a page
            app.Phone.Scroll();
            app.See("Đề nghị bổ sung tìm kiếm");

            app.Phone.Type("Nhập nội dung cần tìm", "phòng ban");
            app.Phone.Tap(SearchButton);
            app.Until(() => !app.Phone.Show().Contains("Đề nghị bổ sung tìm kiếm"), "the search should leave only the matching feedback");
            app.See("Thêm lọc danh bạ theo phòng ban");
        }

        [Fact]
        public void ReminderIsAddedToTheDeviceCalendarListedAndEdited()
        {
            // The log-in's fresh install starts with an empty device calendar, so the edit icon is this reminder's.
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Danh sách nhắc việc");
            app.See("# Danh sách nhắc việc");
            app.Phone.Tap("ic_plus_white.png");
            app.See("Nhập tiêu đề");
            app.Phone.Type("Nhập tiêu đề", "Họp giao ban");
            app.Phone.Type("Nhập nội dung", "Phòng họp số 2");
            app.Phone.Tap("Thêm");
            app.See("# Danh sách nhắc việc");
            app.See("Họp giao ban");

            app.Phone.Tap("\uE3C9");
            app.See("# Sửa nhắc việc");
            app.Phone.Type("Nhập tiêu đề", "Họp giao ban tuần");
            app.Phone.Tap("Đồng ý");
            app.See("# Danh sách nhắc việc");
            Assert.DoesNotContain("Tiêu đề: Họp giao ban |", app.See("Tiêu đề: Họp giao ban tuần"));
        }

        [Fact]
        public void ReminderEndingBeforeItStartsOnTheSameDayIsRefused()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Danh sách nhắc việc");
            app.Phone.Tap("ic_plus_white.png");
            var end = System.Text.RegularExpressions.Regex.Matches(app.See("Nhập tiêu đề"), @"\{(\d\d:\d\d)\}")[1].Groups[1].Value;
            app.Phone.Type("Nhập tiêu đề", "Họp giao ban");
            app.Phone.Pick(end, "00:00");       // the end time, on the start's day, before the start (now)
            app.Phone.Tap("Thêm");
            app.See("Ngày/giờ kết thúc không được nhỏ hơn ngày/giờ bắt đầu");
        }

        [Fact]
        public void TodaysReminderOpensItsDetailFromTheHomeScreen()
        {
            app.LogIn("chutich", "0901000001");
            app.Phone.Tap("Thêm nhắc việc");
            app.See("Nhập tiêu đề");
            app.Phone.Type("Nhập tiêu đề", "Kiểm tra công trình đường số 5");
            app.Phone.Type("Nhập nội dung", "Mang theo hồ sơ cấp phép");
            app.Phone.Tap("Thêm");
            app.SeeMainScreen();
            app.See("Kiểm tra công trình đường số 5");
            app.Phone.Tap("Kiểm tra công trình đường số 5");
            app.See("# Nhắc việc");
            app.See("Mang theo hồ sơ cấp phép");
        }

        [Fact]
        public void StatisticsReportRowOpensTheWebPageWithItsAddressAndTitle()
        {
            app.LogIn("chutich", "0901000001");
            app.OpenMenu("Thống kê");
            app.See("Văn bản");
            app.Phone.Tap("Văn bản");
            app.See("Thống kê văn bản đến");
            app.Phone.Tap("Thống kê văn bản đến");
            app.See("# Thống kê văn bản đến");
            var row = app.Server.Store.Find("loaithongke", l => (string)l["tenLoaiTK"] == "Thống kê văn bản đến");
            app.See("(web page: " + (string)row["url"] + ")");
        }
    }
}
