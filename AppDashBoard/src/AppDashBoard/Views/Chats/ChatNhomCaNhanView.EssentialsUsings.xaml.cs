using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatNhomCaNhanView : CustomRenderers.KeyboardResizingAwareContentPage  
    {
    }
}
