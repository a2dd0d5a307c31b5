using AppDashBoard.Services;
using AppDashBoard.Utilities;
using AppDashBoard.ViewModels.Chats;
using ShareXayDung.Models;
using ShareXayDung.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatCongViecView : AppDashBoard.CustomRenderers.KeyboardResizingAwareContentPage
    {
    }
}
