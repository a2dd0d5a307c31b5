/*
 * A page that shows or hides its media list when other code sends messages, resizing the row that
 * holds it to fit.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.QuyetDinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LapQuyetDinhView : ContentPage
    {
        public LapQuyetDinhView()
        {
            InitializeComponent ();
            // This subscribes after InitializeComponent because the handlers use the named
            // elements that call creates.
            MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", (loai) =>
            {
                r_hinhanh.Height = 80;
                listmedia.IsVisible = true;
            });

            // This undoes the other message, so the row shrinks to its content.
            MessagingCenter.Subscribe<string>(this, "NullMedia", (loai) =>
            {
                listmedia.IsVisible = false;
                r_hinhanh.Height = GridLength.Auto;
            });
        }
    }
}
