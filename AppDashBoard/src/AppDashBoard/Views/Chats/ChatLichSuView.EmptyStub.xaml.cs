using AppDashBoard.Controls;
using AppDashBoard.Helpers;
using AppDashBoard.Models;
using AppDashBoard.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    public partial class ChatLichSuView : SearchPage
    {
    }
}
