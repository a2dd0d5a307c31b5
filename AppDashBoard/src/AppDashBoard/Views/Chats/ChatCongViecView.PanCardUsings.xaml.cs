using AppDashBoard.CustomRenderers;
using AppDashBoard.ModelDatas.Api;
using AppDashBoard.Repository.Api;
using AppDashBoard.Services.Ads;
using AppDashBoard.ViewModels.Chats;
using FFImageLoading;
using FFImageLoading.Forms;
using PanCardView.EventArg;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatCongViecView : KeyboardResizingAwareContentPage
    {
    }
}
