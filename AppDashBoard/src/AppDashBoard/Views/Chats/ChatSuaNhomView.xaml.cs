/*
 * Code-behind for a Xamarin.Forms content page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class ChatSuaNhomView : global::Xamarin.Forms.ContentPage {
        public ChatSuaNhomView ()
        {
            // Builds the XAML-declared controls, so named elements stay null until this call.
            this.InitializeComponent ();
        }
    }
}
