using AppDashBoard.CustomRenderers;
using AppDashBoard.ViewModels.Chats;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatCongViecView : KeyboardResizingAwareContentPage
    {

    }
}
