using Xamarin.Forms;

namespace AppDashBoard.Views.Chats
{
    /// <summary>
    /// The message templates built in code read the icon fonts from the resources, where they are
    /// OnPlatform&lt;string&gt; values; this gives the name for the running platform.
    /// </summary>
    internal static class ChatFont
    {
        public static string Name(object resource) => resource is OnPlatform<string> p ? (string)p : (string)resource;
    }
}
