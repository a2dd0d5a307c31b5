/*
 * Shows or hides the page's listmedia element when a string message named "VisibleDSMedia" or
 * "NullMedia" arrives through MessagingCenter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.QLVB.XuLyVanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KetThucVBView : ContentPage
    {
        public KetThucVBView()
        {
            // This runs before the subscriptions so that listmedia exists when a handler uses it.
            InitializeComponent();
            // The string payload is ignored, so only the message name decides the visibility.
            MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", (loai) =>
            {
                listmedia.IsVisible = true;
            });
            MessagingCenter.Subscribe<string>(this, "NullMedia", (loai) =>
            {
                listmedia.IsVisible = false;
            });
        }
    }
}
