/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatDanhSachNhomView : ContentPage
    {
        public ChatDanhSachNhomView()
        {
            // Builds the controls declared in the XAML; they do not exist before this call.
            InitializeComponent();
        }
    }
}
