/*
 * Declares one parameterless void call that tries to obtain permissions.
 */
namespace AppDashBoard.Interfaces
{
    public interface IOpenPermission
    {
        void TryToGetPermissions();
    }
}
