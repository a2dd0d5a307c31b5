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

        /// <summary>A report sent today in ward 1 (unit 2), waiting for handling; its id.</summary>
        long Report(string place, string text, long status = 1)
        {
            lock (app.Server.Store.Sync)
            {
                var row = (JObject)app.Server.Store.Find("vipham", v => v.Long("ViPhamID") == 2).DeepClone();
                row.Remove("ViPhamID");
                row["SoNha"] = place;
                row["ViTri"] = place + ", Nguyễn Huệ, Phường 1";
                row["NoiDungPhanAnh"] = text;
                row["TinhTrangID"] = status;
                row["ThoiGianPhanAnh"] = DateTime.Now;          // the newest, first in every list
                row["HanXuLy"] = DateTime.Now.AddDays(7);
                return app.Server.Store.Insert("vipham", row, "ViPhamID").Long("ViPhamID");
            }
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

        /// <summary>
        /// Taps the first photo slot (a picture with no text, which the text screen does not list).
        /// </summary>
        void TapPhotoSlot() => app.Phone.OnMainThread(() =>
        {
            var slot = CurrentPage().Descendants().OfType<AppDashBoard.Extensions.MediaViewCell>().First();
            foreach (var tap in slot.Descendants().OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>())
                tap.SendTapped(slot);
        });


        /// <summary>Taps the page's view of that x:Name (a tab showing only a count).</summary>
        void TapNamed(string name) => app.Phone.OnMainThread(() =>
        {
            var view = CurrentPage().FindByName<View>(name);
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>()) tap.SendTapped(view);
        });

        /// <summary>Waits until the list shows the one place and not the other.</summary>
        void Lists(string shown, string hidden) =>
            Until(() => { var screen = app.Phone.Show(); return screen.Contains(shown) && !screen.Contains(hidden); });

        /// <summary>The page on top (call on the main thread).</summary>
        static Page CurrentPage()
        {
            Page page = Application.Current.MainPage;
            while (true)
            {
                if (page.Navigation.ModalStack.Count > 0 && page == Application.Current.MainPage) { page = page.Navigation.ModalStack.Last(); continue; }
                var inner = page switch { FlyoutPage f => f.Detail, NavigationPage n => n.CurrentPage, TabbedPage t => t.CurrentPage, _ => null };
                if (inner == null) return page;
                page = inner;
            }
        }

        [Fact]
        public void ReportAViolationWithAPhotoAtTheDevicesPositionIsStored()
        {
            SamplePhoto();
            app.LogIn("chuyenvien", "0901000003");
            Open("Phản ánh và xử lý vi phạm");
            app.See("Chọn Phường: Phường 1");          // the ward nearest the device's position
            var uploads = Uploads();
            TapPhotoSlot();
            app.See("Chụp hình");
            app.Phone.Tap("Chụp hình");
            Until(() => Uploads() > uploads);
            app.Phone.Settle();
            app.Phone.Tap("GỬI TIN");
            app.See("Vui lòng nhập số nhà hoặc địa điểm vi phạm");      // refused: no address
            app.Phone.Tap("Đóng");
            app.Phone.Type("Số nhà hoặc mô tả địa điểm (bắt buộc)", "15");
            app.Phone.Pick("Chọn Đường", "Nguyễn Huệ");
            app.Phone.Tap("GỬI TIN");
            app.See("Vui lòng chọn hành vi vi phạm");                    // refused: no type
            app.Phone.Tap("Đóng");
            app.Phone.Tap("Lấn chiếm vỉa hè");
            app.Phone.Type("Nội dung báo cáo", "Bàn ghế quán cà phê chiếm hết vỉa hè");
            app.Phone.Tap("GỬI TIN");
            app.See("Gửi phản ánh thành công");

            JObject row;
            lock (app.Server.Store.Sync)
                row = app.Server.Store.Find("vipham", v => v.Str("NoiDungPhanAnh") == "Bàn ghế quán cà phê chiếm hết vỉa hè");
            Assert.NotNull(row);
            Assert.Equal("1", row.Str("PhuongID"));
            Assert.Equal("2", row.Str("DuongID"));
            Assert.Equal("1", row.Str("LoaiViPhamID"));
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
            TapPhotoSlot();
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
            app.LogIn("chuyenvien", "0901000003");
            var id = Report("88", "Biển quảng cáo dựng giữa lối đi");
            foreach (var (place, field, value) in new[] { ("85", "LoaiViPhamID", "1"), ("86", "PhuongID", "2"), ("87", "DuongID", "1") })
            {
                var other = Report(place, "Phản ánh khác");               // differs from "88" in one filter only
                lock (app.Server.Store.Sync)
                    app.Server.Store.Update("vipham", v => v.Long("ViPhamID") == other, v => v[field] = long.Parse(value));
            }
            var imei = AppDashBoard.App._common.GetImei().Result;
            lock (app.Server.Store.Sync)
                app.Server.Store.Update("vipham", v => v.Long("ViPhamID") >= id, v => v["Imei"] = imei);
            Open("Xem nội dung đã gửi");
            app.See("85, Nguyễn Huệ, Phường 1");
            app.Phone.Tap("Trật tự đô thị");
            app.See("Quảng cáo sai quy định");
            app.Phone.Tap("Quảng cáo sai quy định");                   // type filter
            Lists("88, Nguyễn Huệ, Phường 1", "85, Nguyễn Huệ, Phường 1");
            app.Phone.Toggle("TÌM KIẾM NÂNG CAO");
            PickWhenLoaded("Chọn Phường", "Phường 1");                   // ward filter
            Lists("88, Nguyễn Huệ, Phường 1", "86, Nguyễn Huệ, Phường 1");
            PickWhenLoaded("Chọn Đường", "Nguyễn Huệ");                  // street filter
            Lists("88, Nguyễn Huệ, Phường 1", "87, Nguyễn Huệ, Phường 1");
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
            var uploads = Uploads();
            app.Phone.Tap("\uE412");
            app.See("Chụp hình");
            app.Phone.Tap("Chụp hình");
            Until(() => Uploads() > uploads);
            app.Phone.Settle();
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
            var uploads = Uploads();
            app.Phone.Tap("\uE412");
            app.See("Chụp hình");
            app.Phone.Tap("Chụp hình");
            Until(() => Uploads() > uploads);
            app.Phone.Settle();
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
            lock (app.Server.Store.Sync)
            {
                var open = app.Server.Store.Rows("vipham", v => (v.Long("TinhTrangID") == 1 || v.Long("TinhTrangID") == 7) && !v.Is("IsDelete", "true"));
                overdue = open.Count(v => (DateTime)v["HanXuLy"] < DateTime.Now);
                inTime = open.Count - overdue;
            }
            Open("Xử lý");
            app.See("20, Nguyễn Huệ, Phường 1");
            app.Phone.Toggle("TÌM KIẾM NÂNG CAO");
            app.See("Chưa xử lý\n" + inTime + "\n" + overdue + "\n");    // the tabs' counts
            TapNamed("lbl_quahan");
            Lists("10, Lê Lợi, Phường 1", "20, Nguyễn Huệ, Phường 1");     // due weeks ago / in a month
            TapNamed("lbl_conhan");
            Lists("20, Nguyễn Huệ, Phường 1", "10, Lê Lợi, Phường 1");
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
            var id = Report("45", "Biên bản chuyển quận quyết định", 2);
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
            var id = Report("46", "Đã có quyết định, chờ kiểm tra khắc phục", 3);
            Open("Kiểm tra khắc phục sau xử lý");
            app.See("46, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Nhập nội dung báo cáo");
            app.Phone.Type("Nhập nội dung báo cáo", "Đã khắc phục xong");
            var uploads = Uploads();
            app.Phone.Tap("\uE412");
            app.See("Chụp hình");
            app.Phone.Tap("Chụp hình");
            Until(() => Uploads() > uploads);
            app.Phone.Settle();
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
            var id = Report("44", "Đã lập biên bản, chờ quyết định", 2);
            Open("Quyết định xử phạt");
            app.See("44, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(XuLy);
            app.See("Lập quyết định");
            app.Phone.Tap("Lập quyết định");
            app.See("Đã lập biên bản, chờ quyết định");
            app.Phone.Type("Số quyết định", "12/QĐ-XPHC");
            app.Phone.Pick("Chọn loại quyết định", "Quyết định xử phạt vi phạm hành chính");   // from the server's list
            app.Phone.Type("Nội dung báo cáo", "Phạt tiền 2.000.000 đồng");
            var uploads = Uploads();
            app.Phone.Tap("\uE412");
            app.See("Chụp hình");
            app.Phone.Tap("Chụp hình");
            Until(() => Uploads() > uploads);
            app.Phone.Settle();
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
            var here = Report("22", "Thống kê: phản ánh hôm nay");
            var elsewhere = Report("23", "Thống kê: phản ánh phường 2");
            int month, all, ofType, ward, recorded;
            lock (app.Server.Store.Sync)
            {
                app.Server.Store.Update("vipham", v => v.Long("ViPhamID") >= here, v => v["SoBB"] = "9/BB-2026");   // both recorded
                app.Server.Store.Update("vipham", v => v.Long("ViPhamID") == elsewhere, v => v["PhuongID"] = 2);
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
            string url = null;
            Until(() => { app.Phone.OnMainThread(() => url = (CurrentPage().Descendants().OfType<WebView>().FirstOrDefault()?.Source as UrlWebViewSource)?.Url); return url != null; });
            Assert.EndsWith("/ThongKe/ThongKeViPhamTongHop", url);
        }

        [Fact]
        public void SpamListShowsSpam()
        {
            app.LogIn("chutich", "0901000001");
            Report("33", "Tin rác hôm nay", 9);
            Open("Tin rác, tin lặp");
            app.See("33, Nguyễn Huệ, Phường 1");
        }

        [Fact]
        public void LookUpOpensTheDetailAndFollowsTheReport()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("66", "Lề đường bị đào bới không hoàn trả");
            Open("Tra cứu");
            app.See("66, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(ChiTiet);
            app.See("Lề đường bị đào bới không hoàn trả");
            var userId = AppDashBoard.App._appSetting.UserID;
            int Follows() { lock (app.Server.Store.Sync) return app.Server.Store.Rows("vp_quantam", q => q.Long("ViPhamId") == id && q.Long("UserId") == userId).Count; }
            app.Phone.Tap("Quan tâm");
            Until(() => Follows() == 1);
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

        /// <summary>A citizen's complaint about how the report was handled.</summary>
        void Complaint(long id, string text)
        {
            lock (app.Server.Store.Sync)
                app.Server.Store.Insert("vp_phananh", new JObject { ["ViPhamId"] = id, ["TenNguoiPhanAnh"] = "Người dân", ["ThongTinLienLac"] = "0900000000",
                    ["NoiDung"] = text, ["NgayPhanAnh"] = DateTime.Now, ["NguoiPhanHoi"] = null, ["CreateDate"] = DateTime.Now, ["IsPhanHoi"] = false }, "PhananhId");
        }

        [Fact]
        public void ComplaintsAfterHandlingOpenTheDetailWhereTheReplyIsStored()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("47", "Đã xử lý nhưng vẫn tái diễn", 5);
            Complaint(id, "Quán vẫn bày bàn ghế ra vỉa hè");
            Open("Tin phản ánh sau xử lý");
            app.See("47, Nguyễn Huệ, Phường 1");
            app.Phone.Tap(ChiTiet);
            app.See("Đã xử lý nhưng vẫn tái diễn");
            app.See("Quán vẫn bày bàn ghế ra vỉa hè");
            app.Phone.Type("Nội dung phản ánh", "Phường sẽ kiểm tra lại");
            app.Phone.Tap("Gửi tin");
            Until(() => { lock (app.Server.Store.Sync) return app.Server.Store.Find("vp_phananh", p => p.Long("ViPhamId") == id && p.Str("NoiDung") == "Phường sẽ kiểm tra lại") != null; });
        }

        [Fact]
        public void FollowedReportsListShowsOnlyTheUsersFollows()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("48", "Phản ánh được quan tâm");
            Report("49", "Phản ánh không quan tâm");
            lock (app.Server.Store.Sync)
                app.Server.Store.Insert("vp_quantam", new JObject { ["ViPhamId"] = id, ["UserId"] = AppDashBoard.App._appSetting.UserID, ["DonViId"] = 1, ["IsQuanTam"] = true }, "ID");
            Open("Danh sách vi phạm quan tâm");
            var screen = app.See("48, Nguyễn Huệ, Phường 1");
            Assert.DoesNotContain("49, Nguyễn Huệ, Phường 1", screen);
            app.Phone.Tap(ChiTiet);
            app.See("Phản ánh được quan tâm");
        }

        [Fact]
        public void PushWithKeyPASXLOpensTheComplaintsAndTheReplyIsStored()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("78", "Đã báo cáo sau xử lý", 4);
            Complaint(id, "Chưa hài lòng với kết quả");
            lock (app.Server.Store.Sync)
                Fcm.Hold(app.Server.Store, app.Phone.PushToken(), new JObject { ["data"] = new JObject { ["key"] = "PASXL", ["ID"] = id + "@4" } });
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
                Assert.NotNull(app.Server.Store.Find("vp_phananh", p => p.Long("ViPhamId") == id && p.Str("NoiDung") == "Đã cử cán bộ kiểm tra lại" && p.Str("NguoiPhanHoi") == "chutich"));
        }

        [Fact]
        public void PushWithKeyPADTOpensTheReportsDetailFromTheSnackbar()
        {
            app.LogIn("chutich", "0901000001");
            var id = Report("77", "Xe máy đậu trên vỉa hè trước chợ");
            lock (app.Server.Store.Sync)
                Fcm.Hold(app.Server.Store, app.Phone.PushToken(), new JObject { ["data"] = new JObject { ["key"] = "PADT", ["ID"] = id.ToString() } });
            app.See("(snackbar: Thông báo: Có 1 phản ánh từ người dân)");
            app.Phone.Tap("Thông báo: Có 1 phản ánh từ người dân");
            app.See("Xe máy đậu trên vỉa hè trước chợ");
            app.Phone.Tap("Tin rác");                  // the route opens the detail in handling mode
            app.See("Bạn có muốn đưa tin này vào mục Tin Rác ?");
            app.Phone.Tap("Có");
            Until(() => Row(id).Long("TinhTrangID") == 9);
        }
    }
}
