using System;
using System.IO;
using System.Linq;
using DeviceStandIn;
using ServerStandIn;
using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>
    /// The app as the start runs it: the server stand-in, the device stand-in and App, once for all
    /// tests of the "app" collection, in a data folder of their own.
    /// </summary>
    public sealed class TheApp : IDisposable
    {
        public static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
        public StandInServer Server { get; }
        public Phone Phone { get; }
        public string DataDirectory { get; }

        public TheApp()
        {
            DataDirectory = Path.Combine(Path.GetTempPath(), "appdashboard-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDirectory);
            Environment.SetEnvironmentVariable("APPDASHBOARD_DATA", DataDirectory);
            (Server, Phone) = AppDashBoard.Start.Program.Launch(DataDirectory);
        }

        /// <summary>Starts the app again, as a user does after closing it.</summary>
        public void Restart() => Phone.LoadApplication(() => new AppDashBoard.App());

        /// <summary>Waits until the screen shows the text, or fails with the screen.</summary>
        public string See(string text)
        {
            Assert.True(Phone.WaitFor(text, Wait), "expected \"" + text + "\" on the screen:\n" + Phone.Show());
            return Phone.Show();
        }

        /// <summary>Logs out the way a new install starts: no login kept, nothing remembered.</summary>
        public void LogOut()
        {
            Phone.OnMainThread(() =>
            {
                AppDashBoard.App._appSetting.IsLogin = false;
                AppDashBoard.App._appSetting.IsRemember = false;
            });
            Restart();
        }

        /// <summary>Logs a known user in as a person does: user name, then the code sent by SMS.</summary>
        public void LogIn(string userName, string phoneNumber)
        {
            LogOut();
            See("Tên đăng nhập");
            Phone.Type("Tên đăng nhập", userName);
            Phone.Tap("Đăng nhập");
            See("Mã xác thực");
            Phone.Type("Mã xác thực", Code(phoneNumber));
            Phone.Tap("Gửi");
            SeeMainScreen();
        }

        /// <summary>The main screen: the flyout menu button and the five tabs.</summary>
        public string SeeMainScreen()
        {
            var screen = See("tabs:");
            Assert.Contains("[☰]", screen);
            return screen;
        }

        /// <summary>The activation code the SMS gateway stand-in logged for the phone number.</summary>
        public string Code(string phone) => Server.Log.LastCode(phone);

        public void Dispose()
        {
            Server.Stop();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<TheApp> { }
}
