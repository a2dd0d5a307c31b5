using AppDashBoard.Authentication;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Helpers;
using AppDashBoard.Models;
using AppDashBoard.Services;
using AppDashBoard.ViewModels.Base;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.Views.CongViecs;
using AppDashBoard.Views.Tables;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatCongViecView : KeyboardResizingAwareContentPage
    {
    }
}
