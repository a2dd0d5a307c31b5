/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from its XAML at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatModalImageView : ContentPage
    {
        public ChatModalImageView()
        {
            // Loads the XAML-defined layout; controls named in the XAML stay unset until this
            // call.
            InitializeComponent();
        }
    }
}
