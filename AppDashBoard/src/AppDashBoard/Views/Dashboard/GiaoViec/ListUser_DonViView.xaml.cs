/*
 * Page with an overlay menu that the click handler shows and slides into place, and the tap
 * handler hides again.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.GiaoViec
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListUser_DonViView : ContentPage
    {
        public ListUser_DonViView()
        {
            InitializeComponent();
        }
        void ShowMenu_Clicked(object sender, EventArgs e)
        {
            Menu_over_layer.IsVisible = true;
            // Runs the animation without awaiting it, so the handler returns at once while the
            // overlay moves linearly from its current offset to zero over 300 ms.
            Menu_over_layer.TranslateTo(0, 0, 300, Easing.Linear);
        }

        void HideMenu_Tapped(object sender, EventArgs e)
        {
            Menu_over_layer.IsVisible = false;
        }
    }
}
