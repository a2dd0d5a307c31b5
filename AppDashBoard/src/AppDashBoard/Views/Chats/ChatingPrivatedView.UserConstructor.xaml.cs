/*
 * Sets up the private chat page for one user by loading the XAML, recording that user, binding the
 * page to a view model and assigning the chat background layout.
 */
using System.Net.Http;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Helpers;
using AppDashBoard.Models;
using AppDashBoard.Resources;
using AppDashBoard.Services.CacheServices;
using AppDashBoard.Services.ChatServices;
using AppDashBoard.ViewModels.ChatingViewModels;
using FFImageLoading;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ChatingPrivatedView : KeyboardResizingAwareContentPage
  {
    public ChatingPrivatedView(User user)
    {
      InitializeComponent();
      FriendChatActive = user;
      // Assigned after InitializeComponent, so the bindings the XAML declares resolve against this
      // object.
      BindingContext = friendChatActiveGetViewModel;
      BackgroudLayout = TakeBackgroundChat;
    }
  }
}
