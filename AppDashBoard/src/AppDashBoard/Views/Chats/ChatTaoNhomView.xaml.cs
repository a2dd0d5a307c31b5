/*
 * A Xamarin.Forms page whose layout is compiled from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatTaoNhomView : ContentPage
    {
        public ChatTaoNhomView()
        {
            // Builds the controls declared in XAML; use them only after this call.
            InitializeComponent();
        }
    }
}
