/*
 * Login page that keeps its phone entry at ten characters or fewer by dropping the final character
 * whenever a text change exceeds the limit.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace AppDashBoard.Views.Member
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login_EmailPhoneView : ContentPage
    {
        private int _limit = 10;
        public Login_EmailPhoneView()
        {
            InitializeComponent();
            phone.TextChanged += (sender, args) =>
            {
                string text = phone.Text;
                if (text.Length > _limit)
                {
                    // Setting Text raises TextChanged again, so a pasted 13-character value loses
                    // one character per event until 10 remain.
                    text = text.Remove(text.Length - 1);
                    phone.Text = text;
                }
            };
        }
    }
}
