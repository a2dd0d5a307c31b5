using Xamarin.Forms;

namespace AppDashBoard.Views.Chats
{
    /// <summary>
    /// The templates and pages built in code read the icon fonts from the resources, where they are
    /// OnPlatform&lt;string&gt; values; this gives the name for the running platform. Value hands any
    /// other resource back as it is, for the lookups that also fetch styles and colours.
    /// </summary>
    internal static class ChatFont
    {
        public static object Value(object resource) => resource is OnPlatform<string> p ? (string)p : resource;

        public static string Name(object resource) => (string)Value(resource);
    }
}
