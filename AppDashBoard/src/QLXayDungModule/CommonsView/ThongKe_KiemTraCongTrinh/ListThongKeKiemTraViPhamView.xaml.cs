/*
 * Code-behind for a page that toggles a search panel and shows an animated popup list of file
 * names. File names arrive either as a list from a template event or as one '@'-separated string
 * from a tap gesture. Both paths give the list to _lstFile and then call
 * OnAnimationViewFilesState, which scales the list in or out and remembers whether it is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListThongKeKiemTraViPhamView : ContentPage
    {
        /// <summary>
        /// Holds the last state applied by OnAnimationViewFilesState, so a repeated show or hide
        /// request returns early.
        /// </summary>
        bool isShowFiles = false;
        bool isShowDetail = false;
        ListThongKeKiemTraViPhamViewModel viewModel;
        public ListThongKeKiemTraViPhamView()
            {
                InitializeComponent();
            }
            protected override void OnAppearing()
            {
                base.OnAppearing();
                // The cast yields null if the BindingContext is not this view model type.
                viewModel = (BindingContext as ListThongKeKiemTraViPhamViewModel);
            }
            private void ShowSearch_Clicked(object sender, EventArgs e)
            {
                _searchView.IsVisible = !_searchView.IsVisible;
            }

            private void CancelSearch_Clicked(object sender, EventArgs e)
            {
                // Flips visibility the same way as ShowSearch_Clicked rather than forcing the
                // panel off.
                _searchView.IsVisible = !_searchView.IsVisible;
            }

        void Template_CongTrinh_TapXemFile(object sender, List<string> e)
        {
            _lstFile.ListFileSource = e;

            OnAnimationViewFilesState(true);
        }

        private void TappedCloseXuLy_TappedView(object sender, EventArgs e)
        {
            OnAnimationViewFilesState(false);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var filesName = (e as TappedEventArgs)?.Parameter?.ToString();
            if (string.IsNullOrEmpty(filesName))
                return;
            // Empty pieces are dropped, so "a.pdf@@b.jpg@" becomes ["a.pdf", "b.jpg"].
            _lstFile.ListFileSource = filesName.Split('@').Where(x => !string.IsNullOrEmpty(x)).ToList();
            OnAnimationViewFilesState(true);
        }

        private async void OnAnimationViewFilesState(bool isShow)
        {
            if (isShowFiles == isShow)
                return;
            // On show, the container is made visible before the 250 ms scale-up; on hide, it is
            // hidden only after the scale-down finishes, so the animation stays on screen.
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
            // The state is recorded only after the awaited animation completes.
            isShowFiles = isShow;
        }
    }
}
