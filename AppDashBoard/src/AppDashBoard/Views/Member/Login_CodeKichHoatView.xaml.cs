/*
 * Xamarin.Forms page whose layout comes from XAML compiled at build time; the code-behind only
 * loads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Member
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login_CodeKichHoatView : ContentPage
    {
        public Login_CodeKichHoatView()
        {
            // Builds the XAML-defined content; named elements from the markup stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
