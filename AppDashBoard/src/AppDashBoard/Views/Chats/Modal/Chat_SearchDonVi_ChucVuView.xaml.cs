/*
 * Code-behind for a Xamarin.Forms page whose whole layout comes from its XAML, compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Chats.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chat_SearchDonVi_ChucVuView : ContentPage
    {
        public Chat_SearchDonVi_ChucVuView()
        {
            // Builds the XAML-declared controls; must run before any of them is accessed.
            InitializeComponent();
        }
    }
}
