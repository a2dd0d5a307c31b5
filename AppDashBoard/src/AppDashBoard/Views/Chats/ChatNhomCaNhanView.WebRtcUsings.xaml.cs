using System.Net.Http;
using AppDashBoard.ApiService.WebRTC;
using AppDashBoard.Languages;
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.ViewModels.CVHT;

using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatNhomCaNhanView : CustomRenderers.KeyboardResizingAwareContentPage
    {
        
    }
}
