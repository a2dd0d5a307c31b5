/*
 * Code-behind for a page that collapses a violation section and shows a file-list overlay. Tapping
 * the title flips the section's visibility and rotates its icon. A template event loads file
 * strings into the overlay and scales it in, and a close tap scales it out.
 */
using AppDashBoard.Extensions;
using Plugin.FilePicker.Abstractions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.PhanAnh_LapQuyetDinh_ThiHanhQD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThiHanhQuyetDinhView : ContentPage
    {
        /// <summary>
        /// Starts true, so the first tap hides the section and rotates the icon to 0.
        /// </summary>
        bool isShowViPham = true;
        bool isShowFiles = false;
        public ThiHanhQuyetDinhView()
        {
            InitializeComponent();
        }

        private void TitleThongTinViPham_Tapped(object sender, EventArgs e)
        {
            isShowViPham = !isShowViPham;
            if (isShowViPham)
            {
                viphamview.IsVisible = true;
                lblIconViPham.RotateTo(45, 250);
            }
            else
            {
                viphamview.IsVisible = false;
                lblIconViPham.RotateTo(0, 250);
            }
        }

        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            // The source is replaced even when the overlay is already open.
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            this.OnAnimationViewFilesState(false);
        }
        async void OnAnimationViewFilesState(bool isShow)
        {
            // Makes repeated show or hide requests do nothing.
            if (isShowFiles == isShow) return;
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            // Set only after the animation ends, so a call that arrives mid-animation still sees
            // the old state.
            isShowFiles = isShow;
        }
    }
}
