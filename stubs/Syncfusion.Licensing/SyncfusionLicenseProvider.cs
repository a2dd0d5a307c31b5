// Stand-in for the Syncfusion.Licensing package: SyncfusionLicenseProvider.RegisterLicense.
// The licence check stays in force: no key is valid here, so every key is refused and the
// components stay unlicensed (IsLicensed is false).
using System.Diagnostics;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>False: no licence key has been accepted.</summary>
        public static bool IsLicensed { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            IsLicensed = false;
            Debug.WriteLine("Syncfusion licence key refused");
        }
    }
}
