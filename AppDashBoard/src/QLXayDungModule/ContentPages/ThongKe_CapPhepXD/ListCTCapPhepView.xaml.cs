/*
 * Toggles a search panel and opens or closes an animated file list on a construction-permit list
 * page; file taps fill the list, then show it, while a close tap hides it, with isShowFiles
 * preventing repeated animations.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListCTCapPhepView : Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// Matches the file panel's state after its last completed animation.
        /// </summary>
        bool isShowFiles = false;

        public ListCTCapPhepView()
        {
            InitializeComponent();
        }

        private void ShowSearch_Clicked(object sender, EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        private void CancelSearch_Clicked(object sender, EventArgs e)
        {
            // Toggles rather than hides, exactly like ShowSearch_Clicked.
            _searchView.IsVisible = !_searchView.IsVisible;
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
            if (isShowFiles == isShow) return;

            // Showing makes the views visible before scaling up; hiding scales down first, so the
            // shrink stays visible.
            if (isShow == true)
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

            // Updated only after the await, so a call made mid-animation still sees the previous
            // state.
            isShowFiles = isShow;
        }
    }
}
