/*
 * Highlights one of four buttons, btnxuly, btnphoihop, btntheodoi and btndauxuly, at a time by
 * painting it DarkOrange and the other three LightGray. The constructor and every handler write
 * all four colors, so no other selection state is kept.
 */
using AppDashBoard.Models;
using AppDashBoard.ViewModels;
using AppDashBoard.ViewModels.Dashboard.VanBan;
using PanCardView.Processors;
using Sharpnado.MaterialFrame;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.Dashboard.VanBan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachVanBanView : ContentPage
    {
        public DanhSachVanBanView()
        {
            // InitializeComponent creates the named buttons from the XAML, so it must run before
            // the color assignments below or those fields would still be null.
            InitializeComponent();

            // The page opens with btnxuly selected, the same colors Xuly_Clicked sets.
            btnxuly.BackgroundColor = Color.DarkOrange;
            btnphoihop.BackgroundColor = Color.LightGray;
            btndauxuly.BackgroundColor = Color.LightGray;
            btntheodoi.BackgroundColor = Color.LightGray;
        }

        /// <summary>
        /// Each handler resets all four buttons, so a button added later must be recolored in every
        /// handler and in the constructor.
        /// </summary>
        private void Xuly_Clicked(object sender, EventArgs e)
        {
            btnxuly.BackgroundColor = Color.DarkOrange;
            btnphoihop.BackgroundColor = Color.LightGray;
            btndauxuly.BackgroundColor = Color.LightGray;
            btntheodoi.BackgroundColor = Color.LightGray;
        }

        private void btnphoihop_Clicked(object sender, EventArgs e)
        {
            btnphoihop.BackgroundColor = Color.DarkOrange;
            btnxuly.BackgroundColor = Color.LightGray;
            btndauxuly.BackgroundColor = Color.LightGray;
            btntheodoi.BackgroundColor = Color.LightGray;
        }

        private void btntheodoi_Clicked(object sender, EventArgs e)
        {
            btntheodoi.BackgroundColor = Color.DarkOrange;
            btnxuly.BackgroundColor = Color.LightGray;
            btndauxuly.BackgroundColor = Color.LightGray;
            btnphoihop.BackgroundColor = Color.LightGray;
        }

        /// <summary>
        /// Only the order of assignments differs from the other handlers; the result is again one
        /// orange button.
        /// </summary>
        private void btndauxuly_Clicked(object sender, EventArgs e)
        {
            btndauxuly.BackgroundColor = Color.DarkOrange;
            btnxuly.BackgroundColor = Color.LightGray;
            btntheodoi.BackgroundColor = Color.LightGray;
            btnphoihop.BackgroundColor = Color.LightGray;
        }
    }
}
