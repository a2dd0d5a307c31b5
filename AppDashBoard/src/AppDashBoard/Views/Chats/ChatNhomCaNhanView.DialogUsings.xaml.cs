using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Common;
using AppDashBoard.ViewModels.Chats;
using AppDashBoard.DependencyServices;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Dialogs;
using Acr.UserDialogs;
using AppDashBoard.ViewModels;
using AppDashBoard.Behaviors;
using System.Reactive.Subjects;
using AppDashBoard.Interfaces;
using AppDashBoard.Helpers;
using System.Net.NetworkInformation;
using FFImageLoading.Forms;


namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatNhomCaNhanView : KeyboardResizingAwareContentPage
    {
    }
}
