/*
 * Declares one call that opens the app settings and returns a bool.
 */
namespace AppDashBoard.Interfaces
{
    public interface ISettingServices
    {
        bool OpenAppSettings();
    }
}
