/*
 * A content page whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Modal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Model_CTNhacViecView : ContentPage
	{
		public Model_CTNhacViecView ()
		{

            // Builds the controls declared in XAML before any are used.
            InitializeComponent ();
		}
	}
}
