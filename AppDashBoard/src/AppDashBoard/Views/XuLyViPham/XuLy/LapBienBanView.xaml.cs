/*
 * Drives a record-drafting page's layout through MessagingCenter string messages subscribed in the
 * constructor, which toggle the media list's visibility and its grid row height and close the
 * cancel modal. Two UI handlers open and close that same modal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapBienBanView : ContentPage
    {
        public LapBienBanView()
        {
            InitializeComponent();

            // The string payload is ignored; the message alone fixes the image row at 80 units and
            // shows the list.
            MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", (loai) =>
            {
                r_hinhanh.Height = 80;

                listmedia.IsVisible = true;
            });

            MessagingCenter.Subscribe<string>(this, "NullMedia", (loai) =>
            {
                listmedia.IsVisible = false;
                // Auto lets the row size to its remaining content once the list is hidden.
                r_hinhanh.Height = GridLength.Auto;
            });

            MessagingCenter.Subscribe<string>(this, "HuyBB", (huy) =>
            {
                // nếu hủy bb thì đóng Popup & ẩn bàn phím

                modalhuybb.IsVisible = false;

                App._dependency.HideKeyboard().OnHide(true);
            });

        }

        private void HuyBB_Clicked(object sender, EventArgs e)
        {
            // This only opens the modal; it is closed by a tap or a "HuyBB" message.
            modalhuybb.IsVisible = true;
        }

        private void CloseModal_Tapped(object sender, EventArgs e)
        {
            modalhuybb.IsVisible = false;
            // These are the same steps as the "HuyBB" handler, so both ways of closing leave the
            // page in the same state.
            App._dependency.HideKeyboard().OnHide(true);
        }
    }
}
