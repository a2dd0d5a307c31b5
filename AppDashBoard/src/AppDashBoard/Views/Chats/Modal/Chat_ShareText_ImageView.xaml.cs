/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads the page's compiled XAML
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chat_ShareText_ImageView : ContentPage
    {
        public Chat_ShareText_ImageView()
        {
            // Builds the controls declared in the paired XAML; without this call the page stays
            // empty.
            InitializeComponent();
        }

    }
}
