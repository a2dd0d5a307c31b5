/*
 * Declares one parameterless void call that closes the application.
 */
namespace AppDashBoard.Interfaces
{
    public interface ICloseApplication
    {
        void CloseApp();
    }
}
