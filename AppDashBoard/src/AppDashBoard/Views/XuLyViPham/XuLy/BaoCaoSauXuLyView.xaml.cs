/*
 * Code-behind for a Xamarin.Forms page: both date pickers broadcast a "DateChange" message through
 * MessagingCenter, and a switch shows or hides tknc.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaoCaoSauXuLyView : ContentPage
    {
        public BaoCaoSauXuLyView()
        {
            InitializeComponent();
            // Both pickers share one handler, so a listener cannot tell which date changed.
            tungay.DateSelected += Tungay_DateSelected;
            denngay.DateSelected += Tungay_DateSelected;
        }

        void Tungay_DateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            // The sender type is inferred as string, so subscribers must subscribe with string as
            // the sender type to receive this message.
            MessagingCenter.Send("", "DateChange");
        }
        private void TKNC_Toggled(object sender, ToggledEventArgs e)
        {
            Switch check = (Switch)sender;
            tknc.IsVisible = check.IsToggled;
        }
    }
}
