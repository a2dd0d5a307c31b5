/*
 * Xamarin.Forms page with no logic of its own; InitializeComponent builds its content from the
 * XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Media
{
    public partial class MediaView : ContentPage
    {
        public MediaView()
        {
            InitializeComponent();
        }
    }
}
