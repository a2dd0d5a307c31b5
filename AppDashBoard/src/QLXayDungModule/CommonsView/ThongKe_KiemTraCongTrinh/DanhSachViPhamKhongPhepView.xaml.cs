/*
 * Code-behind for a page that toggles a search panel and animates a file list: a template's
 * file-tap event loads the list and opens it, a close tap hides it, and isShowFiles records the
 * state last reached.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DanhSachViPhamKhongPhepView : ContentPage
    {
        /// <summary>
        /// Updated only after the scale animation completes; a request matching it returns early.
        /// </summary>
        private bool isShowFiles;
        public DanhSachViPhamKhongPhepView()
        {
            InitializeComponent();
        }
        private void ShowSearch_Clicked(object sender, System.EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }
        private void CancelSearch_Clicked(object sender, System.EventArgs e)
        {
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
            if (isShowFiles == isShow)
                return;
            if (isShow)
            {
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1);
            }
            else
            {
                // Shrinks first and hides afterwards so the animation stays visible; showing
                // reverses this, making views visible before scaling up.
                await _lstFile.ScaleTo(0);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            isShowFiles = isShow;
        }
    }
}
