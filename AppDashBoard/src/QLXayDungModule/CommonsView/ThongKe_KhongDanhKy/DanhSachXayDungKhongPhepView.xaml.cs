/*
 * A page that toggles a search panel and shows a file list overlay with a scale animation. A
 * tapped construction item passes its file list, which fills the overlay and opens it. A close tap
 * shrinks it away. Both paths go through OnAnimationViewFilesState, which uses isShowFiles to
 * ignore requests for the state already reached.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KhongDanhKy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachXayDungKhongPhepView : ContentPage
    {
        private bool isShowFiles = false;
        public DanhSachXayDungKhongPhepView()
        {
            InitializeComponent();
        }

        private void ShowSearch_Clicked(object sender, System.EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }
        private void CancelSearch_Clicked(object sender, System.EventArgs e)
        {
            // Like ShowSearch_Clicked, this flips the current visibility rather than forcing it
            // hidden.
            _searchView.IsVisible = !_searchView.IsVisible;
        }
        private void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;
            OnAnimationViewFilesState(true);
        }
        private void TappedCloseXuLy_TappedView(object sender, System.EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }
        private async void OnAnimationViewFilesState(bool isShow)
        {
            // Repeated open or close requests do nothing.
            if (isShowFiles == isShow) return;
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                // The containers are made visible first so that the grow animation can be seen.
                await _lstFile.ScaleTo(1);
            }
            else
            {
                // The list shrinks to zero before it is hidden, so the close animation shows.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            // The new state is recorded only after the animation's await completes.
            isShowFiles = isShow;
        }
    }
}
