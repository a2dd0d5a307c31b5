/*
 * Page that toggles a search panel and opens or closes a file-list overlay with a scale animation.
 * A template event supplies the file names, and the isShowFiles flag makes repeated open or close
 * requests do nothing.
 */
using AppDashBoard.Models;
using AppDashBoard.ViewModels;
using Plugin.Media;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppDashBoard.Extensions;
using Acr.UserDialogs;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachViPhamSaiPhepView : ContentPage
    {
        /// <summary>
        /// Holds the overlay state; it changes only after the scale animation has finished.
        /// </summary>
        bool isShowFiles = false;
        public DanhSachViPhamSaiPhepView()
        {

            InitializeComponent();
        }

        private void ShowSearch_Clicked(object sender, EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        private void CancelSearch_Clicked(object sender, EventArgs e)
        {
            // This toggles rather than hides, the same as the show button.
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            // The list is filled before the overlay opens, so it shows the tapped item's files.
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        private async void OnAnimationViewFilesState(bool isShow)
        {
            if (isShowFiles == isShow)
            {
                return;
            }

            if (isShow)
            {
                // The views become visible before scaling to 1, so the growth is seen.
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1);
            }
            else
            {
                // On close, the views are hidden only after shrinking to 0.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }

            isShowFiles = isShow;
        }
    }
}
