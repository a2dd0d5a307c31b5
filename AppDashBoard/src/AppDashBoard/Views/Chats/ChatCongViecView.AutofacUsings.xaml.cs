using AppDashBoard.Constains;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Model;
using AppDashBoard.Model.Chats;
using AppDashBoard.Service;
using AppDashBoard.Service.ChatNhanVienService;
using AppDashBoard.Service.ChatService;
using AppDashBoard.Service.CongViec;
using AppDashBoard.Service.Notify;
using AppDashBoard.ViewModel;
using AppDashBoard.ViewModel.ChatViewModels;
using Autofac;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatCongViecView : KeyboardResizingAwareContentPage
    {
    }
}
