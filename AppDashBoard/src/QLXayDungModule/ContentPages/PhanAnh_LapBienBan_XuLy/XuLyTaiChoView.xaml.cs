/*
 * Code-behind for a Xamarin.Forms page whose tapped title shows or hides the violation details
 * view, dismissing the keyboard and animating an icon to match.
 */
using System;
using AppDashBoard.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapBienBan_XuLy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class XuLyTaiChoView : ContentPage
    {
        /// <summary>
        /// Starts true, so the first tap hides the details view.
        /// </summary>
        bool isShowViPham = true;
        public XuLyTaiChoView ()
		{
			InitializeComponent ();
		}

        private void TitleThongTinViPham_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            // Flipped before branching, so the branch applies the new state.
            isShowViPham = !isShowViPham;
            if (isShowViPham)
            {
                viphamview.IsVisible = true;
                // The 250 ms rotation is not awaited, so the handler returns before the animation
                // finishes.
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
