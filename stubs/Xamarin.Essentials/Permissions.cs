// Stand-in for the Xamarin.Essentials package: Permissions. Off a phone there is nobody to ask,
// so every permission the app uses counts as granted.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4,
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            /// <summary>
            /// Answers Granted at once, unlike Xamarin.Essentials, which checks the device's actual
            /// state; RequestAsync below likewise never prompts the user.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class Camera : BasePermission
        {
        }

        public class Photos : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class Phone : BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().RequestAsync();
    }
}
