/*
 * Shows a file list overlay when a template reports files to view and hides it when the close area
 * is tapped. Both paths go through one animated toggle that remembers the state it last reached.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietTTCapPhepView : ContentPage
    {
        /// <summary>
        /// Holds the state reached by the last finished toggle; it is set after the animation
        /// completes.
        /// </summary>
        private bool isShowFiles = false;

        public ChiTietTTCapPhepView()
        {
            InitializeComponent();
        }

        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        private async void OnAnimationViewFilesState(bool isShow)
        {
            // A repeated request for the current state returns early, so the scale animation does
            // not replay.
            if (isShowFiles == isShow) return;
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250);
            }
            else
            {
                // The overlay shrinks before it is hidden, so the closing animation can be seen.
                await _lstFile.ScaleTo(0, 250);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
    }
}
