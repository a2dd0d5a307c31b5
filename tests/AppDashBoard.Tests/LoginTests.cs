using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>The start and logging in, through the device screen.</summary>
    [Collection("app")]
    public class LoginTests
    {
        readonly TheApp app;
        public LoginTests(TheApp app) { this.app = app; app.Reset(); }

        [Fact]
        public void FreshStartShowsTheLoginPageWhichRefusesAnEmptyUserName()
        {
            // LogOut starts a fresh install folder, so no login or remembered account from an
            // earlier test carries over.
            app.LogOut();
            Assert.Contains("DASHBOARD", app.See("Tên đăng nhập"));
            app.Phone.Tap("Đăng nhập");
            app.See("Tài khoản không đúng.");
            app.Phone.Tap("Đóng");
            Assert.Contains("Tên đăng nhập", app.Phone.Show());
        }

        [Fact]
        public void FirstLoginAsksForPhoneThenCodeThenReachesTheMainScreen()
        {
            app.LogOut();
            app.See("Tên đăng nhập");
            app.Phone.Type("Tên đăng nhập", "nguoimoi");
            app.Phone.Tap("Đăng nhập");
            app.See("Số điện thoại");
            app.Phone.Type("Số điện thoại", "0909000099");
            app.Phone.Type("Email", "moi@quan.example");
            app.Phone.Tap("Gửi");
            app.See("Mã xác thực");

            // A wrong code shows an error, and closing it leaves the code page open for another
            // try.
            app.Phone.Type("Mã xác thực", "000000");
            app.Phone.Tap("Gửi");
            app.See("không đúng");
            app.Phone.Tap("Đóng");
            Assert.Contains("Mã xác thực", app.Phone.Show());

            // Code reads the last code logged for this number, so it must follow the tap that
            // requested it.
            app.Phone.Type("Mã xác thực", app.Code("0909000099"));
            app.Phone.Tap("Gửi");
            app.SeeMainScreen();
        }

        [Fact]
        public void KnownUserGoesFromNameToCodeToTheMainScreen()
        {
            app.LogIn("chutich", "0901000001");
            app.SeeMainScreen();
        }

        [Fact]
        public void StartingAgainAfterALoginGoesStraightToTheMainScreen()
        {
            app.LogIn("truongphong", "0901000002");
            // Restart reloads the app on the same data folder, so the stored login survives.
            app.Restart();
            app.SeeMainScreen();
        }

        [Fact]
        public void LogOutWithRememberLeadsToTheRememberedAccountAndLogsInFromThere()
        {
            app.LogIn("chuyenvien", "0901000003");
            app.Phone.Tap("☰");
            app.Phone.Tap("Đăng xuất");
            app.See("Có");
            // Answering "Có" leads to the remembered account "chuyenvien", and tapping it asks
            // only for the code.
            app.Phone.Tap("Có");
            app.See("chuyenvien");
            app.Phone.Tap("chuyenvien");
            app.See("Mã xác thực");
            app.Phone.Type("Mã xác thực", app.Code("0901000003"));
            app.Phone.Tap("Gửi");
            app.SeeMainScreen();
        }
    }
}
