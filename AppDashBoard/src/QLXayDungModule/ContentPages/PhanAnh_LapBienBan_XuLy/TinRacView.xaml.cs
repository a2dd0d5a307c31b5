/*
 * A XAML page whose violation-details section opens and closes when its title is tapped, hiding
 * the on-screen keyboard first and rotating an icon label to show the state.
 */
using AppDashBoard.Commons;
using AppDashBoard.Extensions;
using AppDashBoard.Interfaces;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TinRacView : ContentPage
    {
        /// <summary>
        /// Starts true, so the first tap hides the section.
        /// </summary>
        bool isShowViPham = true;
        public TinRacView()
        {
            InitializeComponent();
        }

        void TitleThongTinViPham_Tapped(System.Object sender, System.EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();

            isShowViPham = !isShowViPham;
            if (isShowViPham)
            {
                viphamview.IsVisible = true;
                // Rotates to 45 degrees when open and back to 0 when closed, over 250 ms; the
                // rotation is not awaited.
                lblIconViPham.RotateTo(45, 250);
            }
            else
            {
                viphamview.IsVisible = false;
                lblIconViPham.RotateTo(0, 250);
            }
        }

    }
}
