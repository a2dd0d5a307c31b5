/*
 * Builds the login page, hiding its navigation bar before loading the XAML-defined layout.
 */
using Xamarin.Forms;

namespace AppDashBoard.Views.Member
{
    public partial class LoginView : ContentPage
    {
        public LoginView()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }
    }
}
