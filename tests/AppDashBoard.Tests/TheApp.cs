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
            // One process runs many app sessions, each with its long-polling realtime clients:
            // enough pool threads that their waits never hold up the next session's requests.
            System.Threading.ThreadPool.SetMinThreads(256, 256);
            (Server, Phone) = AppDashBoard.Start.Program.Launch(DataDirectory);
        }

        /// <summary>Starts the app again, as a user does after closing it.</summary>
        public void Restart()
        {
            // Closing the app ends its process, and with it the realtime connection.
            Phone.OnMainThread(() => AppDashBoard.App._client?.Stop());
            Phone.LoadApplication(() => new AppDashBoard.App());
        }

        /// <summary>A date of the sample data, written there as days from today, as the screens show it.</summary>
        public static string Day(int days, string format = "dd/MM/yyyy") =>
            DateTime.Today.AddDays(days).ToString(format, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>Waits until the screen shows the text, or fails with the screen.</summary>
        public string See(string text)
        {
            Assert.True(Phone.WaitFor(text, Wait), "expected \"" + text + "\" on the screen:\n" + Phone.Show()
                + "\nlast requests:\n" + string.Join("\n", Server.Log.Lines.TakeLast(8))
                + "\nerrors on the UI thread:\n" + string.Join("\n", Phone.Errors.Select(e => e.Message)));
            return Phone.Show();
        }

        /// <summary>A new install: the app starts again on a fresh data folder (no login kept, nothing remembered); the phone keeps its own.</summary>
        public void LogOut()
        {
            Environment.SetEnvironmentVariable("APPDASHBOARD_DATA", Directory.CreateDirectory(Path.Combine(DataDirectory, "install-" + ++installs)).FullName);
            Restart();
        }

        int installs;

        /// <summary>Puts the server stand-in's store back to the shipped data (every table emptied, the sample rows loaded again); each test class's constructor calls it, so no test sees another's writes.</summary>
        public void Reset() => Server.Store.Reload(StandInServer.DefaultDataFile);

        /// <summary>Logs a known user in as a person does: user name, then the code sent by SMS.</summary>
        public void LogIn(string userName, string phoneNumber)
        {
            LogOut();
            SignIn(userName, phoneNumber);
        }

        /// <summary>Logs a known user in from the login page that the app shows now, keeping what the phone has stored.</summary>
        public void SignIn(string userName, string phoneNumber)
        {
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

        /// <summary>Waits until the condition holds, or fails with what was awaited and the screen.</summary>
        public void Until(Func<bool> condition, string what)
        {
            for (var end = DateTime.UtcNow + Wait; !condition(); System.Threading.Thread.Sleep(100))
                Assert.True(DateTime.UtcNow < end, what + ":\n" + Phone.Show());
        }

        /// <summary>Runs the steps with the phone's network off, then turns it back on.</summary>
        public void Offline(Action steps)
        {
            try
            {
                DeviceCommands.Run(Phone, "network off");
                steps();
            }
            finally { DeviceCommands.Run(Phone, "network on"); }
        }

        /// <summary>Opens a row of the flyout menu; each further row given opens inside the one before.</summary>
        public void OpenMenu(params string[] rows)
        {
            Phone.Tap("☰");
            foreach (var row in rows)
            {
                See(row);
                Phone.Tap(row);
            }
        }

        /// <summary>Picks the item once the picker's list has come from the server.</summary>
        public void PickWhenLoaded(string field, string item) =>
            Until(() =>
            {
                try { Phone.Pick(field, item); return true; }
                catch (InvalidOperationException) { return false; }
            }, "no \"" + item + "\" in \"" + field + "\"");

        /// <summary>The search tab's documents on "chỉnh trang": the plan "Về việc triển khai kế hoạch chỉnh trang đô thị năm 2026" among them.</summary>
        public void SearchDocuments()
        {
            Phone.Tap("Tìm kiếm");
            See("Nhập nội dung cần tìm");
            Phone.Type("Nhập nội dung cần tìm", "chỉnh trang");
            Phone.Tap("\uF375");
            See("Về việc triển khai kế hoạch chỉnh trang đô thị năm 2026");
        }

        /// <summary>Waits until the screen shows no loading any more.</summary>
        public void WaitLoaded() =>
            Until(() => !Phone.Show().Contains("(loading"), "still loading");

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
