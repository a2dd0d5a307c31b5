/*
 * Shows or hides the page's media list when MessagingCenter sends "VisibleDSMedia" or "NullMedia",
 * resizing grid row r_hinhanh to match.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.XuLyViPham.XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoiDungBaoCaoView : ContentPage
    {
        public NoiDungBaoCaoView()
        {
            InitializeComponent();
            // The handlers use XAML-named controls, so they subscribe after InitializeComponent;
            // the string argument is ignored.
            MessagingCenter.Subscribe<string>(this, "VisibleDSMedia", (loai) =>
            {
                r_hinhanh.Height = new GridLength(80);
                listmedia.IsVisible = true;
            });
            MessagingCenter.Subscribe<string>(this, "NullMedia", (loai) =>
            {
                listmedia.IsVisible = false;
                // With the list hidden, Auto lets the row shrink to its remaining content.
                r_hinhanh.Height = GridLength.Auto;
            });
        }
    }
}
