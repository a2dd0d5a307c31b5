using Xamarin.Forms;

namespace QLXayDungModule.Styles
{
    /// <summary>
    /// Switches the statistics pages between the acrylic (blurred) look and the plain one.
    /// </summary>
    public static class ResourcesHelper
    {
        public const string IsAcrylicKey = "IsAcrylic";

        public static bool IsAcrylic { get; private set; }

        public static void SetAcrylic(bool isAcrylic)
        {
            IsAcrylic = isAcrylic;
            if (Application.Current != null)
                Application.Current.Resources[IsAcrylicKey] = isAcrylic;
        }
    }
}
