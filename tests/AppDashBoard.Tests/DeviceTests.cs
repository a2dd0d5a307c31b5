using Xamarin.Essentials;
using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>What reaches the app through the phone (issue 4): pushes shown as snackbars, the network.</summary>
    [Collection("app")]
    public class DeviceTests
    {
        readonly TheApp app;
        public DeviceTests(TheApp app) { this.app = app; }

        [Fact]
        public void ChatPushOnTheHomeTabShowsASnackbarWhoseTapOpensTheChat()
        {
            app.LogIn("chutich", "0901000001");
            app.Phone.Tap("Trang chủ");
            // chuyenvien writes in the private chat (group 2) he has with chutich; the chat service pushes it.
            ChatTests.PeerSends(app, 3, 1, "Chiều nay em nộp báo cáo vỉa hè");

            app.See("(snackbar: Lê Văn Cường: Chiều nay em nộp báo cáo vỉa hè)");
            app.Phone.Tap("Lê Văn Cường: Chiều nay em nộp báo cáo vỉa hè");
            app.See("Nhập tin nhắn");
            var chat = app.See("Anh xem giúp em báo cáo kiểm tra vỉa hè.");
            Assert.DoesNotContain("(snackbar:", chat);
        }

        [Fact]
        public void LosingAndRegainingTheNetworkShowsTheAppsToasts()
        {
            app.LogIn("chutich", "0901000001");
            try
            {
                app.Phone.Network = NetworkAccess.None;
                app.See("(toast: Không tìm thấy kết nối)");
            }
            finally
            {
                app.Phone.Network = NetworkAccess.Internet;
            }
            app.See("(toast: Đã kết nối)");
        }
    }
}
