/*
 * Shows a file-list overlay when a template reports a file-view tap with a list of files, and
 * hides it on a close tap, scaling the list over 250 ms each way.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace QLXayDungModule.ContentPages.ThongKe_CapPhepXD
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChiTietCongTrinhDaCapPhepView : ContentPage
    { 
        /// <summary>
        /// Whether the overlay is currently shown, so a repeated show or hide request returns
        /// early.
        /// </summary>
        private bool isShowFiles = false;
        public ChiTietCongTrinhDaCapPhepView()
        {
            InitializeComponent();
        }
        private void Template_CongTrinh_TapXemFile(object sender, System.Collections.Generic.List<string> e)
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

            // Showing makes the views visible before scaling up; hiding scales down first and only
            // then hides them, so each animation can be seen.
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
            isShowFiles = isShow;
        }
    }
}
