/*
 * Shows or hides the page's media list when string-sent messages arrive, resizing the r_hinhanh
 * row to match.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyHoSo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyPAHSView : ContentPage
    {
        public XuLyPAHSView()
        {
            InitializeComponent();
            // Any sender of type String triggers these handlers; the payload is ignored.
            MessagingCenter.Subscribe<String>(this, "VisibleDSMedia", loai =>
            {
                r_hinhanh.Height = 80;
                listmedia.IsVisible = true;
            });
            MessagingCenter.Subscribe<String>(this, "NullMedia", loai =>
            {
                listmedia.IsVisible = false;
                // Auto lets the row shrink once the list is hidden.
                r_hinhanh.Height = GridLength.Auto;
            });
        }
    }
}
