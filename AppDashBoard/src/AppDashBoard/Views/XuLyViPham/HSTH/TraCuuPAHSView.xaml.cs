/*
 * Code-behind for a page whose only logic shows or hides the tknc element so it matches a switch's
 * on or off state.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.HSTH
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TraCuuPAHSView : ContentPage
    {
        public TraCuuPAHSView()
        {
            InitializeComponent();

        }

        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            // The cast throws InvalidCastException if this handler receives a sender that is not a
            // Switch.
            Switch sw = (Switch)sender;
            tknc.IsVisible = sw.IsToggled;
        }
    }
}
