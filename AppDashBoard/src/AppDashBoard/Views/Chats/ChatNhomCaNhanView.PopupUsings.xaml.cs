using AppDashBoard.Helper;
using AppDashBoard.Helper.Enum;
using AppDashBoard.Model;
using AppDashBoard.Popup.ListEmojiChat;
using AppDashBoard.Popup.MenuThemChatNhomCaNhan;
using AppDashBoard.Popup.Reaction;
using AppDashBoard.Popup.ThemDoUuTienXuLyJavacript;
using AppDashBoard.Popup.ThemNguoiGiaoViecJavascript;
using AppDashBoard.Popup.ThemTepDinhKemTuThieTBiJavascript;
using AppDashBoard.Services.V2;
using AppDashBoard.Usercontrols.Chats;
using AppDashBoard.Usercontrols.Commons;
using Newtonsoft.Json;
using Realms;
using Syncfusion.Licensing;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatNhomCaNhanView : CustomRenderers.KeyboardResizingAwareContentPage
    {
    }
}
