/*
 * Xamarin.Forms page code-behind whose click handlers show and hide the XAML element mdl_taptin,
 * one forcing it hidden and one toggling it.
 */
using AppDashBoard.Extensions;
using AppDashBoard.Services;
using PanCardView;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDashBoard.Views.LichCongTac.DuyetLich
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThemSua_LichView : ContentPage
    {
        private void click_HideModalFile(object sender, EventArgs e)
        {
            mdl_taptin.IsVisible = false;
        }

        private void click_Chonfile(object sender, EventArgs e)
        {
            // Toggles instead of opening, so a second click closes it again.
            mdl_taptin.IsVisible = !mdl_taptin.IsVisible;
        }

        public ThemSua_LichView()
        {
            // Builds the XAML tree, which assigns mdl_taptin before any handler can touch it.
            InitializeComponent();           
        }
    }
}
