using AppDashBoard.Carousel;
using AppDashBoard.Chats;
using AppDashBoard.Chats.Call;
using AppDashBoard.Chats.Entities;
using AppDashBoard.Chats.GlobalDB;
using AppDashBoard.Chats.Notify;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Dependency;
using AppDashBoard.FTP;
using AppDashBoard.LocalData;
using AppDashBoard.Services;
using AppDashBoard.Services.Utils;
using AppDashBoard.ViewModels;
using AppDashBoard.Views.LocalFile;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using chatAPI = AppDashBoard.Chats.endpoints;
using Device = Xamarin.Forms.Device;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatingPrivatedView : KeyboardResizingAwareContentPage
    {
        
    }
}
