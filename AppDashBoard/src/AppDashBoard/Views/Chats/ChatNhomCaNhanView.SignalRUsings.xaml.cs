using AppDashBoard.Chat.ViewSettingChat;
using AppDashBoard.Controllers;
using AppDashBoard.Controllers.HoSoCaNhan;
using AppDashBoard.Controllers.NotifyAction;
using AppDashBoard.CustomRenderers;
using AppDashBoard.Helper;
using AppDashBoard.Models.ChatNhom;
using AppDashBoard.Models.HoSoCaNhan;
using AppDashBoard.Repository.IRepository;
using AppDashBoard.Resources;
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.ChatMessage;
using AppDashBoard.Views.Chats.CreateChatModals;
using AppDashBoard.Views.GeneralLayout;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AppCenter.Crashes;
using Plugin.Calendars;
using Plugin.FilePicker;
using Plugin.Media;
using Realms;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.ViewModels.TintuctinhotCongtac;
using AppDashBoard.Views.GeneralLayout.KhungNhapLieu;
using AppDashBoard.View;
using Acr.UserDialogs;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using AppDashBoard.Helper.CallAsync;
using AppDashBoard.Models;
using AppDashBoard.Models.New;
using static AppDashBoard.Controllers.ChatMessage.ChatMessageCtrl;
using AppDashBoard.Helper.AWSUltils;
using AppDashBoard.Controllers.ChatDirect.GetChatListController;
using AppDashBoard.Models.ChatDirect.GetChatListModelN;
using AppDashBoard.Views.Chats.ChatMessagesView;
using AppDashBoard.Views.Chats;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatNhomCaNhanView : KeyboardResizingAwareContentPage
    {
    }
}
