/*
 * Logs in, turns the phone's network off and then on through device commands, and checks that the
 * app shows a toast for each change.
 */
using DeviceStandIn;
using Xunit;

namespace AppDashBoard.Tests
{
    /// <summary>What reaches the app through the phone: pushes shown as snackbars (ChatTests), the network.</summary>
    [Collection("app")]
    public class DeviceTests
    {
        readonly TheApp app;
        public DeviceTests(TheApp app) { this.app = app; app.Reset(); }

        [Fact]
        public void LosingAndRegainingTheNetworkShowsTheAppsToasts()
        {
            app.LogIn("chutich", "0901000001");
            try
            {
                DeviceCommands.Run(app.Phone, "network off");
                app.See("(toast: Không tìm thấy kết nối)");
            }
            finally
            {
                // Turning the network back on in finally keeps a failed toast check from leaving
                // the phone offline for later tests that share the app.
                DeviceCommands.Run(app.Phone, "network on");
            }
            app.See("(toast: Đã kết nối)");
        }
    }
}
