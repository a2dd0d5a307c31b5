/*
 * Code-behind for a Xamarin.Forms page that broadcasts date picks through MessagingCenter and lets
 * a switch show or hide the tknc element.
 */
using System;
using AppDashBoard.ViewModels.XuLyViPham.TraCuuVP;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.TraCuuVP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TraCuuViPhamView : ContentPage
    {
        public TraCuuViPhamView()
        {
            InitializeComponent();

        }

        void Tungay_DateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            // The date itself isn't sent; subscribers to "DateChange" with a string sender type
            // must read it themselves.
            MessagingCenter.Send<string>("", "DateChange");
        }

        void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            
                // The cast throws unless this handler is wired to a Switch.
                var switchCell = (Switch)sender;
                tknc.IsVisible = switchCell.IsToggled;

               
            
        }
    }
}
