/*
 * Code-behind for a page that toggles a search panel and pops up a list of files with a scale
 * animation. File lists arrive either as a string list from a template event or as a tap parameter
 * split on '@'. Both paths hand the list to the file view and call the animation method. That
 * method keeps the shown state in a flag, so a repeated show or hide is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppDashBoard.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QLXayDungModule.CommonsView.ThongKe_KiemTraCongTrinh
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListThongKeKiemTraCongTrinhView : ContentPage
    {
        private bool isShowFiles = false, isShowDetail = false;
        private ListThongKeKiemTraCongTrinhViewModel viewModel;

        public ListThongKeKiemTraCongTrinhView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The as-cast leaves viewModel null when the binding context is some other type.
            viewModel = BindingContext as ListThongKeKiemTraCongTrinhViewModel;
        }

        private void ShowSearch_Clicked(object sender, EventArgs e)
        {
            _searchView.IsVisible = !_searchView.IsVisible;
        }

        private void CancelSearch_Clicked(object sender, EventArgs e)
        {
            // This flips visibility rather than forcing it hidden, so it behaves exactly like the
            // show button.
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

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var data = (e as TappedEventArgs).Parameter.ToString();
            if (string.IsNullOrEmpty(data)) return;
            // Empty segments are dropped; for example "a.pdf@@b.pdf@" yields ["a.pdf", "b.pdf"].
            _lstFile.ListFileSource = data.Split('@').Where(x => !string.IsNullOrEmpty(x)).ToList();
            OnAnimationViewFilesState(true);
        }

        private async void OnAnimationViewFilesState(bool isShow)
        {
            if (isShowFiles == isShow) return;
            if (isShow)
            {
                // The container is made visible before scaling up, and hidden only after scaling
                // down, so the whole animation stays on screen.
                stackContainFilter.IsVisible = true;
                _lstFile.IsVisible = true;
                await _lstFile.ScaleTo(1, 250u);
            }
            else
            {
                await _lstFile.ScaleTo(0, 250u);
                _lstFile.IsVisible = false;
                stackContainFilter.IsVisible = false;
            }
            // The flag changes only after the await, so while an animation runs it still holds the
            // previous state.
            isShowFiles = isShow;
        }
    }
}
