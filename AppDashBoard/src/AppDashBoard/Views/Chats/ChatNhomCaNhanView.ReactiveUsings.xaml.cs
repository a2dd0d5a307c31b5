using AppDashBoard.CustomRenderers;
using AppDashBoard.Utilities;
using AppDashBoard.ViewModels.TinNhan.NhomCaNhan;
using Newtonsoft.Json;
using System.Reactive.Subjects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatNhomCaNhanView : KeyboardResizingAwareContentPage
    {
    }
}
